/*
 * Defines the JSON wire messages of a webhook service. There are request objects for create,
 * retrieve, update and remove, and two-case response unions for those four operations and for all.
 * Each type is bound to its converter through a JsonConverter attribute, so Newtonsoft routes
 * every read and write through hand-written code instead of reflection. Requests become objects
 * with a single "webhook" or "id" key. Each response becomes an object with one key naming its
 * case, holding that case's payload. Nested payloads go back through the passed serializer, so
 * their own converters and settings still apply, and callers branch on a response through its
 * visitor interface.
 */
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Net.Sylerex.Octopus.Webhooksout
{
/// <summary>
/// Holds only nested types, so its name acts as a prefix, as in WebhooksOutService.InCreate, and
/// nothing here keeps state between calls.
/// </summary>
public static class WebhooksOutService
{
/// <summary>
/// The attribute makes Newtonsoft use InCreate_JsonNetConverter for every InCreate, including one
/// nested inside another serialized object.
/// </summary>
[Newtonsoft.Json.JsonConverter (typeof(InCreate_JsonNetConverter))]
public class InCreate
{
	/// <summary>
	/// Leaves Webhook null; ReadJson always builds the object through the one-argument constructor
	/// instead.
	/// </summary>
	public InCreate() {}
	public InCreate(Webhooksout.WebhookOut webhook) {
		Webhook = webhook;
	}
	// IRT interface
	public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.webhooksout.WebhooksOutService";
	public static readonly string RTTI_CLASSNAME = "InCreate";
	/// <summary>
	/// The full name is RTTI_PACKAGE joined to RTTI_CLASSNAME with a dot, so a change to either
	/// must be mirrored here; the three getters below just return these fields.
	/// </summary>
	public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.webhooksout.WebhooksOutService.InCreate";
	public string GetPackageName() { return RTTI_PACKAGE; }
	public string GetClassName() { return RTTI_CLASSNAME; }
	public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
	public Webhooksout.WebhookOut Webhook { get; set; }
}
/// <summary>
/// Maps InCreate to and from an object of the form {"webhook": ...}, with the webhook's own shape
/// left to the serializer.
/// </summary>
public class InCreate_JsonNetConverter : IRT.Marshaller.JsonNetConverter<InCreate>
{
	/// <summary>
	/// Handing Webhook back to serializer lets WebhookOut's converter or settings decide its shape;
	/// a null Webhook is passed to the serializer as it is.
	/// </summary>
	public override void WriteJson(Newtonsoft.Json.JsonWriter writer, InCreate v, Newtonsoft.Json.JsonSerializer serializer) {
		writer.WriteStartObject();
		writer.WritePropertyName("webhook"); serializer.Serialize(writer, v.Webhook);
		writer.WriteEndObject();
	}
	public override InCreate ReadJson(Newtonsoft.Json.JsonReader reader, System.Type objectType, InCreate existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer) {
		// Loading the whole object first means key order does not matter and extra keys are
		// ignored.
		var jobj = Newtonsoft.Json.Linq.JObject.Load(reader);
		// The key lookup is case-sensitive; if "webhook" is absent, jobj["webhook"] is null and
		// the ToObject call on it throws.
		var pWebhook = jobj["webhook"].ToObject<Webhooksout.WebhookOut>(serializer);
		return new InCreate(pWebhook);
	}
}

/// <summary>
/// OutCreate is the result of a create call: either the new webhook's id or a failure.
/// </summary>
[Newtonsoft.Json.JsonConverter (typeof(OutCreate_JsonNetConverter))]
public abstract class OutCreate
{
	/// <summary>
	/// Double dispatch: each case calls the visitor overload for its own type, so a visitor handles
	/// every case without casts or type tests.
	/// </summary>
	public abstract void Visit(IOutCreateVisitor visitor);
	/// <summary>
	/// The private constructor lets only the nested classes derive, and both are sealed, so these
	/// two cases are the only ones.
	/// </summary>
	OutCreate() {}
	/// <summary>
	/// Inside OutCreate this nested name hides Webhooksout.WebhookOutID, so the payload type has to
	/// be written with its namespace prefix.
	/// </summary>
	public sealed class WebhookOutID : OutCreate {
		public WebhookOutID(Webhooksout.WebhookOutID value) {
			this.Value = value;
		}
		/// <summary>
		/// Set once by the constructor; the private setter keeps the case's payload fixed after it
		/// is built.
		/// </summary>
		public Webhooksout.WebhookOutID Value { get; private set; }
		public override void Visit(IOutCreateVisitor visitor) {
			visitor.Visit(this);
		}
		/// <summary>
		/// Unwraps with (Webhooksout.WebhookOutID)c; a null c throws NullReferenceException on
		/// m.Value.
		/// </summary>
		public static explicit operator Webhooksout.WebhookOutID(WebhookOutID m) {
			return m.Value;
		}
		/// <summary>
		/// Wraps with (OutCreate.WebhookOutID)id, so a raw id can be turned into a result without
		/// calling the constructor by name.
		/// </summary>
		public static explicit operator WebhookOutID(Webhooksout.WebhookOutID m) {
			return new WebhookOutID(m);
		}
	}
	/// <summary>
	/// Each response union declares its own WebhooksOutServiceFailure, so these are distinct types:
	/// an OutCreate failure cannot be passed where an OutRetrieve one is expected.
	/// </summary>
	public sealed class WebhooksOutServiceFailure : OutCreate {
		public WebhooksOutServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure value) {
			this.Value = value;
		}
		public Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }
		public override void Visit(IOutCreateVisitor visitor) {
			visitor.Visit(this);
		}
		public static explicit operator Net.Sylerex.Octopus.Common.BasicFailure(WebhooksOutServiceFailure m) {
			return m.Value;
		}
		public static explicit operator WebhooksOutServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure m) {
			return new WebhooksOutServiceFailure(m);
		}
	}
	/// <summary>
	/// Adding a case to OutCreate means adding an overload here, which makes every implementing
	/// visitor fail to compile until it handles the case.
	/// </summary>
	public interface IOutCreateVisitor
	{
		void Visit(WebhookOutID visitor);
		void Visit(WebhooksOutServiceFailure visitor);
	}
}

