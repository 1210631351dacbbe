/*
 * Declares a polymorphic failure type. In JSON it appears as an object with exactly one property,
 * named by the concrete class's full class name, whose value is that instance's own JSON. Reading
 * maps the property name to a class through the TgFailureStruct registry and fills a new instance
 * of that class from the value.
 */
using System;
using IRT;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Linq;

namespace Net.Sylerex.Services.Shared
{
    [JsonConverter(typeof(TgFailure_JsonNetConverter))]
    public interface TgFailure : IRTTI
    {
    }

    /// <summary>
    /// Writes {"&lt;full class name&gt;": value} and builds the class registered under that name in TgFailureStruct.
    /// </summary>
    public class TgFailure_JsonNetConverter : JsonNetConverter<TgFailure>
    {
        public override void WriteJson(JsonWriter writer, TgFailure value, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            // GetFullClassName on the runtime object supplies the key, so the name written is the
            // concrete class's RTTI_FULLCLASSNAME, for example
            // "net.sylerex.services.shared.TgFailure.Struct".
            writer.WritePropertyName(value.GetFullClassName());
            serializer.Serialize(writer, value);
            writer.WriteEndObject();
        }

        public override TgFailure ReadJson(JsonReader reader, Type objectType, TgFailure existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // Only the first property is used. Extra properties are ignored, and an empty object
            // makes First throw InvalidOperationException.
            var property = JObject.Load(reader).Properties().First();
            var result = TgFailureStruct.CreateInstance(property.Name);
            // Populate fills the object that the registry created instead of building a new one,
            // so the concrete class chosen by name decides which members are set.
            serializer.Populate(property.Value.CreateReader(), result);
            return (TgFailure)result;
        }
    }
}
