/*
 * Match configuration identified by a MatchConfigID. It implements the polymorphic MatchConfigData
 * so it can travel under that interface, while its own converter reads and writes only the "id"
 * key.
 */
using System;
using IRT;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Net.Sylerex.Services.Rush
{
    [JsonConverter(typeof(MatchConfig_JsonNetConverter))]
    public class MatchConfig : MatchConfigData, IRTTI
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.rush";
        public static readonly string RTTI_CLASSNAME = "MatchConfig";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.rush.MatchConfig";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        public MatchConfig() {}
        public MatchConfig(MatchConfigID id) { Id = id; }

        public MatchConfigID Id { get; set; }
    }

    public class MatchConfig_JsonNetConverter : JsonNetConverter<MatchConfig>
    {
        public override void WriteJson(JsonWriter writer, MatchConfig v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            // The id goes through MatchConfigID's converter, so it is written as one prefixed
            // string.
            writer.WritePropertyName("id"); serializer.Serialize(writer, v.Id);
            writer.WriteEndObject();
        }

        public override MatchConfig ReadJson(JsonReader reader, Type objectType, MatchConfig existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var jo = JObject.Load(reader);
            // A missing "id" key makes jo["id"] null, so this call throws.
            return new MatchConfig(jo["id"].ToObject<MatchConfigID>(serializer));
        }
    }
}
