/*
 * Reads and writes a TaskFailed through its class-name wrapper, the inner shape
 * TaskEvent_JsonNetConverter produces for a TaskFailed case. Reading resolves the name with
 * TaskFailedStruct.CreateInstance before populating the body.
 */
using System;
using IRT;
using System.Linq;
using Net.Sylerex.Jobot.Scheduler;

namespace Net.Sylerex.Jobot.Scheduler {
    public class TaskFailed_JsonNetConverter : IRT.Marshaller.JsonNetConverter<TaskFailed> {
        public override void WriteJson(Newtonsoft.Json.JsonWriter writer, TaskFailed value,
            Newtonsoft.Json.JsonSerializer serializer) {
            writer.WriteStartObject();
            writer.WritePropertyName(value.GetFullClassName());
            serializer.Serialize(writer, value);
            writer.WriteEndObject();
        }

        public override TaskFailed ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType,
            TaskFailed existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer) {
            var jO = Newtonsoft.Json.Linq.JObject.Load(reader);
            var jP = jO.Properties().First();
            var instance = TaskFailedStruct.CreateInstance(jP.Name);
            serializer.Populate(jP.Value.CreateReader(), instance);
            // For scanned entries the cast holds, since that scan registers only TaskFailed
            // implementers; a factory added through Register may return any object.
            return (TaskFailed) instance;
        }
    }
}
