/*
 * RegisterItemRequest holds no fields. It reports fixed RTTI names and is tied to a converter that
 * always writes an empty JSON object, and on reading throws away the incoming token and returns a
 * fresh instance.
 */
using System;
using IRT.Marshaller;
using Newtonsoft.Json;

namespace Net.Sylerex.Services.Bookkeeper
{
    [JsonConverter(typeof(RegisterItemRequest_JsonNetConverter))]
    public class RegisterItemRequest
    {
        /// <summary>
        /// The three getters return these static strings, so every instance reports the same names.
        /// </summary>
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.bookkeeper";
        public static readonly string RTTI_CLASSNAME = "RegisterItemRequest";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.bookkeeper.RegisterItemRequest";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        public RegisterItemRequest() {}

    }

    public class RegisterItemRequest_JsonNetConverter : JsonNetConverter<RegisterItemRequest>
    {
        public override void WriteJson(JsonWriter writer, RegisterItemRequest v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WriteEndObject();
        }

        public override RegisterItemRequest ReadJson(JsonReader reader, Type objectType, RegisterItemRequest existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // Skip moves past the current token and everything nested in it, so any content sent
            // is dropped.
            reader.Skip();
            return new RegisterItemRequest();
        }
    }
}
