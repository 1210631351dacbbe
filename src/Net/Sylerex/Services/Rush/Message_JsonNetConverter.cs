/*
 * Json.NET converter for Message. It writes author, timestamp, payload, recipient Guids and
 * message type as a flat object and reads them back through Message's five-argument constructor.
 */
using System;
using System.Collections.Generic;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Net.Sylerex.Services.Rush
{
    public class Message_JsonNetConverter : JsonNetConverter<Message>
    {
        public override void WriteJson(JsonWriter writer, Message v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WritePropertyName("author"); writer.WriteValue(v.Author);
            // The format is chosen by DateTime.Kind: UTC values use TsuDefault and all others
            // TszDefault.
            writer.WritePropertyName("timestamp"); writer.WriteValue(v.Timestamp.ToString(v.Timestamp.Kind == DateTimeKind.Utc ? JsonNetTimeFormats.TsuDefault : JsonNetTimeFormats.TszDefault));
            // Payload is a List<byte>, which Json.NET writes as an array of numbers, not a base64
            // string.
            writer.WritePropertyName("payload"); serializer.Serialize(writer, v.Payload);
            writer.WritePropertyName("recipients"); serializer.Serialize(writer, v.Recipients);
            // The enum's instance ToString prints the member name, the same text
            // MessageTypeHelpers.From expects on read.
            writer.WritePropertyName("messageType"); writer.WriteValue(v.MessageType.ToString());
            writer.WriteEndObject();
        }

        public override Message ReadJson(JsonReader reader, Type objectType, Message existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var jo = JObject.Load(reader);
            // The timestamp is parsed with JsonNetTimeFormats.Tsz under the invariant culture. A
            // missing key makes its indexer return null, so the chained call throws, and an
            // unknown messageType throws ArgumentOutOfRangeException.
            return new Message(jo["author"].Value<string>(), DateTime.ParseExact(jo["timestamp"].Value<string>(), JsonNetTimeFormats.Tsz, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None), jo["payload"].ToObject<List<byte>>(serializer), jo["recipients"].ToObject<List<Guid>>(serializer), MessageTypeHelpers.From(jo["messageType"].Value<string>()));
        }
    }
}
