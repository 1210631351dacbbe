/*
 * GooglePlayAliasData has no fields beyond its fixed type-name constants. Its converter writes an
 * empty object {} every time. On read, it skips the whole incoming value and returns a new
 * instance, so incoming properties are discarded and both converter methods must change together
 * if a field is ever added.
 */
using System;
using IRT.Marshaller;
using Newtonsoft.Json;

namespace Net.Sylerex.Services.Fingerprint
{
    [JsonConverter(typeof(GooglePlayAliasData_JsonNetConverter))]
    public class GooglePlayAliasData
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.fingerprint";
        public static readonly string RTTI_CLASSNAME = "GooglePlayAliasData";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.fingerprint.GooglePlayAliasData";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        public GooglePlayAliasData() {}

    }

    public class GooglePlayAliasData_JsonNetConverter : JsonNetConverter<GooglePlayAliasData>
    {
        public override void WriteJson(JsonWriter writer, GooglePlayAliasData v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WriteEndObject();
        }

        public override GooglePlayAliasData ReadJson(JsonReader reader, Type objectType, GooglePlayAliasData existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // Skip advances past the current value and all its nested content, keeping the reader
            // aligned for whatever the enclosing object holds next.
            reader.Skip();
            return new GooglePlayAliasData();
        }
    }
}
