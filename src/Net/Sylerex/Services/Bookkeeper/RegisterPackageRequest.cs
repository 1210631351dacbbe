/*
 * RegisterPackageRequest is an empty message type with only its RTTI names defined. Its converter
 * always produces {} and ignores whatever object it is handed when reading.
 */
using System;
using IRT.Marshaller;
using Newtonsoft.Json;

namespace Net.Sylerex.Services.Bookkeeper
{
    [JsonConverter(typeof(RegisterPackageRequest_JsonNetConverter))]
    public class RegisterPackageRequest
    {
        /// <summary>
        /// The full class name is the package and the short name joined by a dot, and the instance
        /// getters only return these shared values.
        /// </summary>
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.bookkeeper";
        public static readonly string RTTI_CLASSNAME = "RegisterPackageRequest";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.bookkeeper.RegisterPackageRequest";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        public RegisterPackageRequest() {}

    }

    public class RegisterPackageRequest_JsonNetConverter : JsonNetConverter<RegisterPackageRequest>
    {
        public override void WriteJson(JsonWriter writer, RegisterPackageRequest v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WriteEndObject();
        }

        public override RegisterPackageRequest ReadJson(JsonReader reader, Type objectType, RegisterPackageRequest existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // The incoming value is skipped whole, nested content included, and a new request is
            // returned regardless of existingValue.
            reader.Skip();
            return new RegisterPackageRequest();
        }
    }
}
