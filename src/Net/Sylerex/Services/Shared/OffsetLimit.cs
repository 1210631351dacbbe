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
        public OffsetLimit(int offset, int limit) { Offset = offset; Limit = limit; }

        public int Offset { get; set; }
        public int Limit { get; set; }
    }

    public class OffsetLimit_JsonNetConverter : JsonNetConverter<OffsetLimit>
    {
        public override void WriteJson(JsonWriter writer, OffsetLimit v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WritePropertyName("offset"); writer.WriteValue(v.Offset);
            writer.WritePropertyName("limit"); writer.WriteValue(v.Limit);
            writer.WriteEndObject();
        }

        public override OffsetLimit ReadJson(JsonReader reader, Type objectType, OffsetLimit existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var jo = JObject.Load(reader);
            return new OffsetLimit(jo["offset"].Value<int>(), jo["limit"].Value<int>());
        }
    }
}
