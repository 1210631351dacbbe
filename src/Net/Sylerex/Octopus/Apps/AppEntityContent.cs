/*
 * Represents entity content that carries no fields in JSON. The converter writes an empty object
 * and, when reading, discards the incoming value and returns a new instance. Adding a property
 * therefore needs both converter methods changed, or the value is dropped on the way in and on the
 * way out.
 */
using System;
using IRT.Marshaller;
using Newtonsoft.Json;

namespace Net.Sylerex.Octopus.Apps
{
    [JsonConverter(typeof(AppEntityContent_JsonNetConverter))]
    public class AppEntityContent
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.apps";
        public static readonly string RTTI_CLASSNAME = "AppEntityContent";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.apps.AppEntityContent";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        public AppEntityContent() {}

    }

    public class AppEntityContent_JsonNetConverter : JsonNetConverter<AppEntityContent>
    {
        public override void WriteJson(JsonWriter writer, AppEntityContent v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WriteEndObject();
        }

        public override AppEntityContent ReadJson(JsonReader reader, Type objectType, AppEntityContent existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // Skip works on any token kind, so a non-object value is consumed without error as
            // well.
            reader.Skip();
            return new AppEntityContent();
        }
    }
}
