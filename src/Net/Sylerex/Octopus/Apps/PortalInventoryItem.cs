/*
 * PortalInventoryItem holds no fields, only its fixed RTTI names. Its converter writes {}, and on
 * reading it skips the incoming value entirely and returns a new empty instance, so list elements
 * of this type round-trip as empty objects.
 */
using System;
using IRT.Marshaller;
using Newtonsoft.Json;

namespace Net.Sylerex.Octopus.Apps
{
    [JsonConverter(typeof(PortalInventoryItem_JsonNetConverter))]
    public class PortalInventoryItem
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.apps";
        public static readonly string RTTI_CLASSNAME = "PortalInventoryItem";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.apps.PortalInventoryItem";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        public PortalInventoryItem() {}

    }

    public class PortalInventoryItem_JsonNetConverter : JsonNetConverter<PortalInventoryItem>
    {
        public override void WriteJson(JsonWriter writer, PortalInventoryItem v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            // Nothing is written between the braces, because the class has no properties.
            writer.WriteEndObject();
        }

        public override PortalInventoryItem ReadJson(JsonReader reader, Type objectType, PortalInventoryItem existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // Skip moves past the entire incoming value, whatever its shape, before the new
            // instance is returned.
            reader.Skip();
            return new PortalInventoryItem();
        }
    }
}
