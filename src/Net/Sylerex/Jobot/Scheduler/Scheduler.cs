/*
 * Defines the JSON wire types of a scheduler service (execution ids, frequencies, recurring tasks,
 * relative intervals and task events), their Newtonsoft.Json converters, and the call plumbing
 * around them. On the client side, each SchedulerAPIClientGeneric method wraps its arguments in a
 * SchedulerAPI.In* envelope and hands it to the transport under service "SchedulerAPI" and a
 * lowercase method name. On the server side, SchedulerAPIDispatcher.Dispatch matches that same
 * name, unmarshals the matching envelope, calls the ISchedulerAPIServer and marshals its result.
 * Interface-typed values (TaskAdded, TaskCancelled) are written as a one-property object keyed by
 * full class name, and are read back through a static name-to-constructor registry that each
 * *Struct class fills by reflection.
 */
namespace Net.Sylerex.Jobot.Scheduler {
	using System;
	using Net.Sylerex.Jobot.Scheduler.Api;
	using System.Reflection;
	using System.Collections.Generic;

	using Newtonsoft.Json;
	using Newtonsoft.Json.Linq;
	using IRT;
	using IRT.Marshaller;

	/// <summary>
	/// Concrete ExecutionId holding a task id and a Guid; the attribute routes every Json.NET read
	/// and write of this class through ExecutionIdStruct_JsonNetConverter.
	/// </summary>
	[JsonConverter(typeof(ExecutionIdStruct_JsonNetConverter))]
	public class ExecutionIdStruct: ExecutionId, IRTTI {
		/// <summary>
		/// Package and class name joined with a dot give RTTI_FULLCLASSNAME, which is the key the
		/// registry below looks up.
		/// </summary>
		public static readonly string RTTI_PACKAGE = "net.sylerex.jobot.scheduler.ExecutionId";
		public static readonly string RTTI_CLASSNAME = "Struct";
		public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.jobot.scheduler.ExecutionId.Struct";
		/// <summary>
		/// Maps RTTI_FULLCLASSNAME strings to factories for ExecutionId implementations; shared by
		/// all instances and filled once by the static constructor.
		/// </summary>
		private static Dictionary<string, Func<object>> __ctors = new Dictionary<string, Func<object>>();
		/// <summary>
		/// Runs before the first use of the class and registers every non-interface type in the
		/// executing assembly that is assignable to ExecutionId and has a public static
		/// RTTI_FULLCLASSNAME field, this class included.
		/// </summary>
		static ExecutionIdStruct() {
			var type = typeof(ExecutionId);
			var assembliesToScan = new Assembly[] {
				Assembly.GetExecutingAssembly()
			};
			// Only the executing assembly is listed, so implementations defined in other
			// assemblies must be added through Register.
			foreach(var assembly in assembliesToScan) {
				Type[] types = null;
				// If GetTypes throws (for example a type fails to load), the whole assembly is
				// skipped instead of aborting the static constructor.
				try {
					types = assembly.GetTypes();
				}
				catch(Exception){
					continue;
				}
				foreach(var tp in types) {
					if (type.IsAssignableFrom(tp) && !tp.IsInterface) {
						var fullClassName = tp.GetField("RTTI_FULLCLASSNAME");
						if (fullClassName != null) {
							// Activator.CreateInstance needs a public parameterless constructor on
							// tp; types without one register fine but fail later in
							// CreateInstance.
							Register((string)fullClassName.GetValue(null), ()=>Activator.CreateInstance(tp));
						}
					}
				}
			}
		}
		public ExecutionIdStruct() {}
		/// <summary>
		/// Stores both values as given; no check is made for a null task or an empty Guid.
		/// </summary>
		public ExecutionIdStruct(TaskId task, System.Guid id) {
			this.Task = task;
			this.Id = id;
		}

		public string GetPackageName() { return RTTI_PACKAGE; }
		public string GetClassName() { return RTTI_CLASSNAME; }
		public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

		public TaskId Task { get; set; }
		public System.Guid Id { get; set; }

		/// <summary>
		/// Returns a new ExecutionIdStruct holding the same Task and Id as this one.
		/// </summary>
		public ExecutionId ToExecutionId() {
			return new ExecutionIdStruct() {
				Task = this.Task,
				Id = this.Id,
			};
		}

		/// <summary>
		/// Overwrites both properties from any ExecutionId implementation, so a value of another
		/// concrete type can be turned into this struct.
		/// </summary>
		public void LoadExecutionId(ExecutionId value) {
			this.Task = value.Task;
			this.Id = value.Id;
		}

