/*
 * Holds a paging window (a limit and an offset) and maps it to {"limit":…, "offset":…} through the
 * converter named in the attribute. ReadJson reads those two keys back into the two-argument
 * constructor; for example, new Iterator(20, 40) is written as {"limit":20,"offset":40} and read
 * back with the same values.
 */
using System;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Net.Sylerex.Octopus.Common
{
    [JsonConverter(typeof(Iterator_JsonNetConverter))]
    public class Iterator
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.common";
        public static readonly string RTTI_CLASSNAME = "Iterator";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.common.Iterator";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        public Iterator() {}
        public Iterator(short limit, int offset) { Limit = limit; Offset = offset; }

        /// <summary>
        /// Stored as a short, so only limits from -32768 to 32767 survive a round trip.
        /// </summary>
        public short Limit { get; set; }
        /// <summary>
        /// Offset is an int, which gives it a wider range than Limit.
        /// </summary>
        public int Offset { get; set; }
    }

    public class Iterator_JsonNetConverter : JsonNetConverter<Iterator>
    {
        public override void WriteJson(JsonWriter writer, Iterator v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WritePropertyName("limit"); writer.WriteValue(v.Limit);
            writer.WritePropertyName("offset"); writer.WriteValue(v.Offset);
            writer.WriteEndObject();
        }

        public override Iterator ReadJson(JsonReader reader, Type objectType, Iterator existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var jo = JObject.Load(reader);
            return new Iterator(jo["limit"].Value<short>(), jo["offset"].Value<int>());
        }
    }
}
