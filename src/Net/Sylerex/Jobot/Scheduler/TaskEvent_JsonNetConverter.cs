/*
 * Maps each TaskEvent case to a JSON tag and back. On writing, the runtime case is tested branch
 * by branch, and its name and wrapped value are emitted. On reading, the code switches on the tag,
 * hands the inner object to the serializer as the matching interface type, and wraps the result in
 * the case class. Both halves list the same eight names, and a name present in only one half would
 * write events that cannot be read back.
 */
using System;
using System.Linq;
using IRT;
using Net.Sylerex.Jobot.Scheduler;

namespace Net.Sylerex.Jobot.Scheduler {
    /// <summary>
    /// The wire shape is two nested one-key objects, first the case tag and then the concrete class
    /// name, e.g. {"TaskFailed": {"net.sylerex.jobot.scheduler.TaskFailed.Struct": {...}}}.
    /// </summary>
    public class TaskEvent_JsonNetConverter : IRT.Marshaller.JsonNetConverter<TaskEvent> {
        public override void WriteJson(Newtonsoft.Json.JsonWriter writer, TaskEvent al,
            Newtonsoft.Json.JsonSerializer serializer) {
            writer.WriteStartObject();
            // The cases are sealed, so at most one test matches and the order of these branches
            // does not change the output.
            if (al is TaskEvent.TaskScheduled) {
                writer.WritePropertyName("TaskScheduled");
                // Value comes unchanged from the case's constructor, so a null wrapped value fails
                // at GetFullClassName below with NullReferenceException.
                Net.Sylerex.Jobot.Scheduler.TaskScheduled value = (al as TaskEvent.TaskScheduled).Value;
                writer.WriteStartObject();
                // The inner key comes from the value, not the case. For example, a TaskFailed case
                // holding a TaskFailedStruct writes
                // "net.sylerex.jobot.scheduler.TaskFailed.Struct".
                writer.WritePropertyName(value.GetFullClassName());
                // The serializer works from the value's runtime type, so a TaskFailedStruct body
                // goes through TaskFailedStruct_JsonNetConverter and comes out as the flat
                // executionId and timestamp object.
                serializer.Serialize(writer, value);
                writer.WriteEndObject();
            }
            else if (al is TaskEvent.TaskUnscheduled) {
                writer.WritePropertyName("TaskUnscheduled");
                Net.Sylerex.Jobot.Scheduler.TaskUnscheduled value = (al as TaskEvent.TaskUnscheduled).Value;
                writer.WriteStartObject();
                writer.WritePropertyName(value.GetFullClassName());
                serializer.Serialize(writer, value);
                writer.WriteEndObject();
            }
            else if (al is TaskEvent.TaskAdded) {
                writer.WritePropertyName("TaskAdded");
                Net.Sylerex.Jobot.Scheduler.TaskAdded value = (al as TaskEvent.TaskAdded).Value;
                writer.WriteStartObject();
                writer.WritePropertyName(value.GetFullClassName());
                serializer.Serialize(writer, value);
                writer.WriteEndObject();
            }
            else if (al is TaskEvent.TaskCancelled) {
                writer.WritePropertyName("TaskCancelled");
                Net.Sylerex.Jobot.Scheduler.TaskCancelled value = (al as TaskEvent.TaskCancelled).Value;
                writer.WriteStartObject();
                writer.WritePropertyName(value.GetFullClassName());
                serializer.Serialize(writer, value);
                writer.WriteEndObject();
            }
            else if (al is TaskEvent.TaskStarted) {
                writer.WritePropertyName("TaskStarted");
                Net.Sylerex.Jobot.Scheduler.TaskStarted value = (al as TaskEvent.TaskStarted).Value;
                writer.WriteStartObject();
                writer.WritePropertyName(value.GetFullClassName());
                serializer.Serialize(writer, value);
                writer.WriteEndObject();
            }
            else if (al is TaskEvent.TaskFinished) {
                writer.WritePropertyName("TaskFinished");
                Net.Sylerex.Jobot.Scheduler.TaskFinished value = (al as TaskEvent.TaskFinished).Value;
                writer.WriteStartObject();
                writer.WritePropertyName(value.GetFullClassName());
                serializer.Serialize(writer, value);
                writer.WriteEndObject();
            }
            else if (al is TaskEvent.TaskFailed) {
                writer.WritePropertyName("TaskFailed");
                Net.Sylerex.Jobot.Scheduler.TaskFailed value = (al as TaskEvent.TaskFailed).Value;
                writer.WriteStartObject();
                writer.WritePropertyName(value.GetFullClassName());
                serializer.Serialize(writer, value);
                writer.WriteEndObject();
            }
            else if (al is TaskEvent.TaskLost) {
                writer.WritePropertyName("TaskLost");
                Net.Sylerex.Jobot.Scheduler.TaskLost value = (al as TaskEvent.TaskLost).Value;
                writer.WriteStartObject();
                writer.WritePropertyName(value.GetFullClassName());
                serializer.Serialize(writer, value);
                writer.WriteEndObject();
            }
            else {
                // A null event fails every is-test and also lands here. The outer object has
                // already been started, so the writer is left mid-object when this throws.
                throw new Exception("Unknown TaskEvent type: " + al);
            }

            writer.WriteEndObject();
        }

