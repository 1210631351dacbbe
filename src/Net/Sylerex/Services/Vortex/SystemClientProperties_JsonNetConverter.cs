/*
 * Turns a SystemClientProperties into a one-key JSON object and back. The key carries the concrete
 * class, so reading can choose that class before any field is read. Writing passes the value
 * itself to the serializer, so the concrete class decides the shape of the inner object.
 */
using System;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Linq;

namespace Net.Sylerex.Services.Vortex
{
    /// <summary>
    /// Writes {"&lt;full class name&gt;": value} and builds the class registered under that name in SystemClientPropertiesStruct.
    /// </summary>
    public class SystemClientProperties_JsonNetConverter : JsonNetConverter<SystemClientProperties>
    {
        public override void WriteJson(JsonWriter writer, SystemClientProperties value, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WritePropertyName(value.GetFullClassName());
            serializer.Serialize(writer, value);
            writer.WriteEndObject();
        }

        public override SystemClientProperties ReadJson(JsonReader reader, Type objectType, SystemClientProperties existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // Only the first property is read, and an empty object makes First throw.
            var property = JObject.Load(reader).Properties().First();
            var result = SystemClientPropertiesStruct.CreateInstance(property.Name);
            serializer.Populate(property.Value.CreateReader(), result);
            return (SystemClientProperties)result;
        }
    }
}
