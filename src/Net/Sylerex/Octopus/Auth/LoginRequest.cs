/*
 * LoginRequest has no fields, only its fixed RTTI names in the auth package. Its converter sends
 * it as an empty JSON object and, when reading, skips whatever value arrives and returns a new
 * instance.
 */
using System;
using IRT.Marshaller;
using Newtonsoft.Json;

namespace Net.Sylerex.Octopus.Auth
{
    [JsonConverter(typeof(LoginRequest_JsonNetConverter))]
    public class LoginRequest
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.auth";
        public static readonly string RTTI_CLASSNAME = "LoginRequest";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.auth.LoginRequest";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        public LoginRequest() {}

    }

    public class LoginRequest_JsonNetConverter : JsonNetConverter<LoginRequest>
    {
        public override void WriteJson(JsonWriter writer, LoginRequest v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            // The request is always written as {}.
            writer.WriteEndObject();
        }

        public override LoginRequest ReadJson(JsonReader reader, Type objectType, LoginRequest existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // Skip consumes the full value and its children, so the reader ends up after it. Any
            // fields sent in the input are discarded.
            reader.Skip();
            return new LoginRequest();
        }
    }
}
