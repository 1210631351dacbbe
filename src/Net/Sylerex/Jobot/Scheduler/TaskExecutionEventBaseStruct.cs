/*
 * Record for events tied to one execution, holding only an ExecutionId and serialized by
 * TaskExecutionEventBaseStruct_JsonNetConverter. Its static map lists the concrete
 * TaskExecutionEventBase classes in the executing assembly by full class name.
 * TaskExecutionEventBase_JsonNetConverter reads through CreateInstance to rebuild them, and
 * TaskFailedStruct is one such class besides this one.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using IRT;
using Net.Sylerex.Jobot.Scheduler.Api;

namespace Net.Sylerex.Jobot.Scheduler {
    [Newtonsoft.Json.JsonConverter(typeof(TaskExecutionEventBaseStruct_JsonNetConverter))]
    public class TaskExecutionEventBaseStruct : TaskExecutionEventBase, IRT.IRTTI {
        public static readonly string RTTI_PACKAGE = "net.sylerex.jobot.scheduler.TaskExecutionEventBase";
        public static readonly string RTTI_CLASSNAME = "Struct";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.jobot.scheduler.TaskExecutionEventBase.Struct";

        public TaskExecutionEventBaseStruct() { }

        public TaskExecutionEventBaseStruct(ExecutionId executionId) {
            this.ExecutionId = executionId;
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

        public Net.Sylerex.Jobot.Scheduler.Api.ExecutionId ExecutionId { get ; set; }

        
        public TaskExecutionEventBase ToTaskExecutionEventBase() {
            return new TaskExecutionEventBaseStruct() {
                ExecutionId = this.ExecutionId
            };
        }

        /// <summary>
        /// Only ExecutionId is taken from the argument, and a null argument throws
        /// NullReferenceException.
        /// </summary>
        public void LoadTaskExecutionEventBase(TaskExecutionEventBase value) {
            this.ExecutionId = value.ExecutionId;
        }
        private static Dictionary<String, Func<object>> __ctors = new Dictionary<String, Func<object>>();

        static TaskExecutionEventBaseStruct() {

            Type type = typeof (TaskExecutionEventBase);
            Assembly[] assemblies = new Assembly[]{Assembly.GetExecutingAssembly()};
            foreach(Assembly a in assemblies) {
                Type[] types;
                try {
                    // If loading the assembly's types throws, for example with
                    // ReflectionTypeLoadException, the only assembly is skipped and the map stays
                    // empty. Every CreateInstance call then throws until something calls Register.
                    types = a.GetTypes();
                }
                catch (Exception) {
                    continue;
                }
                foreach (Type tp in types) {
                    if (type.IsAssignableFrom(tp) && !tp.IsInterface) {
                        // Types without a public RTTI_FULLCLASSNAME field are skipped, so a class
                        // implementing the interface must declare one to be readable by name.
                        FieldInfo fi = tp.GetField("RTTI_FULLCLASSNAME");
                        if (fi != null) {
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
                throw new Exception("Unknown class name: "+id+" for interface TaskExecutionEventBase.");
            }
            // Each call builds a new object through the registered factory. For scanned types that
            // factory is Activator.CreateInstance, which needs a public parameterless constructor
            // like the one above.
            return ctor.Invoke();
        }

    }
}
