/*
 * Represents an ApplicationDumpLocation with no fields. It is written as an empty JSON object and
 * read back as a fresh instance, whatever the input holds.
 */
using System;
using IRT.Marshaller;
using Newtonsoft.Json;

namespace Net.Sylerex.Services.Bookkeeper
{
    [JsonConverter(typeof(ApplicationDumpLocation_JsonNetConverter))]
    public class ApplicationDumpLocation
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.bookkeeper";
        public static readonly string RTTI_CLASSNAME = "ApplicationDumpLocation";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.bookkeeper.ApplicationDumpLocation";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        public ApplicationDumpLocation() {}

    }

    public class ApplicationDumpLocation_JsonNetConverter : JsonNetConverter<ApplicationDumpLocation>
    {
        public override void WriteJson(JsonWriter writer, ApplicationDumpLocation v, JsonSerializer serializer)
        {
            // Always writes {} whatever the instance holds.
            writer.WriteStartObject();
            writer.WriteEndObject();
        }

        public override ApplicationDumpLocation ReadJson(JsonReader reader, Type objectType, ApplicationDumpLocation existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // Skip moves past the whole current value, nested content included, so the outer
            // reader stays in step. The content itself is discarded.
            reader.Skip();
            return new ApplicationDumpLocation();
        }
    }
}
