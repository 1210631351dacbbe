/*
 * Serializable value of one mutation entry: a data type written as its enum name, an untyped
 * value, and a relative path that defaults to empty.
 */
using Newtonsoft.Json;
using SyleRex.TG.Bundles;

namespace SyleRex.TG.Mediator.Mutations
{
    [System.Serializable]
    public class MutationValue
    {
        [JsonProperty("Type")] [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))] public ConfigDataType Type;
        [JsonProperty("Value")] public object Value;
        [JsonProperty("Path")] public string RelativePath = string.Empty;
    }
}
