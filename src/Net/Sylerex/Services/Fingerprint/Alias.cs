/*
 * Alias holds a single AliasId. It is written as {"id": ...}, with the id's own converter shaping
 * the value. On read, the object is loaded whole and the "id" token is converted with the same
 * serializer, so the AliasId format is defined in one place.
 */
using System;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Net.Sylerex.Services.Fingerprint
{
    [JsonConverter(typeof(Alias_JsonNetConverter))]
    public class Alias
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.fingerprint";
        public static readonly string RTTI_CLASSNAME = "Alias";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.fingerprint.Alias";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        public Alias() {}
        public Alias(AliasId id) { Id = id; }

        public AliasId Id { get; set; }
    }

    public class Alias_JsonNetConverter : JsonNetConverter<Alias>
    {
        public override void WriteJson(JsonWriter writer, Alias v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            // A null Id is passed to the serializer as is and comes out as JSON null.
            writer.WritePropertyName("id"); serializer.Serialize(writer, v.Id);
            writer.WriteEndObject();
        }

        public override Alias ReadJson(JsonReader reader, Type objectType, Alias existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var jo = JObject.Load(reader);
            // Passing the serializer keeps AliasId's converter in effect. If the "id" key is
            // missing, jo["id"] is null and the ToObject call throws NullReferenceException.
            return new Alias(jo["id"].ToObject<AliasId>(serializer));
        }
    }
}
