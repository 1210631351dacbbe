/*
 * Gives a failure case with no fields a Json.NET mapping that always writes {}. On reading it
 * throws away whatever value is present and returns a new instance, so only the type is conveyed.
 */
using System;
using IRT.Marshaller;
using Newtonsoft.Json;

namespace Net.Sylerex.Services.Bookkeeper
{
    [JsonConverter(typeof(DisposeUnknownItemsFailure_JsonNetConverter))]
    public class DisposeUnknownItemsFailure
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.bookkeeper";
        public static readonly string RTTI_CLASSNAME = "DisposeUnknownItemsFailure";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.bookkeeper.DisposeUnknownItemsFailure";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        public DisposeUnknownItemsFailure() {}

    }

    public class DisposeUnknownItemsFailure_JsonNetConverter : JsonNetConverter<DisposeUnknownItemsFailure>
    {
        /// <summary>
        /// The parameter v is never read, because an instance has no state to write; the output is
        /// always {}.
        /// </summary>
        public override void WriteJson(JsonWriter writer, DisposeUnknownItemsFailure v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WriteEndObject();
        }

        public override DisposeUnknownItemsFailure ReadJson(JsonReader reader, Type objectType, DisposeUnknownItemsFailure existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // Consuming the value with Skip keeps the reader aligned for the next token even
            // though no data is taken from it.
            reader.Skip();
            return new DisposeUnknownItemsFailure();
        }
    }
}
