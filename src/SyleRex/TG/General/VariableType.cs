/*
 * Variable value kinds with fixed numbers 0 to 4, serialized by StringEnumConverter through their
 * EnumMember names; note the camel-case "dateTime".
 */
using System;
using System.Security.Policy;
using SyleRex.TG.General.Traits;

using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Runtime.Serialization;

namespace SyleRex.TG.General
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum VariableType
    {
        [EnumMember(Value = "int")]
        Int = 0,
        [EnumMember(Value = "double")]
        Double = 1,
        [EnumMember(Value = "string")]
        String = 2,
        [EnumMember(Value = "boolean")]
        Boolean = 3,
        [EnumMember(Value = "dateTime")]
        DateTime = 4,
    }
}
