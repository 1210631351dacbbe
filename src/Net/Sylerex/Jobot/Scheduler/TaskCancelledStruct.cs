/*
 * Concrete TaskCancelled record that carries only a Timestamp, with its JSON form handled by
 * TaskCancelledStruct_JsonNetConverter through the attribute below. The three RTTI fields name the
 * class, and GetFullClassName is the key the polymorphic converters write and later pass to
 * CreateInstance. The static constructor fills a map from full class names to factories for every
 * concrete TaskCancelled in the executing assembly, so reading by name works without any manual
 * Register call.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using IRT;
using Net.Sylerex.Jobot.Scheduler.Api;

namespace Net.Sylerex.Jobot.Scheduler {
    [Newtonsoft.Json.JsonConverter(typeof(TaskCancelledStruct_JsonNetConverter))]
    public class TaskCancelledStruct : TaskEventBase, TaskCancelled, IRT.IRTTI {
        public static readonly string RTTI_PACKAGE = "net.sylerex.jobot.scheduler.TaskCancelled";
        public static readonly string RTTI_CLASSNAME = "Struct";
        /// <summary>
        /// CreateInstance keys on this exact string, and every static scan finds it by the field
        /// name RTTI_FULLCLASSNAME, so renaming the field drops the class from each registry.
        /// </summary>
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.jobot.scheduler.TaskCancelled.Struct";

        public TaskCancelledStruct() { }

        public TaskCancelledStruct(DateTime timestamp) {
            this.Timestamp = timestamp;
        }

        public string GetPackageName() {
            return RTTI_PACKAGE;
        }

        public string GetClassName() {
            return RTTI_CLASSNAME;
        }

        public string GetFullClassName() {
            return RTTI_FULLCLASSNAME;
        }

        public System.DateTime Timestamp { get ; set; }

        
        /// <summary>
        /// Returns a TaskEventBaseStruct rather than this class, so the result reports the
        /// TaskEventBase full class name and is no longer a TaskCancelled.
        /// </summary>
        public TaskEventBase ToTaskEventBase() {
            return new TaskEventBaseStruct() {
                Timestamp = this.Timestamp
            };
        }

        public void LoadTaskEventBase(TaskEventBase value) {
            this.Timestamp = value.Timestamp;
        }

        public TaskCancelled ToTaskCancelled() {
            return new TaskCancelledStruct() {
                Timestamp = this.Timestamp
            };
        }

        public void LoadTaskCancelled(TaskCancelled value) {
            this.Timestamp = value.Timestamp;
        }

        private static Dictionary<String, Func<object>> __ctors = new Dictionary<String, Func<object>>();

        static TaskCancelledStruct() {

            Type type = typeof (TaskCancelled);
            Assembly[] assemblies = new Assembly[]{Assembly.GetExecutingAssembly()};
            foreach(Assembly a in assemblies) {
                Type[] types;
                try {
                    types = a.GetTypes();
                }
                catch (Exception) {
                    continue;
                }
                foreach (Type tp in types) {
                    if (type.IsAssignableFrom(tp) && !tp.IsInterface) {
                        FieldInfo fi = tp.GetField("RTTI_FULLCLASSNAME");
                        if (fi != null) {
                            // The lambda captures this iteration's tp, so each id gets a factory
                            // for its own type rather than for the last type scanned.
                            Register((string) fi.GetValue(null),() => Activator.CreateInstance(tp));
                        }
                    }
                }
            }
        }

        public static void Register(string id, Func<object> ctor) {
            __ctors[id]=ctor;
        }

        public static void Unregister(string id) {
            __ctors.Remove(id);
        }

        public static object CreateInstance(string id) {
            Func<object> ctor=null;
            if(!__ctors.TryGetValue(id, out ctor)) {
                throw new Exception("Unknown class name: "+id+" for interface TaskCancelled.");
            }
            return ctor.Invoke();
        }

    }
}
