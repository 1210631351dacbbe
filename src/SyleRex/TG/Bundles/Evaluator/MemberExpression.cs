/*
 * Describes a reference to a named value. The Object name selects a storage by its prefix, and
 * that storage receives the whole node; when no prefix matches, Name serves as the trait key.
 * ContextType is read from the JSON valueType text by enum name.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using SyleRex.TG.General;
using SyleRex.TG.Json;

namespace SyleRex.TG.Bundles.Evaluator
{
    [System.Serializable]
    public class MemberExpression : BaseExpression
    {
        [JsonProperty("name")] public string Name;
        [JsonProperty("object")] public Identifier Object;
        [JsonProperty("property")] public Identifier Property;
        
        [JsonProperty("valueType")]
        [JsonConverter(typeof(StringEnumConverter))]
        public VariableType ContextType;

        public MemberExpression()
        { 
            ConditionType = ConditionType.MemberExpression;
        }
    }
}
