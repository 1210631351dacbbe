/*
 * Defines the wire contract of a scheduler service with four calls: setup, cancel, status and get.
 * Each call's arguments travel in a small request wrapper with a hand-written JSON.NET converter.
 * On the client side, the generic client wraps the arguments and passes them to an
 * IClientTransport under the service name "SchedulerAPI" and the method name. On the server side,
 * the dispatcher matches that method name, unmarshals the wrapper, calls the server and marshals
 * the result. Task event types serialize polymorphically: each is written inside an object keyed
 * by its full class name, and read back through a name-to-factory registry that a static
 * constructor fills by reflection.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using IRT;
using IRT.Marshaller;
using IRT.Transport;
using IRT.Transport.Client;

#pragma warning disable 1591
#pragma warning disable 0067

namespace Net.Sylerex.Jobot.Scheduler.Api
{

/// <summary>
/// Groups the four request wrappers with their converters, so the RTTI package of each wrapper is
/// this class's qualified name.
/// </summary>
public static class SchedulerAPI
{
    /// <summary>
    /// Data type
    /// </summary>
    [JsonConverter(typeof(InSetup_JsonNetConverter))]
    public class InSetup
    {
        /// <summary>
        /// Starts with an empty list so WriteJson can iterate at once; the other constructor stores
        /// the given list reference as is, null included.
        /// </summary>
        public InSetup() { Tasks = new List<RecurringTask>(); }
        public InSetup(
            List<RecurringTask> tasks)
        {
            Tasks = tasks;
        }

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        public List<RecurringTask> Tasks { get; set; } // tasks
        /// <summary>
        /// The package holds the enclosing class name because InSetup is nested; the full name is
        /// package plus "." plus class name.
        /// </summary>
        public static readonly string RTTI_PACKAGE = "net.sylerex.jobot.scheduler.api.SchedulerAPI";
        public static readonly string RTTI_CLASSNAME = "InSetup";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.jobot.scheduler.api.SchedulerAPI.InSetup"
        ;
    }//InSetup

    /// <summary>
    /// JSON.NET converter for type InSetup
    /// </summary>
    public class InSetup_JsonNetConverter : JsonNetConverter<SchedulerAPI.InSetup>
    {
        /// <summary>
        /// Produces {"tasks":[...]}, where each element is written by the serializer, so
        /// RecurringTask's own contract or converter decides its shape. A null Tasks list makes the
        /// foreach throw NullReferenceException.
        /// </summary>
        public override void WriteJson(JsonWriter writer, SchedulerAPI.InSetup v, JsonSerializer serializer) {
            writer.WriteStartObject();
            writer.WritePropertyName("tasks");
            writer.WriteStartArray();
            foreach (var x in v.Tasks)
            {
                serializer.Serialize(writer, x);
            }
            writer.WriteEndArray();
            writer.WriteEndObject();
        }//WriteJson

        public override SchedulerAPI.InSetup ReadJson(JsonReader reader, Type objectType, SchedulerAPI.InSetup existingValue, bool hasExistingValue, JsonSerializer serializer) {
            // The whole object is buffered into a JObject first, so properties can be looked up by
            // name whatever their order on the wire.
            JObject obj = JObject.Load(reader);

            var vTasks = new List<RecurringTask>();
            // If "tasks" is absent the cast yields null and the foreach throws
            // NullReferenceException; a non-array token throws InvalidCastException.
            foreach (var x in (JArray)obj["tasks"])
            {
                // A fresh RecurringTask per element is filled in place by Populate, so
                // RecurringTask must keep a public parameterless constructor.
                var xv = new RecurringTask();
                serializer.Populate(x.CreateReader(), xv);
                vTasks.Add(xv);
            }

            return new SchedulerAPI.InSetup(vTasks);
        }//ReadJson
    }//InSetup_JsonNetConverter

    /// <summary>
    /// Data type
    /// </summary>
    [JsonConverter(typeof(InCancel_JsonNetConverter))]
    public class InCancel
    {
        /// <summary>
        /// Same empty-list default as InSetup, for the same reason: WriteJson iterates Tasks
        /// without a null check.
        /// </summary>
        public InCancel() { Tasks = new List<TaskId>(); }
        public InCancel(
            List<TaskId> tasks)
        {
            Tasks = tasks;
        }

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        public List<TaskId> Tasks { get; set; } // tasks
        public static readonly string RTTI_PACKAGE = "net.sylerex.jobot.scheduler.api.SchedulerAPI";
        public static readonly string RTTI_CLASSNAME = "InCancel";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.jobot.scheduler.api.SchedulerAPI.InCancel"
        ;
    }//InCancel

    /// <summary>
    /// JSON.NET converter for type InCancel
    /// </summary>
    public class InCancel_JsonNetConverter : JsonNetConverter<SchedulerAPI.InCancel>
    {
        public override void WriteJson(JsonWriter writer, SchedulerAPI.InCancel v, JsonSerializer serializer) {
            writer.WriteStartObject();
            writer.WritePropertyName("tasks");
            writer.WriteStartArray();
            foreach (var x in v.Tasks)
            {
                // Task IDs go out as plain strings, e.g. {"tasks":["a","b"]}, and ReadJson
                // rebuilds them with TaskId.From. A round trip therefore holds only while From
                // accepts what ToString produces.
                writer.WriteValue(x.ToString());
            }
            writer.WriteEndArray();
            writer.WriteEndObject();
        }//WriteJson

        public override SchedulerAPI.InCancel ReadJson(JsonReader reader, Type objectType, SchedulerAPI.InCancel existingValue, bool hasExistingValue, JsonSerializer serializer) {
            JObject obj = JObject.Load(reader);

            var vTasks = new List<TaskId>();
            // A missing "tasks" property throws NullReferenceException here, exactly as in
            // InSetup.
            foreach (var x in (JArray)obj["tasks"])
            {
                var xv = TaskId.From((string)x);
                vTasks.Add(xv);
            }

            return new SchedulerAPI.InCancel(vTasks);
        }//ReadJson
    }//InCancel_JsonNetConverter

    /// <summary>
    /// Data type
    /// </summary>
    [JsonConverter(typeof(InStatus_JsonNetConverter))]
    public class InStatus
    {
        /// <summary>
        /// Leaves Task null; WriteJson calls Task.ToString() without a check, so serializing such
        /// an instance throws NullReferenceException.
        /// </summary>
        public InStatus() { }
        public InStatus(
            TaskId task)
        {
            Task = task;
        }

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        public TaskId Task { get; set; } // task
        public static readonly string RTTI_PACKAGE = "net.sylerex.jobot.scheduler.api.SchedulerAPI";
        public static readonly string RTTI_CLASSNAME = "InStatus";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.jobot.scheduler.api.SchedulerAPI.InStatus"
        ;
    }//InStatus

    /// <summary>
    /// JSON.NET converter for type InStatus
    /// </summary>
    public class InStatus_JsonNetConverter : JsonNetConverter<SchedulerAPI.InStatus>
    {
        public override void WriteJson(JsonWriter writer, SchedulerAPI.InStatus v, JsonSerializer serializer) {
            writer.WriteStartObject();
            writer.WritePropertyName("task");
            // Writes the ID as a bare string: {"task":"a"}.
            writer.WriteValue(v.Task.ToString());
            writer.WriteEndObject();
        }//WriteJson

        public override SchedulerAPI.InStatus ReadJson(JsonReader reader, Type objectType, SchedulerAPI.InStatus existingValue, bool hasExistingValue, JsonSerializer serializer) {
            JObject obj = JObject.Load(reader);

            // If "task" is absent the string cast yields null, and that null is handed to
            // TaskId.From.
            var vTask = TaskId.From((string)obj["task"]);

            return new SchedulerAPI.InStatus(vTask);
        }//ReadJson
    }//InStatus_JsonNetConverter

    /// <summary>
    /// Data type
    /// </summary>
    [JsonConverter(typeof(InGet_JsonNetConverter))]
    public class InGet
    {
        /// <summary>
        /// Leaves Range null; WriteJson then passes null to serializer.Serialize.
        /// </summary>
        public InGet() { }
        public InGet(
            TimeRange range)
        {
            Range = range;
        }

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        public TimeRange Range { get; set; } // range
        public static readonly string RTTI_PACKAGE = "net.sylerex.jobot.scheduler.api.SchedulerAPI";
        public static readonly string RTTI_CLASSNAME = "InGet";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.jobot.scheduler.api.SchedulerAPI.InGet"
        ;
    }//InGet

    /// <summary>
    /// JSON.NET converter for type InGet
    /// </summary>
    public class InGet_JsonNetConverter : JsonNetConverter<SchedulerAPI.InGet>
    {
        public override void WriteJson(JsonWriter writer, SchedulerAPI.InGet v, JsonSerializer serializer) {
            writer.WriteStartObject();
            writer.WritePropertyName("range");
            // The range is written by the serializer through TimeRange's own contract or
            // converter, nested under "range".
            serializer.Serialize(writer, (TimeRange)v.Range);
            writer.WriteEndObject();
        }//WriteJson

        public override SchedulerAPI.InGet ReadJson(JsonReader reader, Type objectType, SchedulerAPI.InGet existingValue, bool hasExistingValue, JsonSerializer serializer) {
            JObject obj = JObject.Load(reader);

            // A missing "range" makes vRangeSrc null, so CreateReader below throws
            // NullReferenceException.
            var vRangeSrc = obj["range"];
            var vRange = new TimeRange();
            // A new TimeRange is filled in place, so TimeRange needs a public parameterless
            // constructor.
            serializer.Populate(vRangeSrc.CreateReader(), vRange);

            return new SchedulerAPI.InGet(vRange);
        }//ReadJson
    }//InGet_JsonNetConverter
}//SchedulerAPI

/// <summary>
/// Data type
/// </summary>
[JsonConverter(typeof(TaskStatus_JsonNetConverter))]
public class TaskStatus
{
    /// <summary>
    /// Starts History empty; the two-argument constructor keeps whatever references it is given.
    /// TaskStatus is the result type of status and get.
    /// </summary>
    public TaskStatus() { History = new List<TaskEvent>(); }
    public TaskStatus(
        RecurringTask task,
        List<TaskEvent> history)
    {
        Task = task;
        History = history;
    }

    public string GetPackageName() { return RTTI_PACKAGE; }
    public string GetClassName() { return RTTI_CLASSNAME; }
    public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

    public RecurringTask Task { get; set; } // task
    public List<TaskEvent> History { get; set; } // history
    /// <summary>
    /// Unlike the nested wrappers, this type sits directly in the namespace, so its package holds
    /// no class segment.
    /// </summary>
    public static readonly string RTTI_PACKAGE = "net.sylerex.jobot.scheduler.api";
    public static readonly string RTTI_CLASSNAME = "TaskStatus";
    public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.jobot.scheduler.api.TaskStatus";
}//TaskStatus

/// <summary>
/// Every call follows one pattern: build the matching request wrapper, then call Transport.Send
/// with the wrapper type, the result type, "SchedulerAPI" and the method name. The methods return
/// nothing; results reach the caller only through onSuccess, onFailure and onAny. C is constrained
/// to a class, which lets ctx default to null.
/// </summary>
public class SchedulerAPIClientGeneric<C> : ISchedulerAPIClient<C> where C : class, IClientTransportContext
{
    public SchedulerAPIClientGeneric(IClientTransport<C> t) { Transport = t; }
    public IClientTransport<C> Transport { get; private set; }

    /// <summary>
    /// Select HTTP transport
    /// endpoint: "http://localhost:9000"
    /// marshaller: JsonMarshaller, BsonMarshaller or other supported marshaller
    /// blocking: true to use blocking transport
    /// timeout: timeout in seconds
    /// </summary>
    public void SetHTTPTransport(string endpoint, IJsonMarshaller marshaller, bool blocking=false, int timeout=60)
    {
        // Replaces the transport passed to the constructor, so every later call goes through the
        // new one; Sync versus Async is the only difference between the branches.
        if (blocking) 
            Transport = new SyncHttpTransportGeneric<C>(endpoint, marshaller, timeout);
        else
            Transport = new AsyncHttpTransportGeneric<C>(endpoint, marshaller, timeout);
    }

    /// <summary>
    /// setup
    /// @tasks - list of defined tasks
    /// Returns: list of IDs of added tasks
    /// </summary>
    public void Setup(List<RecurringTask> tasks, Action<List<TaskId>> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null)
    {
        var _in = new SchedulerAPI.InSetup(tasks);
        // The second type argument must match what the dispatcher marshals for "setup"
        // (List<TaskId>); otherwise the reply cannot be decoded as the type onSuccess expects.
        this.Transport.Send<SchedulerAPI.InSetup, List<TaskId>>("SchedulerAPI", "setup", _in, new ClientTransportCallback<List<TaskId>>(onSuccess, onFailure, onAny), ctx);
    }

    /// <summary>
    /// cancel
    /// @tasks - task IDs
    /// Returns: true if any task is cancelled
    /// </summary>
    public void Cancel(List<TaskId> tasks, Action<bool> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null)
    {
        var _in = new SchedulerAPI.InCancel(tasks);
        // The method string must equal the dispatcher's case label exactly; "Cancel" would reach
        // the default branch and throw DispatcherException.
        this.Transport.Send<SchedulerAPI.InCancel, bool>("SchedulerAPI", "cancel", _in, new ClientTransportCallback<bool>(onSuccess, onFailure, onAny), ctx);
    }

    /// <summary>
    /// status
    /// @task - task ID
    /// Returns: status for provided task with history
    /// </summary>
    public void Status(TaskId task, Action<TaskStatus> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null)
    {
        var _in = new SchedulerAPI.InStatus(task);
        // The reply decodes into a TaskStatus: the task plus its event history.
        this.Transport.Send<SchedulerAPI.InStatus, TaskStatus>("SchedulerAPI", "status", _in, new ClientTransportCallback<TaskStatus>(onSuccess, onFailure, onAny), ctx);
    }

    /// <summary>
    /// get
    /// @range - range of executions
    /// Returns: timeline of executions
    /// </summary>
    public void Get(TimeRange range, Action<List<TaskStatus>> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null)
    {
        var _in = new SchedulerAPI.InGet(range);
        // The reply is a list of TaskStatus, one per entry of the requested range.
        this.Transport.Send<SchedulerAPI.InGet, List<TaskStatus>>("SchedulerAPI", "get", _in, new ClientTransportCallback<List<TaskStatus>>(onSuccess, onFailure, onAny), ctx);
    }
}//SchedulerAPIClientGeneric


/// <summary>
/// Fixes the context type to the plain interface, for callers that need no custom transport
/// context.
/// </summary>
public class SchedulerAPIClient : SchedulerAPIClientGeneric<IClientTransportContext> 
{
    public SchedulerAPIClient(IClientTransport<IClientTransportContext> t) : base(t) { } 
}//SchedulerAPIClient

/// <summary>
/// Maps the incoming method name to an unmarshal–call–marshal step on the server. D is the
/// marshalled payload type, so the same dispatcher works with any IMarshaller&lt;D&gt;.
/// </summary>
public class SchedulerAPIDispatcher<C, D> : IServiceDispatcher<C, D>
{
    protected IMarshaller<D> marshaller;
    protected ISchedulerAPIServer<C> server;
    
    public SchedulerAPIDispatcher(IMarshaller<D> marshaller, ISchedulerAPIServer<C> server)
    {
        this.marshaller = marshaller;
        this.server = server;
    }

    public string GetSupportedService()
    {
        return "SchedulerAPI";
    }

    public string[] GetSupportedMethods()
    {
        return methods;
    }

    /// <summary>
    /// These names must stay identical to the case labels in Dispatch and to the strings the client
    /// sends.
    /// </summary>
    private readonly static string[] methods = new string[] {
        "setup",
        "cancel",
        "status",
        "get" };
    
    /// <summary>
    /// The switch is an exact, case-sensitive string match. For example, "cancel" with data
    /// {"tasks":["a"]} unmarshals to an InCancel, calls server.Cancel(ctx, ["a"]), and returns the
    /// marshalled bool.
    /// </summary>
    public D Dispatch(C ctx, string method, D data)
    {
        switch (method)
        {
            case "setup":
            {
                var m = marshaller.Unmarshal<SchedulerAPI.InSetup>(data);
                return marshaller.Marshal<List<TaskId>>(server.Setup(ctx, m.Tasks));
            }
            case "cancel":
            {
                var m = marshaller.Unmarshal<SchedulerAPI.InCancel>(data);
                return marshaller.Marshal<bool>(server.Cancel(ctx, m.Tasks));
            }
            case "status":
            {
                var m = marshaller.Unmarshal<SchedulerAPI.InStatus>(data);
                return marshaller.Marshal<TaskStatus>(server.Status(ctx, m.Task));
            }
            case "get":
            {
                var m = marshaller.Unmarshal<SchedulerAPI.InGet>(data);
                return marshaller.Marshal<List<TaskStatus>>(server.Get(ctx, m.Range));
            }
            // Any name outside the four labels, including null, ends here.
            default: throw new DispatcherException(string.Format("Method {0} is not supported by SchedulerAPIDispatcher.", method));
        }
    }    
}//SchedulerAPIDispatcher

public abstract class SchedulerAPIServer<C, D> : SchedulerAPIDispatcher<C, D>, ISchedulerAPIServer<C>
{
    /// <summary>
    /// A constructor initializer cannot pass this, so base receives null and the server field is
    /// set to this right after. Dispatch then calls this instance's overrides. Methods left
    /// un-overridden return default values: null for lists and TaskStatus, false for Cancel.
    /// </summary>
    public SchedulerAPIServer(IMarshaller<D> marshaller) : base(marshaller, null) { base.server = this; }

    /// <summary>
    /// setup
    /// @tasks - list of defined tasks
    /// Returns: list of IDs of added tasks
    /// </summary>
    public virtual List<TaskId> Setup(C ctx, List<RecurringTask> tasks) { return default(List<TaskId>); }

    /// <summary>
    /// cancel
    /// @tasks - task IDs
    /// Returns: true if any task is cancelled
    /// </summary>
    public virtual bool Cancel(C ctx, List<TaskId> tasks) { return default(bool); }

    /// <summary>
    /// status
    /// @task - task ID
    /// Returns: status for provided task with history
    /// </summary>
    public virtual TaskStatus Status(C ctx, TaskId task) { return default(TaskStatus); }

    /// <summary>
    /// get
    /// @range - range of executions
    /// Returns: timeline of executions
    /// </summary>
    public virtual List<TaskStatus> Get(C ctx, TimeRange range) { return default(List<TaskStatus>); }
}//SchedulerAPIServer
/// <summary>
/// JSON.NET converter for type TaskAdded
/// </summary>
public class TaskAdded_JsonNetConverter : JsonNetConverter<TaskAdded>
{
    /// <summary>
    /// Polymorphic envelope: one property named by the concrete type's full class name, wrapping
    /// that type's own JSON. Example:
    /// {"net.sylerex.jobot.scheduler.api.TaskAdded.Struct":{"timestamp":"..."}}.
    /// </summary>
    public override void WriteJson(JsonWriter writer, TaskAdded value, JsonSerializer serializer)
    {
        writer.WriteStartObject();
        writer.WritePropertyName(value.GetFullClassName());
        // The inner object is written by serializing the runtime value; for TaskAddedStruct, that
        // type's own converter attribute applies, which produces {"timestamp":"..."}.
        serializer.Serialize(writer, value);
        writer.WriteEndObject();
    }

    public override TaskAdded ReadJson(JsonReader reader, Type objectType, TaskAdded existingValue, bool hasExistingValue, JsonSerializer serializer)
    {
        JObject obj = JObject.Load(reader);
        // Only the first property is read, and any others are ignored; an empty object makes
        // First() throw InvalidOperationException.
        JProperty prop = obj.Properties().First();
        // The property name is the registry key, such as
        // "net.sylerex.jobot.scheduler.api.TaskAdded.Struct". An unknown name throws from
        // CreateInstance, and the first use of TaskAddedStruct runs its static constructor, which
        // fills the registry.
        var val = TaskAddedStruct.CreateInstance(prop.Name);
        // The instance is filled in place from the wrapped value; the cast below fails if the
        // registered factory builds a type that is not a TaskAdded.
        serializer.Populate(prop.Value.CreateReader(), val);
        return (TaskAdded)val;
    }
}//converter

/// <summary>
/// Implementation
/// </summary>
[JsonConverter(typeof(TaskAddedStruct_JsonNetConverter))]
public class TaskAddedStruct : TaskEventBase, TaskAdded, IRTTI
{
    /// <summary>
    /// A public parameterless constructor is required, because the registry factories build
    /// instances with Activator.CreateInstance.
    /// </summary>
    public TaskAddedStruct() { }
    public TaskAddedStruct(
            DateTime timestamp) : this()
    {
        Timestamp = timestamp;
    }

    /// <summary>
    /// The full name below is both the JSON envelope key and this type's registry key.
    /// </summary>
    public static readonly string RTTI_PACKAGE = "net.sylerex.jobot.scheduler.api.TaskAdded";
    public static readonly string RTTI_CLASSNAME = "Struct";
    public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.jobot.scheduler.api.TaskAdded.Struct";

    /// <summary>
    /// Fills the registry with every concrete type in the executing assembly that is assignable to
    /// TaskAdded and exposes a public RTTI_FULLCLASSNAME field. Each is registered under that
    /// field's value, TaskAddedStruct itself included.
    /// </summary>
    static TaskAddedStruct()
    {
        var baseType = typeof(TaskAdded);
        var assemblies = new System.Reflection.Assembly[] { System.Reflection.Assembly.GetExecutingAssembly() };

        foreach (System.Reflection.Assembly assembly in assemblies)
        {
            Type[] types = null;
            try {
                // If GetTypes throws, the whole assembly is skipped and nothing from it is
                // registered, so later lookups of its names throw.
                types = assembly.GetTypes();
            } catch (Exception) {
                continue;
            }

            foreach (Type tp in types)
            {
                // Interfaces are skipped, but abstract classes are not; one registered without a
                // usable constructor fails only when CreateInstance runs its factory.
                if (!baseType.IsAssignableFrom(tp) || tp.IsInterface)
                    continue;
                // GetField with no binding flags finds public fields only, static ones included,
                // so a private RTTI_FULLCLASSNAME is ignored.
                System.Reflection.FieldInfo fi = tp.GetField("RTTI_FULLCLASSNAME");
                if (fi == null)
                    continue;
                // Since C# 5 each foreach iteration has its own tp, so every lambda builds its own
                // type. Two types with the same full name overwrite each other, and the one
                // scanned last wins.
                Register((string)fi.GetValue(null), () => Activator.CreateInstance(tp));
            }
        }
    }

    public string GetPackageName() { return RTTI_PACKAGE; }
    public string GetClassName() { return RTTI_CLASSNAME; }
    public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

    public DateTime Timestamp { get; set; } // timestamp

    /// <summary>
    /// Copies the timestamp into a new TaskEventBaseStruct, so later changes to either object do
    /// not affect the other.
    /// </summary>
    public TaskEventBase ToTaskEventBase() { return new TaskEventBaseStruct() {
        Timestamp = this.Timestamp
    };}

    public void LoadTaskEventBase(TaskEventBase value)
    {
        Timestamp = value.Timestamp;
    }

    /// <summary>
    /// Returns a new TaskAddedStruct carrying only the timestamp, whatever the runtime type of this
    /// instance.
    /// </summary>
    public TaskAdded ToTaskAdded() { return new TaskAddedStruct() {
        Timestamp = this.Timestamp
    };}

    public void LoadTaskAdded(TaskAdded value)
    {
        Timestamp = value.Timestamp;
    }

    /// <summary>
    /// Although declared after the static constructor, this initializer runs before the constructor
    /// body, as all static field initializers do, so Register always finds a dictionary.
    /// </summary>
    private static Dictionary<string, Func<object>> __ctors = new Dictionary<string, Func<object>>();
    public static void Register(string id, Func<object> ctor) {
        // Indexer assignment adds or overwrites, so registering an existing id replaces its
        // factory without error.
        __ctors[id] = ctor;
    }

    public static void Unregister(string id) {
        // Removing an id that is not present is a no-op.
        __ctors.Remove(id);
    }

    public static object CreateInstance(string id) {
        Func<object> ctor;
        if (!__ctors.TryGetValue(id, out ctor))
            throw new Exception("Unknown class name: " + id + " for interface TaskAdded.");
        // Each call runs the factory, so every lookup yields a new object.
        return ctor();
    }
}//TaskAddedStruct

/// <summary>
/// Implementation
/// </summary>
[JsonConverter(typeof(TaskEventBaseStruct_JsonNetConverter))]
public class TaskEventBaseStruct : TaskEventBase, IRTTI
{
    /// <summary>
    /// Also needs a public parameterless constructor, for the registry factories.
    /// </summary>
    public TaskEventBaseStruct() { }
    public TaskEventBaseStruct(
            DateTime timestamp) : this()
    {
        Timestamp = timestamp;
    }

    public static readonly string RTTI_PACKAGE = "net.sylerex.jobot.scheduler.api.TaskEventBase";
    public static readonly string RTTI_CLASSNAME = "Struct";
    public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.jobot.scheduler.api.TaskEventBase.Struct";

    /// <summary>
    /// Scans for TaskEventBase, so TaskAddedStruct and TaskCancelledStruct are registered here as
    /// well, each under its own full name.
    /// CreateInstance("net.sylerex.jobot.scheduler.api.TaskAdded.Struct") on this class therefore
    /// returns a TaskAddedStruct.
    /// </summary>
    static TaskEventBaseStruct()
    {
        var baseType = typeof(TaskEventBase);
        var assemblies = new System.Reflection.Assembly[] { System.Reflection.Assembly.GetExecutingAssembly() };

        foreach (System.Reflection.Assembly assembly in assemblies)
        {
            Type[] types = null;
            try {
                types = assembly.GetTypes();
            } catch (Exception) {
                continue;
            }

            foreach (Type tp in types)
            {
                if (!baseType.IsAssignableFrom(tp) || tp.IsInterface)
                    continue;
                System.Reflection.FieldInfo fi = tp.GetField("RTTI_FULLCLASSNAME");
                if (fi == null)
                    continue;
                Register((string)fi.GetValue(null), () => Activator.CreateInstance(tp));
            }
        }
    }

    public string GetPackageName() { return RTTI_PACKAGE; }
    public string GetClassName() { return RTTI_CLASSNAME; }
    public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

    public DateTime Timestamp { get; set; } // timestamp

    /// <summary>
    /// Returns a copy rather than this, so the caller gets an independent object.
    /// </summary>
    public TaskEventBase ToTaskEventBase() { return new TaskEventBaseStruct() {
        Timestamp = this.Timestamp
    };}

    public void LoadTaskEventBase(TaskEventBase value)
    {
        Timestamp = value.Timestamp;
    }

    /// <summary>
    /// This registry is separate from the ones in TaskAddedStruct and TaskCancelledStruct;
    /// registering in one does not affect the others.
    /// </summary>
    private static Dictionary<string, Func<object>> __ctors = new Dictionary<string, Func<object>>();
    public static void Register(string id, Func<object> ctor) {
        __ctors[id] = ctor;
    }

    public static void Unregister(string id) {
        __ctors.Remove(id);
    }

    public static object CreateInstance(string id) {
        Func<object> ctor;
        if (!__ctors.TryGetValue(id, out ctor))
            throw new Exception("Unknown class name: " + id + " for interface TaskEventBase.");
        return ctor();
    }
}//TaskEventBaseStruct

/// <summary>
/// JSON.NET converter for type TaskAddedStruct
/// </summary>
public class TaskAddedStruct_JsonNetConverter : JsonNetConverter<TaskAddedStruct>
{
    /// <summary>
    /// Writes {"timestamp":"..."} with the timestamp as a formatted string rather than a JSON date.
    /// </summary>
    public override void WriteJson(JsonWriter writer, TaskAddedStruct v, JsonSerializer serializer) {
        writer.WriteStartObject();
        writer.WritePropertyName("timestamp");
        // A UTC value uses the TsuDefault format; Local and Unspecified kinds both use TszDefault.
        writer.WriteValue(v.Timestamp.ToString(v.Timestamp.Kind == DateTimeKind.Utc ? JsonNetTimeFormats.TsuDefault : JsonNetTimeFormats.TszDefault));
        writer.WriteEndObject();
    }//WriteJson

    public override TaskAddedStruct ReadJson(JsonReader reader, Type objectType, TaskAddedStruct existingValue, bool hasExistingValue, JsonSerializer serializer) {
        JObject obj = JObject.Load(reader);

        // Reading always parses with Tsz, with invariant culture. A missing "timestamp" makes the
        // cast yield null, and ParseExact throws ArgumentNullException; text that matches no
        // format throws FormatException.
        var vTimestamp = DateTime.ParseExact((string)obj["timestamp"], JsonNetTimeFormats.Tsz, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None);

        return new TaskAddedStruct(vTimestamp);
    }//ReadJson
}//TaskAddedStruct_JsonNetConverter
/// <summary>
/// JSON.NET converter for type TaskCancelled
/// </summary>
public class TaskCancelled_JsonNetConverter : JsonNetConverter<TaskCancelled>
{
    public override void WriteJson(JsonWriter writer, TaskCancelled value, JsonSerializer serializer)
    {
        writer.WriteStartObject();
        // Same envelope as TaskAdded, keyed by the runtime full class name, e.g.
        // "net.sylerex.jobot.scheduler.api.TaskCancelled.Struct".
        writer.WritePropertyName(value.GetFullClassName());
        serializer.Serialize(writer, value);
        writer.WriteEndObject();
    }

    public override TaskCancelled ReadJson(JsonReader reader, Type objectType, TaskCancelled existingValue, bool hasExistingValue, JsonSerializer serializer)
    {
        JObject obj = JObject.Load(reader);
        // Only the first property counts; an empty object throws InvalidOperationException.
        JProperty prop = obj.Properties().First();
        // Looks the name up in the TaskCancelled registry; this first access runs
        // TaskCancelledStruct's static constructor.
        var val = TaskCancelledStruct.CreateInstance(prop.Name);
        serializer.Populate(prop.Value.CreateReader(), val);
        return (TaskCancelled)val;
    }
}//converter

/// <summary>
/// Implementation
/// </summary>
[JsonConverter(typeof(TaskCancelledStruct_JsonNetConverter))]
public class TaskCancelledStruct : TaskEventBase, TaskCancelled, IRTTI
{
    /// <summary>
    /// Kept public and parameterless for Activator.CreateInstance.
    /// </summary>
    public TaskCancelledStruct() { }
    public TaskCancelledStruct(
            DateTime timestamp) : this()
    {
        Timestamp = timestamp;
    }

    public static readonly string RTTI_PACKAGE = "net.sylerex.jobot.scheduler.api.TaskCancelled";
    public static readonly string RTTI_CLASSNAME = "Struct";
    public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.jobot.scheduler.api.TaskCancelled.Struct";

    /// <summary>
    /// Same reflection scan as TaskAddedStruct, but for TaskCancelled, so types that implement only
    /// TaskAdded are left out of this registry.
    /// </summary>
    static TaskCancelledStruct()
    {
        var baseType = typeof(TaskCancelled);
        var assemblies = new System.Reflection.Assembly[] { System.Reflection.Assembly.GetExecutingAssembly() };

        foreach (System.Reflection.Assembly assembly in assemblies)
        {
            Type[] types = null;
            try {
                types = assembly.GetTypes();
            } catch (Exception) {
                continue;
            }

            foreach (Type tp in types)
            {
                if (!baseType.IsAssignableFrom(tp) || tp.IsInterface)
                    continue;
                System.Reflection.FieldInfo fi = tp.GetField("RTTI_FULLCLASSNAME");
                if (fi == null)
                    continue;
                Register((string)fi.GetValue(null), () => Activator.CreateInstance(tp));
            }
        }
    }

    public string GetPackageName() { return RTTI_PACKAGE; }
    public string GetClassName() { return RTTI_CLASSNAME; }
    public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

    public DateTime Timestamp { get; set; } // timestamp

    public TaskEventBase ToTaskEventBase() { return new TaskEventBaseStruct() {
        Timestamp = this.Timestamp
    };}

    public void LoadTaskEventBase(TaskEventBase value)
    {
        Timestamp = value.Timestamp;
    }

    /// <summary>
    /// Copies just the timestamp into a new TaskCancelledStruct.
    /// </summary>
    public TaskCancelled ToTaskCancelled() { return new TaskCancelledStruct() {
        Timestamp = this.Timestamp
    };}

    public void LoadTaskCancelled(TaskCancelled value)
    {
        Timestamp = value.Timestamp;
    }

    /// <summary>
    /// Initialized before the static constructor body runs, despite its later position in the
    /// class.
    /// </summary>
    private static Dictionary<string, Func<object>> __ctors = new Dictionary<string, Func<object>>();
    public static void Register(string id, Func<object> ctor) {
        __ctors[id] = ctor;
    }

    public static void Unregister(string id) {
        __ctors.Remove(id);
    }

    /// <summary>
    /// An unknown id throws a plain Exception naming the id; a known one runs its factory and
    /// returns a new instance.
    /// </summary>
    public static object CreateInstance(string id) {
        Func<object> ctor;
        if (!__ctors.TryGetValue(id, out ctor))
            throw new Exception("Unknown class name: " + id + " for interface TaskCancelled.");
        return ctor();
    }
}//TaskCancelledStruct

/// <summary>
/// JSON.NET converter for type TaskCancelledStruct
/// </summary>
public class TaskCancelledStruct_JsonNetConverter : JsonNetConverter<TaskCancelledStruct>
{
    public override void WriteJson(JsonWriter writer, TaskCancelledStruct v, JsonSerializer serializer) {
        writer.WriteStartObject();
        writer.WritePropertyName("timestamp");
        // UTC values use TsuDefault and all other kinds use TszDefault, the same rule as
        // TaskAddedStruct.
        writer.WriteValue(v.Timestamp.ToString(v.Timestamp.Kind == DateTimeKind.Utc ? JsonNetTimeFormats.TsuDefault : JsonNetTimeFormats.TszDefault));
        writer.WriteEndObject();
    }//WriteJson

    public override TaskCancelledStruct ReadJson(JsonReader reader, Type objectType, TaskCancelledStruct existingValue, bool hasExistingValue, JsonSerializer serializer) {
        JObject obj = JObject.Load(reader);

        // Parsing uses Tsz regardless of the format used for writing; a missing property throws
        // ArgumentNullException.
        var vTimestamp = DateTime.ParseExact((string)obj["timestamp"], JsonNetTimeFormats.Tsz, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None);

        return new TaskCancelledStruct(vTimestamp);
    }//ReadJson
}//TaskCancelledStruct_JsonNetConverter
}//Net.Sylerex.Jobot.Scheduler.Api
