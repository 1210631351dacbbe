/*
 * Declares a data-less failure type whose JSON form is the empty object {}. Its converter never
 * looks at the instance when writing. When reading, it consumes any value and produces a new
 * instance, so extra fields from a sender are silently dropped.
 */
using System;
using IRT.Marshaller;
using Newtonsoft.Json;

namespace Net.Sylerex.Services.Bookkeeper
{
    [JsonConverter(typeof(DropUnknownBucketFailure_JsonNetConverter))]
    public class DropUnknownBucketFailure
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.bookkeeper";
        public static readonly string RTTI_CLASSNAME = "DropUnknownBucketFailure";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.bookkeeper.DropUnknownBucketFailure";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        public DropUnknownBucketFailure() {}

    }

    public class DropUnknownBucketFailure_JsonNetConverter : JsonNetConverter<DropUnknownBucketFailure>
    {
        /// <summary>
        /// Writes only the start and end of an object, because the type has no members to include.
        /// </summary>
        public override void WriteJson(JsonWriter writer, DropUnknownBucketFailure v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WriteEndObject();
        }

        public override DropUnknownBucketFailure ReadJson(JsonReader reader, Type objectType, DropUnknownBucketFailure existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // Skip is required to consume the value; otherwise the reader would remain on it and
            // the enclosing deserialization would misread what comes next.
            reader.Skip();
            return new DropUnknownBucketFailure();
        }
    }
}
