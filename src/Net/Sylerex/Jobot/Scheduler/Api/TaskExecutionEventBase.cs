/*
 * Converts TaskExecutionEventBase values to and from JSON and keeps a registry that maps full
 * class names to factories. The interface converter wraps each value under its full class name. On
 * reading, it creates an instance from that name and populates it from the inner object.
 * TaskExecutionEventBaseStruct is the plain implementation holding ExecutionId. Its static
 * constructor fills the registry before first use by scanning the executing assembly. Its own
 * converter writes executionId as a nested object keyed by the ExecutionId's class name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Net.Sylerex.Jobot.Scheduler.Api {
    //
    // TaskExecutionEventBase
    //

    public class TaskExecutionEventBase_JsonNetConverter : JsonNetConverter<TaskExecutionEventBase> {
        public override void WriteJson(JsonWriter writer, TaskExecutionEventBase value, JsonSerializer serializer){
            writer.WriteStartObject();
            writer.WritePropertyName(value.GetFullClassName());
            serializer.Serialize(writer, value);
            writer.WriteEndObject();
        }
        public override TaskExecutionEventBase ReadJson(JsonReader reader, Type objectType, TaskExecutionEventBase existingValue, bool hasExistingValue, JsonSerializer serializer){
            var jo = JObject.Load(reader);
            var p0 = jo.Properties().First();
            // The registry covers every class that implements TaskExecutionEventBase. For example,
            // the name "net.sylerex.jobot.scheduler.api.TaskFailed.Struct" yields a
            // TaskFailedStruct here.
            var value = (TaskExecutionEventBase)TaskExecutionEventBaseStruct.CreateInstance(p0.Name);
            // Populate sets properties on the instance the registry just created, rather than
            // building a new object from the JSON.
            serializer.Populate(p0.Value.CreateReader(), value);
            return value;
        }
    }
    
    [JsonConverter(typeof(TaskExecutionEventBaseStruct_JsonNetConverter))]
    public class TaskExecutionEventBaseStruct : TaskExecutionEventBase, IRT.IRTTI {
        public static readonly string RTTI_PACKAGE = "net.sylerex.jobot.scheduler.api.TaskExecutionEventBase" ;
        public static readonly string RTTI_CLASSNAME = "Struct" ;
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.jobot.scheduler.api.TaskExecutionEventBase.Struct" ;
        
        #region Constructor ponds
        /// <summary>
        /// Shared by every caller of this class. Register overwrites an existing id, so when two
        /// classes report the same full class name, the one registered last wins.
        /// </summary>
        static Dictionary<string, Func<object>> __ctors = new Dictionary<string, Func<object>>();
        #endregion
        
        public TaskExecutionEventBaseStruct(){}
        public TaskExecutionEventBaseStruct(ExecutionId executionId){
            ExecutionId = executionId;
        }
        
        /// <summary>
        /// Runs once, before the class is first used. Only the executing assembly is scanned, so
        /// implementations in other assemblies are found only if they call Register themselves.
        /// </summary>
        static TaskExecutionEventBaseStruct() {
            Type s = typeof(TaskExecutionEventBase);
            var asms = new System.Reflection.Assembly[]{
                System.Reflection.Assembly.GetExecutingAssembly()
            };
            foreach(var asm in asms){
                Type[] types;
                try{
                    types = asm.GetTypes();
                } catch (Exception) {
                   // If the assembly's types cannot be loaded, that assembly is skipped entirely,
                   // and a later CreateInstance for one of its names throws "Unknown class name".
                   continue;
                }
                foreach(var tp in types){
                    if(s.IsAssignableFrom(tp) && !tp.IsInterface){
                        var f = tp.GetField("RTTI_FULLCLASSNAME");
                        if(f!=null){
                            // Each loop iteration has its own tp, so every lambda creates its own
                            // type; Activator.CreateInstance needs a public parameterless
                            // constructor, such as the one declared above.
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
          
        /// <summary>
        /// Returns a new object rather than this, so changing the result does not affect the
        /// source.
        /// </summary>
        public TaskExecutionEventBase ToTaskExecutionEventBase() {
            return new TaskExecutionEventBaseStruct(){
                ExecutionId = this.ExecutionId};
        }
        public void LoadTaskExecutionEventBase(TaskExecutionEventBase value) {
            this.ExecutionId = value.ExecutionId;
        }
        public static void Register(string id, Func<object> ctor){
            __ctors[id] = ctor;
        }
        public static void Unregister(string id){
            __ctors.Remove(id);
        }
        /// <summary>
        /// Each call runs the factory, so each call returns a fresh object. A name missing from the
        /// registry throws instead of returning null.
        /// </summary>
        public static object CreateInstance(string id){
            Func<object> c;
            if(!__ctors.TryGetValue(id, out c))
            {
                throw new Exception("Unknown class name: " + id + " for interface TaskExecutionEventBase.");
            }
            return c();
        }
    }
    public class TaskExecutionEventBaseStruct_JsonNetConverter : JsonNetConverter<TaskExecutionEventBaseStruct> {
        public override void WriteJson(JsonWriter writer, TaskExecutionEventBaseStruct v, JsonSerializer serializer){
            writer.WriteStartObject();
            writer.WritePropertyName("executionId");
            writer.WriteStartObject();
            // Produces {"executionId": {"<ExecutionId class name>": ...}}; a null ExecutionId
            // fails here with NullReferenceException.
            writer.WritePropertyName(v.ExecutionId.GetFullClassName());
            serializer.Serialize(writer, v.ExecutionId);
            writer.WriteEndObject();
            writer.WriteEndObject();
        }
        public override TaskExecutionEventBaseStruct ReadJson(JsonReader reader, Type objectType, TaskExecutionEventBaseStruct existingValue, bool hasExistingValue, JsonSerializer serializer){
            var jo = JObject.Load(reader);
            // Reads by key, so property order in the input does not matter; a missing executionId
            // key makes the lookup null and CreateReader fails.
            var executionId = serializer.Deserialize<ExecutionId>(jo["executionId"].CreateReader());
            return new TaskExecutionEventBaseStruct(executionId);
        }
    }
}
