/*
 * Ways a trait's values are aggregated, written and read by StringEnumConverter as "sum", "max",
 * "min" or "custom".
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Runtime.Serialization;

namespace SyleRex.TG.General.Traits
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum TraitAggregation
    {
        [EnumMember(Value = "sum")]
        Sum,
        [EnumMember(Value = "max")]
        Max,
        [EnumMember(Value = "min")]
        Min,
        [EnumMember(Value = "custom")]
        Custom
    }
}
