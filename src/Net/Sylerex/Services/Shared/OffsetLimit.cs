/*
 * Describes a page request as a short Limit and an int Offset, serialized as {"limit": …,
 * "offset": …}. ReadJson feeds the values to the constructor in the order limit then offset. The
 * constructor's parameter order therefore has to stay in step with that call.
 */
using System;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Net.Sylerex.Services.Shared
{
    [JsonConverter(typeof(OffsetLimit_JsonNetConverter))]
    public class OffsetLimit
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.shared";
        public static readonly string RTTI_CLASSNAME = "OffsetLimit";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.shared.OffsetLimit";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        public OffsetLimit() {}
        /// <summary>
        /// Limit comes first; reversing these parameters would silently swap the fields on every
        /// read through the converter.
        /// </summary>
        public OffsetLimit(short limit, int offset) { Limit = limit; Offset = offset; }

        public short Limit { get; set; }
        public int Offset { get; set; }
    }

    public class OffsetLimit_JsonNetConverter : JsonNetConverter<OffsetLimit>
    {
        public override void WriteJson(JsonWriter writer, OffsetLimit v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WritePropertyName("limit"); writer.WriteValue(v.Limit);
            writer.WritePropertyName("offset"); writer.WriteValue(v.Offset);
            writer.WriteEndObject();
        }

        public override OffsetLimit ReadJson(JsonReader reader, Type objectType, OffsetLimit existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var jo = JObject.Load(reader);
            // Limit goes through a conversion to short, so a JSON limit of 40000 fails rather than
            // being clamped. Offset accepts the full int range.
            return new OffsetLimit(jo["limit"].Value<short>(), jo["offset"].Value<int>());
        }
    }
}
