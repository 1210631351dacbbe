/*
 * Text config value paired with an optional condition formula converted from JSON.
 * ConfigNode.GetData writes the formula under "structure".
 */
using Newtonsoft.Json.Linq;
using SyleRex.TG.Bundles.Evaluator;

namespace SyleRex.TG.Bundles.Config
{
    public class ConfigExpression : ConfigText
    {
        public readonly BaseExpression ConditionFormula;

        public ConfigExpression(string stringValue, BaseExpression condition, string mutationId = null,
            string segmentId = null) :
            base(stringValue, mutationId, segmentId)
        {
            ConditionFormula = condition;
        }

        public ConfigExpression(JToken value, JToken conditionJobject, string mutationId = null,
            string segmentId = null) : base(value, mutationId, segmentId)
        {
            // With no condition token, ConditionFormula stays null, and GetData then writes a null
            // structure.
            if (conditionJobject != null)
            {
                ConditionFormula = BaseExpression.Convert(conditionJobject);
            }
        }
    }
}
