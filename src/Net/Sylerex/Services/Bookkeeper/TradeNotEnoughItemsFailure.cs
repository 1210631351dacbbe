/*
 * TradeNotEnoughItemsFailure is an empty failure type that only reports fixed RTTI names. Its
 * converter always emits {} and, when reading, skips the incoming value and hands back a new
 * instance.
 */
using System;
using IRT.Marshaller;
using Newtonsoft.Json;

namespace Net.Sylerex.Services.Bookkeeper
{
    [JsonConverter(typeof(TradeNotEnoughItemsFailure_JsonNetConverter))]
    public class TradeNotEnoughItemsFailure
    {
        /// <summary>
        /// The full class name is the package joined to the short name by a dot; the getters return
        /// these shared values.
        /// </summary>
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.bookkeeper";
        public static readonly string RTTI_CLASSNAME = "TradeNotEnoughItemsFailure";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.bookkeeper.TradeNotEnoughItemsFailure";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        public TradeNotEnoughItemsFailure() {}

    }

    public class TradeNotEnoughItemsFailure_JsonNetConverter : JsonNetConverter<TradeNotEnoughItemsFailure>
    {
        /// <summary>
        /// Only the object delimiters are written, so any instance, or null, produces {}.
        /// </summary>
        public override void WriteJson(JsonWriter writer, TradeNotEnoughItemsFailure v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WriteEndObject();
        }

        /// <summary>
        /// Skip leaves the reader after the whole token, and existingValue and any content are
        /// ignored.
        /// </summary>
        public override TradeNotEnoughItemsFailure ReadJson(JsonReader reader, Type objectType, TradeNotEnoughItemsFailure existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            reader.Skip();
            return new TradeNotEnoughItemsFailure();
        }
    }
}
