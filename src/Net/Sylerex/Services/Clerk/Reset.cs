/*
 * Declares the Reset marker interface and the converter that gives every Reset the same JSON
 * shape. That shape is a one-key object whose key is the concrete class's full RTTI name and whose
 * value is the object's own serialization.
 */
using System;
using IRT;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Linq;

namespace Net.Sylerex.Services.Clerk
{
    [JsonConverter(typeof(Reset_JsonNetConverter))]
    public interface Reset : IRTTI
    {
    }

    /// <summary>
    /// Writes {"&lt;full class name&gt;": value} and builds the class registered under that name in ResetStruct.
    /// </summary>
    public class Reset_JsonNetConverter : JsonNetConverter<Reset>
    {
        public override void WriteJson(JsonWriter writer, Reset value, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WritePropertyName(value.GetFullClassName());
            serializer.Serialize(writer, value);
            writer.WriteEndObject();
        }

        public override Reset ReadJson(JsonReader reader, Type objectType, Reset existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // Only the first property is used. An empty object makes First throw, and a key not in
            // ResetStruct's table throws from CreateInstance.
            var property = JObject.Load(reader).Properties().First();
            var result = ResetStruct.CreateInstance(property.Name);
            serializer.Populate(property.Value.CreateReader(), result);
            return (Reset)result;
        }
    }
}
