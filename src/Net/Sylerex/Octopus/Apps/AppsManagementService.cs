/*
 * Defines the request and response messages of an apps management service and the Json.NET
 * converters that turn each message into JSON and back. Each In type holds one request value and
 * carries its package and class name strings. Each Out type is a closed union of a result case and
 * a failure case. Callers branch on a union through a visitor interface, and each case's own Visit
 * override picks the matching overload. The converters write every union as a JSON object with one
 * property whose name selects the case, and read the case back from the first property of that
 * object.
 */
using Newtonsoft.Json.Linq;

namespace Net.Sylerex.Octopus.Apps {

/// <summary>
/// Serves only as a container: every message and converter is nested here, so outside code names
/// them as AppsManagementService.InCreate, AppsManagementService.OutCreate and so on.
/// </summary>
public static class AppsManagementService {
/// <summary>
/// Request for the create operation, holding the AppDetails to create; the attribute makes Json.NET
/// hand it to InCreate_JsonNetConverter instead of serializing its properties by default.
/// </summary>
[Newtonsoft.Json.JsonConverter(typeof(InCreate_JsonNetConverter))]
public class InCreate {
/// <summary>Name of the package containing this class</summary>
		public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.apps.AppsManagementService";

		/// <summary>Name of the class</summary>
		public static readonly string RTTI_CLASSNAME = "InCreate";

		/// <summary>Full name of the class (package.ClassName), usually used for creating unique keys or transfer over network</summary>
		public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.apps.AppsManagementService.InCreate";

		public InCreate() {
		}

		public InCreate(AppDetails details) {
			Details = details;
		}

AppDetails _details;

		/// <summary>
		/// Getter for details property
		/// </summary>
		public AppDetails Details {
			get {
				return _details;
			}

			set {
				_details = value;
			}
		}

		public string GetPackageName() {
			return RTTI_PACKAGE;
		}

		public string GetClassName() {
			return RTTI_CLASSNAME;
		}

		/// <summary>
		/// Always the package, a dot and the class name:
		/// "net.sylerex.octopus.apps.AppsManagementService.InCreate".
		/// </summary>
		public string GetFullClassName() {
			return RTTI_FULLCLASSNAME;
		}
	}

public class InCreate_JsonNetConverter : IRT.Marshaller.JsonNetConverter<InCreate> {
	public InCreate_JsonNetConverter() {
	}

	/// <summary>
	/// Writes {"details": {"&lt;name from Details.GetFullClassName()&gt;": &lt;Details&gt;}}, so
	/// the details value is tagged with its class name. The serializer receives Details itself, so
	/// its settings and any converter declared for AppDetails shape the tagged value.
	/// </summary>
	public override void WriteJson(Newtonsoft.Json.JsonWriter writer, InCreate v, Newtonsoft.Json.JsonSerializer serializer) {
		writer.WriteStartObject();

		writer.WritePropertyName("details");
		writer.WriteStartObject();
		writer.WritePropertyName(v.Details.GetFullClassName());
		serializer.Serialize(writer, v.Details);
		writer.WriteEndObject();

		writer.WriteEndObject();
	}

	/// <summary>
	/// Loads the whole object into a JObject and deserializes the token under "details" as
	/// AppDetails through a reader over that token. A missing "details" key yields null, and the
	/// CreateReader call then throws.
	/// </summary>
	public override InCreate ReadJson(Newtonsoft.Json.JsonReader reader, System.Type objectType, InCreate existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer) {
		var obj = Newtonsoft.Json.Linq.JObject.Load(reader);

		var detailsObj = obj["details"];
		var details = serializer.Deserialize<Net.Sylerex.Octopus.Apps.AppDetails>(detailsObj.CreateReader());

		return new InCreate(details);
	}
}
/// <summary>
/// Result of the create operation: exactly one of an AppID on success or an AppsServiceFailure
/// wrapping a BasicFailure, serialized by OutCreate_JsonNetConverter.
/// </summary>
[Newtonsoft.Json.JsonConverter(typeof(OutCreate_JsonNetConverter))]
public abstract class OutCreate {
	/// <summary>
	/// Double dispatch: each case overrides this to call the visitor overload for its own type, so
	/// callers handle both outcomes without casts or type checks.
	/// </summary>
	public abstract void Visit(IOutCreateVisitor visitor);