/// <summary>
/// Encodes a case as a one-key object, for example a WebhookOutID case as {"WebhookOutID": &lt;id
/// as the serializer writes it&gt;}.
/// </summary>
public class OutCreate_JsonNetConverter : IRT.Marshaller.JsonNetConverter<OutCreate>
{
	public override void WriteJson(Newtonsoft.Json.JsonWriter writer, OutCreate al, Newtonsoft.Json.JsonSerializer serializer) {
		writer.WriteStartObject();
		// The two sealed cases are disjoint, so the test order does not change the result.
		if (al is OutCreate.WebhookOutID) {
			writer.WritePropertyName("WebhookOutID");
			serializer.Serialize(writer, ((OutCreate.WebhookOutID)al).Value);
		} else if (al is OutCreate.WebhooksOutServiceFailure) {
			writer.WritePropertyName("WebhooksOutServiceFailure");
			serializer.Serialize(writer, ((OutCreate.WebhooksOutServiceFailure)al).Value);
		} else {
			// Because no other subclass can exist, this branch is reached only when al is null.
			throw new System.Exception("Unknown OutCreate type: "+al);
		}
		writer.WriteEndObject();
	}
	public override OutCreate ReadJson(Newtonsoft.Json.JsonReader reader, System.Type objectType, OutCreate existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer) {
		var jobj = Newtonsoft.Json.Linq.JObject.Load(reader);
		// Only the first property counts: {"WebhookOutID": ..., "x": 1} reads as the id case with
		// x ignored, and an empty object {} makes First() throw InvalidOperationException.
		var firstProperty = jobj.Properties().First();
		// The switch compares names exactly, so "webhookOutID" is treated as unknown.
		switch (firstProperty.Name) {
		case "WebhookOutID":
			// The payload is read through serializer so the id type's own converter runs.
			var pValue0 = firstProperty.Value.ToObject<Webhooksout.WebhookOutID>(serializer);
			return new OutCreate.WebhookOutID(pValue0);
		case "WebhooksOutServiceFailure":
			var pValue1 = firstProperty.Value.ToObject<Net.Sylerex.Octopus.Common.BasicFailure>(serializer);
			return new OutCreate.WebhooksOutServiceFailure(pValue1);
		default:
			// Names the unexpected key in the message so a bad payload can be traced.
			throw new System.Exception("Unknown OutCreate type: "+firstProperty.Name);
		}
	}
}

