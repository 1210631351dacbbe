/*
 * PortalAppPackage carries no data beyond its fixed RTTI names. Its converter always writes an
 * empty JSON object and, when reading, discards whatever value it is given and returns a new
 * instance.
 */
using System;
using IRT.Marshaller;
using Newtonsoft.Json;

namespace Net.Sylerex.Octopus.Apps
{
    [JsonConverter(typeof(PortalAppPackage_JsonNetConverter))]
    public class PortalAppPackage
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.apps";
        public static readonly string RTTI_CLASSNAME = "PortalAppPackage";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.apps.PortalAppPackage";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        public PortalAppPackage() {}

    }

    public class PortalAppPackage_JsonNetConverter : JsonNetConverter<PortalAppPackage>
    {
        public override void WriteJson(JsonWriter writer, PortalAppPackage v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            // Writes {} whatever the instance holds.
            writer.WriteEndObject();
        }

        public override PortalAppPackage ReadJson(JsonReader reader, Type objectType, PortalAppPackage existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // Skip consumes the whole current value, including any nested objects or arrays, so
            // the caller resumes after it. The input's content is never inspected.
            reader.Skip();
            return new PortalAppPackage();
        }
    }
}
