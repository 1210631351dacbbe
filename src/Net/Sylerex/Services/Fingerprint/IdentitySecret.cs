/*
 * Carries one shared-secret string and converts it to and from a JSON object with a single
 * sharedSecret property.
 */
namespace Net.Sylerex.Services.Fingerprint {
    using System;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using IRT.Marshaller;

    [JsonConverter(typeof(IdentitySecret_JsonNetConverter))]
    public class IdentitySecret {
        public IdentitySecret() {
        }
        /// <summary>
        /// Stores the string as given, with no checks, so null is accepted.
        /// </summary>
        public IdentitySecret(string sharedSecret){
            SharedSecret = sharedSecret;
        }

        public string GetPackageName() {
            return RTTI_PACKAGE;
        }

        public string GetClassName() {
            return RTTI_CLASSNAME;
        }

        public string GetFullClassName() {
            return RTTI_FULLCLASSNAME;
        }


        public string SharedSecret { get; set; }

        public static readonly string RTTI_PACKAGE = "net.sylerex.services.fingerprint";
        public static readonly string RTTI_CLASSNAME = "IdentitySecret";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.fingerprint.IdentitySecret";
    }


    public class IdentitySecret_JsonNetConverter : JsonNetConverter<IdentitySecret> {
        public override void WriteJson(Newtonsoft.Json.JsonWriter writer, IdentitySecret v, Newtonsoft.Json.JsonSerializer serializer) {
            writer.WriteStartObject();
            writer.WritePropertyName("sharedSecret");
            // Writes the string as a JSON string value; a null SharedSecret is written as JSON
            // null.
            writer.WriteValue(v.SharedSecret);
            writer.WriteEndObject();
        }

        public override IdentitySecret ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, IdentitySecret existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer) {
            // Loads the whole object but reads only sharedSecret. Other properties are ignored,
            // and a missing sharedSecret makes the read throw.
            Newtonsoft.Json.Linq.JObject o = Newtonsoft.Json.Linq.JObject.Load(reader);
            return new IdentitySecret(
                sharedSecret: o["sharedSecret"].Value<string>()
            );
        }
    }
}