/// <summary>
/// InRetrieve is the retrieve request and carries only the id of the webhook wanted.
/// </summary>
[Newtonsoft.Json.JsonConverter (typeof(InRetrieve_JsonNetConverter))]
public class InRetrieve
{
	public InRetrieve() {}
	public InRetrieve(Webhooksout.WebhookOutID id) {
		Id = id;
	}
	// IRT interface
	public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.webhooksout.WebhooksOutService";
	public static readonly string RTTI_CLASSNAME = "InRetrieve";
	public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.webhooksout.WebhooksOutService.InRetrieve";
	public string GetPackageName() { return RTTI_PACKAGE; }
	public string GetClassName() { return RTTI_CLASSNAME; }
	public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
	public Webhooksout.WebhookOutID Id { get; set; }
}
public class InRetrieve_JsonNetConverter : IRT.Marshaller.JsonNetConverter<InRetrieve>
{
	public override void WriteJson(Newtonsoft.Json.JsonWriter writer, InRetrieve v, Newtonsoft.Json.JsonSerializer serializer) {
		writer.WriteStartObject();
		// The id is written as the plain string from ToString, not through serializer, so the wire
		// form is always {"id":"..."}; a null Id throws NullReferenceException here.
		writer.WritePropertyName("id"); writer.WriteValue(v.Id.ToString());
		writer.WriteEndObject();
	}
	public override InRetrieve ReadJson(Newtonsoft.Json.JsonReader reader, System.Type objectType, InRetrieve existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer) {
		var jobj = Newtonsoft.Json.Linq.JObject.Load(reader);
		// Parsing back through WebhookOutID.From reverses ToString, so a round trip holds only as
		// long as From accepts what ToString produces.
		var pId = Webhooksout.WebhookOutID.From(jobj["id"].Value<string>());
		return new InRetrieve(pId);
	}
}

/// <summary>
/// OutRetrieve is the retrieve result: either the full webhook record or a failure.
/// </summary>
[Newtonsoft.Json.JsonConverter (typeof(OutRetrieve_JsonNetConverter))]
public abstract class OutRetrieve
{
	public abstract void Visit(IOutRetrieveVisitor visitor);
	OutRetrieve() {}
	/// <summary>
	/// This nested name hides Webhooksout.WebhookOut inside OutRetrieve, hence the qualified
	/// payload type.
	/// </summary>
	public sealed class WebhookOut : OutRetrieve {
		public WebhookOut(Webhooksout.WebhookOut value) {
			this.Value = value;
		}
		public Webhooksout.WebhookOut Value { get; private set; }
		public override void Visit(IOutRetrieveVisitor visitor) {
			visitor.Visit(this);
		}
		public static explicit operator Webhooksout.WebhookOut(WebhookOut m) {
			return m.Value;
		}
		public static explicit operator WebhookOut(Webhooksout.WebhookOut m) {
			return new WebhookOut(m);
		}
	}
	public sealed class WebhooksOutServiceFailure : OutRetrieve {
		public WebhooksOutServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure value) {
			this.Value = value;
		}
		public Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }
		public override void Visit(IOutRetrieveVisitor visitor) {
			visitor.Visit(this);
		}
		public static explicit operator Net.Sylerex.Octopus.Common.BasicFailure(WebhooksOutServiceFailure m) {
			return m.Value;
		}
		public static explicit operator WebhooksOutServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure m) {
			return new WebhooksOutServiceFailure(m);
		}
	}
	/// <summary>
	/// One overload per case, matching the two nested classes above.
	/// </summary>
	public interface IOutRetrieveVisitor
	{
		void Visit(WebhookOut visitor);
		void Visit(WebhooksOutServiceFailure visitor);
	}
}

