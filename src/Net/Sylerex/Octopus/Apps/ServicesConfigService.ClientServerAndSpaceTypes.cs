/*
 * Provides the client and server plumbing for a remote service that reads and writes per-app,
 * per-environment configuration for three services, plus the Space data types and their Json.NET
 * converters. On the client, each call wraps its arguments into an input object and hands it to
 * the transport with the service name and a wire method name; the result comes back through
 * callbacks. On the server, the dispatcher maps that same wire method name back to an input type,
 * calls the server implementation and marshals the result. Polymorphic SpaceContent values are
 * written as a one-property object keyed by class name, and read back through a constructor
 * registry that is filled by reflection. SpaceID travels as a prefixed "company:guid" string.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Net.Sylerex.Octopus.Apps {
// client for Sylerex.Octopus.ServicesConfigService
public class ServicesConfigServiceClientGeneric<C> : IServicesConfigServiceClient<C>
	where C: class, IRT.Transport.Client.IClientTransportContext
{

	/// <summary>
	/// Every call method reads Transport at call time, so SetHTTPTransport can later swap the
	/// transport given here.
	/// </summary>
	public ServicesConfigServiceClientGeneric(IRT.Transport.Client.IClientTransport<C> t) {
		Transport = t;
	}

	/// <summary>
	/// The setter is private, so only the constructor and SetHTTPTransport can replace the
	/// transport.
	/// </summary>
	public IRT.Transport.Client.IClientTransport<C> Transport {
		get; private set;
	}

	/// <summary>
	/// With blocking true this builds the synchronous HTTP transport, otherwise the asynchronous
	/// one; endpoint, marshaller and timeout are passed through unchanged.
	/// </summary>
	public void SetHTTPTransport(string endpoint, IRT.Marshaller.IJsonMarshaller marshaller, bool blocking = false, int timeout = 60) {
		if (blocking) {
			Transport = new IRT.Transport.Client.SyncHttpTransportGeneric<C>(endpoint, marshaller, timeout);
		}
		else {
			Transport = new IRT.Transport.Client.AsyncHttpTransportGeneric<C>(endpoint, marshaller, timeout);
		}
	}

	/// <summary>
	/// Wraps app and env into the input type and sends it under service "ServicesConfigService"
	/// with method "getFingerprintConfig". That string must match the dispatcher's case label and
	/// methods array. The result reaches onSuccess or onFailure, not the return value, and onAny
	/// and ctx are optional.
	/// </summary>
	public void GetFingerprintConfig(AppID app, Net.Sylerex.Octopus.Common.Environment env, System.Action<ServicesConfigService.OutGetFingerprintConfig> onSuccess, System.Action<System.Exception> onFailure, System.Action onAny = null, C ctx = null) {
		var input = new ServicesConfigService.InGetFingerprintConfig(app, env);
		Transport.Send<ServicesConfigService.InGetFingerprintConfig, ServicesConfigService.OutGetFingerprintConfig>("ServicesConfigService", "getFingerprintConfig", input, new IRT.Transport.Client.ClientTransportCallback<ServicesConfigService.OutGetFingerprintConfig>(onSuccess: onSuccess, onFailure: onFailure, onAny: onAny), ctx);
	}
	/// <summary>
	/// Same pattern as the getter, with config added to the input object.
	/// </summary>
	public void SetFingerprintConfig(AppID app, Net.Sylerex.Octopus.Common.Environment env, Net.Sylerex.Services.Fingerprint.ApplicationIntegrations config, System.Action<ServicesConfigService.OutSetFingerprintConfig> onSuccess, System.Action<System.Exception> onFailure, System.Action onAny = null, C ctx = null) {
		var input = new ServicesConfigService.InSetFingerprintConfig(app, env, config);
		Transport.Send<ServicesConfigService.InSetFingerprintConfig, ServicesConfigService.OutSetFingerprintConfig>("ServicesConfigService", "setFingerprintConfig", input, new IRT.Transport.Client.ClientTransportCallback<ServicesConfigService.OutSetFingerprintConfig>(onSuccess: onSuccess, onFailure: onFailure, onAny: onAny), ctx);
	}
	/// <summary>
	/// The wire name "getBookkeeperConfig" must match the dispatcher's case label.
	/// </summary>
	public void GetBookkeeperConfig(AppID app, Net.Sylerex.Octopus.Common.Environment env, System.Action<ServicesConfigService.OutGetBookkeeperConfig> onSuccess, System.Action<System.Exception> onFailure, System.Action onAny = null, C ctx = null) {
		var input = new ServicesConfigService.InGetBookkeeperConfig(app, env);
		Transport.Send<ServicesConfigService.InGetBookkeeperConfig, ServicesConfigService.OutGetBookkeeperConfig>("ServicesConfigService", "getBookkeeperConfig", input, new IRT.Transport.Client.ClientTransportCallback<ServicesConfigService.OutGetBookkeeperConfig>(onSuccess: onSuccess, onFailure: onFailure, onAny: onAny), ctx);
	}
	/// <summary>
	/// The input carries app, env and the bookkeeper config, in that order.
	/// </summary>
	public void SetBookkeeperConfig(AppID app, Net.Sylerex.Octopus.Common.Environment env, Net.Sylerex.Services.Bookkeeper.BookkeeperConfig config, System.Action<ServicesConfigService.OutSetBookkeeperConfig> onSuccess, System.Action<System.Exception> onFailure, System.Action onAny = null, C ctx = null) {
		var input = new ServicesConfigService.InSetBookkeeperConfig(app, env, config);
		Transport.Send<ServicesConfigService.InSetBookkeeperConfig, ServicesConfigService.OutSetBookkeeperConfig>("ServicesConfigService", "setBookkeeperConfig", input, new IRT.Transport.Client.ClientTransportCallback<ServicesConfigService.OutSetBookkeeperConfig>(onSuccess: onSuccess, onFailure: onFailure, onAny: onAny), ctx);
	}
	/// <summary>
	/// The wire name "getSonarConfig" must match the dispatcher's case label and methods array.
	/// </summary>
	public void GetSonarConfig(AppID app, Net.Sylerex.Octopus.Common.Environment env, System.Action<ServicesConfigService.OutGetSonarConfig> onSuccess, System.Action<System.Exception> onFailure, System.Action onAny = null, C ctx = null) {
		var input = new ServicesConfigService.InGetSonarConfig(app, env);
		Transport.Send<ServicesConfigService.InGetSonarConfig, ServicesConfigService.OutGetSonarConfig>("ServicesConfigService", "getSonarConfig", input, new IRT.Transport.Client.ClientTransportCallback<ServicesConfigService.OutGetSonarConfig>(onSuccess: onSuccess, onFailure: onFailure, onAny: onAny), ctx);
	}
	/// <summary>
	/// The setter sends app, env and the sonar configuration under "setSonarConfig".
	/// </summary>
	public void SetSonarConfig(AppID app, Net.Sylerex.Octopus.Common.Environment env, Net.Sylerex.Services.Sonar.SonarConfiguration config, System.Action<ServicesConfigService.OutSetSonarConfig> onSuccess, System.Action<System.Exception> onFailure, System.Action onAny = null, C ctx = null) {
		var input = new ServicesConfigService.InSetSonarConfig(app, env, config);
		Transport.Send<ServicesConfigService.InSetSonarConfig, ServicesConfigService.OutSetSonarConfig>("ServicesConfigService", "setSonarConfig", input, new IRT.Transport.Client.ClientTransportCallback<ServicesConfigService.OutSetSonarConfig>(onSuccess: onSuccess, onFailure: onFailure, onAny: onAny), ctx);
	}
}
// client for Sylerex.Octopus.ServicesConfigService
public class ServicesConfigServiceClient : ServicesConfigServiceClientGeneric<IRT.Transport.Client.IClientTransportContext> {
	/// <summary>
	/// Fixes the context type to the base context interface, so callers need no generic argument.
	/// </summary>
	public ServicesConfigServiceClient(IRT.Transport.Client.IClientTransport<IRT.Transport.Client.IClientTransportContext> t)
	  : base(t)
	{
	
	}
}
/// <summary>
/// Server-side counterpart of the client: it turns a wire method name and its marshalled payload
/// into a call on an IServicesConfigServiceServer.
/// </summary>
public class ServicesConfigServiceDispatcher<C, D> : IRT.IServiceDispatcher<C, D> {
	/// <summary>
	/// The server may be null here, because ServicesConfigServiceServer passes null and then
	/// assigns itself.
	/// </summary>
	public ServicesConfigServiceDispatcher(IRT.Marshaller.IMarshaller<D> marshaller, IServicesConfigServiceServer<C> server) {
		this.marshaller = marshaller;
		this.server = server;
	}

	public string GetSupportedService() {
		return "ServicesConfigService";
	}

	/// <summary>
	/// Returns the shared static array itself, not a copy, so every dispatcher instance hands out
	/// the same array.
	/// </summary>
	public string[] GetSupportedMethods() {
		return ServicesConfigServiceDispatcher<C, D>.methods;
	}

	/// <summary>
	/// For example, "getSonarConfig" unmarshals data as InGetSonarConfig, calls
	/// server.GetSonarConfig(ctx, App, Env) and marshals the returned OutGetSonarConfig. Method
	/// names are matched case-sensitively, exactly as the client sends them.
	/// </summary>
	public D Dispatch(C ctx, string method, D data) {
		switch (method) {
			case "getFingerprintConfig": {
				var input = marshaller.Unmarshal<ServicesConfigService.InGetFingerprintConfig>(data);
				return marshaller.Marshal(server.GetFingerprintConfig(ctx, input.App, input.Env));
			}
			case "setFingerprintConfig": {
				var input = marshaller.Unmarshal<ServicesConfigService.InSetFingerprintConfig>(data);
				return marshaller.Marshal(server.SetFingerprintConfig(ctx, input.App, input.Env, input.Config));
			}
			case "getBookkeeperConfig": {
				var input = marshaller.Unmarshal<ServicesConfigService.InGetBookkeeperConfig>(data);
				return marshaller.Marshal(server.GetBookkeeperConfig(ctx, input.App, input.Env));
			}
			case "setBookkeeperConfig": {
				var input = marshaller.Unmarshal<ServicesConfigService.InSetBookkeeperConfig>(data);
				return marshaller.Marshal(server.SetBookkeeperConfig(ctx, input.App, input.Env, input.Config));
			}
			case "getSonarConfig": {
				var input = marshaller.Unmarshal<ServicesConfigService.InGetSonarConfig>(data);
				return marshaller.Marshal(server.GetSonarConfig(ctx, input.App, input.Env));
			}
			case "setSonarConfig": {
				var input = marshaller.Unmarshal<ServicesConfigService.InSetSonarConfig>(data);
				return marshaller.Marshal(server.SetSonarConfig(ctx, input.App, input.Env, input.Config));
			}
			// Any name outside the six case labels, including a differently cased one, ends here.
			default: throw new IRT.DispatcherException(String.Format("Method {0} is not supported by ServicesConfigServiceDispatcher.", method));
		}
	}

	/// <summary>
	/// Lists the same six names as the case labels in Dispatch; adding a method means updating
	/// both.
	/// </summary>
	private static readonly string[] methods = new string[]{"getFingerprintConfig", "setFingerprintConfig", "getBookkeeperConfig", "setBookkeeperConfig", "getSonarConfig", "setSonarConfig"};
	protected IRT.Marshaller.IMarshaller<D> marshaller;
	protected IServicesConfigServiceServer<C> server;
}
/// <summary>
/// Acts as both dispatcher and server, so a subclass only overrides the methods it implements.
/// </summary>
public abstract class ServicesConfigServiceServer<C, D> : ServicesConfigServiceDispatcher<C, D>, IServicesConfigServiceServer<C> {
	/// <summary>
	/// A base constructor call cannot pass this, so null goes to the base and server is set to this
	/// in the body.
	/// </summary>
	public ServicesConfigServiceServer(IRT.Marshaller.IMarshaller<D> marshaller) : base(marshaller, null) {
		server = this;
	}

	// defaults
	public virtual ServicesConfigService.OutGetFingerprintConfig GetFingerprintConfig(C ctx, AppID app, Net.Sylerex.Octopus.Common.Environment env) { return null; }
	/// <summary>
	/// Like the fingerprint getter above, each default returns null, and Dispatch hands that null
	/// straight to the marshaller.
	/// </summary>
	public virtual ServicesConfigService.OutSetFingerprintConfig SetFingerprintConfig(C ctx, AppID app, Net.Sylerex.Octopus.Common.Environment env, Net.Sylerex.Services.Fingerprint.ApplicationIntegrations config) { return null; }
	public virtual ServicesConfigService.OutGetBookkeeperConfig GetBookkeeperConfig(C ctx, AppID app, Net.Sylerex.Octopus.Common.Environment env) { return null; }
	public virtual ServicesConfigService.OutSetBookkeeperConfig SetBookkeeperConfig(C ctx, AppID app, Net.Sylerex.Octopus.Common.Environment env, Net.Sylerex.Services.Bookkeeper.BookkeeperConfig config) { return null; }
	public virtual ServicesConfigService.OutGetSonarConfig GetSonarConfig(C ctx, AppID app, Net.Sylerex.Octopus.Common.Environment env) { return null; }
	public virtual ServicesConfigService.OutSetSonarConfig SetSonarConfig(C ctx, AppID app, Net.Sylerex.Octopus.Common.Environment env, Net.Sylerex.Services.Sonar.SonarConfiguration config) { return null; }
}

/// <summary>
/// Besides the SpaceContent fields, Space carries an identifier, a creation time and a creator. Its
/// JSON form comes from Space_JsonNetConverter.
/// </summary>
[Newtonsoft.Json.JsonConverterAttribute(typeof(Space_JsonNetConverter))]
public class Space : SpaceContent, IRT.IRTTI
{
	public Space() {
	}
	public Space(string name, string description, SpaceID id, DateTime createdAt, Net.Sylerex.Octopus.Auth.UserID createdBy) {
		this.Name = name;
		this.Description = description;
		this.Id = id;
		this.CreatedAt = createdAt;
		this.CreatedBy = createdBy;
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



	// Property Name
	// Type: String
	public string Name { get; set; }

	// Property Description
	// Type: String
	public string Description { get; set; }

	// Property Id
	// Type: SpaceID
	public SpaceID Id { get; set; }

	// Property CreatedAt
	// Type: DateTime
	public DateTime CreatedAt { get; set; }

	// Property CreatedBy
	// Type: Net.Sylerex.Octopus.Auth.UserID
	public Net.Sylerex.Octopus.Auth.UserID CreatedBy { get; set; }

	/// <summary>
	/// Copies only Description and Name into a new SpaceContentStruct; Id, CreatedAt and CreatedBy
	/// are dropped.
	/// </summary>
	public SpaceContent ToSpaceContent() {
		return new SpaceContentStruct(){Description=this.Description,Name=this.Name};
	}

	/// <summary>
	/// Overwrites Description and Name only, leaving Id and the creation fields unchanged; a null
	/// value throws NullReferenceException.
	/// </summary>
	public void LoadSpaceContent(SpaceContent value) {
		this.Description=value.Description;
		this.Name=value.Name;
	}

	/// <summary>
	/// The SpaceContentStruct static constructor finds RTTI_FULLCLASSNAME by reflection to register
	/// this type. SpaceContent_JsonNetConverter uses it as the wrapping property name.
	/// </summary>
	public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.apps";
	public static readonly string RTTI_CLASSNAME = "Space";
	public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.apps.Space";
}

public class Space_JsonNetConverter : IRT.Marshaller.JsonNetConverter<Space> {
	/// <summary>
	/// Writes name even when it is null, but omits description when it is null. id and createdBy
	/// use their ToString forms. createdAt uses TsuDefault when Kind is Utc, otherwise TszDefault.
	/// </summary>
	public override void WriteJson(Newtonsoft.Json.JsonWriter writer, Space v, Newtonsoft.Json.JsonSerializer serializer) {
		writer.WriteStartObject();
		writer.WritePropertyName("name"); writer.WriteValue(v.Name);
		if (v.Description != null)
		{ writer.WritePropertyName("description"); writer.WriteValue(v.Description); }
		writer.WritePropertyName("id"); writer.WriteValue(v.Id.ToString());
		writer.WritePropertyName("createdAt"); writer.WriteValue(v.CreatedAt.ToString((v.CreatedAt.Kind == DateTimeKind.Utc ? IRT.Marshaller.JsonNetTimeFormats.TsuDefault : IRT.Marshaller.JsonNetTimeFormats.TszDefault)));
		writer.WritePropertyName("createdBy"); writer.WriteValue(v.CreatedBy.ToString());
		writer.WriteEndObject();
	}

	/// <summary>
	/// Only description is optional: a missing key or a JSON null both give null. The other four
	/// keys are read without checks. createdAt is parsed with the Tsz format, invariant culture and
	/// no extra DateTimeStyles.
	/// </summary>
	public override Space ReadJson(Newtonsoft.Json.JsonReader reader, System.Type objectType, Space existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer) {
		var jo = Newtonsoft.Json.Linq.JObject.Load(reader);
		string _description = null;
		if ((jo["description"] != null) && (jo["description"].Type != Newtonsoft.Json.Linq.JTokenType.Null)) { _description = jo["description"].Value<System.String>(); }
		return new Space(jo["name"].Value<System.String>(), _description, SpaceID.From(jo["id"].Value<System.String>()), System.DateTime.ParseExact(jo["createdAt"].Value<System.String>(), IRT.Marshaller.JsonNetTimeFormats.Tsz, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None), Net.Sylerex.Octopus.Auth.UserID.From(jo["createdBy"].Value<System.String>()));
	}
}

/// <summary>
/// Writes polymorphic SpaceContent as a single-property object. For example, a SpaceContentStruct
/// becomes {"net.sylerex.octopus.apps.SpaceContent.Struct": {"name": …}}.
/// </summary>
public class SpaceContent_JsonNetConverter : IRT.Marshaller.JsonNetConverter<SpaceContent> {
	public override void WriteJson(Newtonsoft.Json.JsonWriter writer, SpaceContent value, Newtonsoft.Json.JsonSerializer serializer) {
		writer.WriteStartObject();
		writer.WritePropertyName(value.GetFullClassName());
		// The inner value is serialized by the serializer, so the converter attribute on its
		// runtime type, Space or SpaceContentStruct, shapes the nested object.
		serializer.Serialize(writer, value);
		writer.WriteEndObject();
	}

	public override SpaceContent ReadJson(Newtonsoft.Json.JsonReader reader, System.Type objectType, SpaceContent existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer) {
		var jo = Newtonsoft.Json.Linq.JObject.Load(reader);
		// Only the first property is read, and its name picks the type through CreateInstance; an
		// unknown name throws. An empty object makes First throw InvalidOperationException.
		var prop = jo.Properties().First();
		var res   = SpaceContentStruct.CreateInstance(prop.Name);
		serializer.Populate(prop.Value.CreateReader(), res);
		return (SpaceContent) res;
	}
}

/// <summary>
/// Plain SpaceContent holder that also hosts the name-to-constructor registry used when reading
/// SpaceContent.
/// </summary>
[Newtonsoft.Json.JsonConverterAttribute(typeof(SpaceContentStruct_JsonNetConverter))]
public class SpaceContentStruct : SpaceContent, IRT.IRTTI
{
	public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.apps.SpaceContent";
	public static readonly string RTTI_CLASSNAME = "Struct";
	public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.apps.SpaceContent.Struct";
	/// <summary>
	/// Maps an RTTI_FULLCLASSNAME to a thunk that builds an empty instance; it is filled by the
	/// static constructor and by Register.
	/// </summary>
	private static System.Collections.Generic.Dictionary<string, System.Func<object>> __ctors;
	public SpaceContentStruct() {
	}
	public SpaceContentStruct(string description, string name) {
		this.Description = description;
		this.Name = name;
	}

	/// <summary>
	/// Scans only the executing assembly for non-interface types assignable to SpaceContent that
	/// have a public RTTI_FULLCLASSNAME field. It registers a factory for each one. If GetTypes
	/// throws, that whole assembly is skipped.
	/// </summary>
	static SpaceContentStruct() {
		__ctors = new System.Collections.Generic.Dictionary<String, System.Func<object>>();
		 var baseType = typeof(SpaceContent);
		var assemblies = new System.Reflection.Assembly[]{System.Reflection.Assembly.GetExecutingAssembly()};
		foreach (var asm in assemblies) {
			Type[] types;
			try {
				types = asm.GetTypes();
			}
			catch (Exception) {
				continue;
			}
			foreach (var tp in types) {
				if (baseType.IsAssignableFrom(tp) && !(tp.IsInterface)) {
					var f = tp.GetField("RTTI_FULLCLASSNAME");
					if (f != null) {
						// Activator.CreateInstance needs a public parameterless constructor, which
						// both Space and SpaceContentStruct provide. Each lambda captures its own
						// tp from the foreach iteration.
						Register((string) f.GetValue(null), () => (System.Object) Activator.CreateInstance(tp));
					}
				}
			}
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



	// Property Description
	// Type: String
	public string Description { get; set; }

	// Property Name
	// Type: String
	public string Name { get; set; }

	public SpaceContent ToSpaceContent() {
		return new SpaceContentStruct(){Description=this.Description,Name=this.Name};
	}

	public void LoadSpaceContent(SpaceContent value) {
		this.Description=value.Description;
		this.Name=value.Name;
	}

	/// <summary>
	/// The dictionary indexer overwrites any existing entry, so a later registration under the same
	/// id replaces the scanned one.
	/// </summary>
	public static void Register(string id, System.Func<object> ctor) {
		__ctors[id] = ctor;
	}
	/// <summary>
	/// Removing an id that is not registered does nothing.
	/// </summary>
	public static void Unregister(string id) {
		__ctors.Remove(id);
	}
	/// <summary>
	/// An unknown id throws a plain Exception naming it. A null id makes TryGetValue throw
	/// ArgumentNullException.
	/// </summary>
	public static object CreateInstance(string id) {
		System.Func<object> ctor;
		if (!__ctors.TryGetValue(id, out ctor)) {
			throw new Exception("Unknown class name: " + id + " for interface SpaceContent.");
		}
		return ctor();
	}
}

public class SpaceContentStruct_JsonNetConverter : IRT.Marshaller.JsonNetConverter<SpaceContentStruct> {
	/// <summary>
	/// Writes description only when it is non-null, but always writes name, even when null.
	/// </summary>
	public override void WriteJson(Newtonsoft.Json.JsonWriter writer, SpaceContentStruct v, Newtonsoft.Json.JsonSerializer serializer) {
		writer.WriteStartObject();
		if (v.Description != null)
		{ writer.WritePropertyName("description"); writer.WriteValue(v.Description); }
		writer.WritePropertyName("name"); writer.WriteValue(v.Name);
		writer.WriteEndObject();
	}

	/// <summary>
	/// Mirrors WriteJson: description is optional, and name is read without a check. The result
	/// passes through the (description, name) constructor order.
	/// </summary>
	public override SpaceContentStruct ReadJson(Newtonsoft.Json.JsonReader reader, System.Type objectType, SpaceContentStruct existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer) {
		var jo = Newtonsoft.Json.Linq.JObject.Load(reader);
		string _description = null;
		if ((jo["description"] != null) && (jo["description"].Type != Newtonsoft.Json.Linq.JTokenType.Null)) { _description = jo["description"].Value<System.String>(); }
		return new SpaceContentStruct(_description, jo["name"].Value<System.String>());
	}
}

/**
 * @brief Space identifier type
 */