		/// <summary>
		/// Uses the indexer, so registering an existing id replaces its factory; the last
		/// registration wins.
		/// </summary>
		public static void Register(string id, Func<object> ctor) {
			__ctors[id] = ctor;
		}

		/// <summary>
		/// Removing an id that is not registered does nothing.
		/// </summary>
		public static void Unregister(string id) {
			__ctors.Remove(id);
		}

		/// <summary>
		/// Throws a plain Exception naming the id when it is unknown; otherwise calls the factory,
		/// which gives a fresh object on every call.
		/// </summary>
		public static object CreateInstance(string id) {
			Func<object> ctor;
			if (!__ctors.TryGetValue(id, out ctor)) {
				throw new Exception("Unknown class name: " + id + " for interface ExecutionId.");
			}
			return ctor();
		}
	}

	/// <summary>
	/// Writes {"task": &lt;TaskId string&gt;, "id": &lt;Guid string&gt;}; both fields are strings,
	/// not nested objects.
	/// </summary>
	public class ExecutionIdStruct_JsonNetConverter : JsonNetConverter<ExecutionIdStruct> {
		public override void WriteJson(JsonWriter writer, ExecutionIdStruct v, JsonSerializer serializer) {
			writer.WriteStartObject();
			writer.WritePropertyName("task");
			// Task must be non-null here, or ToString throws; the text written is what TaskId.From
			// is given on read.
			writer.WriteValue(v.Task.ToString());
			writer.WritePropertyName("id");
			writer.WriteValue(v.Id.ToString());
			writer.WriteEndObject();
		}

		/// <summary>
		/// Expects both "task" and "id"; the id goes through the Guid string constructor, which
		/// throws FormatException for text that is not a Guid.
		/// </summary>
		public override ExecutionIdStruct ReadJson(JsonReader reader, Type objectType, ExecutionIdStruct existingValue, bool hasExistingValue, JsonSerializer serializer) {
			var jo = JObject.Load(reader);
			return new ExecutionIdStruct(
				TaskId.From(jo["task"].Value<string>()),
				new System.Guid(jo["id"].Value<string>())
			);
		}
	}

	/// <summary>
	/// A repetition rate given as a count of TimeUnit units, for example Count 5 with some unit
	/// meaning five of that unit.
	/// </summary>
	[JsonConverter(typeof(Frequency_JsonNetConverter))]
	public class Frequency {
		public static readonly string RTTI_PACKAGE = "net.sylerex.jobot.scheduler";
		public static readonly string RTTI_CLASSNAME = "Frequency";
		public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.jobot.scheduler.Frequency";
		public Frequency() {}
		/// <summary>
		/// Count is a long with no range check, so zero or negative values are stored as given.
		/// </summary>
		public Frequency(long count, TimeUnit unit) {
			this.Count = count;
			this.Unit = unit;
		}

		public string GetPackageName() { return RTTI_PACKAGE; }
		public string GetClassName() { return RTTI_CLASSNAME; }
		public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

		public long Count { get; set; }
		public TimeUnit Unit { get; set; }
	}

	/// <summary>
	/// Serializes as {"count": number, "unit": enum name}.
	/// </summary>
	public class Frequency_JsonNetConverter : JsonNetConverter<Frequency> {
		public override void WriteJson(JsonWriter writer, Frequency v, JsonSerializer serializer) {
			writer.WriteStartObject();
			writer.WritePropertyName("count");
			writer.WriteValue(v.Count);
			writer.WritePropertyName("unit");
			// The unit goes out as the enum's ToString name and is parsed back by
			// TimeUnitHelpers.From, so renaming an enum member changes the wire format.
			writer.WriteValue(v.Unit.ToString());
			writer.WriteEndObject();
		}

		/// <summary>
		/// Reads count as a long and the unit from its string name; other properties of the object
		/// are ignored.
		/// </summary>
		public override Frequency ReadJson(JsonReader reader, Type objectType, Frequency existingValue, bool hasExistingValue, JsonSerializer serializer) {
			var jo = JObject.Load(reader);
			return new Frequency(
				jo["count"].Value<long>(),
				TimeUnitHelpers.From(jo["unit"].Value<string>()) // enum
			);
		}
	}

	/// <summary>
	/// One scheduled job: the TimeRange in which it is active, how often it recurs, and the payload
	/// to run.
	/// </summary>
	[JsonConverter(typeof(RecurringTask_JsonNetConverter))]
	public class RecurringTask {
		public static readonly string RTTI_PACKAGE = "net.sylerex.jobot.scheduler";
		public static readonly string RTTI_CLASSNAME = "RecurringTask";
		public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.jobot.scheduler.RecurringTask";
		public RecurringTask() {}
		public RecurringTask(TimeRange active, Frequency frequency, TaskPayload payload) {
			this.Active = active;
			this.Frequency = frequency;
			this.Payload = payload;
		}

