/*
 * Holds a task-scheduled event, which carries only a timestamp, and maps it to JSON. The class
 * implements TaskEventBase and TaskScheduled. Its To* methods return new struct forms holding the
 * timestamp, and its Load* methods copy the timestamp in. On first use, a static registry of
 * factories keyed by full class name is filled from the executing assembly, and the TaskScheduled
 * converter reads it through CreateInstance.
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
    /// Json.NET handles every instance of this class through TaskScheduledStruct_JsonNetConverter.
    /// </summary>
    [Newtonsoft.Json.JsonConverter(typeof(TaskScheduledStruct_JsonNetConverter))]
    public class TaskScheduledStruct : TaskEventBase, TaskScheduled, IRT.IRTTI
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.jobot.scheduler.TaskScheduled";
        public static readonly string RTTI_CLASSNAME = "Struct";
        /// <summary>
        /// This is the registry key, read reflectively by the static constructor and written by the
        /// TaskScheduled converter as the wrapper property name.
        /// </summary>
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.jobot.scheduler.TaskScheduled.Struct";

        public TaskScheduledStruct()
        {
        }

        public TaskScheduledStruct(DateTime timestamp)
        {
            this.Timestamp = timestamp;
        }

        public string GetPackageName() { return RTTI_PACKAGE; }
        
        public string GetClassName() { return RTTI_CLASSNAME; }
        
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
        
        public DateTime Timestamp { get; set; }    
        
        // TaskEventBase
        public TaskEventBase ToTaskEventBase()
        {
            var tmp = new TaskEventBaseStruct();
            tmp.Timestamp = this.Timestamp;
            return tmp;
        }
        
        public void LoadTaskEventBase(TaskEventBase value)
        {
            this.Timestamp = value.Timestamp;
        }
        
        
        // TaskScheduled
        public TaskScheduled ToTaskScheduled()
        {
            // Returns a new instance with the same Timestamp.
            var tmp = new TaskScheduledStruct();
            tmp.Timestamp = this.Timestamp;
            return tmp;
        }
        
        public void LoadTaskScheduled(TaskScheduled value)
        {
            this.Timestamp = value.Timestamp;
        }
        
        
        /// <summary>
        /// Maps a full class name to a factory. Register adds or replaces an entry, and
        /// CreateInstance uses it.
        /// </summary>
        private static Dictionary<string, Func<object>> __ctors = new Dictionary<string, Func<object>>();
        
        // Static constructor. Called once on any usage of this class.
        static TaskScheduledStruct()
        {
            // Gathering all known non-interface implementations of this type.
            var tp = typeof(global::Net.Sylerex.Jobot.Scheduler.TaskScheduled);
            foreach(var asm in new System.Reflection.Assembly[] { System.Reflection.Assembly.GetExecutingAssembly() })
            {
                Type[] types = null;
                
                // When the assembly's types cannot be loaded, it is skipped and no class is
                // registered from it.
                try { types = asm.GetTypes(); }
                catch (System.Exception) { continue; }
                foreach(var c in types)
                {
                    // This class itself implements TaskScheduled, so it is found here and
                    // registered under its own name.
                    if (tp.IsAssignableFrom(c) && !c.IsInterface)
                    {
                        var fld = c.GetField("RTTI_FULLCLASSNAME");
                        // Each lambda closes over its own c. Activator.CreateInstance throws when
                        // the factory runs if the type has no public parameterless constructor.
                        if (fld != null) Register((string) fld.GetValue(null), () => Activator.CreateInstance(c));
                    }
                }
            }
        }
        
        public static void Register(string id, Func<object> ctor)
        {
            // A repeated name overwrites the earlier factory.
            __ctors[id] = ctor;
        }
        
        public static void Unregister(string id)
        {
            __ctors.Remove(id);
        }
        
        public static object CreateInstance(string id)
        {
            Func<object> result;
            // An unknown name throws, and a null name throws ArgumentNullException from
            // TryGetValue.
            if (!__ctors.TryGetValue(id, out result))
            {
                throw new Exception("Unknown class name: " + id + " for interface TaskScheduled.");
            }
            
            return result();
        }
        
        
    }
    
    
    public class TaskScheduledStruct_JsonNetConverter: JsonNetConverter<TaskScheduledStruct>
    {
        public override void WriteJson(Newtonsoft.Json.JsonWriter writer, TaskScheduledStruct v, Newtonsoft.Json.JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WritePropertyName("timestamp");
            // A Utc timestamp is formatted with TsuDefault; Local and Unspecified timestamps use
            // TszDefault.
            writer.WriteValue(v.Timestamp.ToString(
                 v.Timestamp.Kind == DateTimeKind.Utc ?
                 JsonNetTimeFormats.TsuDefault : JsonNetTimeFormats.TszDefault)
            );
            writer.WriteEndObject();
        }

        public override TaskScheduledStruct ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, TaskScheduledStruct existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer)
        {
            var jobject = JObject.Load(reader);
            // The timestamp is parsed with the Tsz format under the invariant culture. A missing
            // key throws NullReferenceException, and a mismatch throws FormatException.
            return new TaskScheduledStruct(
                 DateTime.ParseExact(jobject["timestamp"].Value<string>(), JsonNetTimeFormats.Tsz, CultureInfo.InvariantCulture, DateTimeStyles.None)
            );
        }
    }
    
    
    
}