	/// <summary>
	/// A private constructor lets only the nested case classes derive. AppID and AppsServiceFailure
	/// are therefore the only cases, and the converter's if/else covers every one of them.
	/// </summary>
	private OutCreate() {
	}

/// <summary>
/// Success case. Its name hides Net.Sylerex.Octopus.Apps.AppID inside OutCreate, so the wrapped
/// type is written with its full namespace here and in the converter.
/// </summary>
public sealed class AppID : OutCreate {
	public AppID(Net.Sylerex.Octopus.Apps.AppID value) {
		Value = value;
	}

	public Net.Sylerex.Octopus.Apps.AppID Value { get; private set; }

	public override void Visit(IOutCreateVisitor visitor) {
		visitor.Visit(this);
	}

	/// <summary>
	/// Explicit conversions in both directions: casting a case to the namespace AppID returns its
	/// Value, and casting an AppID to the case builds a new case object around it.
	/// </summary>
	public static explicit operator Net.Sylerex.Octopus.Apps.AppID(AppID m) {
		return m.Value;
	}

	public static explicit operator AppID(Net.Sylerex.Octopus.Apps.AppID m) {
		return new AppID(m);
	}
}

/// <summary>
/// Failure case carrying a BasicFailure; every union in this file has a case of this name and
/// shape.
/// </summary>
public sealed class AppsServiceFailure : OutCreate {
	public AppsServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure value) {
		Value = value;
	}

	public Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }

	public override void Visit(IOutCreateVisitor visitor) {
		visitor.Visit(this);
	}

	public static explicit operator Net.Sylerex.Octopus.Common.BasicFailure(AppsServiceFailure m) {
		return m.Value;
	}

	public static explicit operator AppsServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure m) {
		return new AppsServiceFailure(m);
	}
}


/// <summary>
/// Nested in OutCreate, so its parameters are the case types OutCreate.AppID and
/// OutCreate.AppsServiceFailure, not the namespace types. Adding a case means adding an overload
/// here, a Visit override in the case, and a branch in both converter methods.
/// </summary>
public interface IOutCreateVisitor {
	void Visit(AppID visitor);
	void Visit(AppsServiceFailure visitor);
}

}

public class OutCreate_JsonNetConverter : IRT.Marshaller.JsonNetConverter<OutCreate> {
	public OutCreate_JsonNetConverter() {
	}

	/// <summary>
	/// Writes a one-property object whose key names the case, for example {"AppID": &lt;serialized
	/// AppID&gt;} or {"AppsServiceFailure": &lt;serialized BasicFailure&gt;}. These key strings
	/// must match the case labels in ReadJson.
	/// </summary>
	public override void WriteJson(Newtonsoft.Json.JsonWriter writer, OutCreate al, Newtonsoft.Json.JsonSerializer serializer) {
		writer.WriteStartObject();

		if (al is OutCreate.AppID) {
			writer.WritePropertyName("AppID");
			var v = (al as OutCreate.AppID).Value;
			serializer.Serialize(writer, v);
		}

		else if (al is OutCreate.AppsServiceFailure) {
			writer.WritePropertyName("AppsServiceFailure");
			var v = (al as OutCreate.AppsServiceFailure).Value;
			serializer.Serialize(writer, v);
		}

		else {
			// Reached by any value that is neither case, including null. The opening brace has
			// already been written, so the writer holds an unfinished object when this throws.
			throw new System.Exception("Unknown OutCreate type: " + al);
		}

		writer.WriteEndObject();
	}

	/// <summary>
	/// Reads only the first property: its name chooses the case and its value is deserialized as
	/// that case's payload, so any later properties are ignored. An empty object makes
	/// Enumerable.First throw InvalidOperationException, and an unrecognized name reaches the
	/// default branch.
	/// </summary>
	public override OutCreate ReadJson(Newtonsoft.Json.JsonReader reader, System.Type objectType, OutCreate existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer) {
		var obj = Newtonsoft.Json.Linq.JObject.Load(reader);
		var prop = System.Linq.Enumerable.First(obj.Properties());
		switch (prop.Name) {

		case "AppID": {
			var result = serializer.Deserialize<Net.Sylerex.Octopus.Apps.AppID>(prop.Value.CreateReader());
			return new OutCreate.AppID(result);
		}
		case "AppsServiceFailure": {
			var result = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicFailure>(prop.Value.CreateReader());
			return new OutCreate.AppsServiceFailure(result);
		}

		default:
			throw new System.Exception("Unknown OutCreate type: " + prop.Name);
		}
	}
}
/// <summary>
/// Request for the retrieve operation, holding the AppID of the app to fetch.
/// </summary>
[Newtonsoft.Json.JsonConverter(typeof(InRetrieve_JsonNetConverter))]
public class InRetrieve {
/// <summary>Name of the package containing this class</summary>
		public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.apps.AppsManagementService";

