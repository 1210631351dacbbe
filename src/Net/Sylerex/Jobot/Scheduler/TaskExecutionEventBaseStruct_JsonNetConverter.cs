/*
 * Writes a TaskExecutionEventBaseStruct as {"executionId": {className: body}}, wrapping the id
 * under its own full class name so its concrete type survives the round trip. On reading, that
 * inner object is handed to the serializer as ExecutionId.
 */
using System;
using IRT;
using Net.Sylerex.Jobot.Scheduler;

namespace Net.Sylerex.Jobot.Scheduler {
    public class TaskExecutionEventBaseStruct_JsonNetConverter : IRT.Marshaller.JsonNetConverter<TaskExecutionEventBaseStruct> {
        public override void WriteJson(Newtonsoft.Json.JsonWriter writer, TaskExecutionEventBaseStruct v,
            Newtonsoft.Json.JsonSerializer serializer) {
            writer.WriteStartObject();
            writer.WritePropertyName("executionId");
            writer.WriteStartObject();
            writer.WritePropertyName(v.ExecutionId.GetFullClassName());
            serializer.Serialize(writer, v.ExecutionId);
            writer.WriteEndObject();
            writer.WriteEndObject();
        }

        public override TaskExecutionEventBaseStruct ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType,
            TaskExecutionEventBaseStruct existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer) {
            var jO = Newtonsoft.Json.Linq.JObject.Load(reader);
            // A missing "executionId" key gives a null token, and calling CreateReader on it
            // throws NullReferenceException.
            return new TaskExecutionEventBaseStruct(serializer.Deserialize<Net.Sylerex.Jobot.Scheduler.Api.ExecutionId>(jO["executionId"].CreateReader()));
        }
    }
}
