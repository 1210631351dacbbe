/*
 * LoginResponse carries no data, only its fixed RTTI names in the auth package. Its converter
 * writes an empty JSON object and, on reading, skips the whole incoming value and returns a new
 * empty instance.
 */
using System;
using IRT.Marshaller;
using Newtonsoft.Json;

namespace Net.Sylerex.Octopus.Auth
{
    [JsonConverter(typeof(LoginResponse_JsonNetConverter))]
    public class LoginResponse
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.auth";
        public static readonly string RTTI_CLASSNAME = "LoginResponse";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.auth.LoginResponse";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        public LoginResponse() {}

    }

    public class LoginResponse_JsonNetConverter : JsonNetConverter<LoginResponse>
    {
        public override void WriteJson(JsonWriter writer, LoginResponse v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            // Always produces {}, because there are no properties to write.
            writer.WriteEndObject();
        }

        public override LoginResponse ReadJson(JsonReader reader, Type objectType, LoginResponse existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // The entire incoming value is skipped, nested objects included, so the reader is left
            // after it and the content is never read.
            reader.Skip();
            return new LoginResponse();
        }
    }
}
