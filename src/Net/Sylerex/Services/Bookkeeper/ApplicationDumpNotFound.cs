/*
 * Marks an ApplicationDumpNotFound result that carries no data: writing gives an empty object and
 * reading returns a new instance.
 */
using System;
using IRT.Marshaller;
using Newtonsoft.Json;

namespace Net.Sylerex.Services.Bookkeeper
{
    [JsonConverter(typeof(ApplicationDumpNotFound_JsonNetConverter))]
    public class ApplicationDumpNotFound
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.bookkeeper";
        public static readonly string RTTI_CLASSNAME = "ApplicationDumpNotFound";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.bookkeeper.ApplicationDumpNotFound";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        public ApplicationDumpNotFound() {}

    }

    public class ApplicationDumpNotFound_JsonNetConverter : JsonNetConverter<ApplicationDumpNotFound>
    {
        public override void WriteJson(JsonWriter writer, ApplicationDumpNotFound v, JsonSerializer serializer)
        {
            // v is never read, so the output is always {}.
            writer.WriteStartObject();
            writer.WriteEndObject();
        }

        public override ApplicationDumpNotFound ReadJson(JsonReader reader, Type objectType, ApplicationDumpNotFound existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // Skipping the token, nested members included, leaves the reader just after this
            // value, so any keys that were sent are ignored without breaking the surrounding read.
            reader.Skip();
            return new ApplicationDumpNotFound();
        }
    }
}