		public string GetPackageName() { return RTTI_PACKAGE; }
		public string GetClassName() { return RTTI_CLASSNAME; }
		public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

		public TimeRange Active { get; set; }
		public Frequency Frequency { get; set; }
		public TaskPayload Payload { get; set; }
	}

	/// <summary>
	/// Delegates each field to the serializer, so TimeRange, Frequency and TaskPayload are written
	/// by their own converters, nested under "active", "frequency" and "payload".
	/// </summary>
	public class RecurringTask_JsonNetConverter : JsonNetConverter<RecurringTask> {
		public override void WriteJson(JsonWriter writer, RecurringTask v, JsonSerializer serializer) {
			writer.WriteStartObject();
			writer.WritePropertyName("active");
			// Property order active, frequency, payload is fixed by these calls; ReadJson looks
			// fields up by name, so order does not matter on input.
			serializer.Serialize(writer, v.Active);
			writer.WritePropertyName("frequency");
			serializer.Serialize(writer, v.Frequency);
			writer.WritePropertyName("payload");
			serializer.Serialize(writer, v.Payload);
			writer.WriteEndObject();
		}

		/// <summary>
		/// Each sub-object is cut out with CreateReader and deserialized on its own; a missing key
		/// leaves a null token, so all three keys are expected.
		/// </summary>
		public override RecurringTask ReadJson(JsonReader reader, Type objectType, RecurringTask existingValue, bool hasExistingValue, JsonSerializer serializer) {
			var jo = JObject.Load(reader);
			var active /* timeRange */ = serializer.Deserialize<TimeRange>(jo["active"].CreateReader());
			var frequency /* Frequency */ = serializer.Deserialize<Frequency>(jo["frequency"].CreateReader());
			var payload /* taskPayload */ = serializer.Deserialize<TaskPayload>(jo["payload"].CreateReader());
			return new RecurringTask(
				active,
				frequency,
				payload
			);
		}
	}

	/// <summary>
	/// A pair of int offsets, From and To; the unit they count in is not fixed by this class.
	/// </summary>
	[JsonConverter(typeof(RelativeInterval_JsonNetConverter))]
	public class RelativeInterval {
		public static readonly string RTTI_PACKAGE = "net.sylerex.jobot.scheduler";
		public static readonly string RTTI_CLASSNAME = "RelativeInterval";
		public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.jobot.scheduler.RelativeInterval";
		public RelativeInterval() {}
		public RelativeInterval(int from, int to) {
			this.From = from;
			this.To = to;
		}

		public string GetPackageName() { return RTTI_PACKAGE; }
		public string GetClassName() { return RTTI_CLASSNAME; }
		public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

		/// <summary>
		/// Both bounds are stored exactly as given; nothing relates From to To, so
		/// {"from":3,"to":-2} reads back unchanged.
		/// </summary>
		public int From { get; set; }
		public int To { get; set; }
	}

	/// <summary>
	/// Writes {"from": int, "to": int} as JSON numbers.
	/// </summary>
	public class RelativeInterval_JsonNetConverter : JsonNetConverter<RelativeInterval> {
		public override void WriteJson(JsonWriter writer, RelativeInterval v, JsonSerializer serializer) {
			writer.WriteStartObject();
			writer.WritePropertyName("from");
			writer.WriteValue(v.From);
			writer.WritePropertyName("to");
			writer.WriteValue(v.To);
			writer.WriteEndObject();
		}

		/// <summary>
		/// Reads both values with Value&lt;int&gt;, so a number outside the int range fails to
		/// convert.
		/// </summary>
		public override RelativeInterval ReadJson(JsonReader reader, Type objectType, RelativeInterval existingValue, bool hasExistingValue, JsonSerializer serializer) {
			var jo = JObject.Load(reader);
			return new RelativeInterval(
				jo["from"].Value<int>(),
				jo["to"].Value<int>()
			);
		}
	}



}
namespace Net.Sylerex.Jobot.Scheduler {
	using System;
	using Net.Sylerex.Jobot.Scheduler.Api;
	using System.Collections.Generic;
	using Newtonsoft.Json;
	using Newtonsoft.Json.Linq;
	using IRT;
	using IRT.Transport;
	using IRT.Transport.Client;
	using IRT.Marshaller;