/// <summary>
/// Writes {"WebhookOut": ...} or {"WebhooksOutServiceFailure": ...}, and the keys match the nested
/// class names exactly.
/// </summary>
public class OutRetrieve_JsonNetConverter : IRT.Marshaller.JsonNetConverter<OutRetrieve>
{
	public override void WriteJson(Newtonsoft.Json.JsonWriter writer, OutRetrieve al, Newtonsoft.Json.JsonSerializer serializer) {
		writer.WriteStartObject();
		if (al is OutRetrieve.WebhookOut) {
			writer.WritePropertyName("WebhookOut");
			serializer.Serialize(writer, ((OutRetrieve.WebhookOut)al).Value);
		} else if (al is OutRetrieve.WebhooksOutServiceFailure) {
			writer.WritePropertyName("WebhooksOutServiceFailure");
			serializer.Serialize(writer, ((OutRetrieve.WebhooksOutServiceFailure)al).Value);
		} else {
			// Reached only for a null al, since the constructor is private and both cases are
			// sealed.
			throw new System.Exception("Unknown OutRetrieve type: "+al);
		}
		writer.WriteEndObject();
	}
	public override OutRetrieve ReadJson(Newtonsoft.Json.JsonReader reader, System.Type objectType, OutRetrieve existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer) {
		var jobj = Newtonsoft.Json.Linq.JObject.Load(reader);
		// As with the other unions, only the first key is read, and an empty object makes First()
		// throw.
		var firstProperty = jobj.Properties().First();
		switch (firstProperty.Name) {
		case "WebhookOut":
			var pValue0 = firstProperty.Value.ToObject<Webhooksout.WebhookOut>(serializer);
			return new OutRetrieve.WebhookOut(pValue0);
		case "WebhooksOutServiceFailure":
			var pValue1 = firstProperty.Value.ToObject<Net.Sylerex.Octopus.Common.BasicFailure>(serializer);
			return new OutRetrieve.WebhooksOutServiceFailure(pValue1);
		default:
			throw new System.Exception("Unknown OutRetrieve type: "+firstProperty.Name);
		}
	}
}

/// <summary>
/// InUpdate is the update request and carries the whole changed webhook.
/// </summary>
[Newtonsoft.Json.JsonConverter (typeof(InUpdate_JsonNetConverter))]
public class InUpdate
{
	public InUpdate() {}
	/// <summary>
	/// InUpdate has the same wire form as InCreate, {"webhook": ...}, so the JSON alone does not
	/// tell the two apart; the target type chosen by the caller does.
	/// </summary>
	public InUpdate(Webhooksout.WebhookOut webhook) {
		Webhook = webhook;
	}
	// IRT interface
	public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.webhooksout.WebhooksOutService";
	public static readonly string RTTI_CLASSNAME = "InUpdate";
	public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.webhooksout.WebhooksOutService.InUpdate";
	public string GetPackageName() { return RTTI_PACKAGE; }
	public string GetClassName() { return RTTI_CLASSNAME; }
	public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
	public Webhooksout.WebhookOut Webhook { get; set; }
}
public class InUpdate_JsonNetConverter : IRT.Marshaller.JsonNetConverter<InUpdate>
{
	public override void WriteJson(Newtonsoft.Json.JsonWriter writer, InUpdate v, Newtonsoft.Json.JsonSerializer serializer) {
		writer.WriteStartObject();
		writer.WritePropertyName("webhook"); serializer.Serialize(writer, v.Webhook);
		writer.WriteEndObject();
	}
	public override InUpdate ReadJson(Newtonsoft.Json.JsonReader reader, System.Type objectType, InUpdate existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer) {
		var jobj = Newtonsoft.Json.Linq.JObject.Load(reader);
		// A missing "webhook" key makes this ToObject call throw, because the indexer returns
		// null.
		var pWebhook = jobj["webhook"].ToObject<Webhooksout.WebhookOut>(serializer);
		return new InUpdate(pWebhook);
	}
}

