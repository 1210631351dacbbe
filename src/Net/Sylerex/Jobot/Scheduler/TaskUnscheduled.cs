/*
 * Marks a scheduler event as unscheduled and converts any implementation to a JSON object with one
 * key, the implementation's full class name, over its own serialized form. Reading uses that key
 * to build the matching registered class and then fills it from the value.
 */
using System;
using IRT;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Net.Sylerex.Jobot.Scheduler.Api;
using System.Linq;

namespace Net.Sylerex.Jobot.Scheduler
{
    [JsonConverter(typeof(TaskUnscheduled_JsonNetConverter))]
    public interface TaskUnscheduled : TaskEventBase, IRTTI
    {
    }

    /// <summary>
    /// Writes {"&lt;full class name&gt;": value} and builds the class registered under that name in TaskUnscheduledStruct.
    /// </summary>
    public class TaskUnscheduled_JsonNetConverter : JsonNetConverter<TaskUnscheduled>
    {
        public override void WriteJson(JsonWriter writer, TaskUnscheduled value, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WritePropertyName(value.GetFullClassName());
            // The inner value is serialized by its runtime type, so a TaskUnscheduledStruct gives
            // {"net.sylerex.jobot.scheduler.TaskUnscheduled.Struct": {"timestamp": "..."}}.
            serializer.Serialize(writer, value);
            writer.WriteEndObject();
        }

        public override TaskUnscheduled ReadJson(JsonReader reader, Type objectType, TaskUnscheduled existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // An empty object makes First() throw; any keys after the first are ignored.
            var property = JObject.Load(reader).Properties().First();
            var result = TaskUnscheduledStruct.CreateInstance(property.Name);
            serializer.Populate(property.Value.CreateReader(), result);
            return (TaskUnscheduled)result;
        }
    }
}