		/// <summary>Name of the class</summary>
		public static readonly string RTTI_CLASSNAME = "InRetrieve";

		/// <summary>Full name of the class (package.ClassName), usually used for creating unique keys or transfer over network</summary>
		public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.apps.AppsManagementService.InRetrieve";

		public InRetrieve() {
		}

		public InRetrieve(AppID id) {
			Id = id;
		}

AppID _id;

		/// <summary>
		/// Getter for id property
		/// </summary>
		public AppID Id {
			get {
				return _id;
			}

			set {
				_id = value;
			}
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
	}

public class InRetrieve_JsonNetConverter : IRT.Marshaller.JsonNetConverter<InRetrieve> {
	public InRetrieve_JsonNetConverter() {
	}

	/// <summary>
	/// Writes the id as a plain JSON string, {"id": "&lt;v.Id.ToString()&gt;"}, not as a nested
	/// object.
	/// </summary>
	public override void WriteJson(Newtonsoft.Json.JsonWriter writer, InRetrieve v, Newtonsoft.Json.JsonSerializer serializer) {
		writer.WriteStartObject();

		writer.WritePropertyName("id");
		writer.WriteValue(v.Id.ToString());

		writer.WriteEndObject();
	}

	public override InRetrieve ReadJson(Newtonsoft.Json.JsonReader reader, System.Type objectType, InRetrieve existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer) {
		var obj = Newtonsoft.Json.Linq.JObject.Load(reader);

		// Rebuilds the AppID from the "id" string with AppID.From, so reading the value back
		// depends on From accepting the text that ToString produced.
		var id = Net.Sylerex.Octopus.Apps.AppID.From(obj["id"].Value<string>());

		return new InRetrieve(id);
	}
}
/// <summary>
/// Result of the retrieve operation: the App found or a BasicFailure. It is closed by a private
/// constructor and dispatched through a visitor, just as OutCreate is.
/// </summary>
[Newtonsoft.Json.JsonConverter(typeof(OutRetrieve_JsonNetConverter))]
public abstract class OutRetrieve {
	public abstract void Visit(IOutRetrieveVisitor visitor);

	private OutRetrieve() {
	}

/// <summary>
/// Hides Net.Sylerex.Octopus.Apps.App inside OutRetrieve, so the payload type is written in full.
/// </summary>
public sealed class App : OutRetrieve {
	public App(Net.Sylerex.Octopus.Apps.App value) {
		Value = value;
	}

	public Net.Sylerex.Octopus.Apps.App Value { get; private set; }

	public override void Visit(IOutRetrieveVisitor visitor) {
		visitor.Visit(this);
	}

	public static explicit operator Net.Sylerex.Octopus.Apps.App(App m) {
		return m.Value;
	}

	public static explicit operator App(Net.Sylerex.Octopus.Apps.App m) {
		return new App(m);
	}
}

public sealed class AppsServiceFailure : OutRetrieve {
	public AppsServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure value) {
		Value = value;
	}

	public Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }

	public override void Visit(IOutRetrieveVisitor visitor) {
		visitor.Visit(this);
	}

	public static explicit operator Net.Sylerex.Octopus.Common.BasicFailure(AppsServiceFailure m) {
		return m.Value;
	}

	public static explicit operator AppsServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure m) {
		return new AppsServiceFailure(m);
	}
}


/// <summary>
/// Overloads take OutRetrieve.App and OutRetrieve.AppsServiceFailure; each case's Visit picks one
/// of them.
/// </summary>
public interface IOutRetrieveVisitor {
	void Visit(App visitor);
	void Visit(AppsServiceFailure visitor);
}

}

public class OutRetrieve_JsonNetConverter : IRT.Marshaller.JsonNetConverter<OutRetrieve> {
	public OutRetrieve_JsonNetConverter() {
	}