/// <summary>
/// OutUpdate is the update result and reports only success or failure, with no updated record.
/// </summary>
[Newtonsoft.Json.JsonConverter (typeof(OutUpdate_JsonNetConverter))]
public abstract class OutUpdate
{
	public abstract void Visit(IOutUpdateVisitor visitor);
	OutUpdate() {}
	/// <summary>
	/// Carries a BasicSuccess rather than a value, unlike the success cases of OutCreate and
	/// OutRetrieve.
	/// </summary>
	public sealed class WebhooksOutServiceSuccess : OutUpdate {
		public WebhooksOutServiceSuccess(Net.Sylerex.Octopus.Common.BasicSuccess value) {
			this.Value = value;
		}
		public Net.Sylerex.Octopus.Common.BasicSuccess Value { get; private set; }
		public override void Visit(IOutUpdateVisitor visitor) {
			visitor.Visit(this);
		}
		public static explicit operator Net.Sylerex.Octopus.Common.BasicSuccess(WebhooksOutServiceSuccess m) {
			return m.Value;
		}
		public static explicit operator WebhooksOutServiceSuccess(Net.Sylerex.Octopus.Common.BasicSuccess m) {
			return new WebhooksOutServiceSuccess(m);
		}
	}
	public sealed class WebhooksOutServiceFailure : OutUpdate {
		public WebhooksOutServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure value) {
			this.Value = value;
		}
		public Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }
		public override void Visit(IOutUpdateVisitor visitor) {
			visitor.Visit(this);
		}
		public static explicit operator Net.Sylerex.Octopus.Common.BasicFailure(WebhooksOutServiceFailure m) {
			return m.Value;
		}
		public static explicit operator WebhooksOutServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure m) {
			return new WebhooksOutServiceFailure(m);
		}
	}
	/// <summary>
	/// Visitors receive either the success or the failure case; there is no third case.
	/// </summary>
	public interface IOutUpdateVisitor
	{
		void Visit(WebhooksOutServiceSuccess visitor);
		void Visit(WebhooksOutServiceFailure visitor);
	}
}

/// <summary>
/// A success is written as {"WebhooksOutServiceSuccess": &lt;BasicSuccess&gt;}, and the key must
/// match the case label in ReadJson for a round trip to work.
/// </summary>
public class OutUpdate_JsonNetConverter : IRT.Marshaller.JsonNetConverter<OutUpdate>
{
	public override void WriteJson(Newtonsoft.Json.JsonWriter writer, OutUpdate al, Newtonsoft.Json.JsonSerializer serializer) {
		writer.WriteStartObject();
		if (al is OutUpdate.WebhooksOutServiceSuccess) {
			writer.WritePropertyName("WebhooksOutServiceSuccess");
			serializer.Serialize(writer, ((OutUpdate.WebhooksOutServiceSuccess)al).Value);
		} else if (al is OutUpdate.WebhooksOutServiceFailure) {
			writer.WritePropertyName("WebhooksOutServiceFailure");
			serializer.Serialize(writer, ((OutUpdate.WebhooksOutServiceFailure)al).Value);
		} else {
			throw new System.Exception("Unknown OutUpdate type: "+al);
		}
		writer.WriteEndObject();
	}
	public override OutUpdate ReadJson(Newtonsoft.Json.JsonReader reader, System.Type objectType, OutUpdate existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer) {
		var jobj = Newtonsoft.Json.Linq.JObject.Load(reader);
		// Keys after the first are ignored, so the first key alone decides between success and
		// failure.
		var firstProperty = jobj.Properties().First();
		switch (firstProperty.Name) {
		case "WebhooksOutServiceSuccess":
			// BasicSuccess is deserialized through serializer so its own converter applies.
			var pValue0 = firstProperty.Value.ToObject<Net.Sylerex.Octopus.Common.BasicSuccess>(serializer);
			return new OutUpdate.WebhooksOutServiceSuccess(pValue0);
		case "WebhooksOutServiceFailure":
			var pValue1 = firstProperty.Value.ToObject<Net.Sylerex.Octopus.Common.BasicFailure>(serializer);
			return new OutUpdate.WebhooksOutServiceFailure(pValue1);
		default:
			throw new System.Exception("Unknown OutUpdate type: "+firstProperty.Name);
		}
	}
}

/// <summary>
/// InRemove is the remove request and, like InRetrieve, carries only an id.
/// </summary>
[Newtonsoft.Json.JsonConverter (typeof(InRemove_JsonNetConverter))]
public class InRemove
{
	public InRemove() {}
	public InRemove(Webhooksout.WebhookOutID id) {
		Id = id;
	}
	// IRT interface
	public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.webhooksout.WebhooksOutService";
	public static readonly string RTTI_CLASSNAME = "InRemove";
	public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.webhooksout.WebhooksOutService.InRemove";
	public string GetPackageName() { return RTTI_PACKAGE; }
	public string GetClassName() { return RTTI_CLASSNAME; }
	public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
	public Webhooksout.WebhookOutID Id { get; set; }
}
public class InRemove_JsonNetConverter : IRT.Marshaller.JsonNetConverter<InRemove>
{
	public override void WriteJson(Newtonsoft.Json.JsonWriter writer, InRemove v, Newtonsoft.Json.JsonSerializer serializer) {
		writer.WriteStartObject();
		// Same string encoding as InRetrieve: {"id": Id.ToString()}, with a null Id throwing here.
		writer.WritePropertyName("id"); writer.WriteValue(v.Id.ToString());
		writer.WriteEndObject();
	}
	public override InRemove ReadJson(Newtonsoft.Json.JsonReader reader, System.Type objectType, InRemove existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer) {
		var jobj = Newtonsoft.Json.Linq.JObject.Load(reader);
		// Relies on WebhookOutID.From accepting the string written by WriteJson.
		var pId = Webhooksout.WebhookOutID.From(jobj["id"].Value<string>());
		return new InRemove(pId);
	}
}

