/*
 * Defines the request and result types and both ends of a remote CompanyService with three
 * methods: create, update and retrieve. Each call's argument is wrapped in an In* object, and that
 * object's converter writes it as a JSON object with one named field. The create and update
 * results are closed unions (OutCreate and OutUpdate), written as an object with a single property
 * whose name picks the case. On the client, CompanyServiceClientGeneric wraps the arguments and
 * passes them to an IClientTransport with the service name and a method string. On the server,
 * CompanyServiceDispatcher matches that same method string, unmarshals the In* object, calls an
 * ICompanyServiceServer and marshals the result, so the method strings on both sides must stay
 * equal.
 */
using Net.Sylerex.Octopus.Common;
using IRT;
using IRT.Marshaller;
using IRT.Transport.Client;
using System;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Net.Sylerex.Octopus.Auth {
public static class CompanyService {




	/// <summary>
	/// Request envelope for create; the JsonConverter attribute makes Json.NET use
	/// InCreate_JsonNetConverter, so the payload appears as {"data": ...} and not under the
	/// property name Data.
	/// </summary>
	[Newtonsoft.Json.JsonConverter(typeof(InCreate_JsonNetConverter))]
	public class InCreate  {
		public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.auth.CompanyService";
		public static readonly string RTTI_CLASSNAME = "InCreate";
		public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.auth.CompanyService.InCreate";

		/// <summary>
		/// The parameterless constructor leaves Data null, and serializing such an instance writes
		/// "data": null.
		/// </summary>
		public InCreate() {
		}

		public InCreate(
			CompanyCreateRequest data
		) {
			this.Data = data;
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

		public CompanyCreateRequest Data { get; set; }
	}

	


	public class InCreate_JsonNetConverter: IRT.Marshaller.JsonNetConverter<InCreate> {
		public override void WriteJson(JsonWriter writer, InCreate v, JsonSerializer serializer) {
			writer.WriteStartObject();
			writer.WritePropertyName("data");
			serializer.Serialize(writer, v.Data);
			writer.WriteEndObject();
		}

		/// <summary>
		/// The whole object is loaded into a JObject so the field can be found by exact,
		/// case-sensitive name; if "data" is missing, jo["data"] is null and the CreateReader call
		/// throws NullReferenceException.
		/// </summary>
		public override InCreate ReadJson(JsonReader reader, Type objectType, InCreate existingValue, bool hasExistingValue, JsonSerializer serializer)
		{
			JObject jo = JObject.Load(reader);
			CompanyCreateRequest data = serializer.Deserialize<CompanyCreateRequest>(jo["data"].CreateReader());
			return new InCreate(data);
		}
	}

	


	/// <summary>
	/// Result of create: either a created Company or a BasicFailure. The private constructor lets
	/// only the two nested sealed classes derive from it, so an IOutCreateVisitor covers every
	/// case, and each case's Visit calls the overload for its own type.
	/// </summary>
	[Newtonsoft.Json.JsonConverter(typeof(OutCreate_JsonNetConverter))]
	public abstract class OutCreate {
		public interface IOutCreateVisitor {
			void Visit(Company visitor);
			void Visit(AuthServiceFailure visitor);
		}

		public abstract void Visit(IOutCreateVisitor visitor);

		private OutCreate() {}

		public sealed class Company: OutCreate {
			public Company(Net.Sylerex.Octopus.Auth.Company value) {
				this.Value = value;
			}

			public Net.Sylerex.Octopus.Auth.Company Value { get; private set; }

			public override void Visit(IOutCreateVisitor visitor) {
				visitor.Visit(this);
			}

			/// <summary>
			/// Explicit conversions wrap and unwrap the payload: (OutCreate.Company)company builds
			/// a new case object, and casting it back returns Value.
			/// </summary>
			public static explicit operator Net.Sylerex.Octopus.Auth.Company (Company m) { return m.Value; }
			public static explicit operator Company (Net.Sylerex.Octopus.Auth.Company m) { return new Company(m); }
		}

		public sealed class AuthServiceFailure: OutCreate {
			public AuthServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure value) {
				this.Value = value;
			}

			public Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }

			public override void Visit(IOutCreateVisitor visitor) {
				visitor.Visit(this);
			}

			public static explicit operator Net.Sylerex.Octopus.Common.BasicFailure (AuthServiceFailure m) { return m.Value; }
			public static explicit operator AuthServiceFailure (Net.Sylerex.Octopus.Common.BasicFailure m) { return new AuthServiceFailure(m); }
		}
	}

	public class OutCreate_JsonNetConverter: IRT.Marshaller.JsonNetConverter<OutCreate> {
		/// <summary>
		/// Writes one property named after the case; for example, an OutCreate.Company becomes
		/// {"Company": {...company fields...}}. A null value fails both is checks and reaches the
		/// throw.
		/// </summary>
		public override void WriteJson(JsonWriter writer, OutCreate al, JsonSerializer serializer) {
			writer.WriteStartObject();
			if (al is OutCreate.Company) {
				writer.WritePropertyName("Company");
				var __variable = (al as OutCreate.Company).Value;
				serializer.Serialize(writer, __variable);
			} else if (al is OutCreate.AuthServiceFailure) {
				writer.WritePropertyName("AuthServiceFailure");
				var __variable = (al as OutCreate.AuthServiceFailure).Value;
				serializer.Serialize(writer, __variable);
			} else {
				throw new System.Exception("Unknown OutCreate type: " + al);
			}
			writer.WriteEndObject();
		}

		public override OutCreate ReadJson(JsonReader reader, Type objectType, OutCreate existingValue, bool hasExistingValue, JsonSerializer serializer)
		{
			JObject jo = JObject.Load(reader);
			// Only the first property decides the case, and any later properties are ignored; an
			// empty object makes First throw InvalidOperationException, and an unknown name falls
			// to the default branch.
			JProperty first = jo.Properties().First();
			switch(first.Name) {
			case "Company": {
				var __variable = serializer.Deserialize<Company>((first.Value).CreateReader());
				return new OutCreate.Company(__variable);
			}
			case "AuthServiceFailure": {
				var __variable = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicFailure>((first.Value).CreateReader());
				return new OutCreate.AuthServiceFailure(__variable);
			}
			default:
				throw new System.Exception("Unknown OutCreate type: " + first.Name);
			}
		}
	}

	


	/// <summary>
	/// Request envelope for update, carrying the whole Company under the JSON key "company".
	/// </summary>
	[Newtonsoft.Json.JsonConverter(typeof(InUpdate_JsonNetConverter))]
	public class InUpdate  {
		public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.auth.CompanyService";
		public static readonly string RTTI_CLASSNAME = "InUpdate";
		public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.auth.CompanyService.InUpdate";

		public InUpdate() {
		}

		public InUpdate(
			Net.Sylerex.Octopus.Auth.Company company
		) {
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

		public Net.Sylerex.Octopus.Auth.Company Company { get; set; }
	}

	


	public class InUpdate_JsonNetConverter: IRT.Marshaller.JsonNetConverter<InUpdate> {
		public override void WriteJson(JsonWriter writer, InUpdate v, JsonSerializer serializer) {
			writer.WriteStartObject();
			writer.WritePropertyName("company");
			serializer.Serialize(writer, v.Company);
			writer.WriteEndObject();
		}

		public override InUpdate ReadJson(JsonReader reader, Type objectType, InUpdate existingValue, bool hasExistingValue, JsonSerializer serializer)
		{
			JObject jo = JObject.Load(reader);
			// As in the InCreate reader, a missing "company" key makes jo["company"] null and the
			// CreateReader call throws.
			Net.Sylerex.Octopus.Auth.Company company = serializer.Deserialize<Net.Sylerex.Octopus.Auth.Company>(jo["company"].CreateReader());
			return new InUpdate(company);
		}
	}

	


	/// <summary>
	/// Result of update: a BasicSuccess or a BasicFailure, closed to these two cases by the private
	/// constructor in the same way as OutCreate.
	/// </summary>
	[Newtonsoft.Json.JsonConverter(typeof(OutUpdate_JsonNetConverter))]
	public abstract class OutUpdate {
		public interface IOutUpdateVisitor {
			void Visit(AuthServiceSuccess visitor);
			void Visit(AuthServiceFailure visitor);
		}

		public abstract void Visit(IOutUpdateVisitor visitor);

		private OutUpdate() {}

		public sealed class AuthServiceSuccess: OutUpdate {
			public AuthServiceSuccess(Net.Sylerex.Octopus.Common.BasicSuccess value) {
				this.Value = value;
			}

			public Net.Sylerex.Octopus.Common.BasicSuccess Value { get; private set; }

			public override void Visit(IOutUpdateVisitor visitor) {
				visitor.Visit(this);
			}

			public static explicit operator Net.Sylerex.Octopus.Common.BasicSuccess (AuthServiceSuccess m) { return m.Value; }
			public static explicit operator AuthServiceSuccess (Net.Sylerex.Octopus.Common.BasicSuccess m) { return new AuthServiceSuccess(m); }
		}

		public sealed class AuthServiceFailure: OutUpdate {
			public AuthServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure value) {
				this.Value = value;
			}

			public Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }

			public override void Visit(IOutUpdateVisitor visitor) {
				visitor.Visit(this);
			}

			public static explicit operator Net.Sylerex.Octopus.Common.BasicFailure (AuthServiceFailure m) { return m.Value; }
			public static explicit operator AuthServiceFailure (Net.Sylerex.Octopus.Common.BasicFailure m) { return new AuthServiceFailure(m); }
		}
	}

	public class OutUpdate_JsonNetConverter: IRT.Marshaller.JsonNetConverter<OutUpdate> {
		/// <summary>
		/// Wire form is {"AuthServiceSuccess": ...} or {"AuthServiceFailure": ...}. OutCreate uses
		/// the same failure name, so the converter type the caller asks for, not the JSON, decides
		/// which union is built.
		/// </summary>
		public override void WriteJson(JsonWriter writer, OutUpdate al, JsonSerializer serializer) {
			writer.WriteStartObject();
			if (al is OutUpdate.AuthServiceSuccess) {
				writer.WritePropertyName("AuthServiceSuccess");
				var __variable = (al as OutUpdate.AuthServiceSuccess).Value;
				serializer.Serialize(writer, __variable);
			} else if (al is OutUpdate.AuthServiceFailure) {
				writer.WritePropertyName("AuthServiceFailure");
				var __variable = (al as OutUpdate.AuthServiceFailure).Value;
				serializer.Serialize(writer, __variable);
			} else {
				throw new System.Exception("Unknown OutUpdate type: " + al);
			}
			writer.WriteEndObject();
		}

		public override OutUpdate ReadJson(JsonReader reader, Type objectType, OutUpdate existingValue, bool hasExistingValue, JsonSerializer serializer)
		{
			JObject jo = JObject.Load(reader);
			// As in the OutCreate reader, only the first property is read.
			JProperty first = jo.Properties().First();
			switch(first.Name) {
			case "AuthServiceSuccess": {
				var __variable = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicSuccess>((first.Value).CreateReader());
				return new OutUpdate.AuthServiceSuccess(__variable);
			}
			case "AuthServiceFailure": {
				var __variable = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicFailure>((first.Value).CreateReader());
				return new OutUpdate.AuthServiceFailure(__variable);
			}
			default:
				throw new System.Exception("Unknown OutUpdate type: " + first.Name);
			}
		}
	}

	


	/// <summary>
	/// Request envelope for retrieve; the id travels as a bare JSON number, so Id 42 becomes {"id":
	/// 42}.
	/// </summary>
	[Newtonsoft.Json.JsonConverter(typeof(InRetrieve_JsonNetConverter))]
	public class InRetrieve  {
		public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.auth.CompanyService";
		public static readonly string RTTI_CLASSNAME = "InRetrieve";
		public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.auth.CompanyService.InRetrieve";

		public InRetrieve() {
		}

		public InRetrieve(
			long id
		) {
			this.Id = id;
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

		public long Id { get; set; }
	}

	


	public class InRetrieve_JsonNetConverter: IRT.Marshaller.JsonNetConverter<InRetrieve> {
		public override void WriteJson(JsonWriter writer, InRetrieve v, JsonSerializer serializer) {
			writer.WriteStartObject();
			writer.WritePropertyName("id");
			writer.WriteValue(v.Id);
			writer.WriteEndObject();
		}

		public override InRetrieve ReadJson(JsonReader reader, Type objectType, InRetrieve existingValue, bool hasExistingValue, JsonSerializer serializer)
		{
			JObject jo = JObject.Load(reader);
			var id_ = jo["id"].Value<long>();
			return new InRetrieve(id_);
		}
	}

	
}


