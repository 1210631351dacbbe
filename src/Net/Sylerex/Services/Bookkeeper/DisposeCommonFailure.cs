/*
 * Defines a failure type that carries no data, plus its Json.NET converter, so the value always
 * travels as an empty JSON object. Writing ignores the instance entirely. Reading discards the
 * incoming value and returns a new instance, so only the kind of failure is conveyed.
 */
using System;
using IRT.Marshaller;
using Newtonsoft.Json;

namespace Net.Sylerex.Services.Bookkeeper
{
    [JsonConverter(typeof(DisposeCommonFailure_JsonNetConverter))]
    public class DisposeCommonFailure
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.bookkeeper";
        public static readonly string RTTI_CLASSNAME = "DisposeCommonFailure";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.bookkeeper.DisposeCommonFailure";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        public DisposeCommonFailure() {}

    }

    public class DisposeCommonFailure_JsonNetConverter : JsonNetConverter<DisposeCommonFailure>
    {
        public override void WriteJson(JsonWriter writer, DisposeCommonFailure v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WriteEndObject();
        }

        public override DisposeCommonFailure ReadJson(JsonReader reader, Type objectType, DisposeCommonFailure existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // Skip moves past the whole current value, including nested content, and leaves the
            // reader positioned for whatever follows. Any fields a sender includes are dropped.
            reader.Skip();
            return new DisposeCommonFailure();
        }
    }
}
