/*
 * Pairs a failure type that holds nothing with a Json.NET converter mapping it to {}. On reading,
 * the converter skips the incoming value, whatever its shape, and returns a new instance. The JSON
 * therefore tells the receiver only that this failure happened.
 */
using System;
using IRT.Marshaller;
using Newtonsoft.Json;

namespace Net.Sylerex.Services.Bookkeeper
{
    [JsonConverter(typeof(GrantCommonFailure_JsonNetConverter))]
    public class GrantCommonFailure
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.bookkeeper";
        public static readonly string RTTI_CLASSNAME = "GrantCommonFailure";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.bookkeeper.GrantCommonFailure";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        public GrantCommonFailure() {}

    }

    public class GrantCommonFailure_JsonNetConverter : JsonNetConverter<GrantCommonFailure>
    {
        public override void WriteJson(JsonWriter writer, GrantCommonFailure v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WriteEndObject();
        }

        public override GrantCommonFailure ReadJson(JsonReader reader, Type objectType, GrantCommonFailure existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // The value is skipped rather than read, so the reader ends past it, nested content
            // and all, and any fields in it are discarded.
            reader.Skip();
            return new GrantCommonFailure();
        }
    }
}