/// <summary>
/// Client proxy. Each method wraps its arguments in the matching In* envelope and passes it to
/// Transport.Send with the service name "CompanyService" and a lowercase method name. It also
/// passes a callback that bundles onSuccess, onFailure and the optional onAny. Results arrive only
/// through these callbacks, and ctx goes to the transport as given.
/// </summary>
public class CompanyServiceClientGeneric<C> : ICompanyServiceClient<C> where C : class, IClientTransportContext
{

	public IClientTransport<C> Transport { get; private set; }

    public CompanyServiceClientGeneric(IClientTransport<C> t)
    {
        this.Transport = t;
    }

	/// <summary>
	/// Replaces the transport given to the constructor. blocking true picks
	/// SyncHttpTransportGeneric and false, the default, picks AsyncHttpTransportGeneric; both get
	/// the same endpoint, marshaller and timeout (default 60).
	/// </summary>
	public void SetHTTPTransport(string endpoint, IJsonMarshaller marshaller, bool blocking = false, int timeout = 60 )
	{
        if(blocking)
            Transport = new SyncHttpTransportGeneric<C>(endpoint, marshaller, timeout);
        else
            Transport = new AsyncHttpTransportGeneric<C>(endpoint, marshaller, timeout);
	}

    
    /// <summary>
    /// Remote Service Method
    /// </summary>
    public void Create(CompanyCreateRequest data, Action<CompanyService.OutCreate> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null)
    {
        var _data_warp = new CompanyService.InCreate(data);
        
        // "create" must equal the case label in CompanyServiceDispatcher.Dispatch, or the server
        // reaches its default branch and throws DispatcherException.
        Transport.Send<CompanyService.InCreate, CompanyService.OutCreate>("CompanyService", "create", _data_warp, new ClientTransportCallback<CompanyService.OutCreate>(onSuccess, onFailure, onAny), ctx);
    }
    
