/*
 * Named, typed argument of a trait method, mapped to the JSON fields argumentName and
 * argumentType.
 */
using Newtonsoft.Json;

namespace SyleRex.TG.General.Traits
{
    public struct TraitMethodArgument
    {
        [JsonProperty("argumentName")]
        public string ArgumentName;

        [JsonProperty("argumentType")]
        public VariableType ArgumentType;
    }
}
