/*
 * Turns a SystemServerProperties into a one-key JSON object and back. The key carries the concrete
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
    /// Writes {"&lt;full class name&gt;": value} and builds the class registered under that name in SystemServerPropertiesStruct.
    /// </summary>
    public class SystemServerProperties_JsonNetConverter : JsonNetConverter<SystemServerProperties>
    {
        public override void WriteJson(JsonWriter writer, SystemServerProperties value, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WritePropertyName(value.GetFullClassName());
            serializer.Serialize(writer, value);
            writer.WriteEndObject();
        }

        public override SystemServerProperties ReadJson(JsonReader reader, Type objectType, SystemServerProperties existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // Only the first property counts. An empty object makes First throw, and a name
            // missing from the registry throws "Unknown class name".
            var property = JObject.Load(reader).Properties().First();
            var result = SystemServerPropertiesStruct.CreateInstance(property.Name);
            serializer.Populate(property.Value.CreateReader(), result);
            return (SystemServerProperties)result;
        }
    }
}
