/*
 * FacebookCredentials holds no fields, only its fixed type-name constants. Its converter writes
 * every instance as an empty object {}. On read, it skips the incoming value, however nested, and
 * returns a new instance, so any content in the JSON never reaches the object and both converter
 * methods would need extending for new fields.
 */
using System;
using IRT.Marshaller;
using Newtonsoft.Json;

namespace Net.Sylerex.Services.Fingerprint
{
    [JsonConverter(typeof(FacebookCredentials_JsonNetConverter))]
    public class FacebookCredentials
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.fingerprint";
        public static readonly string RTTI_CLASSNAME = "FacebookCredentials";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.fingerprint.FacebookCredentials";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        public FacebookCredentials() {}

    }

    public class FacebookCredentials_JsonNetConverter : JsonNetConverter<FacebookCredentials>
    {
        public override void WriteJson(JsonWriter writer, FacebookCredentials v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WriteEndObject();
        }

        public override FacebookCredentials ReadJson(JsonReader reader, Type objectType, FacebookCredentials existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // Skip consumes the whole current value, including nested tokens, so the next read in
            // the enclosing object starts at the right place.
            reader.Skip();
            return new FacebookCredentials();
        }
    }
}