	/// <summary>
	/// Request envelopes, one per remote method, each wrapping that method's arguments as a single
	/// JSON object.
	/// </summary>
	public static class SchedulerAPI {
		[JsonConverter(typeof(InSetup_JsonNetConverter))]
		public class InSetup {
			public static readonly string RTTI_PACKAGE = "net.sylerex.jobot.scheduler.SchedulerAPI";
			public static readonly string RTTI_CLASSNAME = "InSetup";
			public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.jobot.scheduler.SchedulerAPI.InSetup";
			/// <summary>
			/// Starts with an empty list, so a default-built envelope serializes as "tasks": []
			/// rather than failing in WriteJson.
			/// </summary>
			public InSetup() {
				this.Tasks = new List<RecurringTask>();
			}
			/// <summary>
			/// Keeps the caller's list reference; WriteJson loops over it, so it must not be null.
			/// </summary>
			public InSetup(List<RecurringTask> tasks) {
				this.Tasks = tasks;
			}
			public string GetPackageName() { return RTTI_PACKAGE; }
			public string GetClassName() { return RTTI_CLASSNAME; }
			public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
			public List<RecurringTask> Tasks { get; set; }
		}

		/// <summary>
		/// Writes {"tasks": [ ... ]} with each RecurringTask produced by the serializer and so by
		/// RecurringTask_JsonNetConverter.
		/// </summary>
		public class InSetup_JsonNetConverter : JsonNetConverter<InSetup> {
			public override void WriteJson(JsonWriter writer, InSetup v, JsonSerializer serializer) {
				writer.WriteStartObject();
				writer.WritePropertyName("tasks");
				writer.WriteStartArray();
				// Order of the list is preserved in the array, so any ids a server returns can be
				// matched to tasks by position only if the server keeps that order.
				foreach(var __item in v.Tasks) {
					serializer.Serialize(writer, __item);
				}
				writer.WriteEndArray();
				writer.WriteEndObject();
			}

			/// <summary>
			/// Casts "tasks" to JArray, so input without that key or with a non-array value throws
			/// instead of yielding an empty list.
			/// </summary>
			public override InSetup ReadJson(JsonReader reader, Type objectType, InSetup existingValue, bool hasExistingValue, JsonSerializer serializer) {
				var jo = JObject.Load(reader);
				var tasks = new List<RecurringTask>();
				// Each element is read on its own through its own token reader, e.g. a two-element
				// array gives a two-item list in the same order.
				foreach(JToken __item in (JArray)jo["tasks"]) {
					var __x = serializer.Deserialize<RecurringTask>(__item.CreateReader());
					tasks.Add(__x);
				}
				return new InSetup(
					tasks
				);
			}
		}

		[JsonConverter(typeof(InCancel_JsonNetConverter))]
		public class InCancel {
			public static readonly string RTTI_PACKAGE = "net.sylerex.jobot.scheduler.SchedulerAPI";
			public static readonly string RTTI_CLASSNAME = "InCancel";
			public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.jobot.scheduler.SchedulerAPI.InCancel";
			public InCancel() {
				this.Tasks = new List<TaskId>();
			}
			public InCancel(List<TaskId> tasks) {
				this.Tasks = tasks;
			}
			public string GetPackageName() { return RTTI_PACKAGE; }
			public string GetClassName() { return RTTI_CLASSNAME; }
			public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
			public List<TaskId> Tasks { get; set; }
		}

		/// <summary>
		/// TaskIds are written as a plain array of strings, e.g. {"tasks": ["a", "b"]}, not as
		/// objects.
		/// </summary>
		public class InCancel_JsonNetConverter : JsonNetConverter<InCancel> {
			public override void WriteJson(JsonWriter writer, InCancel v, JsonSerializer serializer) {
				writer.WriteStartObject();
				writer.WritePropertyName("tasks");
				writer.WriteStartArray();
				foreach(var __item in v.Tasks) {
					// Each id must be non-null, since ToString is called on every element.
					writer.WriteValue(__item.ToString());
				}
				writer.WriteEndArray();
				writer.WriteEndObject();
			}

			/// <summary>
			/// Reads each array element as a string and passes it to TaskId.From; an empty array
			/// gives an empty list.
			/// </summary>
			public override InCancel ReadJson(JsonReader reader, Type objectType, InCancel existingValue, bool hasExistingValue, JsonSerializer serializer) {
				var jo = JObject.Load(reader);
				var tasks = new List<TaskId>();
				foreach(JToken __item in (JArray)jo["tasks"]) {
					var __x = TaskId.From(__item.Value<string>());
					tasks.Add(__x);
				}
				return new InCancel(
					tasks
				);
			}
		}

