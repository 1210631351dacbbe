/*
 * Holds an identity's creation timestamp and converts it to and from a JSON object with a single
 * createdTimestamp string property.
 */
namespace Net.Sylerex.Services.Fingerprint {
    using System;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using IRT.Marshaller;
	

	[JsonConverter(typeof(IdentityMetadata_JsonNetConverter))]
    public class IdentityMetadata {
        /// <summary>
        /// Leaves CreatedTimestamp at default(DateTime), whose Kind is Unspecified, so the
        /// converter writes it with TszDefault.
        /// </summary>
        public IdentityMetadata() {
        }
        public IdentityMetadata(DateTime createdTimestamp){
            CreatedTimestamp = createdTimestamp;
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


        public DateTime CreatedTimestamp { get; set; }

        public static readonly string RTTI_PACKAGE = "net.sylerex.services.fingerprint";
        public static readonly string RTTI_CLASSNAME = "IdentityMetadata";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.fingerprint.IdentityMetadata";
    }


    public class IdentityMetadata_JsonNetConverter : JsonNetConverter<IdentityMetadata> {
        public override void WriteJson(Newtonsoft.Json.JsonWriter writer, IdentityMetadata v, Newtonsoft.Json.JsonSerializer serializer) {
            writer.WriteStartObject();
            writer.WritePropertyName("createdTimestamp");
            // The format depends on Kind: a Utc value is written with TsuDefault, and a Local or
            // Unspecified value with TszDefault.
            writer.WriteValue(v.CreatedTimestamp.ToString(v.CreatedTimestamp.Kind == System.DateTimeKind.Utc ? JsonNetTimeFormats.TsuDefault : JsonNetTimeFormats.TszDefault));
            writer.WriteEndObject();
        }

        public override IdentityMetadata ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, IdentityMetadata existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer) {
            Newtonsoft.Json.Linq.JObject o = Newtonsoft.Json.Linq.JObject.Load(reader);
            // Parsing always uses JsonNetTimeFormats.Tsz with the invariant culture, whichever
            // format wrote the value; text that matches none of it throws FormatException.
            return new IdentityMetadata(
                createdTimestamp: DateTime.ParseExact(o["createdTimestamp"].Value<string>(), JsonNetTimeFormats.Tsz, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None)
            );
        }
    }
}
