/*
 * Score is the contract for objects that carry a long Value and can be told apart by full class
 * name. Its converter wraps each instance in a one-property object keyed by that name. On read, it
 * looks the key up in the ScoreStruct registry to build the right class, then lets the serializer
 * fill it in. A class must be in that registry before it can be read back.
 */
using System;
using IRT;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Linq;

namespace Net.Sylerex.Services.Clerk
{
    [JsonConverter(typeof(Score_JsonNetConverter))]
    public interface Score : IRTTI
    {
        long Value { get; set; }
    }

    /// <summary>
    /// Writes {"&lt;full class name&gt;": value} and builds the class registered under that name in ScoreStruct.
    /// </summary>
    public class Score_JsonNetConverter : JsonNetConverter<Score>
    {
        public override void WriteJson(JsonWriter writer, Score value, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WritePropertyName(value.GetFullClassName());
            // The inner object comes from the runtime type's own converter. For ScoreStruct(5) the
            // whole output is {"net.sylerex.services.clerk.Score.Struct": {"value": 5}}.
            serializer.Serialize(writer, value);
            writer.WriteEndObject();
        }

        public override Score ReadJson(JsonReader reader, Type objectType, Score existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // Only the first property is used, so extra keys are ignored. An empty object makes
            // First throw.
            var property = JObject.Load(reader).Properties().First();
            var result = ScoreStruct.CreateInstance(property.Name);
            // Populate fills the instance the registry built instead of constructing a new one, so
            // the registered constructor alone decides the concrete type.
            serializer.Populate(property.Value.CreateReader(), result);
            return (Score)result;
        }
    }
}