	/// <summary>
	/// Uses the same one-property envelope as OutCreate, keyed "App" or "AppsServiceFailure"; the
	/// keys must match ReadJson's case labels.
	/// </summary>
	public override void WriteJson(Newtonsoft.Json.JsonWriter writer, OutRetrieve al, Newtonsoft.Json.JsonSerializer serializer) {
		writer.WriteStartObject();

		if (al is OutRetrieve.App) {
			writer.WritePropertyName("App");
			var v = (al as OutRetrieve.App).Value;
			serializer.Serialize(writer, v);
		}

		else if (al is OutRetrieve.AppsServiceFailure) {
			writer.WritePropertyName("AppsServiceFailure");
			var v = (al as OutRetrieve.AppsServiceFailure).Value;
			serializer.Serialize(writer, v);
		}

		else {
			throw new System.Exception("Unknown OutRetrieve type: " + al);
		}

		writer.WriteEndObject();
	}

	/// <summary>
	/// Dispatches on the first property as OutCreate's ReadJson does: "App" deserializes an App,
	/// "AppsServiceFailure" a BasicFailure, and anything else throws.
	/// </summary>
	public override OutRetrieve ReadJson(Newtonsoft.Json.JsonReader reader, System.Type objectType, OutRetrieve existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer) {
		var obj = Newtonsoft.Json.Linq.JObject.Load(reader);
		var prop = System.Linq.Enumerable.First(obj.Properties());
		switch (prop.Name) {

		case "App": {
			var result = serializer.Deserialize<Net.Sylerex.Octopus.Apps.App>(prop.Value.CreateReader());
			return new OutRetrieve.App(result);
		}
		case "AppsServiceFailure": {
			var result = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicFailure>(prop.Value.CreateReader());
			return new OutRetrieve.AppsServiceFailure(result);
		}

		default:
			throw new System.Exception("Unknown OutRetrieve type: " + prop.Name);
		}
	}
}
/// <summary>
/// Request for the update operation, carrying a whole App value.
/// </summary>
[Newtonsoft.Json.JsonConverter(typeof(InUpdate_JsonNetConverter))]
public class InUpdate {
/// <summary>Name of the package containing this class</summary>
		public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.apps.AppsManagementService";

		/// <summary>Name of the class</summary>
		public static readonly string RTTI_CLASSNAME = "InUpdate";

		/// <summary>Full name of the class (package.ClassName), usually used for creating unique keys or transfer over network</summary>
		public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.apps.AppsManagementService.InUpdate";

		public InUpdate() {
		}

		public InUpdate(App app) {
			App = app;
		}

App _app;

		/// <summary>
		/// Getter for app property
		/// </summary>
		public App App {
			get {
				return _app;
			}

			set {
				_app = value;
			}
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
	}

public class InUpdate_JsonNetConverter : IRT.Marshaller.JsonNetConverter<InUpdate> {
	public InUpdate_JsonNetConverter() {
	}

	/// <summary>
	/// Unlike InCreate, writes the app directly under "app" with no class-name wrapper: {"app":
	/// &lt;serialized App&gt;}.
	/// </summary>
	public override void WriteJson(Newtonsoft.Json.JsonWriter writer, InUpdate v, Newtonsoft.Json.JsonSerializer serializer) {
		writer.WriteStartObject();

		writer.WritePropertyName("app");
		serializer.Serialize(writer, v.App);

		writer.WriteEndObject();
	}

	/// <summary>
	/// Deserializes the token under "app" as App. As in the other readers, a missing key gives null
	/// and CreateReader throws.
	/// </summary>
	public override InUpdate ReadJson(Newtonsoft.Json.JsonReader reader, System.Type objectType, InUpdate existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer) {
		var obj = Newtonsoft.Json.Linq.JObject.Load(reader);

		var app = serializer.Deserialize<Net.Sylerex.Octopus.Apps.App>(obj["app"].CreateReader());

		return new InUpdate(app);
	}
}
/// <summary>
/// Result of the update operation: a BasicSuccess or a BasicFailure. The set of cases is closed by
/// the private constructor.
/// </summary>
[Newtonsoft.Json.JsonConverter(typeof(OutUpdate_JsonNetConverter))]
public abstract class OutUpdate {
	public abstract void Visit(IOutUpdateVisitor visitor);

	private OutUpdate() {
	}

/// <summary>
/// Success case wrapping BasicSuccess; OutDelete has a case of the same name and shape.
/// </summary>
public sealed class AppsServiceSuccess : OutUpdate {
	public AppsServiceSuccess(Net.Sylerex.Octopus.Common.BasicSuccess value) {
		Value = value;
	}

