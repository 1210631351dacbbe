/*
 * A metrics record with no fields, its RTTI names, and a converter that writes {} and reads any
 * value as a new empty instance.
 */
using System;
using IRT.Marshaller;
using Newtonsoft.Json;

namespace Net.Sylerex.Metrics
{
    [JsonConverter(typeof(Metrics_JsonNetConverter))]
    public class Metrics
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.metrics";
        public static readonly string RTTI_CLASSNAME = "Metrics";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.metrics.Metrics";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        public Metrics() {}

    }

    public class Metrics_JsonNetConverter : JsonNetConverter<Metrics>
    {
        public override void WriteJson(JsonWriter writer, Metrics v, JsonSerializer serializer)
        {
            // The output is always an empty object; no state of v is written.
            writer.WriteStartObject();
            writer.WriteEndObject();
        }

        public override Metrics ReadJson(JsonReader reader, Type objectType, Metrics existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // Skipping the whole value keeps the outer reader aligned; the content is dropped.
            reader.Skip();
            return new Metrics();
        }
    }
}
