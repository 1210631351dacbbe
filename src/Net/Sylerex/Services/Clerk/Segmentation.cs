/*
 * Segmentation carries no data beyond its fixed type-name constants, and its converter matches
 * that. Writing always emits an empty object {}. Reading discards whatever value sits at the
 * reader and returns a fresh instance, so any JSON content round-trips to the same empty
 * Segmentation.
 */
using System;
using IRT.Marshaller;
using Newtonsoft.Json;

namespace Net.Sylerex.Services.Clerk
{
    [JsonConverter(typeof(Segmentation_JsonNetConverter))]
    public class Segmentation
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.clerk";
        public static readonly string RTTI_CLASSNAME = "Segmentation";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.clerk.Segmentation";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        public Segmentation() {}

    }

    public class Segmentation_JsonNetConverter : JsonNetConverter<Segmentation>
    {
        public override void WriteJson(JsonWriter writer, Segmentation v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WriteEndObject();
        }

        public override Segmentation ReadJson(JsonReader reader, Type objectType, Segmentation existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // Skip moves past the whole current value, including nested objects or arrays, so the
            // enclosing read resumes at the next token. For example, {"a":{"b":1}} is consumed and
            // ignored.
            reader.Skip();
            return new Segmentation();
        }
    }
}
