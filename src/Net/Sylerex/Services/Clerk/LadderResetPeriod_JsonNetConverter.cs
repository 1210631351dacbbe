/*
 * Converts LadderResetPeriod to and from a JSON object with a required type entry and optional
 * current and nextAt entries. The type is wrapped by hand into the same one-key {full class name:
 * value} shape that the Reset converter writes. On reading, it is handed to the serializer as a
 * Reset so that converter rebuilds the concrete class.
 */
using System;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Net.Sylerex.Services.Clerk
{
    public class LadderResetPeriod_JsonNetConverter : JsonNetConverter<LadderResetPeriod>
    {
        public override void WriteJson(JsonWriter writer, LadderResetPeriod v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            // Type must not be null, because its full class name is read to form the wrapper key.
            writer.WritePropertyName("type"); writer.WriteStartObject(); writer.WritePropertyName(v.Type.GetFullClassName()); serializer.Serialize(writer, v.Type); writer.WriteEndObject();
            // current and nextAt are omitted when null; for example, Current = 3 writes "current":
            // 3.
            if (v.Current != null) { writer.WritePropertyName("current"); writer.WriteValue(v.Current.Value); }
            if (v.NextAt != null) { writer.WritePropertyName("nextAt"); writer.WriteValue(v.NextAt.Value.ToString(v.NextAt.Value.Kind == DateTimeKind.Utc ? JsonNetTimeFormats.TsuDefault : JsonNetTimeFormats.TszDefault)); }
            writer.WriteEndObject();
        }

        public override LadderResetPeriod ReadJson(JsonReader reader, Type objectType, LadderResetPeriod existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var jo = JObject.Load(reader);
            // current and nextAt become null when absent or JSON null. A present nextAt is parsed
            // with the Tsz format under the invariant culture.
            return new LadderResetPeriod(jo["type"].ToObject<Reset>(serializer), jo["current"] == null || jo["current"].Type == JTokenType.Null ? (int?)null : jo["current"].Value<int>(), jo["nextAt"] == null || jo["nextAt"].Type == JTokenType.Null ? (DateTime?)null : DateTime.ParseExact(jo["nextAt"].Value<string>(), JsonNetTimeFormats.Tsz, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None));
        }
    }
}