		/// <summary>
		/// Envelope for "status"; the parameterless constructor leaves Task null, so set it before
		/// serializing.
		/// </summary>
		[JsonConverter(typeof(InStatus_JsonNetConverter))]
		public class InStatus {
			public static readonly string RTTI_PACKAGE = "net.sylerex.jobot.scheduler.SchedulerAPI";
			public static readonly string RTTI_CLASSNAME = "InStatus";
			public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.jobot.scheduler.SchedulerAPI.InStatus";
			public InStatus() {
			}
			public InStatus(TaskId task) {
				this.Task = task;
			}
			public string GetPackageName() { return RTTI_PACKAGE; }
			public string GetClassName() { return RTTI_CLASSNAME; }
			public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
			public TaskId Task { get; set; }
		}

		public class InStatus_JsonNetConverter : JsonNetConverter<InStatus> {
			public override void WriteJson(JsonWriter writer, InStatus v, JsonSerializer serializer) {
				writer.WriteStartObject();
				writer.WritePropertyName("task");
				writer.WriteValue(v.Task.ToString());
				writer.WriteEndObject();
			}

			public override InStatus ReadJson(JsonReader reader, Type objectType, InStatus existingValue, bool hasExistingValue, JsonSerializer serializer) {
				var jo = JObject.Load(reader);
				return new InStatus(
					TaskId.From(jo["task"].Value<string>())
				);
			}
		}

		/// <summary>
		/// Envelope for "get"; Range is a TimeRange written and read by the serializer under the
		/// key "range".
		/// </summary>
		[JsonConverter(typeof(InGet_JsonNetConverter))]
		public class InGet {
			public static readonly string RTTI_PACKAGE = "net.sylerex.jobot.scheduler.SchedulerAPI";
			public static readonly string RTTI_CLASSNAME = "InGet";
			public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.jobot.scheduler.SchedulerAPI.InGet";
			public InGet() {
			}
			public InGet(TimeRange range) {
				this.Range = range;
			}
			public string GetPackageName() { return RTTI_PACKAGE; }
			public string GetClassName() { return RTTI_CLASSNAME; }
			public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
			public TimeRange Range { get; set; }
		}

		/// <summary>
		/// Writes {"range": ...} with the TimeRange's own converter.
		/// </summary>
		public class InGet_JsonNetConverter : JsonNetConverter<InGet> {
			public override void WriteJson(JsonWriter writer, InGet v, JsonSerializer serializer) {
				writer.WriteStartObject();
				writer.WritePropertyName("range");
				serializer.Serialize(writer, v.Range);
				writer.WriteEndObject();
			}

			/// <summary>
			/// Requires a "range" key; its value is deserialized on its own through a fresh token
			/// reader.
			/// </summary>
			public override InGet ReadJson(JsonReader reader, Type objectType, InGet existingValue, bool hasExistingValue, JsonSerializer serializer) {
				var jo = JObject.Load(reader);
				var range /* timeRange */ = serializer.Deserialize<TimeRange>(jo["range"].CreateReader());
				return new InGet(
					range
				);
			}
		}
	}

	/// <summary>
	/// Typed client whose methods do not return results; each one builds an envelope and passes
	/// callbacks to the transport, which reports through onSuccess or onFailure and then onAny.
	/// </summary>
	public class SchedulerAPIClientGeneric<C> : ISchedulerAPIClient<C> where C : class, IClientTransportContext {
		public SchedulerAPIClientGeneric(IClientTransport<C> t) {
			this.Transport = t;
		}

		public IClientTransport<C> Transport { get; private set; }

		/// <summary>
		/// Replaces whatever transport the constructor received; blocking selects the synchronous
		/// HTTP transport, otherwise the asynchronous one, and both get the same endpoint,
		/// marshaller and timeout.
		/// </summary>
		public void SetHTTPTransport(string endpoint, IJsonMarshaller marshaller, bool blocking=false, int timeout=60) {
			if (blocking) {
				Transport = new SyncHttpTransportGeneric<C>(endpoint, marshaller, timeout);
			} else {
				Transport = new AsyncHttpTransportGeneric<C>(endpoint, marshaller, timeout);
			}
		}

		/// <summary>
		/// The "setup" string must match the case in SchedulerAPIDispatcher.Dispatch; the reply is
		/// expected to be a list of TaskIds.
		/// </summary>
		public void Setup(List<RecurringTask> tasks, Action<List<TaskId>> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null) {
			var __in = new SchedulerAPI.InSetup(tasks);
			Transport.Send<SchedulerAPI.InSetup, List<TaskId>>("SchedulerAPI", "setup", __in, new ClientTransportCallback<List<TaskId>>(onSuccess, onFailure, onAny), ctx);
		}

