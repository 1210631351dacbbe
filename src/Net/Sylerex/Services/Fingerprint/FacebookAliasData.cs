/*
 * FacebookAliasData has no fields beyond its fixed type-name constants. Its converter therefore
 * writes an empty object {}. On read, it skips the incoming value in full and returns a new
 * instance, so any properties sent in the JSON are ignored and the type always round-trips as
 * empty.
 */
using System;
using IRT.Marshaller;
using Newtonsoft.Json;

namespace Net.Sylerex.Services.Fingerprint
{
    [JsonConverter(typeof(FacebookAliasData_JsonNetConverter))]
    public class FacebookAliasData
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.fingerprint";
        public static readonly string RTTI_CLASSNAME = "FacebookAliasData";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.fingerprint.FacebookAliasData";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        public FacebookAliasData() {}

    }

    public class FacebookAliasData_JsonNetConverter : JsonNetConverter<FacebookAliasData>
    {
        public override void WriteJson(JsonWriter writer, FacebookAliasData v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WriteEndObject();
        }

        public override FacebookAliasData ReadJson(JsonReader reader, Type objectType, FacebookAliasData existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // Skip passes over the current value and everything nested inside it, so the
            // surrounding reader lands on the following token.
            reader.Skip();
            return new FacebookAliasData();
        }
    }
}
