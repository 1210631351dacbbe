/*
 * Maps a Delivery to a JSON object and back. Cumulate, schedule and unit are always present, while
 * offset, multiplier and limit are optional ushort values.
 */
using System;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Net.Sylerex.Services.Bookkeeper
{
    public class Delivery_JsonNetConverter : JsonNetConverter<Delivery>
    {
        public override void WriteJson(JsonWriter writer, Delivery v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WritePropertyName("cumulate"); writer.WriteValue(v.Cumulate);
            // An optional value is left out entirely when it is null, rather than written as JSON
            // null.
            if (v.Offset != null) { writer.WritePropertyName("offset"); writer.WriteValue(v.Offset.Value); }
            if (v.Multiplier != null) { writer.WritePropertyName("multiplier"); writer.WriteValue(v.Multiplier.Value); }
            // Schedule is written by member name and read back through
            // DeliveryScheduleHelpers.From.
            writer.WritePropertyName("schedule"); writer.WriteValue(v.Schedule.ToString());
            writer.WritePropertyName("unit"); serializer.Serialize(writer, v.Unit);
            if (v.Limit != null) { writer.WritePropertyName("limit"); writer.WriteValue(v.Limit.Value); }
            writer.WriteEndObject();
        }

        public override Delivery ReadJson(JsonReader reader, Type objectType, Delivery existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var jo = JObject.Load(reader);
            // Each optional key becomes null when it is absent or explicitly null. Otherwise it
            // must fit in a ushort, so 70000 or -1 fails the conversion. A missing cumulate,
            // schedule or unit key throws.
            return new Delivery(jo["cumulate"].Value<bool>(), jo["offset"] == null || jo["offset"].Type == JTokenType.Null ? (ushort?)null : jo["offset"].Value<ushort>(), jo["multiplier"] == null || jo["multiplier"].Type == JTokenType.Null ? (ushort?)null : jo["multiplier"].Value<ushort>(), DeliveryScheduleHelpers.From(jo["schedule"].Value<string>()), jo["unit"].ToObject<ItemUnit>(serializer), jo["limit"] == null || jo["limit"].Type == JTokenType.Null ? (ushort?)null : jo["limit"].Value<ushort>());
        }
    }
}
