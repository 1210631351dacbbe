/*
 * Models an entity set with no fields, written as {} and read by skipping the input value. The
 * converter keeps no state, so each read returns a new, empty instance whatever the JSON held.
 */
using System;
using IRT.Marshaller;
using Newtonsoft.Json;

namespace Net.Sylerex.Octopus.Apps
{
    [JsonConverter(typeof(AppEntities_JsonNetConverter))]
    public class AppEntities
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.apps";
        public static readonly string RTTI_CLASSNAME = "AppEntities";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.apps.AppEntities";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        public AppEntities() {}

    }

    public class AppEntities_JsonNetConverter : JsonNetConverter<AppEntities>
    {
        public override void WriteJson(JsonWriter writer, AppEntities v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WriteEndObject();
        }

        public override AppEntities ReadJson(JsonReader reader, Type objectType, AppEntities existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // Consumes the whole value, however deeply nested, and leaves the reader where the
            // caller expects the next token.
            reader.Skip();
            return new AppEntities();
        }
    }
}
