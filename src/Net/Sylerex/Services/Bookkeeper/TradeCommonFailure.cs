/*
 * TradeCommonFailure has no fields of its own. It reports fixed RTTI names, and its converter
 * writes an empty JSON object and reads by discarding the token and returning a new instance.
 */
using System;
using IRT.Marshaller;
using Newtonsoft.Json;

namespace Net.Sylerex.Services.Bookkeeper
{
    [JsonConverter(typeof(TradeCommonFailure_JsonNetConverter))]
    public class TradeCommonFailure
    {
        /// <summary>
        /// All three names are static, so every instance reports the same values through the
        /// getters.
        /// </summary>
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.bookkeeper";
        public static readonly string RTTI_CLASSNAME = "TradeCommonFailure";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.bookkeeper.TradeCommonFailure";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        public TradeCommonFailure() {}

    }

    public class TradeCommonFailure_JsonNetConverter : JsonNetConverter<TradeCommonFailure>
    {
        /// <summary>
        /// v is never read, so the result is {} whatever is passed.
        /// </summary>
        public override void WriteJson(JsonWriter writer, TradeCommonFailure v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WriteEndObject();
        }

        public override TradeCommonFailure ReadJson(JsonReader reader, Type objectType, TradeCommonFailure existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // The whole token, nested content included, is consumed and nothing from it is kept.
            reader.Skip();
            return new TradeCommonFailure();
        }
    }
}
