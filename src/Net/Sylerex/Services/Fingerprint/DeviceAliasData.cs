/*
 * DeviceAliasData has no fields beyond its fixed type-name constants. Its converter always writes
 * an empty object {}. On read, it skips the whole incoming value and returns a new instance, so
 * any properties in the JSON are discarded and every instance round-trips as the same empty value.
 */
using System;
using IRT.Marshaller;
using Newtonsoft.Json;

namespace Net.Sylerex.Services.Fingerprint
{
    [JsonConverter(typeof(DeviceAliasData_JsonNetConverter))]
    public class DeviceAliasData
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.fingerprint";
        public static readonly string RTTI_CLASSNAME = "DeviceAliasData";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.fingerprint.DeviceAliasData";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        public DeviceAliasData() {}

    }

    public class DeviceAliasData_JsonNetConverter : JsonNetConverter<DeviceAliasData>
    {
        public override void WriteJson(JsonWriter writer, DeviceAliasData v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WriteEndObject();
        }

        public override DeviceAliasData ReadJson(JsonReader reader, Type objectType, DeviceAliasData existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // Skip moves past the current value together with all nested tokens, so the caller's
            // reader continues correctly at the next token.
            reader.Skip();
            return new DeviceAliasData();
        }
    }
}
