/*
 * Holds a lost-task event with an execution id and a timestamp, and maps it to JSON. The class
 * implements TaskEventBase, TaskExecutionEventBase and TaskLost itself. Its To* methods return new
 * struct forms, and its Load* methods copy in only the fields that the given interface has. On
 * first use, a static registry keyed by full class name is filled from the executing assembly; the
 * TaskLost converter builds instances from it through CreateInstance.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json.Linq;
using IRT.Marshaller;
using Net.Sylerex.Jobot.Scheduler.Api;

namespace Net.Sylerex.Jobot.Scheduler
{
    /// <summary>
    /// Json.NET handles every instance of this class through TaskLostStruct_JsonNetConverter.
    /// </summary>
    [Newtonsoft.Json.JsonConverter(typeof(TaskLostStruct_JsonNetConverter))]
    public class TaskLostStruct : TaskEventBase, TaskExecutionEventBase, TaskLost, IRT.IRTTI
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.jobot.scheduler.TaskLost";
        public static readonly string RTTI_CLASSNAME = "Struct";
        /// <summary>
        /// The static constructor reads this field reflectively as the registry key, and the
        /// TaskLost converter writes it as the wrapper name, so changing it affects both writing
        /// and reading.
        /// </summary>
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.jobot.scheduler.TaskLost.Struct";

        public TaskLostStruct()
        {
        }

        public TaskLostStruct(ExecutionId executionId, DateTime timestamp)
        {
            this.ExecutionId = executionId;
            this.Timestamp = timestamp;
        }

        public string GetPackageName() { return RTTI_PACKAGE; }
        
        public string GetClassName() { return RTTI_CLASSNAME; }
        
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
        
        public ExecutionId ExecutionId { get; set; }    
        
        public DateTime Timestamp { get; set; }    
        
        // TaskEventBase
        public TaskEventBase ToTaskEventBase()
        {
            // ExecutionId is left out, because TaskEventBase holds only the timestamp.
            var tmp = new TaskEventBaseStruct();
            tmp.Timestamp = this.Timestamp;
            return tmp;
        }
        
        public void LoadTaskEventBase(TaskEventBase value)
        {
            this.Timestamp = value.Timestamp;
        }
        
        
        // TaskExecutionEventBase
        public TaskExecutionEventBase ToTaskExecutionEventBase()
        {
            var tmp = new TaskExecutionEventBaseStruct();
            tmp.ExecutionId = this.ExecutionId;
            return tmp;
        }
        
        public void LoadTaskExecutionEventBase(TaskExecutionEventBase value)
        {
            // Timestamp keeps its current value.
            this.ExecutionId = value.ExecutionId;
        }
        
        
        // TaskLost
        public TaskLost ToTaskLost()
        {
            // Returns a separate instance carrying the same two values.
            var tmp = new TaskLostStruct();
            tmp.ExecutionId = this.ExecutionId;
            tmp.Timestamp = this.Timestamp;
            return tmp;
        }
        
        public void LoadTaskLost(TaskLost value)
        {
            this.ExecutionId = value.ExecutionId;
            this.Timestamp = value.Timestamp;
        }
        
        
        /// <summary>
        /// Holds one factory per registered full class name. It is shared by every caller of
        /// Register, Unregister and CreateInstance.
        /// </summary>
        private static Dictionary<string, Func<object>> __ctors = new Dictionary<string, Func<object>>();
        
        // Static constructor. Called once on any usage of this class.
        static TaskLostStruct()
        {
            // Gathering all known non-interface implementations of this type.
            var tp = typeof(global::Net.Sylerex.Jobot.Scheduler.TaskLost);
            foreach(var asm in new System.Reflection.Assembly[] { System.Reflection.Assembly.GetExecutingAssembly() })
            {
                Type[] types = null;
                
                // If the assembly's types fail to load, the scan skips it, leaving the registry
                // empty apart from later Register calls.
                try { types = asm.GetTypes(); }
                catch (System.Exception) { continue; }
                foreach(var c in types)
                {
                    // Interfaces are excluded. TaskLostStruct itself matches, so its own name is
                    // always scanned in when GetTypes succeeds.
                    if (tp.IsAssignableFrom(c) && !c.IsInterface)
                    {
                        var fld = c.GetField("RTTI_FULLCLASSNAME");
                        // The loop variable c is captured per iteration, so each factory creates
                        // its own type. A type with no public RTTI_FULLCLASSNAME field is not
                        // registered.
                        if (fld != null) Register((string) fld.GetValue(null), () => Activator.CreateInstance(c));
                    }
                }
            }
        }
        
        public static void Register(string id, Func<object> ctor)
        {
            // Registering the same name twice keeps the later factory.
            __ctors[id] = ctor;
        }
        
        public static void Unregister(string id)
        {
            // Removing a name that isn't registered has no effect.
            __ctors.Remove(id);
        }
        
        public static object CreateInstance(string id)
        {
            Func<object> result;
            // An unknown name throws here. A null name throws ArgumentNullException from
            // TryGetValue.
            if (!__ctors.TryGetValue(id, out result))
            {
                throw new Exception("Unknown class name: " + id + " for interface TaskLost.");
            }
            
            return result();
        }
        
        
    }
    
    
    public class TaskLostStruct_JsonNetConverter: JsonNetConverter<TaskLostStruct>
    {
        public override void WriteJson(Newtonsoft.Json.JsonWriter writer, TaskLostStruct v, Newtonsoft.Json.JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WritePropertyName("executionId");
            writer.WriteStartObject();
            // The execution id is nested under a property named by its full class name, as
            // {"executionId": {<name>: <id>}, "timestamp": <text>}.
            writer.WritePropertyName(v.ExecutionId.GetFullClassName());
            serializer.Serialize(writer, v.ExecutionId);
            writer.WriteEndObject();
            writer.WritePropertyName("timestamp");
            // The time format depends on Kind: Utc selects TsuDefault, and any other kind selects
            // TszDefault.
            writer.WriteValue(v.Timestamp.ToString(
                 v.Timestamp.Kind == DateTimeKind.Utc ?
                 JsonNetTimeFormats.TsuDefault : JsonNetTimeFormats.TszDefault)
            );
            writer.WriteEndObject();
        }

        public override TaskLostStruct ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, TaskLostStruct existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer)
        {
            var jobject = JObject.Load(reader);
            // Reads the keys by name. The wrapped executionId object is handed whole to the
            // serializer as ExecutionId. The timestamp must match Tsz exactly under the invariant
            // culture, or ParseExact throws FormatException.
            return new TaskLostStruct(
                 serializer.Deserialize<ExecutionId>(jobject["executionId"].CreateReader()),
                 DateTime.ParseExact(jobject["timestamp"].Value<string>(), JsonNetTimeFormats.Tsz, CultureInfo.InvariantCulture, DateTimeStyles.None)
            );
        }
    }
    
    
    
}
