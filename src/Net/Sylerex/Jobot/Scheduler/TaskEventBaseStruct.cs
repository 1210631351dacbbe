/*
 * Plain TaskEventBase record with only a Timestamp, serialized flat by
 * TaskEventBaseStruct_JsonNetConverter. Its static map is the lookup
 * TaskEventBase_JsonNetConverter uses when reading. The scan registers each concrete class in the
 * executing assembly that implements TaskEventBase and has the RTTI field under its own full class
 * name, including TaskCancelledStruct and TaskFailedStruct as well as this class.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using IRT;
using Net.Sylerex.Jobot.Scheduler.Api;

namespace Net.Sylerex.Jobot.Scheduler {
    [Newtonsoft.Json.JsonConverter(typeof(TaskEventBaseStruct_JsonNetConverter))]
    public class TaskEventBaseStruct : TaskEventBase, IRT.IRTTI {
        public static readonly string RTTI_PACKAGE = "net.sylerex.jobot.scheduler.TaskEventBase";
        public static readonly string RTTI_CLASSNAME = "Struct";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.jobot.scheduler.TaskEventBase.Struct";

        public TaskEventBaseStruct() { }

        public TaskEventBaseStruct(DateTime timestamp) {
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
        /// The result is a new instance with the same Timestamp. Because DateTime is a value type,
        /// later changes to either object do not affect the other.
        /// </summary>
        public TaskEventBase ToTaskEventBase() {
            return new TaskEventBaseStruct() {
                Timestamp = this.Timestamp
            };
        }

        public void LoadTaskEventBase(TaskEventBase value) {
            this.Timestamp = value.Timestamp;
        }
        private static Dictionary<String, Func<object>> __ctors = new Dictionary<String, Func<object>>();

        /// <summary>
        /// Any static member access runs this scan first, so a call to Register always lands after
        /// it and replaces a scanned factory that has the same id.
        /// </summary>
        static TaskEventBaseStruct() {

            Type type = typeof (TaskEventBase);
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
                            Register((string) fi.GetValue(null),() => Activator.CreateInstance(tp));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Assigning through the indexer overwrites an existing id instead of throwing, so the last
        /// registration for an id wins.
        /// </summary>
        public static void Register(string id, Func<object> ctor) {
            __ctors[id]=ctor;
        }

        /// <summary>
        /// Removing an id that is not present does nothing; once an id is removed, CreateInstance
        /// throws for it.
        /// </summary>
        public static void Unregister(string id) {
            __ctors.Remove(id);
        }

        public static object CreateInstance(string id) {
            Func<object> ctor=null;
            // Ids are full class names such as "net.sylerex.jobot.scheduler.TaskEventBase.Struct".
            // An unknown id throws rather than returning null.
            if(!__ctors.TryGetValue(id, out ctor)) {
                throw new Exception("Unknown class name: "+id+" for interface TaskEventBase.");
            }
            return ctor.Invoke();
        }

    }
}
