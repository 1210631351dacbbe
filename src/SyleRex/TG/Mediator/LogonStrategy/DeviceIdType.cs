/*
 * Device ID kinds, serialized by StringEnumConverter under their member names, with NONE as the
 * zero value.
 */
using Newtonsoft.Json;

namespace SyleRex.TG.Mediator.LogonStrategy
{
    [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
    public enum DeviceIdType
    {
        NONE,
        AAID,
        AVID,
        GAID,
        ZAID,
        DID,
        RUID,
        CUSTOM
    }

}
