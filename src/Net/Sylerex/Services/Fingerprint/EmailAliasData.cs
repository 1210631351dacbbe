/*
 * EmailAliasData carries no fields, only its fixed type-name constants. Its converter emits an
 * empty object {} on write. On read, it skips whatever value is present and constructs a fresh
 * instance, so any incoming properties are dropped and both converter methods must change if a
 * field is added.
 */
using System;
using IRT.Marshaller;
using Newtonsoft.Json;

namespace Net.Sylerex.Services.Fingerprint
{
    [JsonConverter(typeof(EmailAliasData_JsonNetConverter))]
    public class EmailAliasData
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.fingerprint";
        public static readonly string RTTI_CLASSNAME = "EmailAliasData";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.fingerprint.EmailAliasData";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        public EmailAliasData() {}

    }

    public class EmailAliasData_JsonNetConverter : JsonNetConverter<EmailAliasData>
    {
        public override void WriteJson(JsonWriter writer, EmailAliasData v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WriteEndObject();
        }

        public override EmailAliasData ReadJson(JsonReader reader, Type objectType, EmailAliasData existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // Skip consumes the full current value, including nested objects and arrays, so the
            // enclosing read stays aligned on the next token.
            reader.Skip();
            return new EmailAliasData();
        }
    }
}
