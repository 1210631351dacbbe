/*
 * Converts any MultiOutDecisionNode by nesting it under a single key that holds its runtime class
 * name. For example, a MultiOutDecisionNodeStruct is written as
 * {"net.sylerex.octopus.apps.MultiOutDecisionNode.Struct": {"default": ..., "decisions": [...],
 * "name": ..., "id": ...}}.
 */
using System;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Linq;

namespace Net.Sylerex.Octopus.Apps
{
    /// <summary>
    /// Writes {"&lt;full class name&gt;": value} and builds the class registered under that name in MultiOutDecisionNodeStruct.
    /// </summary>
    public class MultiOutDecisionNode_JsonNetConverter : JsonNetConverter<MultiOutDecisionNode>
    {
        public override void WriteJson(JsonWriter writer, MultiOutDecisionNode value, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WritePropertyName(value.GetFullClassName());
            // The serializer writes the inner object using the value's runtime type.
            serializer.Serialize(writer, value);
            writer.WriteEndObject();
        }

        public override MultiOutDecisionNode ReadJson(JsonReader reader, Type objectType, MultiOutDecisionNode existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // Only the first property counts. Later keys are ignored, and an empty object throws.
            var property = JObject.Load(reader).Properties().First();
            var result = MultiOutDecisionNodeStruct.CreateInstance(property.Name);
            // The registry builds an empty instance, then Populate copies the inner value's
            // properties into it.
            serializer.Populate(property.Value.CreateReader(), result);
            return (MultiOutDecisionNode)result;
        }
    }
}
