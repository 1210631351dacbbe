/*
 * Client platforms with lowercase EnumMember names. MacOs maps to "mac" rather than its member
 * name, and Unknown is the last member, not the zero value.
 */
using SyleRex.TG.Json;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Runtime.Serialization;

namespace SyleRex.TG.Mediator.Utils
{
    public enum Platform
    {
        [EnumMember(Value = "ios")]
        Ios,
        [EnumMember(Value = "android")]
        Android,
        [EnumMember(Value = "web")]
        Web,
        [EnumMember(Value = "pc")]
        Pc,
        [EnumMember(Value = "mac")]
        MacOs,
        [EnumMember(Value = "linux")]
        Linux,
        [EnumMember(Value = "unknown")]
        Unknown
    }
}
