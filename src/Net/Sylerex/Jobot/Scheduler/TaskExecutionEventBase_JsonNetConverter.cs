/*
 * Polymorphic converter for TaskExecutionEventBase. The value is written under its full class
 * name. On reading, the first key picks the concrete type from TaskExecutionEventBaseStruct's
 * registry, and that object is populated from the body and cast back.
 */
using System;
using IRT;
using System.Linq;
using Net.Sylerex.Jobot.Scheduler.Api;

namespace Net.Sylerex.Jobot.Scheduler {
    public class TaskExecutionEventBase_JsonNetConverter : IRT.Marshaller.JsonNetConverter<TaskExecutionEventBase> {
        public override void WriteJson(Newtonsoft.Json.JsonWriter writer, TaskExecutionEventBase value,
            Newtonsoft.Json.JsonSerializer serializer) {
            writer.WriteStartObject();
            writer.WritePropertyName(value.GetFullClassName());
            serializer.Serialize(writer, value);
            writer.WriteEndObject();
        }

        public override TaskExecutionEventBase ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType,
            TaskExecutionEventBase existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer) {
            var jO = Newtonsoft.Json.Linq.JObject.Load(reader);
            var jP = jO.Properties().First();
            // An unregistered name throws here before any of the body is read.
            var instance = TaskExecutionEventBaseStruct.CreateInstance(jP.Name);
            serializer.Populate(jP.Value.CreateReader(), instance);
            return (TaskExecutionEventBase) instance;
        }
    }
}
