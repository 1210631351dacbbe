/*
 * Serializes TaskFailed values and provides TaskFailedStruct, which carries an ExecutionId and a
 * Timestamp. The interface converter writes the class-name wrapper and reads it back through
 * TaskFailedStruct's registry plus Populate. TaskFailedStruct implements TaskEventBase,
 * TaskExecutionEventBase and TaskFailed. Its To/Load methods copy the matching fields to or from
 * each of those shapes. Its attached converter writes the executionId wrapper followed by the
 * formatted timestamp and parses both back by key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Net.Sylerex.Jobot.Scheduler.Api {
    //
    // TaskFailed
    //

    public class TaskFailed_JsonNetConverter : JsonNetConverter<TaskFailed> {
        /// <summary>
        /// Writes {"net.sylerex.jobot.scheduler.api.TaskFailed.Struct": {...}} for a
        /// TaskFailedStruct. The field object comes from the converter attached to the runtime
        /// class.
        /// </summary>
        public override void WriteJson(JsonWriter writer, TaskFailed value, JsonSerializer serializer){
            writer.WriteStartObject();
            writer.WritePropertyName(value.GetFullClassName());
            serializer.Serialize(writer, value);
            writer.WriteEndObject();
        }
        public override TaskFailed ReadJson(JsonReader reader, Type objectType, TaskFailed existingValue, bool hasExistingValue, JsonSerializer serializer){
            var jo = JObject.Load(reader);
            var p0 = jo.Properties().First();
            // The cast succeeds because the registry holds only classes assignable to TaskFailed;
            // an unregistered name throws before the cast is reached.
            var value = (TaskFailed)TaskFailedStruct.CreateInstance(p0.Name);
            serializer.Populate(p0.Value.CreateReader(), value);
            return value;
        }
    }
    
    /// <summary>
    /// Makes the serializer use TaskFailedStruct_JsonNetConverter whenever the runtime class is
    /// TaskFailedStruct, which includes the inner object written by the interface converter.
    /// </summary>
    [JsonConverter(typeof(TaskFailedStruct_JsonNetConverter))]
    public class TaskFailedStruct : TaskEventBase, TaskExecutionEventBase, TaskFailed, IRT.IRTTI {
        public static readonly string RTTI_PACKAGE = "net.sylerex.jobot.scheduler.api.TaskFailed" ;
        public static readonly string RTTI_CLASSNAME = "Struct" ;
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.jobot.scheduler.api.TaskFailed.Struct" ;
        
        #region Constructor ponds
        /// <summary>
        /// This registry is separate from TaskExecutionEventBaseStruct's and holds only TaskFailed
        /// implementations, so the same name may appear in both.
        /// </summary>
        static Dictionary<string, Func<object>> __ctors = new Dictionary<string, Func<object>>();
        #endregion
        
        public TaskFailedStruct(){}
        public TaskFailedStruct(ExecutionId executionId, DateTime timestamp){
            ExecutionId = executionId;
            Timestamp = timestamp;
        }
        
        /// <summary>
        /// Registers every concrete TaskFailed class in the executing assembly that has
        /// RTTI_FULLCLASSNAME; for example, "net.sylerex.jobot.scheduler.api.TaskFailed.Struct"
        /// maps to a factory for TaskFailedStruct itself.
        /// </summary>
        static TaskFailedStruct() {
            Type s = typeof(TaskFailed);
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
        /// Keeps only Timestamp; the ExecutionId is dropped because TaskEventBaseStruct has no
        /// field for it.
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
        /// Builds a separate TaskFailedStruct carrying both fields, so later changes to this
        /// instance do not reach the copy.
        /// </summary>
        public TaskFailed ToTaskFailed() {
            return new TaskFailedStruct(){
                ExecutionId = this.ExecutionId, Timestamp = this.Timestamp};
        }
        /// <summary>
        /// Overwrites both fields from any TaskFailed implementation, which makes it the reverse of
        /// ToTaskFailed.
        /// </summary>
        public void LoadTaskFailed(TaskFailed value) {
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
                throw new Exception("Unknown class name: " + id + " for interface TaskFailed.");
            }
            return c();
        }
    }
    public class TaskFailedStruct_JsonNetConverter : JsonNetConverter<TaskFailedStruct> {
        public override void WriteJson(JsonWriter writer, TaskFailedStruct v, JsonSerializer serializer){
            writer.WriteStartObject();
            // Fields are written as executionId then timestamp; ReadJson looks them up by key, so
            // the order is not needed to read them back.
            writer.WritePropertyName("executionId");
            writer.WriteStartObject();
            writer.WritePropertyName(v.ExecutionId.GetFullClassName());
            serializer.Serialize(writer, v.ExecutionId);
            writer.WriteEndObject();
            writer.WritePropertyName("timestamp");
            // The Kind chooses the format: a Utc value is written with TsuDefault, and Local or
            // Unspecified values are written with TszDefault.
            writer.WriteValue(v.Timestamp.ToString(v.Timestamp.Kind == DateTimeKind.Utc ? JsonNetTimeFormats.TsuDefault : JsonNetTimeFormats.TszDefault));
            writer.WriteEndObject();
        }
        public override TaskFailedStruct ReadJson(JsonReader reader, Type objectType, TaskFailedStruct existingValue, bool hasExistingValue, JsonSerializer serializer){
            var jo = JObject.Load(reader);
            var executionId = serializer.Deserialize<ExecutionId>(jo["executionId"].CreateReader());
            // Parsing uses JsonNetTimeFormats.Tsz under the invariant culture; text that does not
            // match throws FormatException, and a missing key fails at the lookup.
            var timestamp = DateTime.ParseExact(jo["timestamp"].Value<string>(), JsonNetTimeFormats.Tsz, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None);
            return new TaskFailedStruct(executionId, timestamp);
        }
    }
}