    /// <summary>
    /// Remote Service Method
    /// </summary>
    public void Update(Net.Sylerex.Octopus.Auth.Company company, Action<CompanyService.OutUpdate> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null)
    {
        var _data_warp = new CompanyService.InUpdate(company);
        
        Transport.Send<CompanyService.InUpdate, CompanyService.OutUpdate>("CompanyService", "update", _data_warp, new ClientTransportCallback<CompanyService.OutUpdate>(onSuccess, onFailure, onAny), ctx);
    }
    
    /// <summary>
    /// Remote Service Method
    /// </summary>
    public void Retrieve(long id, Action<Either<Net.Sylerex.Octopus.Common.BasicFailure, Net.Sylerex.Octopus.Auth.Company>> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null)
    {
        var _data_warp = new CompanyService.InRetrieve(id);
        
        // Unlike create and update, retrieve's result type is Either<BasicFailure, Company> rather
        // than a union declared in this class.
        Transport.Send<CompanyService.InRetrieve, Either<Net.Sylerex.Octopus.Common.BasicFailure, Net.Sylerex.Octopus.Auth.Company>>("CompanyService", "retrieve", _data_warp, new ClientTransportCallback<Either<Net.Sylerex.Octopus.Common.BasicFailure, Net.Sylerex.Octopus.Auth.Company>>(onSuccess, onFailure, onAny), ctx);
    }
}