/// <summary>
/// OutRemove is the remove result, with the same success-or-failure shape as OutUpdate but its own
/// nested types.
/// </summary>
[Newtonsoft.Json.JsonConverter (typeof(OutRemove_JsonNetConverter))]
public abstract class OutRemove
{
	public abstract void Visit(IOutRemoveVisitor visitor);
	OutRemove() {}
	/// <summary>
	/// Distinct from OutUpdate.WebhooksOutServiceSuccess even though both wrap BasicSuccess, so
	/// neither can stand in for the other.
	/// </summary>
	public sealed class WebhooksOutServiceSuccess : OutRemove {
		public WebhooksOutServiceSuccess(Net.Sylerex.Octopus.Common.BasicSuccess value) {
			this.Value = value;
		}
		public Net.Sylerex.Octopus.Common.BasicSuccess Value { get; private set; }
		public override void Visit(IOutRemoveVisitor visitor) {
			visitor.Visit(this);
		}
		public static explicit operator Net.Sylerex.Octopus.Common.BasicSuccess(WebhooksOutServiceSuccess m) {
			return m.Value;
		}
		public static explicit operator WebhooksOutServiceSuccess(Net.Sylerex.Octopus.Common.BasicSuccess m) {
			return new WebhooksOutServiceSuccess(m);
		}
	}
	public sealed class WebhooksOutServiceFailure : OutRemove {
		public WebhooksOutServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure value) {
			this.Value = value;
		}
		public Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }
		public override void Visit(IOutRemoveVisitor visitor) {
			visitor.Visit(this);
		}
		public static explicit operator Net.Sylerex.Octopus.Common.BasicFailure(WebhooksOutServiceFailure m) {
			return m.Value;
		}
		public static explicit operator WebhooksOutServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure m) {
			return new WebhooksOutServiceFailure(m);
		}
	}
	public interface IOutRemoveVisitor
	{
		void Visit(WebhooksOutServiceSuccess visitor);
		void Visit(WebhooksOutServiceFailure visitor);
	}
}

/// <summary>
/// Same encoding as OutUpdate's converter; only the type named in the error messages differs.
/// </summary>
public class OutRemove_JsonNetConverter : IRT.Marshaller.JsonNetConverter<OutRemove>
{
	public override void WriteJson(Newtonsoft.Json.JsonWriter writer, OutRemove al, Newtonsoft.Json.JsonSerializer serializer) {
		writer.WriteStartObject();
		if (al is OutRemove.WebhooksOutServiceSuccess) {
			writer.WritePropertyName("WebhooksOutServiceSuccess");
			serializer.Serialize(writer, ((OutRemove.WebhooksOutServiceSuccess)al).Value);
		} else if (al is OutRemove.WebhooksOutServiceFailure) {
			writer.WritePropertyName("WebhooksOutServiceFailure");
			serializer.Serialize(writer, ((OutRemove.WebhooksOutServiceFailure)al).Value);
		} else {
			throw new System.Exception("Unknown OutRemove type: "+al);
		}
		writer.WriteEndObject();
	}
	public override OutRemove ReadJson(Newtonsoft.Json.JsonReader reader, System.Type objectType, OutRemove existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer) {
		var jobj = Newtonsoft.Json.Linq.JObject.Load(reader);
		// Takes the first key only; an object with no keys makes First() throw.
		var firstProperty = jobj.Properties().First();
		switch (firstProperty.Name) {
		case "WebhooksOutServiceSuccess":
			var pValue0 = firstProperty.Value.ToObject<Net.Sylerex.Octopus.Common.BasicSuccess>(serializer);
			return new OutRemove.WebhooksOutServiceSuccess(pValue0);
		case "WebhooksOutServiceFailure":
			var pValue1 = firstProperty.Value.ToObject<Net.Sylerex.Octopus.Common.BasicFailure>(serializer);
			return new OutRemove.WebhooksOutServiceFailure(pValue1);
		default:
			throw new System.Exception("Unknown OutRemove type: "+firstProperty.Name);
		}
	}
}

