/*
 * PortalInventoryItemContent carries no data beyond its fixed RTTI names. The converter serializes
 * every instance as {}, and it deserializes any JSON value by skipping it and constructing a new
 * empty instance.
 */
using System;
using IRT.Marshaller;
using Newtonsoft.Json;

namespace Net.Sylerex.Octopus.Apps
{
    [JsonConverter(typeof(PortalInventoryItemContent_JsonNetConverter))]
    public class PortalInventoryItemContent
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.apps";
        public static readonly string RTTI_CLASSNAME = "PortalInventoryItemContent";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.apps.PortalInventoryItemContent";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        public PortalInventoryItemContent() {}

    }

    public class PortalInventoryItemContent_JsonNetConverter : JsonNetConverter<PortalInventoryItemContent>
    {
        public override void WriteJson(JsonWriter writer, PortalInventoryItemContent v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            // An empty object is always written.
            writer.WriteEndObject();
        }

        public override PortalInventoryItemContent ReadJson(JsonReader reader, Type objectType, PortalInventoryItemContent existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // The reader is advanced past the whole value, nested content included, so the
            // enclosing deserialization can continue. The value itself is ignored.
            reader.Skip();
            return new PortalInventoryItemContent();
        }
    }
}
