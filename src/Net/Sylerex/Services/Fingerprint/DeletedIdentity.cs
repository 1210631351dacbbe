/*
 * DeletedIdentity holds the IdentityId of an identity and serializes as {"identity": ...}. The
 * id's value is shaped by IdentityId's own converter. Reading loads the whole object and converts
 * the "identity" token with the same serializer, so the id's wire format stays defined only by
 * IdentityId's converter.
 */
using System;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Net.Sylerex.Services.Fingerprint
{
    [JsonConverter(typeof(DeletedIdentity_JsonNetConverter))]
    public class DeletedIdentity
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.fingerprint";
        public static readonly string RTTI_CLASSNAME = "DeletedIdentity";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.fingerprint.DeletedIdentity";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        public DeletedIdentity() {}
        public DeletedIdentity(IdentityId identity) { Identity = identity; }

        public IdentityId Identity { get; set; }
    }

    public class DeletedIdentity_JsonNetConverter : JsonNetConverter<DeletedIdentity>
    {
        public override void WriteJson(JsonWriter writer, DeletedIdentity v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            // A null Identity is handed to the serializer unchanged and is written as JSON null.
            writer.WritePropertyName("identity"); serializer.Serialize(writer, v.Identity);
            writer.WriteEndObject();
        }

        public override DeletedIdentity ReadJson(JsonReader reader, Type objectType, DeletedIdentity existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var jo = JObject.Load(reader);
            // If the "identity" key is absent, the indexer returns null and the ToObject call
            // throws NullReferenceException. Extra keys are ignored.
            return new DeletedIdentity(jo["identity"].ToObject<IdentityId>(serializer));
        }
    }
}
