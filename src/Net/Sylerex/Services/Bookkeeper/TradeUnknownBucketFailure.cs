/*
 * TradeUnknownBucketFailure carries no data and only reports fixed RTTI names. Its converter
 * writes an empty object and reads by skipping the token and constructing a new instance.
 */
using System;
using IRT.Marshaller;
using Newtonsoft.Json;

namespace Net.Sylerex.Services.Bookkeeper
{
    [JsonConverter(typeof(TradeUnknownBucketFailure_JsonNetConverter))]
    public class TradeUnknownBucketFailure
    {
        /// <summary>
        /// These are static and shared; the three getters only return them.
        /// </summary>
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.bookkeeper";
        public static readonly string RTTI_CLASSNAME = "TradeUnknownBucketFailure";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.bookkeeper.TradeUnknownBucketFailure";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        public TradeUnknownBucketFailure() {}

    }

    public class TradeUnknownBucketFailure_JsonNetConverter : JsonNetConverter<TradeUnknownBucketFailure>
    {
        public override void WriteJson(JsonWriter writer, TradeUnknownBucketFailure v, JsonSerializer serializer)
        {
            // No member of v is touched, so the output is always {}, even for null.
            writer.WriteStartObject();
            writer.WriteEndObject();
        }

        public override TradeUnknownBucketFailure ReadJson(JsonReader reader, Type objectType, TradeUnknownBucketFailure existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // The incoming token is skipped in full, so anything inside it is lost and a new
            // failure object is returned.
            reader.Skip();
            return new TradeUnknownBucketFailure();
        }
    }
}