	public Net.Sylerex.Octopus.Common.BasicSuccess Value { get; private set; }

	public override void Visit(IOutUpdateVisitor visitor) {
		visitor.Visit(this);
	}

	public static explicit operator Net.Sylerex.Octopus.Common.BasicSuccess(AppsServiceSuccess m) {
		return m.Value;
	}

	public static explicit operator AppsServiceSuccess(Net.Sylerex.Octopus.Common.BasicSuccess m) {
		return new AppsServiceSuccess(m);
	}
}

public sealed class AppsServiceFailure : OutUpdate {
	public AppsServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure value) {
		Value = value;
	}

	public Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }

	public override void Visit(IOutUpdateVisitor visitor) {
		visitor.Visit(this);
	}

	public static explicit operator Net.Sylerex.Octopus.Common.BasicFailure(AppsServiceFailure m) {
		return m.Value;
	}

	public static explicit operator AppsServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure m) {
		return new AppsServiceFailure(m);
	}
}


/// <summary>
/// Nested in OutUpdate, so these overloads accept only OutUpdate's own cases, not OutDelete's cases
/// of the same names.
/// </summary>
public interface IOutUpdateVisitor {
	void Visit(AppsServiceSuccess visitor);
	void Visit(AppsServiceFailure visitor);
}

}

public class OutUpdate_JsonNetConverter : IRT.Marshaller.JsonNetConverter<OutUpdate> {
	public OutUpdate_JsonNetConverter() {
	}

	/// <summary>
	/// Keys are "AppsServiceSuccess" and "AppsServiceFailure"; for example, a success writes
	/// {"AppsServiceSuccess": &lt;serialized BasicSuccess&gt;}.
	/// </summary>
	public override void WriteJson(Newtonsoft.Json.JsonWriter writer, OutUpdate al, Newtonsoft.Json.JsonSerializer serializer) {
		writer.WriteStartObject();

		if (al is OutUpdate.AppsServiceSuccess) {
			writer.WritePropertyName("AppsServiceSuccess");
			var v = (al as OutUpdate.AppsServiceSuccess).Value;
			serializer.Serialize(writer, v);
		}

		else if (al is OutUpdate.AppsServiceFailure) {
			writer.WritePropertyName("AppsServiceFailure");
			var v = (al as OutUpdate.AppsServiceFailure).Value;
			serializer.Serialize(writer, v);
		}

		else {
			throw new System.Exception("Unknown OutUpdate type: " + al);
		}

		writer.WriteEndObject();
	}

	/// <summary>
	/// Dispatches on the first property name, as the other union readers do; an empty object or an
	/// unknown name throws.
	/// </summary>
	public override OutUpdate ReadJson(Newtonsoft.Json.JsonReader reader, System.Type objectType, OutUpdate existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer) {
		var obj = Newtonsoft.Json.Linq.JObject.Load(reader);
		var prop = System.Linq.Enumerable.First(obj.Properties());
		switch (prop.Name) {

		case "AppsServiceSuccess": {
			var result = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicSuccess>(prop.Value.CreateReader());
			return new OutUpdate.AppsServiceSuccess(result);
		}
		case "AppsServiceFailure": {
			var result = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicFailure>(prop.Value.CreateReader());
			return new OutUpdate.AppsServiceFailure(result);
		}

		default:
			throw new System.Exception("Unknown OutUpdate type: " + prop.Name);
		}
	}
}
/// <summary>
/// Request for the delete operation, identified by an AppID alone; its members mirror InRetrieve.
/// </summary>
[Newtonsoft.Json.JsonConverter(typeof(InDelete_JsonNetConverter))]
public class InDelete {
/// <summary>Name of the package containing this class</summary>
		public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.apps.AppsManagementService";

		/// <summary>Name of the class</summary>
		public static readonly string RTTI_CLASSNAME = "InDelete";

		/// <summary>Full name of the class (package.ClassName), usually used for creating unique keys or transfer over network</summary>
		public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.apps.AppsManagementService.InDelete";

		public InDelete() {
		}

		public InDelete(AppID id) {
			Id = id;
		}

AppID _id;

		/// <summary>
		/// Getter for id property
		/// </summary>
		public AppID Id {
			get {
				return _id;
			}

			set {
				_id = value;
			}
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
	}

public class InDelete_JsonNetConverter : IRT.Marshaller.JsonNetConverter<InDelete> {
	public InDelete_JsonNetConverter() {
	}

