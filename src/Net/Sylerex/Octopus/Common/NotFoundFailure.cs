/*
 * Defines a failure marker with no data of its own. Its converter always writes an empty object,
 * {}, and on reading discards whatever value is at the reader and returns a new empty instance, so
 * input of any shape is accepted.
 */
using System;
using IRT.Marshaller;
using Newtonsoft.Json;

namespace Net.Sylerex.Octopus.Common
{
    [JsonConverter(typeof(NotFoundFailure_JsonNetConverter))]
    public class NotFoundFailure
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.common";
        public static readonly string RTTI_CLASSNAME = "NotFoundFailure";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.common.NotFoundFailure";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        public NotFoundFailure() {}

    }

    public class NotFoundFailure_JsonNetConverter : JsonNetConverter<NotFoundFailure>
    {
        public override void WriteJson(JsonWriter writer, NotFoundFailure v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WriteEndObject();
        }

        public override NotFoundFailure ReadJson(JsonReader reader, Type objectType, NotFoundFailure existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // Skip consumes the whole current value, including any nested properties, and leaves
            // the reader positioned after it.
            reader.Skip();
            return new NotFoundFailure();
        }
    }
}
