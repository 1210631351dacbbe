/*
 * Holds a conditional node with test, consequent and alternate subtrees, each built by
 * ConditionStuctureParser; the executor computes the test, which must be Boolean, and then only
 * the branch it selects.
 */
using Newtonsoft.Json;
using SyleRex.TG.Json;

namespace SyleRex.TG.Bundles.Evaluator
{
    [System.Serializable]
    public class TernaryExpression : BaseExpression
    {
        [JsonProperty("test")] [JsonConverter(typeof(ConditionStuctureParser))] public BaseExpression Test;
        
        [JsonProperty("consequent")] [JsonConverter(typeof(ConditionStuctureParser))] public BaseExpression Consequent;
        [JsonProperty("alternate")] [JsonConverter(typeof(ConditionStuctureParser))] public BaseExpression Alternate;

        public TernaryExpression()
        {
            ConditionType = ConditionType.ConditionalExpression;
        }
    }
}