	/// <summary>
	/// Produces {"id": "&lt;id string&gt;"}, the same form InRetrieve writes, so the JSON alone
	/// does not tell the two requests apart; the target type chosen by the caller decides which is
	/// read.
	/// </summary>
	public override void WriteJson(Newtonsoft.Json.JsonWriter writer, InDelete v, Newtonsoft.Json.JsonSerializer serializer) {
		writer.WriteStartObject();

		writer.WritePropertyName("id");
		writer.WriteValue(v.Id.ToString());

		writer.WriteEndObject();
	}

	public override InDelete ReadJson(Newtonsoft.Json.JsonReader reader, System.Type objectType, InDelete existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer) {
		var obj = Newtonsoft.Json.Linq.JObject.Load(reader);

		// Parses the "id" string back into an AppID with AppID.From, as InRetrieve's reader does.
		var id = Net.Sylerex.Octopus.Apps.AppID.From(obj["id"].Value<string>());

		return new InDelete(id);
	}
}
/// <summary>
/// Result of the delete operation: a BasicSuccess or a BasicFailure, with the same cases and JSON
/// keys as OutUpdate but a distinct type and visitor.
/// </summary>
[Newtonsoft.Json.JsonConverter(typeof(OutDelete_JsonNetConverter))]
public abstract class OutDelete {
	public abstract void Visit(IOutDeleteVisitor visitor);

	private OutDelete() {
	}

public sealed class AppsServiceSuccess : OutDelete {
	public AppsServiceSuccess(Net.Sylerex.Octopus.Common.BasicSuccess value) {
		Value = value;
	}

	public Net.Sylerex.Octopus.Common.BasicSuccess Value { get; private set; }

	public override void Visit(IOutDeleteVisitor visitor) {
		visitor.Visit(this);
	}

	public static explicit operator Net.Sylerex.Octopus.Common.BasicSuccess(AppsServiceSuccess m) {
		return m.Value;
	}

	public static explicit operator AppsServiceSuccess(Net.Sylerex.Octopus.Common.BasicSuccess m) {
		return new AppsServiceSuccess(m);
	}
}

public sealed class AppsServiceFailure : OutDelete {
	public AppsServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure value) {
		Value = value;
	}

	public Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }

	public override void Visit(IOutDeleteVisitor visitor) {
		visitor.Visit(this);
	}

	public static explicit operator Net.Sylerex.Octopus.Common.BasicFailure(AppsServiceFailure m) {
		return m.Value;
	}

	public static explicit operator AppsServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure m) {
		return new AppsServiceFailure(m);
	}
}


public interface IOutDeleteVisitor {
	void Visit(AppsServiceSuccess visitor);
	void Visit(AppsServiceFailure visitor);
}

}

public class OutDelete_JsonNetConverter : IRT.Marshaller.JsonNetConverter<OutDelete> {
	public OutDelete_JsonNetConverter() {
	}

	/// <summary>
	/// Writes {"AppsServiceSuccess": ...} or {"AppsServiceFailure": ...}; any other value, null
	/// included, throws after the opening brace is written.
	/// </summary>
	public override void WriteJson(Newtonsoft.Json.JsonWriter writer, OutDelete al, Newtonsoft.Json.JsonSerializer serializer) {
		writer.WriteStartObject();

		if (al is OutDelete.AppsServiceSuccess) {
			writer.WritePropertyName("AppsServiceSuccess");
			var v = (al as OutDelete.AppsServiceSuccess).Value;
			serializer.Serialize(writer, v);
		}

		else if (al is OutDelete.AppsServiceFailure) {
			writer.WritePropertyName("AppsServiceFailure");
			var v = (al as OutDelete.AppsServiceFailure).Value;
			serializer.Serialize(writer, v);
		}

		else {
			throw new System.Exception("Unknown OutDelete type: " + al);
		}

		writer.WriteEndObject();
	}

