/*
 * Converts any execution id implementation to a one-key JSON object named by its full class name,
 * and reads it back by looking that name up to build the right class before filling it.
 */
using System;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Linq;

namespace Net.Sylerex.Jobot.Scheduler.Api
{
    /// <summary>
    /// Writes {"&lt;full class name&gt;": value} and builds the class registered under that name in ExecutionIdStruct.
    /// </summary>
    public class ExecutionId_JsonNetConverter : JsonNetConverter<ExecutionId>
    {
        public override void WriteJson(JsonWriter writer, ExecutionId value, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WritePropertyName(value.GetFullClassName());
            serializer.Serialize(writer, value);
            writer.WriteEndObject();
        }

        public override ExecutionId ReadJson(JsonReader reader, Type objectType, ExecutionId existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // Only the first property counts: for {"x.Y": {...}} the name "x.Y" picks the class
            // and its value populates it, and an empty object makes First() throw.
            var property = JObject.Load(reader).Properties().First();
            var result = ExecutionIdStruct.CreateInstance(property.Name);
            serializer.Populate(property.Value.CreateReader(), result);
            return (ExecutionId)result;
        }
    }
}
