/*
 * Defines an alias-data type with no fields, plus a converter that writes it as an empty JSON
 * object and reads any JSON value back as a new empty instance.
 */
namespace Net.Sylerex.Services.Fingerprint {
    using System;
    using Newtonsoft.Json;
    using IRT.Marshaller;
	

	[JsonConverter(typeof(IdentityAliasData_JsonNetConverter))]
    public class IdentityAliasData {
        public IdentityAliasData() {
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


        public static readonly string RTTI_PACKAGE = "net.sylerex.services.fingerprint";
        public static readonly string RTTI_CLASSNAME = "IdentityAliasData";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.fingerprint.IdentityAliasData";
    }


    public class IdentityAliasData_JsonNetConverter : JsonNetConverter<IdentityAliasData> {
        public override void WriteJson(Newtonsoft.Json.JsonWriter writer, IdentityAliasData v, Newtonsoft.Json.JsonSerializer serializer) {
            writer.WriteStartObject();
            writer.WriteEndObject();
        }

        public override IdentityAliasData ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, IdentityAliasData existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer) {
            // Skip consumes the entire current value, nested content included. The reader is left
            // just past it, and everything inside is discarded.
            reader.Skip();
			return new IdentityAliasData();
        }
    }
}