	/// <summary>
	/// The first property's name selects BasicSuccess or BasicFailure as the payload type; later
	/// properties are ignored.
	/// </summary>
	public override OutDelete ReadJson(Newtonsoft.Json.JsonReader reader, System.Type objectType, OutDelete existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer) {
		var obj = Newtonsoft.Json.Linq.JObject.Load(reader);
		var prop = System.Linq.Enumerable.First(obj.Properties());
		switch (prop.Name) {

		case "AppsServiceSuccess": {
			var result = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicSuccess>(prop.Value.CreateReader());
			return new OutDelete.AppsServiceSuccess(result);
		}
		case "AppsServiceFailure": {
			var result = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicFailure>(prop.Value.CreateReader());
			return new OutDelete.AppsServiceFailure(result);
		}

		default:
			throw new System.Exception("Unknown OutDelete type: " + prop.Name);
		}
	}
}
/// <summary>
/// Result carrying an AllResponse or a BasicFailure, serialized by OutAll_JsonNetConverter.
/// </summary>
[Newtonsoft.Json.JsonConverter(typeof(OutAll_JsonNetConverter))]
public abstract class OutAll {
	public abstract void Visit(IOutAllVisitor visitor);

	private OutAll() {
	}

/// <summary>
/// Hides Net.Sylerex.Octopus.Apps.AllResponse inside OutAll, so the wrapped type is written with
/// its full namespace.
/// </summary>
public sealed class AllResponse : OutAll {
	public AllResponse(Net.Sylerex.Octopus.Apps.AllResponse value) {
		Value = value;
	}

	public Net.Sylerex.Octopus.Apps.AllResponse Value { get; private set; }

	public override void Visit(IOutAllVisitor visitor) {
		visitor.Visit(this);
	}

	public static explicit operator Net.Sylerex.Octopus.Apps.AllResponse(AllResponse m) {
		return m.Value;
	}

	public static explicit operator AllResponse(Net.Sylerex.Octopus.Apps.AllResponse m) {
		return new AllResponse(m);
	}
}

public sealed class AppsServiceFailure : OutAll {
	public AppsServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure value) {
		Value = value;
	}

	public Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }

	public override void Visit(IOutAllVisitor visitor) {
		visitor.Visit(this);
	}

	public static explicit operator Net.Sylerex.Octopus.Common.BasicFailure(AppsServiceFailure m) {
		return m.Value;
	}

	public static explicit operator AppsServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure m) {
		return new AppsServiceFailure(m);
	}
}


/// <summary>
/// Overloads take OutAll.AllResponse and OutAll.AppsServiceFailure; a new case needs an overload
/// here as well.
/// </summary>
public interface IOutAllVisitor {
	void Visit(AllResponse visitor);
	void Visit(AppsServiceFailure visitor);
}

}

public class OutAll_JsonNetConverter : IRT.Marshaller.JsonNetConverter<OutAll> {
	public OutAll_JsonNetConverter() {
	}

	/// <summary>
	/// Writes {"AllResponse": &lt;serialized AllResponse&gt;} or {"AppsServiceFailure":
	/// &lt;serialized BasicFailure&gt;}. Any other value throws after the opening brace is written.
	/// </summary>
	public override void WriteJson(Newtonsoft.Json.JsonWriter writer, OutAll al, Newtonsoft.Json.JsonSerializer serializer) {
		writer.WriteStartObject();

		if (al is OutAll.AllResponse) {
			writer.WritePropertyName("AllResponse");
			var v = (al as OutAll.AllResponse).Value;
			serializer.Serialize(writer, v);
		}

		else if (al is OutAll.AppsServiceFailure) {
			writer.WritePropertyName("AppsServiceFailure");
			var v = (al as OutAll.AppsServiceFailure).Value;
			serializer.Serialize(writer, v);
		}

		else {
			throw new System.Exception("Unknown OutAll type: " + al);
		}

		writer.WriteEndObject();
	}

	/// <summary>
	/// Reads the first property only: "AllResponse" yields an AllResponse payload,
	/// "AppsServiceFailure" a BasicFailure. An empty object makes First throw, and any other name
	/// reaches the default branch.
	/// </summary>
	public override OutAll ReadJson(Newtonsoft.Json.JsonReader reader, System.Type objectType, OutAll existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer) {
		var obj = Newtonsoft.Json.Linq.JObject.Load(reader);
		var prop = System.Linq.Enumerable.First(obj.Properties());
		switch (prop.Name) {

		case "AllResponse": {
			var result = serializer.Deserialize<Net.Sylerex.Octopus.Apps.AllResponse>(prop.Value.CreateReader());
			return new OutAll.AllResponse(result);
		}
		case "AppsServiceFailure": {
			var result = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicFailure>(prop.Value.CreateReader());
			return new OutAll.AppsServiceFailure(result);
		}

		default:
			throw new System.Exception("Unknown OutAll type: " + prop.Name);
		}
	}
}

}

}
