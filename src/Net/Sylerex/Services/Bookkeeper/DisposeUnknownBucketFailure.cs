/*
 * Supplies a data-less failure type with a Json.NET converter that maps every instance to an empty
 * object. Every incoming value, of any shape, maps back to a new instance.
 */
using System;
using IRT.Marshaller;
using Newtonsoft.Json;

namespace Net.Sylerex.Services.Bookkeeper
{
    [JsonConverter(typeof(DisposeUnknownBucketFailure_JsonNetConverter))]
    public class DisposeUnknownBucketFailure
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.bookkeeper";
        public static readonly string RTTI_CLASSNAME = "DisposeUnknownBucketFailure";
        /// <summary>
        /// RTTI_FULLCLASSNAME is RTTI_PACKAGE plus '.' plus RTTI_CLASSNAME, so keep the three
        /// fields consistent when renaming.
        /// </summary>
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.bookkeeper.DisposeUnknownBucketFailure";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        public DisposeUnknownBucketFailure() {}

    }

    public class DisposeUnknownBucketFailure_JsonNetConverter : JsonNetConverter<DisposeUnknownBucketFailure>
    {
        public override void WriteJson(JsonWriter writer, DisposeUnknownBucketFailure v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WriteEndObject();
        }

        public override DisposeUnknownBucketFailure ReadJson(JsonReader reader, Type objectType, DisposeUnknownBucketFailure existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // The whole value is skipped, so a non-empty object, or even a non-object token, is
            // accepted and yields the same empty instance.
            reader.Skip();
            return new DisposeUnknownBucketFailure();
        }
    }
}
