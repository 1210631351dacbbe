/*
 * Converts any MultiDecision by wrapping it in a one-key object whose key is the runtime class
 * name, so that reading can pick the concrete class. For example, a MultiDecisionStruct becomes
 * {"net.sylerex.octopus.apps.MultiDecision.Struct": {"decisions": [...]}}.
 */
using System;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Linq;

namespace Net.Sylerex.Octopus.Apps
{
    /// <summary>
    /// Writes {"&lt;full class name&gt;": value} and builds the class registered under that name in MultiDecisionStruct.
    /// </summary>
    public class MultiDecision_JsonNetConverter : JsonNetConverter<MultiDecision>
    {
        public override void WriteJson(JsonWriter writer, MultiDecision value, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WritePropertyName(value.GetFullClassName());
            // The inner object is written by the serializer for the value's runtime type.
            serializer.Serialize(writer, value);
            writer.WriteEndObject();
        }

        public override MultiDecision ReadJson(JsonReader reader, Type objectType, MultiDecision existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // Only the first property is used. Any extra keys are ignored, and an empty object
            // throws.
            var property = JObject.Load(reader).Properties().First();
            var result = MultiDecisionStruct.CreateInstance(property.Name);
            // Populate fills the fresh instance from the inner value instead of constructing
            // another object.
            serializer.Populate(property.Value.CreateReader(), result);
            return (MultiDecision)result;
        }
    }
}
