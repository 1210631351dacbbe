/*
 * Concrete TaskFailed event that carries both the ExecutionId of the failed run and its Timestamp,
 * so it implements TaskEventBase and TaskExecutionEventBase as well. Each To method builds a new
 * record of the narrower Struct type for that view, and each Load method overwrites only the
 * fields that view has. Its full class name is registered in this class's own static map and,
 * through their identical scans, in those of TaskEventBaseStruct and TaskExecutionEventBaseStruct.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using IRT;
using Net.Sylerex.Jobot.Scheduler.Api;

namespace Net.Sylerex.Jobot.Scheduler {
    [Newtonsoft.Json.JsonConverter(typeof(TaskFailedStruct_JsonNetConverter))]
    public class TaskFailedStruct : TaskEventBase, TaskExecutionEventBase, TaskFailed, IRT.IRTTI {
        public static readonly string RTTI_PACKAGE = "net.sylerex.jobot.scheduler.TaskFailed";
        public static readonly string RTTI_CLASSNAME = "Struct";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.jobot.scheduler.TaskFailed.Struct";

        public TaskFailedStruct() { }

        /// <summary>
        /// ExecutionId comes first, matching the order in which the converter reads the two keys.
        /// </summary>
        public TaskFailedStruct(ExecutionId executionId, DateTime timestamp) {
            this.ExecutionId = executionId;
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

        public Net.Sylerex.Jobot.Scheduler.Api.ExecutionId ExecutionId { get ; set; }

        public System.DateTime Timestamp { get ; set; }

        
        public TaskEventBase ToTaskEventBase() {
            return new TaskEventBaseStruct() {
                Timestamp = this.Timestamp
            };
        }

        /// <summary>
        /// Only Timestamp changes and ExecutionId keeps what it held, so loading a TaskEventBase
        /// into a fresh instance leaves ExecutionId at its default.
        /// </summary>
        public void LoadTaskEventBase(TaskEventBase value) {
            this.Timestamp = value.Timestamp;
        }

        public TaskExecutionEventBase ToTaskExecutionEventBase() {
            return new TaskExecutionEventBaseStruct() {
                ExecutionId = this.ExecutionId
            };
        }

        public void LoadTaskExecutionEventBase(TaskExecutionEventBase value) {
            this.ExecutionId = value.ExecutionId;
        }

        /// <summary>
        /// Unlike the two To methods above, this keeps the full class, so the copy still reports
        /// "net.sylerex.jobot.scheduler.TaskFailed.Struct".
        /// </summary>
        public TaskFailed ToTaskFailed() {
            return new TaskFailedStruct() {
                ExecutionId = this.ExecutionId,
                Timestamp = this.Timestamp
            };
        }

        /// <summary>
        /// Both fields are replaced, which makes this the inverse of ToTaskFailed.
        /// </summary>
        public void LoadTaskFailed(TaskFailed value) {
            this.ExecutionId = value.ExecutionId;
            this.Timestamp = value.Timestamp;
        }

        private static Dictionary<String, Func<object>> __ctors = new Dictionary<String, Func<object>>();

        static TaskFailedStruct() {

            // This map accepts only TaskFailed implementers, so a TaskEventBaseStruct id is
            // unknown to this CreateInstance even though another map registers it.
            Type type = typeof (TaskFailed);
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

        public static void Register(string id, Func<object> ctor) {
            __ctors[id]=ctor;
        }

        public static void Unregister(string id) {
            __ctors.Remove(id);
        }

        public static object CreateInstance(string id) {
            Func<object> ctor=null;
            if(!__ctors.TryGetValue(id, out ctor)) {
                throw new Exception("Unknown class name: "+id+" for interface TaskFailed.");
            }
            return ctor.Invoke();
        }

    }
}
