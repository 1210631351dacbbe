/*
 * A JSON-mapped expression node that refers to a property of a named object, with its value type
 * read as an enum name. Constructing it marks the node as a member expression.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using SyleRex.TG.General;

namespace SyleRex.TG.Bundles.Evaluator
{
    [System.Serializable]
    public class ContextExpression : BaseExpression
    {
        [JsonProperty("name")]
        public string Name;
        
        [JsonProperty("object")]
        public Identifier Object;

        [JsonProperty("property")]
        public Identifier Property;

        [JsonProperty("valueType")]
        [JsonConverter(typeof(StringEnumConverter))]
        public VariableType ContextType;

        public ContextExpression()
        {
            ConditionType = ConditionType.MemberExpression;
        }
    }
}
