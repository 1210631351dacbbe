/*
 * Converts TradeUnknownItemsFailure to and from JSON without any fields: writing always emits an
 * empty object {} and reading throws away whatever value arrives.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using IRT.Transport;
using IRT.Marshaller;

namespace Net.Sylerex.Services.Bookkeeper
{
    public class TradeUnknownItemsFailure_JsonNetConverter : JsonNetConverter<TradeUnknownItemsFailure>
    {
        public TradeUnknownItemsFailure_JsonNetConverter()
        {
        }

        override public void WriteJson(JsonWriter writer, TradeUnknownItemsFailure v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WriteEndObject();
        }

        override public TradeUnknownItemsFailure ReadJson(JsonReader reader, Type objectType, TradeUnknownItemsFailure existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // Skip consumes the whole current value, so an incoming {"a":1} is passed over along
            // with its children and the reader stops on that value's last token; a fresh default
            // instance is then returned in place of anything read.
            reader.Skip();
            return new TradeUnknownItemsFailure();
        }
    }
}
