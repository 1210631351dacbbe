/*
 * Declares a field-less failure type whose Json.NET form is always {}. The converter writes an
 * empty object whatever the instance holds. On reading it consumes the incoming value without
 * looking at it and hands back a new instance, so the caller learns only which failure occurred.
 */
using System;
using IRT.Marshaller;
using Newtonsoft.Json;

namespace Net.Sylerex.Services.Bookkeeper
{
    [JsonConverter(typeof(DisposeNotEnoughItemsFailure_JsonNetConverter))]
    public class DisposeNotEnoughItemsFailure
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.bookkeeper";
        public static readonly string RTTI_CLASSNAME = "DisposeNotEnoughItemsFailure";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.bookkeeper.DisposeNotEnoughItemsFailure";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        /// <summary>
        /// Returns the package and class name joined by a dot, which is the value held in
        /// RTTI_FULLCLASSNAME.
        /// </summary>
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        public DisposeNotEnoughItemsFailure() {}

    }

    public class DisposeNotEnoughItemsFailure_JsonNetConverter : JsonNetConverter<DisposeNotEnoughItemsFailure>
    {
        public override void WriteJson(JsonWriter writer, DisposeNotEnoughItemsFailure v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WriteEndObject();
        }

        public override DisposeNotEnoughItemsFailure ReadJson(JsonReader reader, Type objectType, DisposeNotEnoughItemsFailure existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // Skip is needed even though nothing is read. Without it the reader would stay on the
            // value's first token and the surrounding parse would go out of step.
            reader.Skip();
            return new DisposeNotEnoughItemsFailure();
        }
    }
}
