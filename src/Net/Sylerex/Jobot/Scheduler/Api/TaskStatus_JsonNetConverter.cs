/*
 * Converts a task status to and from a JSON object with its task under "task" and its event
 * history under "history".
 */
using System;
using System.Collections.Generic;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Net.Sylerex.Jobot.Scheduler.Api
{
    public class TaskStatus_JsonNetConverter : JsonNetConverter<TaskStatus>
    {
        public override void WriteJson(JsonWriter writer, TaskStatus v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WritePropertyName("task"); serializer.Serialize(writer, v.Task);
            writer.WritePropertyName("history"); serializer.Serialize(writer, v.History);
            writer.WriteEndObject();
        }

        public override TaskStatus ReadJson(JsonReader reader, Type objectType, TaskStatus existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var jo = JObject.Load(reader);
            // Each part is read back through the serializer, so its settings apply; both keys are
            // looked up by their exact lowercase names.
            return new TaskStatus(jo["task"].ToObject<RecurringTask>(serializer), jo["history"].ToObject<List<TaskEvent>>(serializer));
        }
    }
}
