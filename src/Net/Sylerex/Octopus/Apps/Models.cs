/*
 * Defines JSON-serializable models for flow graphs, each paired with a Newtonsoft.Json converter
 * that carries it in and out. Plain records such as decision outputs and end nodes are written as
 * flat objects with lowercase keys. A null name is dropped on write and read back as null.
 * Polymorphic values use a wrapper object with one property: FlowNode keys it by case name
 * ("Start", "End", ...), while FlowFilter and FlowNodeBase key it by the runtime full class name
 * and rebuild the instance through a name-to-constructor registry. FlowID travels as a single
 * string token.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Net.Sylerex.Octopus.Apps
{
	/// <summary>
	/// Identifier pair that serializes as one string token rather than an object; the attribute
	/// routes every Json.NET read and write of this type through FlowID_JsonNetConverter.
	/// </summary>
	[JsonConverter(typeof(FlowID_JsonNetConverter))]
	public class FlowID
	{
		/// <summary>
		/// Both parts default to zero, so a fresh instance prints as "FlowID#0:0".
		/// </summary>
		public FlowID() { Id = default(long); App = default(long); }
		public FlowID(long id, long app)
		{
			Id = id;
			App = app;
		}
		public string GetPackageName() { return RTTI_PACKAGE; }
		public string GetClassName() { return RTTI_CLASSNAME; }
		public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
		public long Id { get; set; }
		public long App { get; set; }
		public override string ToString()
		{
			// App comes first and Id second: App 3 and Id 42 give "FlowID#3:42". From reads the
			// parts in the same order, so swapping them here would break round-trips.
			var id = App.ToString() + ":" + (Id.ToString());
			return "FlowID#"+id;
		}

		/// <summary>
		/// Inverse of ToString. It skips the 7-character prefix, splits on ':' and needs exactly
		/// two parts: "FlowID#3:42" gives App 3 and Id 42, while "FlowID#3" or "FlowID#1:2:3"
		/// throws ArgumentException. A non-numeric or out-of-range part makes long.Parse throw.
		/// </summary>
		public static FlowID From(string value)
		{
			if (value == null)
				throw new ArgumentNullException("value");
			// Ordinal comparison makes the prefix match case-sensitive and culture-independent, so
			// "flowid#3:42" is rejected.
			if (!value.StartsWith("FlowID#", StringComparison.Ordinal))
				throw new ArgumentException(string.Format("Expected identifier for type FlowID, got {0}", value));
			var parts = value.Substring(7, value.Length - 7).Split(idSplitter, StringSplitOptions.None);
			if (parts.Length != 2)
				throw new ArgumentException(string.Format("Expected identifier for type FlowID with 2 parts, got {0} in string {1}", parts.Length, value));
			return new FlowID { App = long.Parse(parts[0]) , Id = long.Parse(parts[1]) };
		}

		/// <summary>
		/// Used only by From; StringSplitOptions.None keeps empty parts, so "FlowID#:5" yields two
		/// parts and then fails in long.Parse on the empty first part.
		/// </summary>
		private static char[] idSplitter = new char[]{':'}
		;
		/// <summary>
		/// Static readonly initializers run in textual order, so RTTI_FULLCLASSNAME must stay below
		/// the two fields it joins, or it would be built from nulls.
		/// </summary>
		public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.apps";
		public static readonly string RTTI_CLASSNAME = "FlowID";
		public static readonly string RTTI_FULLCLASSNAME = RTTI_PACKAGE + "." + RTTI_CLASSNAME;
	}
}


namespace Net.Sylerex.Octopus.Apps
{
	/// <summary>
	/// Writes the FlowID in its ToString form and reads it back with From, so the JSON value is a
	/// bare string like "FlowID#3:42".
	/// </summary>
	public class FlowID_JsonNetConverter : JsonNetConverter<FlowID>
	{
		public override void WriteJson (JsonWriter writer, FlowID value, JsonSerializer serializer)
		{
			writer.WriteValue(value.ToString());
		}

		public override FlowID ReadJson(JsonReader reader, Type objectType, FlowID existingValue, bool hasExistingValue, JsonSerializer serializer)
		{

			// reader.Value is cast to string, so a numeric or other non-string token throws
			// InvalidCastException before From is reached.
			return FlowID.From((string)reader.Value);
		}
	}
}



namespace Net.Sylerex.Octopus.Apps
{
	/// <summary>
	/// Element of the Decisions lists held by FlowFilterEvent and FlowFilterFormula: Formula and
	/// Output are 16-bit values (0 to 65535) and Name is optional.
	/// </summary>
	[JsonConverter(typeof(FlowDecisionOutput_JsonNetConverter))]
	public class FlowDecisionOutput
	{
		/// <summary>
		/// Leaves Name null and Output zero; Formula is set to its default explicitly.
		/// </summary>
		public FlowDecisionOutput() { Formula = default(ushort); }
		public FlowDecisionOutput(ushort formula, string name, ushort output)
		{
			Formula = formula;
			Name = name;
			Output = output;
		}
		public string GetPackageName() { return RTTI_PACKAGE; }
		public string GetClassName() { return RTTI_CLASSNAME; }
		public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
		public ushort Formula { get; set; }
		public string Name { get; set; }
		public ushort Output { get; set; }
		public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.apps";
		public static readonly string RTTI_CLASSNAME = "FlowDecisionOutput";
		public static readonly string RTTI_FULLCLASSNAME = RTTI_PACKAGE + "." + RTTI_CLASSNAME;
	}
}


namespace Net.Sylerex.Octopus.Apps
{
	public class FlowDecisionOutput_JsonNetConverter : JsonNetConverter<FlowDecisionOutput>
	{
		/// <summary>
		/// Keys are always written in the order formula, name, output, and name is omitted when
		/// null.
		/// </summary>
		public override void WriteJson (JsonWriter writer, FlowDecisionOutput v, JsonSerializer serializer)
		{
			writer.WriteStartObject();
			writer.WritePropertyName("formula"); writer.WriteValue(v.Formula);
			if (v.Name != null) {
				writer.WritePropertyName("name"); writer.WriteValue(v.Name);
			}
			writer.WritePropertyName("output"); writer.WriteValue(v.Output);
		writer.WriteEndObject();
		}

		/// <summary>
		/// Reads by key through a loaded JObject, so key order in the input does not matter.
		/// formula and output have no null check and must be present and fit in a ushort; name may
		/// be absent or JSON null, and both give null.
		/// </summary>
		public override FlowDecisionOutput ReadJson(JsonReader reader, Type objectType, FlowDecisionOutput existingValue, bool hasExistingValue, JsonSerializer serializer)
		{
			var jobject = Newtonsoft.Json.Linq.JObject.Load(reader);
			ushort formula;
			string name;
			ushort output;
			formula = jobject["formula"].Value<ushort>();
			if (jobject["name"] == null || jobject["name"].Type == Newtonsoft.Json.Linq.JTokenType.Null)
				name = null;
			else name = jobject["name"].Value<string>();
			output = jobject["output"].Value<ushort>();
			return new FlowDecisionOutput(formula, name, output);
		}
	}
}


namespace Net.Sylerex.Octopus.Apps
{
	/// <summary>
	/// Converter for the FlowFilter interface, which has several concrete implementations in this
	/// file.
	/// </summary>
	public class FlowFilter_JsonNetConverter : JsonNetConverter<FlowFilter>
	{
		public override void WriteJson (JsonWriter writer, FlowFilter value, JsonSerializer serializer)
		{
				writer.WriteStartObject();
				// Written as a one-property object keyed by the runtime class name,
				// {"net.sylerex.octopus.apps.FlowFilterEvent": {...}}. ReadJson depends on this
				// shape.
				writer.WritePropertyName(value.GetFullClassName());
				// Serializing the concrete object here lets the converter chosen from its runtime
				// type produce the inner payload.
				serializer.Serialize(writer, value);
				writer.WriteEndObject();
		}

		/// <summary>
		/// Only the first property is read: its name selects the concrete class through the
		/// FlowFilterStruct registry and its value populates the new instance. An empty object
		/// makes First throw, and an unregistered name throws from CreateInstance.
		/// </summary>
		public override FlowFilter ReadJson(JsonReader reader, Type objectType, FlowFilter existingValue, bool hasExistingValue, JsonSerializer serializer)
		{

			var jobject = Newtonsoft.Json.Linq.JObject.Load(reader);
			var property = jobject.Properties().First();
			// The first call here triggers FlowFilterStruct's static constructor, which fills the
			// registry before the lookup.
			var instance = FlowFilterStruct.CreateInstance(property.Name);
			serializer.Populate(property.Value.CreateReader(), instance);
			return (FlowFilter)instance;
		}
	}
}


namespace Net.Sylerex.Octopus.Apps
{
	/// <summary>
	/// name is written only when non-null and id always; the reader accepts either key order and
	/// requires id to be present and fit in a ushort.
	/// </summary>
	public class FlowEnd_JsonNetConverter : JsonNetConverter<FlowEnd>
	{
		public override void WriteJson (JsonWriter writer, FlowEnd v, JsonSerializer serializer)
		{
			writer.WriteStartObject();
			if (v.Name != null) {
				writer.WritePropertyName("name"); writer.WriteValue(v.Name);
			}
			writer.WritePropertyName("id"); writer.WriteValue(v.Id);
		writer.WriteEndObject();
		}

		public override FlowEnd ReadJson(JsonReader reader, Type objectType, FlowEnd existingValue, bool hasExistingValue, JsonSerializer serializer)
		{
			var jobject = Newtonsoft.Json.Linq.JObject.Load(reader);
			string name;
			ushort id;
			if (jobject["name"] == null || jobject["name"].Type == Newtonsoft.Json.Linq.JTokenType.Null)
				name = null;
			else name = jobject["name"].Value<string>();
			id = jobject["id"].Value<ushort>();
			return new FlowEnd(name, id);
		}
	}
}


namespace Net.Sylerex.Octopus.Apps
{
	/// <summary>
	/// Node with only a name and a 16-bit id; it is the payload of the FlowNode.End case.
	/// </summary>
	[JsonConverter(typeof(FlowEnd_JsonNetConverter))]
	public class FlowEnd : FlowNodeBase, IRT.IRTTI
	{
		/// <summary>
		/// Name stays null and Id is zero.
		/// </summary>
		public FlowEnd() { Id = default(ushort); }
		public FlowEnd(string name, ushort id)
		{
			Name = name;
			Id = id;
		}
		public string GetPackageName() { return RTTI_PACKAGE; }
		public string GetClassName() { return RTTI_CLASSNAME; }
		public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
		public string Name { get; set; }
		public ushort Id { get; set; }

		public FlowNodeBase ToFlowNodeBase()
		{
			return new FlowNodeBaseStruct{ Name = Name, Id = Id };
		}

		/// <summary>
		/// Inverse of ToFlowNodeBase; it reads value.Name and value.Id, so a null value throws
		/// NullReferenceException.
		/// </summary>
		public void LoadFlowNodeBase(FlowNodeBase value)
		{
			Name = value.Name;
			Id = value.Id;
		}
		public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.apps";
		public static readonly string RTTI_CLASSNAME = "FlowEnd";
		public static readonly string RTTI_FULLCLASSNAME = RTTI_PACKAGE + "." + RTTI_CLASSNAME;
	}
}


namespace Net.Sylerex.Octopus.Apps
{
	/// <summary>
	/// decisions and events are written as arrays, with each element passed to the serializer so it
	/// uses its own type's converter. The parameterless FlowFilterEvent constructor sets both lists
	/// to empty, which writes []; a null list would make the foreach throw.
	/// </summary>
	public class FlowFilterEvent_JsonNetConverter : JsonNetConverter<FlowFilterEvent>
	{
		public override void WriteJson (JsonWriter writer, FlowFilterEvent v, JsonSerializer serializer)
		{
			writer.WriteStartObject();
			writer.WritePropertyName("decisions");
			writer.WriteStartArray(); foreach (var o0 in v.Decisions) { serializer.Serialize(writer, o0); } writer.WriteEndArray();
			if (v.Name != null) {
				writer.WritePropertyName("name"); writer.WriteValue(v.Name);
			}
			writer.WritePropertyName("id"); writer.WriteValue(v.Id);
			writer.WritePropertyName("default"); writer.WriteValue(v.Default);
			writer.WritePropertyName("events");
			writer.WriteStartArray(); foreach (var o0 in v.Events) { serializer.Serialize(writer, o0); } writer.WriteEndArray();
		writer.WriteEndObject();
		}

		/// <summary>
		/// decisions and events must both be present JSON arrays: a missing key leaves a null
		/// JArray and the foreach throws, and a non-array value fails the cast. Elements keep their
		/// array order, and reading by key makes the input key order irrelevant.
		/// </summary>
		public override FlowFilterEvent ReadJson(JsonReader reader, Type objectType, FlowFilterEvent existingValue, bool hasExistingValue, JsonSerializer serializer)
		{
			var jobject = Newtonsoft.Json.Linq.JObject.Load(reader);
			var decisions_0 = new List<FlowDecisionOutput>(); foreach (var o0 in ((Newtonsoft.Json.Linq.JArray)jobject["decisions"]))
			{
				var v0 = serializer.Deserialize<FlowDecisionOutput>(o0.CreateReader());
				decisions_0.Add(v0);
			}
			string name;
			ushort id;
			ushort Default;
			var events_0 = new List<EventFilter>(); foreach (var o0 in ((Newtonsoft.Json.Linq.JArray)jobject["events"]))
			{
				var v0 = serializer.Deserialize<EventFilter>(o0.CreateReader());
				events_0.Add(v0);
			}
			if (jobject["name"] == null || jobject["name"].Type == Newtonsoft.Json.Linq.JTokenType.Null)
				name = null;
			else name = jobject["name"].Value<string>();
			id = jobject["id"].Value<ushort>();
			// default is required like id; the local is spelled Default because default is a C#
			// keyword.
			Default = jobject["default"].Value<ushort>();
			return new FlowFilterEvent(decisions_0, name, id, Default, events_0);
		}
	}
}


namespace Net.Sylerex.Octopus.Apps
{
	/// <summary>
	/// Node carrying Decisions, Default and Events alongside Name and Id. It implements FlowFilter,
	/// FlowNodeBase and the decision-node interfaces, and is the payload of the
	/// FlowNode.FilterEvent case.
	/// </summary>
	[JsonConverter(typeof(FlowFilterEvent_JsonNetConverter))]
	public class FlowFilterEvent : FlowFilter, MultiOutDecisionNode, IRT.IRTTI, FlowNodeBase, MultiDecision
	{
		public FlowFilterEvent() { Decisions = new List<FlowDecisionOutput>(); Id = default(ushort); Default = default(ushort); Events = new List<EventFilter>(); }
		/// <summary>
		/// The lists are stored as passed, not copied, so the caller and this object share them.
		/// </summary>
		public FlowFilterEvent(List<FlowDecisionOutput> decisions, string name, ushort id, ushort Default, List<EventFilter> events)
		{
			Decisions = decisions;
			Name = name;
			Id = id;
			// this. is needed because the parameter Default hides the property of the same name.
			this.Default = Default;
			Events = events;
		}
		public string GetPackageName() { return RTTI_PACKAGE; }
		public string GetClassName() { return RTTI_CLASSNAME; }
		public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
		public List<FlowDecisionOutput> Decisions { get; set; }
		public string Name { get; set; }
		public ushort Id { get; set; }
		public ushort Default { get; set; }
		public List<EventFilter> Events { get; set; }

		/// <summary>
		/// Returns an empty FlowFilterStruct; none of this node's fields are carried over.
		/// </summary>
		public FlowFilter ToFlowFilter()
		{
			return new FlowFilterStruct{ };
		}

		public void LoadFlowFilter(FlowFilter value)
		{
		}

		/// <summary>
		/// Builds a MultiOutDecisionNodeStruct from Default, Decisions, Name and Id; Events is not
		/// part of that shape and is left out.
		/// </summary>
		public MultiOutDecisionNode ToMultiOutDecisionNode()
		{
			return new MultiOutDecisionNodeStruct{ Default = Default, Decisions = Decisions, Name = Name, Id = Id };
		}

		/// <summary>
		/// Copies the four fields back and leaves Events as it was; value.Decisions is assigned by
		/// reference, not copied.
		/// </summary>
		public void LoadMultiOutDecisionNode(MultiOutDecisionNode value)
		{
			Default = value.Default;
			Decisions = value.Decisions;
			Name = value.Name;
			Id = value.Id;
		}
		public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.apps";
		public static readonly string RTTI_CLASSNAME = "FlowFilterEvent";
		public static readonly string RTTI_FULLCLASSNAME = RTTI_PACKAGE + "." + RTTI_CLASSNAME;
	}
}


namespace Net.Sylerex.Octopus.Apps
{
	/// <summary>
	/// Same layout as the FlowFilterEvent converter without events, plus a required 16-bit filter
	/// field; the write order is decisions, name, filter, id, default.
	/// </summary>
	public class FlowFilterFormula_JsonNetConverter : JsonNetConverter<FlowFilterFormula>
	{
		public override void WriteJson (JsonWriter writer, FlowFilterFormula v, JsonSerializer serializer)
		{
			writer.WriteStartObject();
			writer.WritePropertyName("decisions");
			writer.WriteStartArray(); foreach (var o0 in v.Decisions) { serializer.Serialize(writer, o0); } writer.WriteEndArray();
			if (v.Name != null) {
				writer.WritePropertyName("name"); writer.WriteValue(v.Name);
			}
			writer.WritePropertyName("filter"); writer.WriteValue(v.Filter);
			writer.WritePropertyName("id"); writer.WriteValue(v.Id);
			writer.WritePropertyName("default"); writer.WriteValue(v.Default);
		writer.WriteEndObject();
		}

		/// <summary>
		/// decisions must be a present JSON array; filter, id and default are required and must fit
		/// in a ushort, while name may be absent or null.
		/// </summary>
		public override FlowFilterFormula ReadJson(JsonReader reader, Type objectType, FlowFilterFormula existingValue, bool hasExistingValue, JsonSerializer serializer)
		{
			var jobject = Newtonsoft.Json.Linq.JObject.Load(reader);
			var decisions_0 = new List<FlowDecisionOutput>(); foreach (var o0 in ((Newtonsoft.Json.Linq.JArray)jobject["decisions"]))
			{
				var v0 = serializer.Deserialize<FlowDecisionOutput>(o0.CreateReader());
				decisions_0.Add(v0);
			}
			string name;
			ushort filter;
			ushort id;
			ushort Default;
			if (jobject["name"] == null || jobject["name"].Type == Newtonsoft.Json.Linq.JTokenType.Null)
				name = null;
			else name = jobject["name"].Value<string>();
			filter = jobject["filter"].Value<ushort>();
			id = jobject["id"].Value<ushort>();
			Default = jobject["default"].Value<ushort>();
			return new FlowFilterFormula(decisions_0, name, filter, id, Default);
		}
	}
}


namespace Net.Sylerex.Octopus.Apps
{
	/// <summary>
	/// Variant of FlowFilterEvent in which a 16-bit Filter takes the place of the Events list; it
	/// is the payload of the FlowNode.FilterFormula case.
	/// </summary>
	[JsonConverter(typeof(FlowFilterFormula_JsonNetConverter))]
	public class FlowFilterFormula : FlowFilter, MultiOutDecisionNode, IRT.IRTTI, FlowNodeBase, MultiDecision
	{
		/// <summary>
		/// Decisions starts as an empty list, so a default instance serializes with "decisions":
		/// [].
		/// </summary>
		public FlowFilterFormula() { Decisions = new List<FlowDecisionOutput>(); Filter = default(ushort); Id = default(ushort); Default = default(ushort); }
		public FlowFilterFormula(List<FlowDecisionOutput> decisions, string name, ushort filter, ushort id, ushort Default)
		{
			Decisions = decisions;
			Name = name;
			Filter = filter;
			Id = id;
			this.Default = Default;
		}
		public string GetPackageName() { return RTTI_PACKAGE; }
		public string GetClassName() { return RTTI_CLASSNAME; }
		public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
		public List<FlowDecisionOutput> Decisions { get; set; }
		public string Name { get; set; }
		public ushort Filter { get; set; }
		public ushort Id { get; set; }
		public ushort Default { get; set; }

		public FlowFilter ToFlowFilter()
		{
			return new FlowFilterStruct{ };
		}

		public void LoadFlowFilter(FlowFilter value)
		{
		}

		/// <summary>
		/// Filter is not part of the MultiOutDecisionNode shape and is dropped; loading through
		/// LoadMultiOutDecisionNode keeps the existing Filter.
		/// </summary>
		public MultiOutDecisionNode ToMultiOutDecisionNode()
		{
			return new MultiOutDecisionNodeStruct{ Default = Default, Decisions = Decisions, Name = Name, Id = Id };
		}

		public void LoadMultiOutDecisionNode(MultiOutDecisionNode value)
		{
			Default = value.Default;
			Decisions = value.Decisions;
			Name = value.Name;
			Id = value.Id;
		}
		public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.apps";
		public static readonly string RTTI_CLASSNAME = "FlowFilterFormula";
		public static readonly string RTTI_FULLCLASSNAME = RTTI_PACKAGE + "." + RTTI_CLASSNAME;
	}
}


namespace Net.Sylerex.Octopus.Apps
{
	/// <summary>
	/// Encodes the FlowNode union as a one-property object whose key is the case name and whose
	/// value is the wrapped payload, so an End node becomes {"End": {...}}. WriteJson and ReadJson
	/// use the same seven names, so adding a case means updating both along with IFlowNodeVisitor.
	/// </summary>
	public class FlowNode_JsonNetConverter : JsonNetConverter<FlowNode>
	{
		public override void WriteJson (JsonWriter writer, FlowNode al, JsonSerializer serializer)
		{
			writer.WriteStartObject();
			// The is-chain tests each sealed case in turn. FlowNode can only be subclassed by its
			// nested classes, so these seven tests cover every non-null instance.
			if (al is FlowNode.Start)
			{
				writer.WritePropertyName("Start");
				var v = (FlowStart)(al as FlowNode.Start).Value;
				serializer.Serialize(writer, v);
			}
			else if (al is FlowNode.End)
			{
				writer.WritePropertyName("End");
				var v = (FlowEnd)(al as FlowNode.End).Value;
				serializer.Serialize(writer, v);
			}
			else if (al is FlowNode.ActionTransform)
			{
				writer.WritePropertyName("ActionTransform");
				var v = (FlowActionTransform)(al as FlowNode.ActionTransform).Value;
				serializer.Serialize(writer, v);
			}
			else if (al is FlowNode.ActionWait)
			{
				writer.WritePropertyName("ActionWait");
				var v = (FlowActionWait)(al as FlowNode.ActionWait).Value;
				serializer.Serialize(writer, v);
			}
			else if (al is FlowNode.ActionExecute)
			{
				writer.WritePropertyName("ActionExecute");
				var v = (FlowActionExecute)(al as FlowNode.ActionExecute).Value;
				serializer.Serialize(writer, v);
			}
			else if (al is FlowNode.FilterEvent)
			{
				writer.WritePropertyName("FilterEvent");
				var v = (FlowFilterEvent)(al as FlowNode.FilterEvent).Value;
				serializer.Serialize(writer, v);
			}
			else if (al is FlowNode.FilterFormula)
			{
				writer.WritePropertyName("FilterFormula");
				var v = (FlowFilterFormula)(al as FlowNode.FilterFormula).Value;
				serializer.Serialize(writer, v);
			}
			else throw new Exception("Unknown FlowNode type: " + al);
			writer.WriteEndObject();
		}

		/// <summary>
		/// Only the first property matters: its name picks the case and its value is deserialized
		/// as that case's payload type. An empty object makes First throw, and an unrecognized name
		/// throws with the name in the message.
		/// </summary>
		public override FlowNode ReadJson(JsonReader reader, Type objectType, FlowNode existingValue, bool hasExistingValue, JsonSerializer serializer)
		{

			var jobject = Newtonsoft.Json.Linq.JObject.Load(reader);
			var property = jobject.Properties().First();
			switch (property.Name)
			{
				case "Start":
					{
						var v = serializer.Deserialize<FlowStart>(property.Value.CreateReader());
						return new FlowNode.Start(v);
					}
				case "End":
					{
						var v = serializer.Deserialize<FlowEnd>(property.Value.CreateReader());
						return new FlowNode.End(v);
					}
				case "ActionTransform":
					{
						var v = serializer.Deserialize<FlowActionTransform>(property.Value.CreateReader());
						return new FlowNode.ActionTransform(v);
					}
				case "ActionWait":
					{
						var v = serializer.Deserialize<FlowActionWait>(property.Value.CreateReader());
						return new FlowNode.ActionWait(v);
					}
				case "ActionExecute":
					{
						var v = serializer.Deserialize<FlowActionExecute>(property.Value.CreateReader());
						return new FlowNode.ActionExecute(v);
					}
				case "FilterEvent":
					{
						var v = serializer.Deserialize<FlowFilterEvent>(property.Value.CreateReader());
						return new FlowNode.FilterEvent(v);
					}
				case "FilterFormula":
					{
						var v = serializer.Deserialize<FlowFilterFormula>(property.Value.CreateReader());
						return new FlowNode.FilterFormula(v);
					}
				default:
					throw new Exception("Unknown FlowNode type: " + property.Name);
			}
		}
	}
}


namespace Net.Sylerex.Octopus.Apps
{
	/// <summary>
	/// Closed union over seven node kinds. The private constructor means only the nested classes
	/// can derive from it, and each case is sealed, so Visit gives exhaustive double dispatch.
	/// </summary>
	[JsonConverter(typeof(FlowNode_JsonNetConverter))]
	public abstract class FlowNode
	{
		private FlowNode() { }
		
		/// <summary>
		/// Each case calls the visitor overload for its own static type, so the visitor receives
		/// the concrete case without casts.
		/// </summary>
		public abstract void Visit(IFlowNodeVisitor visitor);

		public sealed class Start : FlowNode
		{
			public Start(FlowStart value)
			{
				Value = value;
			}

			public FlowStart Value{ get; private set; }

			public override void Visit(IFlowNodeVisitor visitor) { visitor.Visit(this); }

			/// <summary>
			/// The explicit conversions unwrap the payload or wrap a payload in a new case without
			/// validation: a null payload is wrapped as is, and unwrapping a null case throws
			/// NullReferenceException.
			/// </summary>
			public static explicit operator FlowStart(Start m) { return m.Value; }
			public static explicit operator Start(FlowStart m) { return new Start(m); }
		}
		
		public sealed class End : FlowNode
		{
			public End(FlowEnd value)
			{
				Value = value;
			}

			public FlowEnd Value{ get; private set; }

			public override void Visit(IFlowNodeVisitor visitor) { visitor.Visit(this); }

			public static explicit operator FlowEnd(End m) { return m.Value; }
			public static explicit operator End(FlowEnd m) { return new End(m); }
		}
		
		public sealed class ActionTransform : FlowNode
		{
			public ActionTransform(FlowActionTransform value)
			{
				Value = value;
			}

			public FlowActionTransform Value{ get; private set; }

			public override void Visit(IFlowNodeVisitor visitor) { visitor.Visit(this); }

			public static explicit operator FlowActionTransform(ActionTransform m) { return m.Value; }
			public static explicit operator ActionTransform(FlowActionTransform m) { return new ActionTransform(m); }
		}
		
		public sealed class ActionWait : FlowNode
		{
			public ActionWait(FlowActionWait value)
			{
				Value = value;
			}

			public FlowActionWait Value{ get; private set; }

			public override void Visit(IFlowNodeVisitor visitor) { visitor.Visit(this); }

			public static explicit operator FlowActionWait(ActionWait m) { return m.Value; }
			public static explicit operator ActionWait(FlowActionWait m) { return new ActionWait(m); }
		}
		
		public sealed class ActionExecute : FlowNode
		{
			public ActionExecute(FlowActionExecute value)
			{
				Value = value;
			}

			public FlowActionExecute Value{ get; private set; }

			public override void Visit(IFlowNodeVisitor visitor) { visitor.Visit(this); }

			public static explicit operator FlowActionExecute(ActionExecute m) { return m.Value; }
			public static explicit operator ActionExecute(FlowActionExecute m) { return new ActionExecute(m); }
		}
		
		public sealed class FilterEvent : FlowNode
		{
			public FilterEvent(FlowFilterEvent value)
			{
				Value = value;
			}

			public FlowFilterEvent Value{ get; private set; }

			public override void Visit(IFlowNodeVisitor visitor) { visitor.Visit(this); }

			public static explicit operator FlowFilterEvent(FilterEvent m) { return m.Value; }
			public static explicit operator FilterEvent(FlowFilterEvent m) { return new FilterEvent(m); }
		}
		
		public sealed class FilterFormula : FlowNode
		{
			public FilterFormula(FlowFilterFormula value)
			{
				Value = value;
			}

			public FlowFilterFormula Value{ get; private set; }

			public override void Visit(IFlowNodeVisitor visitor) { visitor.Visit(this); }

			public static explicit operator FlowFilterFormula(FilterFormula m) { return m.Value; }
			public static explicit operator FilterFormula(FlowFilterFormula m) { return new FilterFormula(m); }
		}
		/// <summary>
		/// One overload per case; a new FlowNode case needs a new method here, which every
		/// implementer must then add.
		/// </summary>
		public interface IFlowNodeVisitor
		{
			void Visit(Start visitor);
			void Visit(End visitor);
			void Visit(ActionTransform visitor);
			void Visit(ActionWait visitor);
			void Visit(ActionExecute visitor);
			void Visit(FilterEvent visitor);
			void Visit(FilterFormula visitor);
		}
	}
}


namespace Net.Sylerex.Octopus.Apps
{
	/// <summary>
	/// FlowFilterStruct has no data, so it is written as {} and read by skipping the current token
	/// with its children and returning a fresh instance; whatever the input held is ignored.
	/// </summary>
	public class FlowFilterStruct_JsonNetConverter : JsonNetConverter<FlowFilterStruct>
	{
		public override void WriteJson (JsonWriter writer, FlowFilterStruct v, JsonSerializer serializer)
		{
			writer.WriteStartObject();
		writer.WriteEndObject();
		}

		public override FlowFilterStruct ReadJson(JsonReader reader, Type objectType, FlowFilterStruct existingValue, bool hasExistingValue, JsonSerializer serializer)
		{
			reader.Skip();
			return new FlowFilterStruct();
		}
	}
}


namespace Net.Sylerex.Octopus.Apps
{
	/// <summary>
	/// FlowFilter implementation with no fields. It also owns the registry mapping full class names
	/// to constructors, which FlowFilter_JsonNetConverter uses to rebuild concrete filters.
	/// </summary>
	[JsonConverter(typeof(FlowFilterStruct_JsonNetConverter))]
	public class FlowFilterStruct : FlowFilter, IRT.IRTTI
	{
		public FlowFilterStruct() { }
		public string GetPackageName() { return RTTI_PACKAGE; }
		public string GetClassName() { return RTTI_CLASSNAME; }
		public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

		public FlowFilter ToFlowFilter()
		{
			var res = new FlowFilterStruct();
			return res;
		}

		public void LoadFlowFilter(FlowFilter value)
		{
		}
		public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.apps.FlowFilter";
		public static readonly string RTTI_CLASSNAME = "Struct";
		public static readonly string RTTI_FULLCLASSNAME = RTTI_PACKAGE + "." + RTTI_CLASSNAME;

		/// <summary>
		/// Runs once, before the first access to any static member, so Register, Unregister and
		/// CreateInstance always find the dictionary filled. Only the executing assembly is
		/// scanned; FlowFilter types defined elsewhere must be added through Register. If GetTypes
		/// throws, that assembly is skipped and nothing from it is registered.
		/// </summary>
		static FlowFilterStruct()
		{
			{
				var tp = typeof(FlowFilter);
				// __ctors has no initializer, so this assignment must come before any Register
				// call in the loop below.
				var ctors = __ctors = new Dictionary<string, Func<object>>();
				foreach (var assembly in new[] { System.Reflection.Assembly.GetExecutingAssembly() })
				{
					Type[] types;
						try { types = assembly.GetTypes(); }
						catch (Exception) { continue; }
					foreach (var type in types)
						if (tp.IsAssignableFrom(type) && !type.IsInterface)
						{
							// A type is registered only if it declares a public RTTI_FULLCLASSNAME
							// field. The key is that field's value: FlowFilterEvent maps to
							// "net.sylerex.octopus.apps.FlowFilterEvent", and this class maps to
							// "net.sylerex.octopus.apps.FlowFilter.Struct".
							var f = type.GetField("RTTI_FULLCLASSNAME");
							if (f != null)
								Register((string)f.GetValue(null), () => Activator.CreateInstance(type));
						}
				}
			}
		}
		static Dictionary<string, Func<object>> __ctors;
		/// <summary>
		/// Adds or replaces: a duplicate id overwrites the earlier constructor, so the last
		/// registration wins.
		/// </summary>
		public static void Register(string id, Func<object> ctor)
		{
			__ctors[id] = ctor;
		}
		/// <summary>
		/// Removing an id that is not present does nothing.
		/// </summary>
		public static void Unregister(string id)
		{
			__ctors.Remove(id);
		}

		/// <summary>
		/// Looks up id and calls the stored factory, so each call returns a new object; an unknown
		/// id throws with the id and the interface name in the message.
		/// </summary>
		public static object CreateInstance(string id)
		{
			Func<object> ctor;
			if (!__ctors.TryGetValue(id, out ctor))
				throw new Exception("Unknown class name: " + id + " for interface FlowFilter.");
			return ctor();
		}
	}
}


namespace Net.Sylerex.Octopus.Apps
{
	/// <summary>
	/// Same wrapper shape as FlowFilter_JsonNetConverter, but names are resolved through
	/// FlowNodeBaseStruct.CreateInstance. A FlowEnd is written as
	/// {"net.sylerex.octopus.apps.FlowEnd": {...}}.
	/// </summary>
	public class FlowNodeBase_JsonNetConverter : JsonNetConverter<FlowNodeBase>
	{
		public override void WriteJson (JsonWriter writer, FlowNodeBase value, JsonSerializer serializer)
		{
				writer.WriteStartObject();
				writer.WritePropertyName(value.GetFullClassName());
				serializer.Serialize(writer, value);
				writer.WriteEndObject();
		}

		public override FlowNodeBase ReadJson(JsonReader reader, Type objectType, FlowNodeBase existingValue, bool hasExistingValue, JsonSerializer serializer)
		{

			// Reads only the first property, and an empty object makes First throw. The instance
			// chosen by name is then filled by Populate from the inner object.
			var jobject = Newtonsoft.Json.Linq.JObject.Load(reader);
			var property = jobject.Properties().First();
			var instance = FlowNodeBaseStruct.CreateInstance(property.Name);
			serializer.Populate(property.Value.CreateReader(), instance);
			return (FlowNodeBase)instance;
		}
	}
}
