/*
 * TaskEvent is a closed set of eight sealed case classes, and each one wraps a single payload from
 * Net.Sylerex.Jobot.Scheduler. Code that handles an event passes an ITaskEventVisitor to Visit,
 * and the event dispatches to the overload for its own case. TaskEvent_JsonNetConverter writes an
 * event as a two-level tagged object and rebuilds it by matching the outer key against the case
 * names. TaskEventBase_JsonNetConverter wraps any TaskEventBase under its full class name and
 * recreates it through TaskEventBaseStruct.CreateInstance. TaskEventBaseStruct_JsonNetConverter
 * reads and writes the single timestamp field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Net.Sylerex.Jobot.Scheduler.Api {
    /**
     * Event that describes occured task.
     */
    [JsonConverter(typeof(TaskEvent_JsonNetConverter))]
    public abstract class TaskEvent {
        /// <summary>
        /// Each case overrides this to call the visitor overload for its own type, so a caller
        /// holding only a TaskEvent reaches the case-specific method without casts or type tests.
        /// </summary>
        public abstract void Visit(ITaskEventVisitor visitor);

        // Prevents from inheritance from outside of TaskEvent.
        // Replaces "sealed" modifier until better alternative comes into C# language.
        private TaskEvent() { }

        ///Marker of a task which is scheduled.
        public sealed class TaskScheduled : TaskEvent {
            /// <summary>
            /// The payload is stored as given and null is not rejected here; a null Value later
            /// fails in WriteJson when GetFullClassName is called on it.
            /// </summary>
            public TaskScheduled (Net.Sylerex.Jobot.Scheduler.TaskScheduled  value) {
                this.Value = value;
            }

            /// <summary>
            /// The private setter keeps the payload fixed after construction for any code outside
            /// this class.
            /// </summary>
            public Net.Sylerex.Jobot.Scheduler.TaskScheduled  Value { get; private set; }
                    public override void Visit(ITaskEventVisitor visitor) {
                        // Here `this` has the static type TaskScheduled, so overload resolution
                        // binds visitor.Visit(this) to the TaskScheduled overload at compile time;
                        // every other case repeats this pattern with its own type.
                        visitor.Visit(this);
                    }
            }

        ///Marker of a task unscheduled.
        public sealed class TaskUnscheduled : TaskEvent {
            public TaskUnscheduled (Net.Sylerex.Jobot.Scheduler.TaskUnscheduled  value) {
                this.Value = value;
            }

            public Net.Sylerex.Jobot.Scheduler.TaskUnscheduled  Value { get; private set; }
                    public override void Visit(ITaskEventVisitor visitor) {
                        visitor.Visit(this);
                    }
            }

        ///Marker of a task which is added in Scheduler queue.
        public sealed class TaskAdded : TaskEvent {
            public TaskAdded (Net.Sylerex.Jobot.Scheduler.TaskAdded  value) {
                this.Value = value;
            }

            public Net.Sylerex.Jobot.Scheduler.TaskAdded  Value { get; private set; }
                    public override void Visit(ITaskEventVisitor visitor) {
                        visitor.Visit(this);
                    }
            }

        ///Marker of a task which is cancelled.
        public sealed class TaskCancelled : TaskEvent {
            public TaskCancelled (Net.Sylerex.Jobot.Scheduler.TaskCancelled  value) {
                this.Value = value;
            }

            public Net.Sylerex.Jobot.Scheduler.TaskCancelled  Value { get; private set; }
                    public override void Visit(ITaskEventVisitor visitor) {
                        visitor.Visit(this);
                    }
            }

        ///Marker of a task which is started within some runner.
        public sealed class TaskStarted : TaskEvent {
            public TaskStarted (Net.Sylerex.Jobot.Scheduler.TaskStarted  value) {
                this.Value = value;
            }

            public Net.Sylerex.Jobot.Scheduler.TaskStarted  Value { get; private set; }
                    public override void Visit(ITaskEventVisitor visitor) {
                        visitor.Visit(this);
                    }
            }

        ///Notification from runner that the execution of a Task is finished.
        public sealed class TaskFinished : TaskEvent {
            public TaskFinished (Net.Sylerex.Jobot.Scheduler.TaskFinished  value) {
                this.Value = value;
            }

            public Net.Sylerex.Jobot.Scheduler.TaskFinished  Value { get; private set; }
                    public override void Visit(ITaskEventVisitor visitor) {
                        visitor.Visit(this);
                    }
            }

        ///Notification from Scheduler that Runner failed to start or finish task.
        public sealed class TaskFailed : TaskEvent {
            public TaskFailed (Net.Sylerex.Jobot.Scheduler.TaskFailed  value) {
                this.Value = value;
            }

            public Net.Sylerex.Jobot.Scheduler.TaskFailed  Value { get; private set; }
                    public override void Visit(ITaskEventVisitor visitor) {
                        visitor.Visit(this);
                    }
            }

        ///Notification from Scheduler that Task has not be finished by runner.
        public sealed class TaskLost : TaskEvent {
            public TaskLost (Net.Sylerex.Jobot.Scheduler.TaskLost  value) {
                this.Value = value;
            }

            public Net.Sylerex.Jobot.Scheduler.TaskLost  Value { get; private set; }
                    public override void Visit(ITaskEventVisitor visitor) {
                        visitor.Visit(this);
                    }
            }

        /// <summary>
        /// To add a case, add an overload here, a Visit override in the new class, and matching
        /// branches in WriteJson and ReadJson; without those branches, WriteJson throws for the new
        /// case and ReadJson rejects its name.
        /// </summary>
        public interface ITaskEventVisitor{
            ///Marker of a task which is scheduled.
            void Visit(TaskEvent.TaskScheduled visitor);
            ///Marker of a task unscheduled.
            void Visit(TaskEvent.TaskUnscheduled visitor);
            ///Marker of a task which is added in Scheduler queue.
            void Visit(TaskEvent.TaskAdded visitor);
            ///Marker of a task which is cancelled.
            void Visit(TaskEvent.TaskCancelled visitor);
            ///Marker of a task which is started within some runner.
            void Visit(TaskEvent.TaskStarted visitor);
            ///Notification from runner that the execution of a Task is finished.
            void Visit(TaskEvent.TaskFinished visitor);
            ///Notification from Scheduler that Runner failed to start or finish task.
            void Visit(TaskEvent.TaskFailed visitor);
            ///Notification from Scheduler that Task has not be finished by runner.
            void Visit(TaskEvent.TaskLost visitor);
        }

    } // class TaskEvent
    //
    // Converters
    //

    public class TaskEvent_JsonNetConverter : JsonNetConverter<TaskEvent> {
        
        #region JSON Content Kind Values
        /// <summary>
        /// Maps each case name to its position, 0 through 7, in the order the cases are declared.
        /// </summary>
        static Dictionary<string, int> kvg = new Dictionary<string, int>{
            {"TaskScheduled",0},{"TaskUnscheduled",1},{"TaskAdded",2},{"TaskCancelled",3},{"TaskStarted",4},{"TaskFinished",5},{"TaskFailed",6},{"TaskLost",7},
        };
        #endregion
        
        /// <summary>
        /// Output shape is {"&lt;case name&gt;": {"&lt;payload full class name&gt;":
        /// {...fields...}}}. For example, a failed task is written as {"TaskFailed":
        /// {"net.sylerex.jobot.scheduler.api.TaskFailed.Struct": {"executionId": ..., "timestamp":
        /// ...}}}. ReadJson matches the outer key, and the inner key selects the concrete payload
        /// class.
        /// </summary>
        public override void WriteJson(JsonWriter writer, TaskEvent val, JsonSerializer serializer){
            // The if/else chain tests the runtime case class and exactly one branch writes its
            // key. A value that matches no branch, null included, reaches the throw with this
            // outer object still open.
            writer.WriteStartObject();
            if(val is TaskEvent.TaskScheduled) {
                writer.WritePropertyName("TaskScheduled");
                var vw = ((TaskEvent.TaskScheduled)val).Value;
                writer.WriteStartObject();
                // The inner key comes from the payload's runtime class, so the written JSON
                // records which concrete payload class was serialized for ReadJson to recover.
                writer.WritePropertyName(vw.GetFullClassName());
                // The serializer picks the converter for the payload's type, and that converter
                // writes the field object that sits under the class-name key.
                serializer.Serialize(writer, vw);
                writer.WriteEndObject();
            } else if(val is TaskEvent.TaskUnscheduled) {
                writer.WritePropertyName("TaskUnscheduled");
                var vw = ((TaskEvent.TaskUnscheduled)val).Value;
                writer.WriteStartObject();
                writer.WritePropertyName(vw.GetFullClassName());
                serializer.Serialize(writer, vw);
                writer.WriteEndObject();
            } else if(val is TaskEvent.TaskAdded) {
                writer.WritePropertyName("TaskAdded");
                var vw = ((TaskEvent.TaskAdded)val).Value;
                writer.WriteStartObject();
                writer.WritePropertyName(vw.GetFullClassName());
                serializer.Serialize(writer, vw);
                writer.WriteEndObject();
            } else if(val is TaskEvent.TaskCancelled) {
                writer.WritePropertyName("TaskCancelled");
                var vw = ((TaskEvent.TaskCancelled)val).Value;
                writer.WriteStartObject();
                writer.WritePropertyName(vw.GetFullClassName());
                serializer.Serialize(writer, vw);
                writer.WriteEndObject();
            } else if(val is TaskEvent.TaskStarted) {
                writer.WritePropertyName("TaskStarted");
                var vw = ((TaskEvent.TaskStarted)val).Value;
                writer.WriteStartObject();
                writer.WritePropertyName(vw.GetFullClassName());
                serializer.Serialize(writer, vw);
                writer.WriteEndObject();
            } else if(val is TaskEvent.TaskFinished) {
                writer.WritePropertyName("TaskFinished");
                var vw = ((TaskEvent.TaskFinished)val).Value;
                writer.WriteStartObject();
                writer.WritePropertyName(vw.GetFullClassName());
                serializer.Serialize(writer, vw);
                writer.WriteEndObject();
            } else if(val is TaskEvent.TaskFailed) {
                writer.WritePropertyName("TaskFailed");
                var vw = ((TaskEvent.TaskFailed)val).Value;
                writer.WriteStartObject();
                writer.WritePropertyName(vw.GetFullClassName());
                serializer.Serialize(writer, vw);
                writer.WriteEndObject();
            } else if(val is TaskEvent.TaskLost) {
                writer.WritePropertyName("TaskLost");
                var vw = ((TaskEvent.TaskLost)val).Value;
                writer.WriteStartObject();
                writer.WritePropertyName(vw.GetFullClassName());
                serializer.Serialize(writer, vw);
                writer.WriteEndObject();
            }
            else { throw new Exception("Unknown TaskEvent type: " + val); }
            // Closes the outer object opened at the start; by this point the chosen branch has
            // already closed its inner object.
            writer.WriteEndObject();
        }
        
        public override TaskEvent ReadJson(JsonReader reader, Type objectType, TaskEvent existingValue, bool hasExistingValue, JsonSerializer serializer){
            // Loads the whole event into memory so that its first property can be inspected by
            // name before anything is deserialized.
            var jo = JObject.Load(reader);
            // Only the first property is read and any extra ones are ignored; an empty object
            // makes First throw InvalidOperationException.
            var p0 = jo.Properties().First();
            // Names are matched case-sensitively against the strings WriteJson writes; for
            // example, {"TaskLost": {...}} selects the TaskLost branch.
            switch(p0.Name) {
                case "TaskScheduled": {
                    // p0.Value is still the class-name wrapper that WriteJson wrote, so the reader
                    // handed on starts at that wrapper, and the payload's deserialization has to
                    // unwrap it.
                    var vw = serializer.Deserialize<TaskScheduled>(p0.Value.CreateReader());
                    return new TaskEvent.TaskScheduled(vw);
                }
                case "TaskUnscheduled": {
                    var vw = serializer.Deserialize<TaskUnscheduled>(p0.Value.CreateReader());
                    return new TaskEvent.TaskUnscheduled(vw);
                }
                case "TaskAdded": {
                    var vw = serializer.Deserialize<TaskAdded>(p0.Value.CreateReader());
                    return new TaskEvent.TaskAdded(vw);
                }
                case "TaskCancelled": {
                    var vw = serializer.Deserialize<TaskCancelled>(p0.Value.CreateReader());
                    return new TaskEvent.TaskCancelled(vw);
                }
                case "TaskStarted": {
                    var vw = serializer.Deserialize<TaskStarted>(p0.Value.CreateReader());
                    return new TaskEvent.TaskStarted(vw);
                }
                case "TaskFinished": {
                    var vw = serializer.Deserialize<TaskFinished>(p0.Value.CreateReader());
                    return new TaskEvent.TaskFinished(vw);
                }
                case "TaskFailed": {
                    var vw = serializer.Deserialize<TaskFailed>(p0.Value.CreateReader());
                    return new TaskEvent.TaskFailed(vw);
                }
                case "TaskLost": {
                    var vw = serializer.Deserialize<TaskLost>(p0.Value.CreateReader());
                    return new TaskEvent.TaskLost(vw);
                }
                default:
                    // Any name outside the eight cases ends reading with a plain Exception that
                    // carries the unmatched name.
                    throw new Exception("Unknown TaskEvent type: " + p0.Name);
            }
        }

    }
    //
    // TaskEventBase
    //

    public class TaskEventBase_JsonNetConverter : JsonNetConverter<TaskEventBase> {
        /// <summary>
        /// Produces {"&lt;full class name&gt;": {...}} and leaves the inner field object to the
        /// serializer, so the reader can tell which concrete class to create.
        /// </summary>
        public override void WriteJson(JsonWriter writer, TaskEventBase value, JsonSerializer serializer){
            writer.WriteStartObject();
            writer.WritePropertyName(value.GetFullClassName());
            serializer.Serialize(writer, value);
            writer.WriteEndObject();
        }
        public override TaskEventBase ReadJson(JsonReader reader, Type objectType, TaskEventBase existingValue, bool hasExistingValue, JsonSerializer serializer){
            var jo = JObject.Load(reader);
            var p0 = jo.Properties().First();
            // The wrapper key picks the class through TaskEventBaseStruct.CreateInstance; Populate
            // then fills that new instance's properties from the inner object instead of
            // constructing it in one step.
            var value = (TaskEventBase)TaskEventBaseStruct.CreateInstance(p0.Name);
            serializer.Populate(p0.Value.CreateReader(), value);
            return value;
        }
    }
    
    public class TaskEventBaseStruct_JsonNetConverter : JsonNetConverter<TaskEventBaseStruct> {
        public override void WriteJson(JsonWriter writer, TaskEventBaseStruct v, JsonSerializer serializer){
            writer.WriteStartObject();
            writer.WritePropertyName("timestamp");
            // The DateTime's Kind chooses the format: a Utc value is written with TsuDefault,
            // while Local and Unspecified values use TszDefault.
            writer.WriteValue(v.Timestamp.ToString(v.Timestamp.Kind == DateTimeKind.Utc ? JsonNetTimeFormats.TsuDefault : JsonNetTimeFormats.TszDefault));
            writer.WriteEndObject();
        }
        public override TaskEventBaseStruct ReadJson(JsonReader reader, Type objectType, TaskEventBaseStruct existingValue, bool hasExistingValue, JsonSerializer serializer){
            var jo = JObject.Load(reader);
            // The text is parsed against JsonNetTimeFormats.Tsz under the invariant culture, and
            // text that does not match throws FormatException. If the timestamp key is missing,
            // the lookup returns null and the call fails.
            var timestamp = DateTime.ParseExact(jo["timestamp"].Value<string>(), JsonNetTimeFormats.Tsz, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None);
            return new TaskEventBaseStruct(timestamp);
        }
    }
}
