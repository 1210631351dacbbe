/*
 * Models a scheduler event as a closed sum type. One abstract base has a private constructor, so
 * only its eight nested sealed cases can derive from it, and each case wraps one value of the
 * same-named interface from the enclosing namespace. Callers branch on the case through
 * ITaskEventVisitor. A case's Visit calls visitor.Visit(this), and the compiler picks the overload
 * from the case's own static type, so no runtime type tests are needed. Serialization goes through
 * TaskEvent_JsonNetConverter via the attribute.
 */
using IRT;
using Net.Sylerex.Jobot.Scheduler;

namespace Net.Sylerex.Jobot.Scheduler {
    [Newtonsoft.Json.JsonConverter(typeof(TaskEvent_JsonNetConverter))]
    public abstract class TaskEvent {
        public abstract void Visit(TaskEvent.ITaskEventVisitor visitor);

        /// <summary>
        /// Adding a case means adding a method here, which every implementer must then supply, plus
        /// matching branches in both the write and read halves of TaskEvent_JsonNetConverter.
        /// </summary>
        public interface ITaskEventVisitor {
            void Visit(TaskEvent.TaskScheduled visitor);

            void Visit(TaskEvent.TaskUnscheduled visitor);

            void Visit(TaskEvent.TaskAdded visitor);

            void Visit(TaskEvent.TaskCancelled visitor);

            void Visit(TaskEvent.TaskStarted visitor);

            void Visit(TaskEvent.TaskFinished visitor);

            void Visit(TaskEvent.TaskFailed visitor);

            void Visit(TaskEvent.TaskLost visitor);
        }

        /// <summary>
        /// Because this constructor is private, only the nested classes can reach it. No type
        /// outside TaskEvent can extend it, and the visitor's eight overloads cover every case.
        /// </summary>
        private TaskEvent() {
        }

        public sealed class TaskScheduled : TaskEvent {
            /// <summary>
            /// Inside TaskEvent the nested class names shadow the namespace interfaces, so the
            /// wrapped type must be written fully qualified. The value is stored without a null
            /// check.
            /// </summary>
            public TaskScheduled(Net.Sylerex.Jobot.Scheduler.TaskScheduled value) {
                this.Value = value;
            }

            /// <summary>
            /// Only the constructor sets this, so a case never changes which value it wraps.
            /// </summary>
            public Net.Sylerex.Jobot.Scheduler.TaskScheduled Value { get; private set; }

            public override void Visit(TaskEvent.ITaskEventVisitor visitor) {
                visitor.Visit(this);
            }
        }

        public sealed class TaskUnscheduled : TaskEvent {
            public TaskUnscheduled(Net.Sylerex.Jobot.Scheduler.TaskUnscheduled value) {
                this.Value = value;
            }

            public Net.Sylerex.Jobot.Scheduler.TaskUnscheduled Value { get; private set; }

            public override void Visit(TaskEvent.ITaskEventVisitor visitor) {
                visitor.Visit(this);
            }
        }

        public sealed class TaskAdded : TaskEvent {
            public TaskAdded(Net.Sylerex.Jobot.Scheduler.TaskAdded value) {
                this.Value = value;
            }

            public Net.Sylerex.Jobot.Scheduler.TaskAdded Value { get; private set; }

            public override void Visit(TaskEvent.ITaskEventVisitor visitor) {
                visitor.Visit(this);
            }
        }

        public sealed class TaskCancelled : TaskEvent {
            public TaskCancelled(Net.Sylerex.Jobot.Scheduler.TaskCancelled value) {
                this.Value = value;
            }

            public Net.Sylerex.Jobot.Scheduler.TaskCancelled Value { get; private set; }

            public override void Visit(TaskEvent.ITaskEventVisitor visitor) {
                visitor.Visit(this);
            }
        }

        public sealed class TaskStarted : TaskEvent {
            public TaskStarted(Net.Sylerex.Jobot.Scheduler.TaskStarted value) {
                this.Value = value;
            }

            public Net.Sylerex.Jobot.Scheduler.TaskStarted Value { get; private set; }

            public override void Visit(TaskEvent.ITaskEventVisitor visitor) {
                visitor.Visit(this);
            }
        }

        public sealed class TaskFinished : TaskEvent {
            public TaskFinished(Net.Sylerex.Jobot.Scheduler.TaskFinished value) {
                this.Value = value;
            }

            public Net.Sylerex.Jobot.Scheduler.TaskFinished Value { get; private set; }

            public override void Visit(TaskEvent.ITaskEventVisitor visitor) {
                visitor.Visit(this);
            }
        }

        public sealed class TaskFailed : TaskEvent {
            public TaskFailed(Net.Sylerex.Jobot.Scheduler.TaskFailed value) {
                this.Value = value;
            }

            public Net.Sylerex.Jobot.Scheduler.TaskFailed Value { get; private set; }

            public override void Visit(TaskEvent.ITaskEventVisitor visitor) {
                visitor.Visit(this);
            }
        }

        public sealed class TaskLost : TaskEvent {
            public TaskLost(Net.Sylerex.Jobot.Scheduler.TaskLost value) {
                this.Value = value;
            }

            public Net.Sylerex.Jobot.Scheduler.TaskLost Value { get; private set; }

            public override void Visit(TaskEvent.ITaskEventVisitor visitor) {
                visitor.Visit(this);
            }
        }
    }
}
