/*
 * Serializes TaskFinished values and provides TaskFinishedStruct, which holds an ExecutionId and a
 * Timestamp. The interface converter writes a full-class-name wrapper and reads it back through
 * the registry that TaskFinishedStruct's static constructor fills. TaskFinishedStruct implements
 * TaskEventBase, TaskExecutionEventBase and TaskFinished, and its To/Load methods project fields
 * onto each of those shapes. Its attached converter writes and reads executionId and timestamp by
 * key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Net.Sylerex.Jobot.Scheduler.Api {
    //
    // TaskFinished
    //

    public class TaskFinished_JsonNetConverter : JsonNetConverter<TaskFinished> {
        public override void WriteJson(JsonWriter writer, TaskFinished value, JsonSerializer serializer){
            writer.WriteStartObject();
            writer.WritePropertyName(value.GetFullClassName());
            serializer.Serialize(writer, value);
            writer.WriteEndObject();
        }
        public override TaskFinished ReadJson(JsonReader reader, Type objectType, TaskFinished existingValue, bool hasExistingValue, JsonSerializer serializer){
            var jo = JObject.Load(reader);
            var p0 = jo.Properties().First();
            // The wrapper key selects the factory; a name that is not registered throws "Unknown
            // class name ... for interface TaskFinished".
            var value = (TaskFinished)TaskFinishedStruct.CreateInstance(p0.Name);
            serializer.Populate(p0.Value.CreateReader(), value);
            return value;
        }
    }
    
    /// <summary>
    /// Inner objects whose runtime class is TaskFinishedStruct go through
    /// TaskFinishedStruct_JsonNetConverter rather than default property serialization.
    /// </summary>
    [JsonConverter(typeof(TaskFinishedStruct_JsonNetConverter))]
    public class TaskFinishedStruct : TaskEventBase, TaskExecutionEventBase, TaskFinished, IRT.IRTTI {
        public static readonly string RTTI_PACKAGE = "net.sylerex.jobot.scheduler.api.TaskFinished" ;
        public static readonly string RTTI_CLASSNAME = "Struct" ;
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.jobot.scheduler.api.TaskFinished.Struct" ;
        
        #region Constructor ponds
        /// <summary>
        /// Holds only TaskFinished implementations, separate from the other interfaces' registries;
        /// registering an id again replaces its earlier factory.
        /// </summary>
        static Dictionary<string, Func<object>> __ctors = new Dictionary<string, Func<object>>();
        #endregion
        
        public TaskFinishedStruct(){}
        public TaskFinishedStruct(ExecutionId executionId, DateTime timestamp){
            ExecutionId = executionId;
            Timestamp = timestamp;
        }
        
        /// <summary>
        /// Runs once, before first use, and registers concrete TaskFinished classes from the
        /// executing assembly only; classes from other assemblies need an explicit Register call.
        /// </summary>
        static TaskFinishedStruct() {
            Type s = typeof(TaskFinished);
            var asms = new System.Reflection.Assembly[]{
                System.Reflection.Assembly.GetExecutingAssembly()
            };
            foreach(var asm in asms){
                Type[] types;
                try{
                    types = asm.GetTypes();
                } catch (Exception) {
                   continue;
                }
                foreach(var tp in types){
                    if(s.IsAssignableFrom(tp) && !tp.IsInterface){
                        var f = tp.GetField("RTTI_FULLCLASSNAME");
                        if(f!=null){
                            // The factory captures this iteration's tp and needs a public
                            // parameterless constructor for Activator.CreateInstance.
                            Register((string)f.GetValue(null), () => Activator.CreateInstance(tp));
                        }
                    }
                }
            }
        }
        
        public string GetPackageName() {return RTTI_PACKAGE;}
        public string GetClassName() {return RTTI_CLASSNAME;}
        public string GetFullClassName() { return RTTI_FULLCLASSNAME;}
                
        public ExecutionId ExecutionId { get; set; }
          
        public DateTime Timestamp { get; set; }
          
        /// <summary>
        /// Drops ExecutionId, because the TaskEventBase shape carries only Timestamp.
        /// </summary>
        public TaskEventBase ToTaskEventBase() {
            return new TaskEventBaseStruct(){
                Timestamp = this.Timestamp};
        }
        public void LoadTaskEventBase(TaskEventBase value) {
            this.Timestamp = value.Timestamp;
        }
        public TaskExecutionEventBase ToTaskExecutionEventBase() {
            return new TaskExecutionEventBaseStruct(){
                ExecutionId = this.ExecutionId};
        }
        public void LoadTaskExecutionEventBase(TaskExecutionEventBase value) {
            this.ExecutionId = value.ExecutionId;
        }
        /// <summary>
        /// Returns a new instance with both fields copied instead of returning this.
        /// </summary>
        public TaskFinished ToTaskFinished() {
            return new TaskFinishedStruct(){
                ExecutionId = this.ExecutionId, Timestamp = this.Timestamp};
        }
        /// <summary>
        /// The reverse of ToTaskFinished: overwrites both fields from any TaskFinished
        /// implementation.
        /// </summary>
        public void LoadTaskFinished(TaskFinished value) {
            this.ExecutionId = value.ExecutionId;
            this.Timestamp = value.Timestamp;
        }
        public static void Register(string id, Func<object> ctor){
            __ctors[id] = ctor;
        }
        public static void Unregister(string id){
            __ctors.Remove(id);
        }
        public static object CreateInstance(string id){
            Func<object> c;
            if(!__ctors.TryGetValue(id, out c))
            {
                throw new Exception("Unknown class name: " + id + " for interface TaskFinished.");
            }
            return c();
        }
    }
    public class TaskFinishedStruct_JsonNetConverter : JsonNetConverter<TaskFinishedStruct> {
        public override void WriteJson(JsonWriter writer, TaskFinishedStruct v, JsonSerializer serializer){
            writer.WriteStartObject();
            // ExecutionId is nested under its own class name so that ExecutionId's polymorphic
            // reader can pick the concrete class; a null ExecutionId throws here.
            writer.WritePropertyName("executionId");
            writer.WriteStartObject();
            writer.WritePropertyName(v.ExecutionId.GetFullClassName());
            serializer.Serialize(writer, v.ExecutionId);
            writer.WriteEndObject();
            writer.WritePropertyName("timestamp");
            // A Utc timestamp is written with TsuDefault; Local and Unspecified timestamps are
            // written with TszDefault.
            writer.WriteValue(v.Timestamp.ToString(v.Timestamp.Kind == DateTimeKind.Utc ? JsonNetTimeFormats.TsuDefault : JsonNetTimeFormats.TszDefault));
            writer.WriteEndObject();
        }
        public override TaskFinishedStruct ReadJson(JsonReader reader, Type objectType, TaskFinishedStruct existingValue, bool hasExistingValue, JsonSerializer serializer){
            var jo = JObject.Load(reader);
            var executionId = serializer.Deserialize<ExecutionId>(jo["executionId"].CreateReader());
            // Reads with JsonNetTimeFormats.Tsz and the invariant culture; text that does not
            // match that format throws FormatException.
            var timestamp = DateTime.ParseExact(jo["timestamp"].Value<string>(), JsonNetTimeFormats.Tsz, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None);
            return new TaskFinishedStruct(executionId, timestamp);
        }
    }
}
