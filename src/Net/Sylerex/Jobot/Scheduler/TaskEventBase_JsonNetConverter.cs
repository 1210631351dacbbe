/*
 * Handles any TaskEventBase by class name. The name is resolved through TaskEventBaseStruct's
 * registry into an empty object, which is then filled from the wrapped body.
 */
using System;
using IRT;
using System.Linq;
using Net.Sylerex.Jobot.Scheduler.Api;

namespace Net.Sylerex.Jobot.Scheduler {
    /// <summary>
    /// Wraps the body in a one-key object that names the concrete class, e.g.
    /// {"net.sylerex.jobot.scheduler.TaskFailed.Struct": {...}}.
    /// </summary>
    public class TaskEventBase_JsonNetConverter : IRT.Marshaller.JsonNetConverter<TaskEventBase> {
        public override void WriteJson(Newtonsoft.Json.JsonWriter writer, TaskEventBase value,
            Newtonsoft.Json.JsonSerializer serializer) {
            writer.WriteStartObject();
            writer.WritePropertyName(value.GetFullClassName());
            serializer.Serialize(writer, value);
            writer.WriteEndObject();
        }

        public override TaskEventBase ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType,
            TaskEventBase existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer) {
            var jO = Newtonsoft.Json.Linq.JObject.Load(reader);
            // Only the first property is read and any later keys are ignored; an empty object
            // makes First throw InvalidOperationException.
            var jP = jO.Properties().First();
            var instance = TaskEventBaseStruct.CreateInstance(jP.Name);
            // Populate writes the body's properties onto the instance that CreateInstance built,
            // instead of constructing a new one.
            serializer.Populate(jP.Value.CreateReader(), instance);
            return (TaskEventBase) instance;
        }
    }
}
