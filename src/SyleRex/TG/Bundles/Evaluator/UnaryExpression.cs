/*
 * Holds a prefix operator and one operand subtree. The executor looks the operator up among -, !
 * and +, so an operator left empty because the JSON omits it fails the evaluation.
 */
using Newtonsoft.Json;
using SyleRex.TG.Json;

namespace SyleRex.TG.Bundles.Evaluator
{
    [System.Serializable]
    public class UnaryExpression : BaseExpression
    {
        [JsonProperty("argument")] [JsonConverter(typeof(ConditionStuctureParser))] public BaseExpression Argument;
        [JsonProperty("operator")] public string Operator = string.Empty;
        public UnaryExpression()
        {
            ConditionType = ConditionType.UnaryExpression;
        }
    }
}
