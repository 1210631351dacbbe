/*
 * Holds one typed value read from JSON together with a relative path; Type is written as enum name
 * text, and Path stays empty when JSON omits it.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace SyleRex.TG.Bundles.Evaluator
{
    [System.Serializable]
    public class MutationValue
    {
        [JsonProperty("Type")] [JsonConverter(typeof(StringEnumConverter))] public ConfigDataType Type;
        [JsonProperty("Value")] public object Value;
        [JsonProperty("Path")] public string RelativePath = string.Empty;
    }
}
