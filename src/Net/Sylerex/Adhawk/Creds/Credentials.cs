/*
 * Credentials carries no data beyond its type-name constants, and its converter writes it as an
 * empty JSON object. Reading skips the incoming token, whatever it holds, and returns a new empty
 * instance, so no content is taken from the JSON.
 */
using System;
using IRT.Marshaller;
using Newtonsoft.Json;

namespace Net.Sylerex.Adhawk.Creds
{
    [JsonConverter(typeof(Credentials_JsonNetConverter))]
    public class Credentials
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.adhawk.creds";
        public static readonly string RTTI_CLASSNAME = "Credentials";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.adhawk.creds.Credentials";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        public Credentials() {}

    }

    public class Credentials_JsonNetConverter : JsonNetConverter<Credentials>
    {
        public override void WriteJson(JsonWriter writer, Credentials v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WriteEndObject();
        }

        public override Credentials ReadJson(JsonReader reader, Type objectType, Credentials existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // Skip consumes the current token together with all its children, leaving the reader
            // past it so the enclosing read can carry on.
            reader.Skip();
            return new Credentials();
        }
    }
}