/// <summary>
/// OutAll is the result of the all call: an AllResponse or a failure.
/// </summary>
[Newtonsoft.Json.JsonConverter (typeof(OutAll_JsonNetConverter))]
public abstract class OutAll
{
	public abstract void Visit(IOutAllVisitor visitor);
	OutAll() {}
	/// <summary>
	/// This nested name hides Webhooksout.AllResponse inside OutAll, so the payload type is written
	/// with its namespace prefix.
	/// </summary>
	public sealed class AllResponse : OutAll {
		public AllResponse(Webhooksout.AllResponse value) {
			this.Value = value;
		}
		public Webhooksout.AllResponse Value { get; private set; }
		public override void Visit(IOutAllVisitor visitor) {
			visitor.Visit(this);
		}
		public static explicit operator Webhooksout.AllResponse(AllResponse m) {
			return m.Value;
		}
		public static explicit operator AllResponse(Webhooksout.AllResponse m) {
			return new AllResponse(m);
		}
	}
	public sealed class WebhooksOutServiceFailure : OutAll {
		public WebhooksOutServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure value) {
			this.Value = value;
		}
		public Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }
		public override void Visit(IOutAllVisitor visitor) {
			visitor.Visit(this);
		}
		public static explicit operator Net.Sylerex.Octopus.Common.BasicFailure(WebhooksOutServiceFailure m) {
			return m.Value;
		}
		public static explicit operator WebhooksOutServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure m) {
			return new WebhooksOutServiceFailure(m);
		}
	}
	/// <summary>
	/// The visitor has one overload for each of the two OutAll cases.
	/// </summary>
	public interface IOutAllVisitor
	{
		void Visit(AllResponse visitor);
		void Visit(WebhooksOutServiceFailure visitor);
	}
}

/// <summary>
/// Writes {"AllResponse": ...} or {"WebhooksOutServiceFailure": ...}, and the AllResponse payload's
/// shape is left to its own converter.
/// </summary>
public class OutAll_JsonNetConverter : IRT.Marshaller.JsonNetConverter<OutAll>
{
	public override void WriteJson(Newtonsoft.Json.JsonWriter writer, OutAll al, Newtonsoft.Json.JsonSerializer serializer) {
		writer.WriteStartObject();
		if (al is OutAll.AllResponse) {
			writer.WritePropertyName("AllResponse");
			serializer.Serialize(writer, ((OutAll.AllResponse)al).Value);
		} else if (al is OutAll.WebhooksOutServiceFailure) {
			writer.WritePropertyName("WebhooksOutServiceFailure");
			serializer.Serialize(writer, ((OutAll.WebhooksOutServiceFailure)al).Value);
		} else {
			// Reached only for a null al, because the private constructor and sealed cases allow
			// no other subclass.
			throw new System.Exception("Unknown OutAll type: "+al);
		}
		writer.WriteEndObject();
	}
	public override OutAll ReadJson(Newtonsoft.Json.JsonReader reader, System.Type objectType, OutAll existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer) {
		var jobj = Newtonsoft.Json.Linq.JObject.Load(reader);
		// As in every converter here, only the first key is read, and extra keys are ignored.
		var firstProperty = jobj.Properties().First();
		switch (firstProperty.Name) {
		case "AllResponse":
			// The AllResponse payload is read through serializer so its own converter runs.
			var pValue0 = firstProperty.Value.ToObject<Webhooksout.AllResponse>(serializer);
			return new OutAll.AllResponse(pValue0);
		case "WebhooksOutServiceFailure":
			var pValue1 = firstProperty.Value.ToObject<Net.Sylerex.Octopus.Common.BasicFailure>(serializer);
			return new OutAll.WebhooksOutServiceFailure(pValue1);
		default:
			// Any first key other than the two case names, including a differently cased one, ends
			// up here.
			throw new System.Exception("Unknown OutAll type: "+firstProperty.Name);
		}
	}
}

}
}