[Newtonsoft.Json.JsonConverterAttribute(typeof(SpaceID_JsonNetConverter))]
public class SpaceID
{
	public SpaceID() {
	}
	/// <summary>
	/// Pairs a Guid with a numeric company; both make up the string form used on the wire.
	/// </summary>
	public SpaceID(System.Guid id, long company) {
		this.Id = id;
		this.Company = company;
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



	// id
	// Type: Guid
	public Guid Id { get; set; }
	// company
	// Type: Int64
	public long Company { get; set; }

	/// <summary>
	/// For example, Company 42 with Guid 3f2504e0-4f89-11d3-9a0c-0305e82c3301 gives
	/// "SpaceID#42:3f2504e0-4f89-11d3-9a0c-0305e82c3301". The default Guid text contains only hex
	/// digits and hyphens, so escaping leaves it unchanged.
	/// </summary>
	public override string ToString() {
		var sb = Company.ToString() + ":" + Uri.EscapeDataString(Id.ToString());
		return "SpaceID#" + (sb);
	}

	/// <summary>
	/// Inverse of ToString. It checks the "SpaceID#" prefix ordinally, strips its 8 characters and
	/// splits the rest on ':', which must give exactly two parts. The example "SpaceID#42:3f25…"
	/// yields Company 42 and the Guid. Int64.Parse and the Guid constructor throw on malformed
	/// parts.
	/// </summary>
	public static SpaceID From(string value) {
		if (value == null) {
			throw new System.ArgumentNullException("value");
		}
		if (!(value.StartsWith("SpaceID#", System.StringComparison.Ordinal))) {
			throw new System.ArgumentException(String.Format("Expected identifier for type SpaceID, got {0}", value));
		}
		var ss = value.Substring(8, value.Length-8).Split(idSplitter);
		if (ss.Length != 2) {
			throw new System.ArgumentException(String.Format("Expected identifier for type SpaceID with 2 parts, got {0} in string {1}", ss.Length, value));
		}
		return new SpaceID(){Company=Int64.Parse(ss[0]), Id=new Guid(Uri.UnescapeDataString(ss[1]))};
	}
	/// <summary>
	/// Split with ':' means a Guid part containing an unescaped ':' would produce three parts and
	/// be rejected.
	/// </summary>
	private static char[] idSplitter = new char[]{':'};

	public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.apps";
	public static readonly string RTTI_CLASSNAME = "SpaceID";
	public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.apps.SpaceID";
}

/// <summary>
/// SpaceID is written as a bare JSON string, not as an object.
/// </summary>
public class SpaceID_JsonNetConverter : IRT.Marshaller.JsonNetConverter<SpaceID> {
	public override void WriteJson(Newtonsoft.Json.JsonWriter writer, SpaceID value, Newtonsoft.Json.JsonSerializer serializer) {
		writer.WriteValue(value.ToString());
	}

	/// <summary>
	/// Expects a string token: a JSON null reaches From as null and throws ArgumentNullException,
	/// while a non-string value fails the cast.
	/// </summary>
	public override SpaceID ReadJson(Newtonsoft.Json.JsonReader reader, System.Type objectType, SpaceID existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer) {
		return SpaceID.From((string)(reader.Value));
	}
}
}