public class CompanyServiceClient : CompanyServiceClientGeneric<IClientTransportContext> {
	public CompanyServiceClient(IClientTransport<IClientTransportContext> t) : base(t) {}

	
}

/// <summary>
/// Server-side router for CompanyService: D is the marshaller's wire representation and C is the
/// per-call context passed through to the server.
/// </summary>
public class CompanyServiceDispatcher<C,D> : IRT.IServiceDispatcher<C,D>
{
	protected IRT.Marshaller.IMarshaller<D> marshaller;
	protected ICompanyServiceServer<C> server;

    public CompanyServiceDispatcher(IRT.Marshaller.IMarshaller<D> marshaller, ICompanyServiceServer<C> server)
    {
        this.marshaller = marshaller;
        this.server = server;
    }

	public string GetSupportedService()
	{
		return "CompanyService";
	}

	public string[] GetSupportedMethods()
	{
		return CompanyServiceDispatcher<C, D>.methods;
	}

    /// <summary>
    /// This list must hold exactly the case labels that Dispatch handles.
    /// </summary>
    private static readonly string[] methods = new string[] {
        "create",
        "update",
        "retrieve"
    };

	/// <summary>
	/// Each branch unmarshals the request into its In* envelope, takes out the single argument,
	/// calls the server with ctx and marshals the returned value as the method's result type. For
	/// example, "retrieve" with data {"id": 42} ends in server.Retrieve(ctx, 42). Matching is
	/// case-sensitive, so "Create" reaches the default branch and throws.
	/// </summary>
	public D Dispatch(C ctx, string method, D data)
	{
		switch(method) {
			
			case "create": {
				var _data_warp_data = marshaller.Unmarshal<CompanyService.InCreate> (data);

				return marshaller.Marshal < CompanyService.OutCreate > (server.Create (ctx, _data_warp_data.Data));
			}
			
			case "update": {
				var _data_warp_data = marshaller.Unmarshal<CompanyService.InUpdate> (data);

				return marshaller.Marshal < CompanyService.OutUpdate > (server.Update (ctx, _data_warp_data.Company));
			}
			
			case "retrieve": {
				var _data_warp_data = marshaller.Unmarshal<CompanyService.InRetrieve> (data);

				return marshaller.Marshal < Either<Net.Sylerex.Octopus.Common.BasicFailure, Net.Sylerex.Octopus.Auth.Company> > (server.Retrieve (ctx, _data_warp_data.Id));
			}
			default:
				throw new IRT.DispatcherException(string.Format("Method {0} is not supported by CompanyServiceDispatcher.", method));
		}
	}
}

/// <summary>
/// Base class for implementations that act as their own dispatcher: subclasses override Create,
/// Update and Retrieve, and the inherited Dispatch calls them through server.
/// </summary>
public abstract class CompanyServiceServer<C, D> : CompanyServiceDispatcher<C, D>, ICompanyServiceServer<C> {
    
	/// <summary>
	/// this cannot be used in a constructor initializer, so null goes to the base constructor and
	/// server is set to this right after.
	/// </summary>
	public CompanyServiceServer(IRT.Marshaller.IMarshaller<D> marshaller) : base(marshaller, null) {
		server = this;
	}
    /// <summary>
    /// The defaults return null, so for any method a subclass does not override, Dispatch hands
    /// null to the marshaller.
    /// </summary>
    virtual public CompanyService.OutCreate Create(C ctx, CompanyCreateRequest data) { return null; }
    virtual public CompanyService.OutUpdate Update(C ctx, Net.Sylerex.Octopus.Auth.Company company) { return null; }
    virtual public Either<Net.Sylerex.Octopus.Common.BasicFailure, Net.Sylerex.Octopus.Auth.Company> Retrieve(C ctx, long id) { return null; }
}}
