/*
 * Writes a BucketID as a bare JSON string and reads it back through BucketID.From, so From must
 * accept what ToString produces.
 */
using System;
using Newtonsoft.Json;
using IRT.Marshaller;

namespace Net.Sylerex.Services.Bookkeeper
{
    public class BucketID_JsonNetConverter : JsonNetConverter<Net.Sylerex.Services.Bookkeeper.BucketID>
    {
        public BucketID_JsonNetConverter() {}
        
        public override void WriteJson(JsonWriter writer, BucketID value, JsonSerializer serializer)
        {
            writer.WriteValue(value.ToString());
        }

        public override BucketID ReadJson(JsonReader reader, System.Type objectType, BucketID existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // The direct cast throws InvalidCastException when the token is a number or boolean
            // instead of a string.
            return BucketID.From((string)reader.Value);
        }
    }
}
