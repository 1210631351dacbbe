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
        public Iterator(int offset, int limit) { Offset = offset; Limit = limit; }

        public int Offset { get; set; }
        public int Limit { get; set; }
    }

    public class Iterator_JsonNetConverter : JsonNetConverter<Iterator>
    {
        public override void WriteJson(JsonWriter writer, Iterator v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WritePropertyName("offset"); writer.WriteValue(v.Offset);
            writer.WritePropertyName("limit"); writer.WriteValue(v.Limit);
            writer.WriteEndObject();
        }

        public override Iterator ReadJson(JsonReader reader, Type objectType, Iterator existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var jo = JObject.Load(reader);
            return new Iterator(jo["offset"].Value<int>(), jo["limit"].Value<int>());
        }
    }
}