        public override TaskEvent ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType,
            TaskEvent existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer) {
            // JObject.Load buffers the whole event first, which lets the tag be inspected before
            // the body is deserialized.
            var jO = Newtonsoft.Json.Linq.JObject.Load(reader);
            // The tag is the first key only, and later keys are skipped; an empty object makes
            // First throw InvalidOperationException.
            var name = jO.Properties().First();

            // Matching is by exact, case-sensitive string, so {"taskFailed": ...} falls to the
            // default branch and throws.
            switch (name.Name) {
                case "TaskScheduled": {
                    // Inside this class, TaskScheduled names the namespace interface, not
                    // TaskEvent's nested case, so the inner {className: body} object is
                    // deserialized through whatever converter the serializer has for that
                    // interface.
                    var value = serializer.Deserialize<TaskScheduled>(name.Value.CreateReader());
                    return new TaskEvent.TaskScheduled(value);
                }
                case "TaskUnscheduled": {
                    var value = serializer.Deserialize<TaskUnscheduled>(name.Value.CreateReader());
                    return new TaskEvent.TaskUnscheduled(value);
                }
                case "TaskAdded": {
                    var value = serializer.Deserialize<TaskAdded>(name.Value.CreateReader());
                    return new TaskEvent.TaskAdded(value);
                }
                case "TaskCancelled": {
                    var value = serializer.Deserialize<TaskCancelled>(name.Value.CreateReader());
                    return new TaskEvent.TaskCancelled(value);
                }
                case "TaskStarted": {
                    var value = serializer.Deserialize<TaskStarted>(name.Value.CreateReader());
                    return new TaskEvent.TaskStarted(value);
                }
                case "TaskFinished": {
                    var value = serializer.Deserialize<TaskFinished>(name.Value.CreateReader());
                    return new TaskEvent.TaskFinished(value);
                }
                case "TaskFailed": {
                    // TaskFailed_JsonNetConverter reads exactly this inner shape: it resolves the
                    // class name through TaskFailedStruct.CreateInstance and populates the result
                    // from the body.
                    var value = serializer.Deserialize<TaskFailed>(name.Value.CreateReader());
                    return new TaskEvent.TaskFailed(value);
                }
                case "TaskLost": {
                    var value = serializer.Deserialize<TaskLost>(name.Value.CreateReader());
                    return new TaskEvent.TaskLost(value);
                }
                default: {
                    throw new Exception("Unknown TaskEvent type: " + name.Name);
                }
            }
        }
    }
}
