/*
 * Maps UnknownBucketFailure to JSON as a bare {} and back again; no properties are written or
 * read, so any two instances serialize identically.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using IRT.Transport;
using IRT.Marshaller;

namespace Net.Sylerex.Services.Bookkeeper
{
    public class UnknownBucketFailure_JsonNetConverter : JsonNetConverter<UnknownBucketFailure>
    {
        public UnknownBucketFailure_JsonNetConverter()
        {
        }

        override public void WriteJson(JsonWriter writer, UnknownBucketFailure v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WriteEndObject();
        }

        override public UnknownBucketFailure ReadJson(JsonReader reader, Type objectType, UnknownBucketFailure existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // Skip moves past the entire incoming value, an object with nested members included,
            // and a new empty instance is returned whatever that value held.
            reader.Skip();
            return new UnknownBucketFailure();
        }
    }
}
