/*
 * Config value kinds, written and read by StringEnumConverter as the lowercase EnumMember names
 * such as "number" instead of their integers.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Runtime.Serialization;

namespace SyleRex.TG.Bundles
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum ConfigDataType
    {
        [EnumMember(Value = "number")]
        Number = 0,
        [EnumMember(Value = "text")]
        Text = 1,
        [EnumMember(Value = "boolean")]
        Boolean = 2,
        [EnumMember(Value = "binary")]
        Binary = 3,
        [EnumMember(Value = "node")]
        Node = 4
    }
}