		/// <summary>
		/// Sends "cancel"; the server answers with a single bool for the whole list.
		/// </summary>
		public void Cancel(List<TaskId> tasks, Action<bool> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null) {
			var __in = new SchedulerAPI.InCancel(tasks);
			Transport.Send<SchedulerAPI.InCancel, bool>("SchedulerAPI", "cancel", __in, new ClientTransportCallback<bool>(onSuccess, onFailure, onAny), ctx);
		}

		/// <summary>
		/// Sends "status" for one task and expects one TaskStatus back.
		/// </summary>
		public void Status(TaskId task, Action<TaskStatus> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null) {
			var __in = new SchedulerAPI.InStatus(task);
			Transport.Send<SchedulerAPI.InStatus, TaskStatus>("SchedulerAPI", "status", __in, new ClientTransportCallback<TaskStatus>(onSuccess, onFailure, onAny), ctx);
		}

		/// <summary>
		/// Sends "get" with a time range and expects a list of TaskStatus values.
		/// </summary>
		public void Get(TimeRange range, Action<List<TaskStatus>> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null) {
			var __in = new SchedulerAPI.InGet(range);
			Transport.Send<SchedulerAPI.InGet, List<TaskStatus>>("SchedulerAPI", "get", __in, new ClientTransportCallback<List<TaskStatus>>(onSuccess, onFailure, onAny), ctx);
		}
	}

	/// <summary>
	/// Fixes the context type to the base IClientTransportContext for callers that need no custom
	/// context.
	/// </summary>
	public class SchedulerAPIClient: SchedulerAPIClientGeneric<IClientTransportContext> {
		public SchedulerAPIClient(IClientTransport<IClientTransportContext> t) : base(t) { /* noop */ }
	}

	/// <summary>
	/// Server-side router: maps a method name and marshalled data of type D onto calls to an
	/// ISchedulerAPIServer, for the service named "SchedulerAPI".
	/// </summary>
	public class SchedulerAPIDispatcher<C, D> : IServiceDispatcher<C, D> {
		/// <summary>
		/// Names returned by GetSupportedMethods; each one has a matching case in Dispatch.
		/// </summary>
		private static readonly string[] methods = {
			"setup",
			"cancel",
			"status",
			"get"
		};

		/// <summary>
		/// Converts between D and the envelope and result types; the same instance is used for both
		/// directions.
		/// </summary>
		protected IMarshaller<D> marshaller;
		protected ISchedulerAPIServer<C> server;

		public SchedulerAPIDispatcher(IMarshaller<D> marshaller, ISchedulerAPIServer<C> server) {
			this.marshaller = marshaller;
			this.server = server;
		}

		public string GetSupportedService() {
			return "SchedulerAPI";
		}

		public string[] GetSupportedMethods() {
			return methods;
		}

		/// <summary>
		/// Flow for each method: unmarshal the envelope, pass its fields with ctx to the server,
		/// and marshal the return value as D. For example "cancel" reads an InCancel, calls
		/// server.Cancel(ctx, tasks) and returns the marshalled bool.
		/// </summary>
		public D Dispatch(C ctx, string method, D data) {
			// The switch is case-sensitive, so "Setup" does not match "setup".
			switch(method) {
			case "setup": {
				var __in = marshaller.Unmarshal<SchedulerAPI.InSetup>(data);
				var __out = server.Setup(ctx, __in.Tasks);
				return marshaller.Marshal<List<TaskId>>(__out);
			}
			case "cancel": {
				var __in = marshaller.Unmarshal<SchedulerAPI.InCancel>(data);
				var __out = server.Cancel(ctx, __in.Tasks);
				return marshaller.Marshal<bool>(__out);
			}
			case "status": {
				var __in = marshaller.Unmarshal<SchedulerAPI.InStatus>(data);
				var __out = server.Status(ctx, __in.Task);
				return marshaller.Marshal<TaskStatus>(__out);
			}
			case "get": {
				var __in = marshaller.Unmarshal<SchedulerAPI.InGet>(data);
				var __out = server.Get(ctx, __in.Range);
				return marshaller.Marshal<List<TaskStatus>>(__out);
			}
				// Any other name, including null, throws DispatcherException naming the method.
				default: throw new DispatcherException(string.Format("Method {0} is not supported by SchedulerAPIDispatcher.", method));
			}
		}
	}

