/*
 * Marker interface for polymorphic match configuration data, plus the converter that keeps the
 * concrete class across a JSON round trip.
 */
using System;
using IRT;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Linq;

namespace Net.Sylerex.Services.Rush
{
    [JsonConverter(typeof(MatchConfigData_JsonNetConverter))]
    public interface MatchConfigData : IRTTI
    {
    }

    /// <summary>
    /// Writes {"&lt;full class name&gt;": value} and builds the class registered under that name in MatchConfigDataStruct.
    /// </summary>
    public class MatchConfigData_JsonNetConverter : JsonNetConverter<MatchConfigData>
    {
        public override void WriteJson(JsonWriter writer, MatchConfigData value, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            // The key comes from the runtime object's GetFullClassName, so it must equal the name
            // that class is registered under for reading to find it.
            writer.WritePropertyName(value.GetFullClassName());
            serializer.Serialize(writer, value);
            writer.WriteEndObject();
        }

        public override MatchConfigData ReadJson(JsonReader reader, Type objectType, MatchConfigData existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // Only the first property is read, so extra keys are ignored; an empty object makes
            // First() throw InvalidOperationException.
            var property = JObject.Load(reader).Properties().First();
            // An unregistered name throws from CreateInstance with that name in the message.
            var result = MatchConfigDataStruct.CreateInstance(property.Name);
            // Populate fills the new instance in place from the inner object, matching properties
            // by name.
            serializer.Populate(property.Value.CreateReader(), result);
            return (MatchConfigData)result;
        }
    }
}
