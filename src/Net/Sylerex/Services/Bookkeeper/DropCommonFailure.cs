/*
 * Represents a field-less failure and its Json.NET converter, which always writes an empty object.
 * On reading, the converter drops whatever value it meets and returns a new instance, so only the
 * fact of this failure crosses the wire.
 */
using System;
using IRT.Marshaller;
using Newtonsoft.Json;

namespace Net.Sylerex.Services.Bookkeeper
{
    [JsonConverter(typeof(DropCommonFailure_JsonNetConverter))]
    public class DropCommonFailure
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.bookkeeper";
        public static readonly string RTTI_CLASSNAME = "DropCommonFailure";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.bookkeeper.DropCommonFailure";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        public DropCommonFailure() {}

    }

    public class DropCommonFailure_JsonNetConverter : JsonNetConverter<DropCommonFailure>
    {
        public override void WriteJson(JsonWriter writer, DropCommonFailure v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WriteEndObject();
        }

        public override DropCommonFailure ReadJson(JsonReader reader, Type objectType, DropCommonFailure existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // Skip advances over the full value, nested parts included, so the caller's parse
            // continues at the following token; any content sent here is lost.
            reader.Skip();
            return new DropCommonFailure();
        }
    }
}