	/// <summary>
	/// Base class for writing a server: it is its own dispatcher, and subclasses override the four
	/// virtual methods.
	/// </summary>
	public abstract class SchedulerAPIServer<C, D> : SchedulerAPIDispatcher<C, D>, ISchedulerAPIServer<C> {
		/// <summary>
		/// A constructor initializer cannot pass this to the base, so null goes in first and server
		/// is set to this right after; Dispatch then calls the overridden methods.
		/// </summary>
		public SchedulerAPIServer(IMarshaller<D> marshaller) : base(marshaller, null) {
			server = this;
		}

		/// <summary>
		/// Default returns null, which the dispatcher still marshals and sends back.
		/// </summary>
		public virtual List<TaskId> Setup(C ctx, List<RecurringTask> tasks) {
			return default(List<TaskId>);/*noop*/
		}

		/// <summary>
		/// Default returns false, so an unoverridden server reports every cancel as false.
		/// </summary>
		public virtual bool Cancel(C ctx, List<TaskId> tasks) {
			return default(bool);/*noop*/
		}

		public virtual TaskStatus Status(C ctx, TaskId task) {
			return default(TaskStatus);/*noop*/
		}

		public virtual List<TaskStatus> Get(C ctx, TimeRange range) {
			return default(List<TaskStatus>);/*noop*/
		}
	}
}
namespace Net.Sylerex.Jobot.Scheduler {
	using System;
	using Net.Sylerex.Jobot.Scheduler.Api;
	using System.Collections.Generic;
	using System.Linq;
	using System.Reflection;
	using IRT;
	using IRT.Marshaller;
	using Newtonsoft.Json;
	using Newtonsoft.Json.Linq;

	/// <summary>
	/// Writes a TaskAdded wrapped in an object whose single key is the runtime class's full name,
	/// e.g. {"net.sylerex.jobot.scheduler.TaskAdded.Struct": {"timestamp": "..."}}, so the reader
	/// can choose the concrete type.
	/// </summary>
	public class TaskAdded_JsonNetConverter : JsonNetConverter<TaskAdded> {
		public override void WriteJson(JsonWriter writer, TaskAdded value, JsonSerializer serializer)
		{
			writer.WriteStartObject();
			// The key is taken from the value itself, so a subclass with its own
			// RTTI_FULLCLASSNAME is written under its own name.
			writer.WritePropertyName(value.GetFullClassName());
			serializer.Serialize(writer, value);
			writer.WriteEndObject();
		}

		/// <summary>
		/// Reverses WriteJson: the property name picks a factory from the TaskAddedStruct registry
		/// and the property value fills the new instance.
		/// </summary>
		public override TaskAdded ReadJson(JsonReader reader, Type objectType, TaskAdded existingValue, bool hasExistingValue, JsonSerializer serializer)
		{
			var jo = JObject.Load(reader);
			// Only the first property is used and any others are ignored; an empty object makes
			// First throw InvalidOperationException.
			var pair = jo.Properties().First();
			var instance = TaskAddedStruct.CreateInstance(pair.Name);
			// Populate fills the object that CreateInstance already made, so the concrete type
			// comes from the key and not from objectType.
			serializer.Populate(pair.Value.CreateReader(), instance);
			return (TaskAdded)instance;
		}
	}

	/// <summary>
	/// Concrete TaskAdded whose only data is the event Timestamp inherited through TaskEventBase.
	/// </summary>
	[JsonConverter(typeof(TaskAddedStruct_JsonNetConverter))]
	public class TaskAddedStruct: TaskEventBase, TaskAdded, IRTTI {
		public static readonly string RTTI_PACKAGE = "net.sylerex.jobot.scheduler.TaskAdded";
		public static readonly string RTTI_CLASSNAME = "Struct";
		public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.jobot.scheduler.TaskAdded.Struct";
		private static Dictionary<string, Func<object>> __ctors = new Dictionary<string, Func<object>>();
		/// <summary>
		/// Same registry setup as in ExecutionIdStruct, scanning for types assignable to TaskAdded;
		/// the result feeds TaskAdded_JsonNetConverter.ReadJson.
		/// </summary>
		static TaskAddedStruct() {
			var type = typeof(TaskAdded);
			var assembliesToScan = new Assembly[] {
				Assembly.GetExecutingAssembly()
			};
			foreach(var assembly in assembliesToScan) {
				Type[] types = null;
				try {
					types = assembly.GetTypes();
				}
				catch(Exception){
					continue;
				}
				foreach(var tp in types) {
					if (type.IsAssignableFrom(tp) && !tp.IsInterface) {
						var fullClassName = tp.GetField("RTTI_FULLCLASSNAME");
						if (fullClassName != null) {
							Register((string)fullClassName.GetValue(null), ()=>Activator.CreateInstance(tp));
						}
					}
				}
			}
		}
		public TaskAddedStruct() {}
		public TaskAddedStruct(DateTime timestamp) {
			this.Timestamp = timestamp;
		}

