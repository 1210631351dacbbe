/*
 * Wraps a Guid as a typed identifier whose text form is IdentityId# followed by the URI-escaped
 * Guid; ToString produces that text and From parses it back. Equality and hashing follow the Guid.
 * The converter writes and reads the text as a single JSON string.
 */
namespace Net.Sylerex.Services.Fingerprint {
    using System;
    using Newtonsoft.Json;
    using IRT.Marshaller;

    [JsonConverter(typeof(IdentityId_JsonNetConverter))]
    public class IdentityId {
        public IdentityId() {
        }
        public IdentityId(Guid value){
            Value = value;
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


        /// <summary>
        /// Equals and GetHashCode compare the Guid, so a dictionary keyed by IdentityId matches
        /// keys by Guid, not by reference.
        /// </summary>
        public Guid Value { get; set; }

        public override string ToString() {
            // Guid.ToString gives hex digits and hyphens, which EscapeDataString leaves unchanged,
            // so the result is the prefix plus the 36-character Guid.
            var unpackStr = Uri.EscapeDataString(Value.ToString());
            return "IdentityId#" + unpackStr;
        }

        public override bool Equals(object obj) {
            var other = obj as IdentityId;
            return other != null && Value.Equals(other.Value);
        }

        public override int GetHashCode() {
            return Value.GetHashCode();
        }

        public static IdentityId From(string value) {
            if (value == null) { throw new ArgumentNullException("value"); }
            if (!value.StartsWith("IdentityId#", StringComparison.Ordinal)) {
                throw new ArgumentException(string.Format("Expected identifier for type IdentityId, got {0}", value));
            }
            // 11 is the length of the IdentityId# prefix. Splitting on ':' must give exactly one
            // part, so any colon is rejected: IdentityId#a:b splits into two parts and throws
            // ArgumentException.
            var unpacked = value.Substring(11, value.Length - 11).Split(idSplitter, StringSplitOptions.None);
            if (unpacked.Length != 1) {
                throw new ArgumentException(string.Format("Expected identifier for type IdentityId with 1 parts, got {0} in string {1}", unpacked.Length, value));
            }
            // An empty remainder, as in the bare prefix IdentityId#, passes the one-part check but
            // makes the Guid constructor throw FormatException, as does any other text that is not
            // a Guid.
            return new IdentityId{
                Value = new Guid(Uri.UnescapeDataString(unpacked[0]))
            };
        }

        private static char[] idSplitter = new char[] { ':' };
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.fingerprint";
        public static readonly string RTTI_CLASSNAME = "IdentityId";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.fingerprint.IdentityId";
    }


    public class IdentityId_JsonNetConverter : JsonNetConverter<IdentityId> {
        public override void  WriteJson(Newtonsoft.Json.JsonWriter writer, IdentityId value, Newtonsoft.Json.JsonSerializer serializer) {
            writer.WriteValue(value.ToString());
        }

        public override IdentityId ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, IdentityId existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer) {
            // reader.Value must be a string; a JSON null reaches From as null and throws
            // ArgumentNullException.
            return IdentityId.From((string)reader.Value);
        }
    }
}
