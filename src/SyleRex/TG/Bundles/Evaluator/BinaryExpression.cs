/*
 * Holds one binary node read from JSON: an operator string and two operand subtrees, each built by
 * ConditionStuctureParser, which the executor computes left side first.
 */
using Newtonsoft.Json;
using SyleRex.TG.Json;

namespace SyleRex.TG.Bundles.Evaluator
{
    [System.Serializable]
    public class BinaryExpression : BaseExpression
    {
        [JsonProperty("operator")] public string Operator;
        [JsonProperty("left")] [JsonConverter(typeof(ConditionStuctureParser))] public BaseExpression Left;
        [JsonProperty("right")] [JsonConverter(typeof(ConditionStuctureParser))] public BaseExpression Right;
        public BinaryExpression()
        {
            ConditionType = ConditionType.BinaryExpression;
        }

    }
}
