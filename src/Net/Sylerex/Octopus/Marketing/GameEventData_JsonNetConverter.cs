/*
 * Serializes any GameEventData inside a one-property wrapper whose key names the concrete class.
 * On reading, it uses GameEventDataStruct's registry to create that class and then fills it.
 * Writing hands the value back to the serializer, so the concrete class's own converter produces
 * the inner object.
 */
using System;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Net.Sylerex.Octopus.Auth;
using Net.Sylerex.Octopus.Common;
using System.Linq;

namespace Net.Sylerex.Octopus.Marketing
{
    /// <summary>
    /// Writes {"&lt;full class name&gt;": value} and builds the class registered under that name in GameEventDataStruct.
    /// </summary>
    public class GameEventData_JsonNetConverter : JsonNetConverter<GameEventData>
    {
        public override void WriteJson(JsonWriter writer, GameEventData value, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WritePropertyName(value.GetFullClassName());
            serializer.Serialize(writer, value);
            writer.WriteEndObject();
        }

        public override GameEventData ReadJson(JsonReader reader, Type objectType, GameEventData existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // Only the first property counts, and an empty object makes First throw.
            var property = JObject.Load(reader).Properties().First();
            var result = GameEventDataStruct.CreateInstance(property.Name);
            serializer.Populate(property.Value.CreateReader(), result);
            return (GameEventData)result;
        }
    }
}
