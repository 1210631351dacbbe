/*
 * Holds a call node: Callee names the function looked up in ExpressionOperations, and Arguments
 * holds the subtrees, each built by ConditionStuctureParser and computed in list order.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using SyleRex.TG.Json;

namespace SyleRex.TG.Bundles.Evaluator
{
    [System.Serializable]
    public class FunctionExpression : BaseExpression
    {
        [JsonProperty("callee")] public Identifier Callee;
        [JsonProperty("arguments")] [JsonConverter(typeof(ConditionStuctureParser))] public List<BaseExpression> Arguments; 

        public FunctionExpression()
        {
            ConditionType = ConditionType.CallExpression;
        }
    }
}
