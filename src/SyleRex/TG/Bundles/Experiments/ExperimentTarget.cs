/*
 * What an experiment applies to, serialized as "config" or "event".
 */
using SyleRex.TG.Json;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Runtime.Serialization;
namespace SyleRex.TG.Bundles.Experiments
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum ExperimentTarget
    {
        [EnumMember(Value = "config")]
        Config,
        [EnumMember(Value = "event")]
        Event
    }
}