		public string GetPackageName() { return RTTI_PACKAGE; }
		public string GetClassName() { return RTTI_CLASSNAME; }
		public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

		public DateTime Timestamp { get; set; }

		/// <summary>
		/// Gives the base-event view as a new TaskEventBaseStruct that carries only the Timestamp.
		/// </summary>
		public TaskEventBase ToTaskEventBase() {
			return new TaskEventBaseStruct() {
				Timestamp = this.Timestamp,
			};
		}

		public void LoadTaskEventBase(TaskEventBase value) {
			this.Timestamp = value.Timestamp;
		}

		/// <summary>
		/// Returns a new TaskAddedStruct with the same Timestamp; since Timestamp is the only
		/// field, this is the full state.
		/// </summary>
		public TaskAdded ToTaskAdded() {
			return new TaskAddedStruct() {
				Timestamp = this.Timestamp,
			};
		}

		public void LoadTaskAdded(TaskAdded value) {
			this.Timestamp = value.Timestamp;
		}

		public static void Register(string id, Func<object> ctor) {
			__ctors[id] = ctor;
		}

		public static void Unregister(string id) {
			__ctors.Remove(id);
		}

		public static object CreateInstance(string id) {
			Func<object> ctor;
			if (!__ctors.TryGetValue(id, out ctor)) {
				throw new Exception("Unknown class name: " + id + " for interface TaskAdded.");
			}
			return ctor();
		}
	}

	/// <summary>
	/// Serializes to {"timestamp": string}; the format string depends on the DateTime Kind.
	/// </summary>
	public class TaskAddedStruct_JsonNetConverter : JsonNetConverter<TaskAddedStruct> {
		public override void WriteJson(JsonWriter writer, TaskAddedStruct v, JsonSerializer serializer) {
			writer.WriteStartObject();
			writer.WritePropertyName("timestamp");
			// A Utc value uses JsonNetTimeFormats.TsuDefault; Local and Unspecified values both
			// use TszDefault.
			writer.WriteValue(v.Timestamp.ToString(v.Timestamp.Kind == DateTimeKind.Utc ? JsonNetTimeFormats.TsuDefault : JsonNetTimeFormats.TszDefault));
			writer.WriteEndObject();
		}

		/// <summary>
		/// Parses with JsonNetTimeFormats.Tsz, invariant culture and no style flags; ParseExact
		/// throws FormatException for a string that does not match that format exactly.
		/// </summary>
		public override TaskAddedStruct ReadJson(JsonReader reader, Type objectType, TaskAddedStruct existingValue, bool hasExistingValue, JsonSerializer serializer) {
			var jo = JObject.Load(reader);
			return new TaskAddedStruct(
				DateTime.ParseExact(jo["timestamp"].Value<string>(), JsonNetTimeFormats.Tsz, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None)
			);
		}
	}
}
namespace Net.Sylerex.Jobot.Scheduler {
	using System;
	using Net.Sylerex.Jobot.Scheduler.Api;
	using System.Linq;
	using IRT;
	using IRT.Marshaller;
	using Newtonsoft.Json;
	using Newtonsoft.Json.Linq;

	/// <summary>
	/// Same wrapping scheme as TaskAdded_JsonNetConverter: a one-property object keyed by the
	/// runtime class's full name.
	/// </summary>
	public class TaskCancelled_JsonNetConverter : JsonNetConverter<TaskCancelled> {
		public override void WriteJson(JsonWriter writer, TaskCancelled value, JsonSerializer serializer)
		{
			writer.WriteStartObject();
			writer.WritePropertyName(value.GetFullClassName());
			serializer.Serialize(writer, value);
			writer.WriteEndObject();
		}

		/// <summary>
		/// Looks up the key in the TaskCancelledStruct registry, creates that type and fills it
		/// from the inner object; unknown keys throw from CreateInstance, and an empty object
		/// throws from First.
		/// </summary>
		public override TaskCancelled ReadJson(JsonReader reader, Type objectType, TaskCancelled existingValue, bool hasExistingValue, JsonSerializer serializer)
		{
			var jo = JObject.Load(reader);
			var pair = jo.Properties().First();
			var instance = TaskCancelledStruct.CreateInstance(pair.Name);
			serializer.Populate(pair.Value.CreateReader(), instance);
			return (TaskCancelled)instance;
		}
	}

}
