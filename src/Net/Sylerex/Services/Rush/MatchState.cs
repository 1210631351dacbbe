/*
 * Marker interface for polymorphic match state, plus the converter that keeps the concrete class
 * across a JSON round trip.
 */
using System;
using IRT;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Linq;

namespace Net.Sylerex.Services.Rush
{
    [JsonConverter(typeof(MatchState_JsonNetConverter))]
    public interface MatchState : IRTTI
    {
    }

    /// <summary>
    /// Writes {"&lt;full class name&gt;": value} and builds the class registered under that name in MatchStateStruct.
    /// </summary>
    public class MatchState_JsonNetConverter : JsonNetConverter<MatchState>
    {
        public override void WriteJson(JsonWriter writer, MatchState value, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            // The key is the runtime class's full name, which reading looks up in
            // MatchStateStruct's registry.
            writer.WritePropertyName(value.GetFullClassName());
            serializer.Serialize(writer, value);
            writer.WriteEndObject();
        }

        public override MatchState ReadJson(JsonReader reader, Type objectType, MatchState existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // Only the first property is read; an empty object makes First() throw
            // InvalidOperationException.
            var property = JObject.Load(reader).Properties().First();
            // An unregistered name throws with that name in the message.
            var result = MatchStateStruct.CreateInstance(property.Name);
            // Populate fills the fresh instance in place from the inner object, matching
            // properties by name.
            serializer.Populate(property.Value.CreateReader(), result);
            return (MatchState)result;
        }
    }
}
