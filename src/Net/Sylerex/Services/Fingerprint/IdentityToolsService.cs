/*
 * Defines the resolveAliases call of IdentityToolsService: a request type with its JSON converter,
 * a client that sends the request over a transport, and a dispatcher that unmarshals incoming
 * requests and routes them to a server. Client and dispatcher agree through two strings, the
 * service name IdentityToolsService and the method name resolveAliases. The server base class
 * makes the dispatcher target itself, so Dispatch runs whatever ResolveAliases override a subclass
 * provides.
 */
namespace Net.Sylerex.Services.Fingerprint {
    using System;
    using System.Collections.Generic;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using IRT;
    using IRT.Marshaller;
    using IRT.Transport.Client;

    public static class IdentityToolsService {

	[JsonConverter(typeof(InResolveAliases_JsonNetConverter))]
    public class InResolveAliases {
        public InResolveAliases() {
            Aliases = new List<AliasId>();
        }
        public InResolveAliases(Int64 company, List<AliasId> aliases){
            Company = company;
            Aliases = aliases;
        }


        public static readonly string RTTI_PACKAGE = "net.sylerex.services.fingerprint.IdentityToolsService";
        public static readonly string RTTI_CLASSNAME = "InResolveAliases";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.fingerprint.IdentityToolsService.InResolveAliases";

        public string GetPackageName() {
            return RTTI_PACKAGE;
        }

        public string GetClassName() {
            return RTTI_CLASSNAME;
        }

        public string GetFullClassName() {
            return RTTI_FULLCLASSNAME;
        }

        public Int64 Company { get; set; }
        public List<AliasId> Aliases { get; set; }
    }

    public class InResolveAliases_JsonNetConverter : JsonNetConverter<InResolveAliases> {
        public override void WriteJson(Newtonsoft.Json.JsonWriter writer, InResolveAliases v, Newtonsoft.Json.JsonSerializer serializer) {
            writer.WriteStartObject();
            writer.WritePropertyName("company");
            // Company is written as a JSON integer and aliases as an array in list order; Aliases
            // must be non-null.
            writer.WriteValue(v.Company);
            writer.WritePropertyName("aliases");
            writer.WriteStartArray();
            foreach (AliasId item in v.Aliases){
                serializer.Serialize(writer, item);
            }
            writer.WriteEndArray();
            writer.WriteEndObject();
        }

        public override InResolveAliases ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, InResolveAliases existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer) {
            // The whole object is loaded first, so reading aliases before company is independent
            // of property order. Both properties must be present.
            Newtonsoft.Json.Linq.JObject o = Newtonsoft.Json.Linq.JObject.Load(reader);
            List<AliasId> __aliases = new List<AliasId>();
            foreach (Newtonsoft.Json.Linq.JToken item in ((Newtonsoft.Json.Linq.JArray)o["aliases"])){
                var ser = serializer.Deserialize<AliasId>(item.CreateReader());
                __aliases.Add(ser);
            }
            return new InResolveAliases(
                company: o["company"].Value<long>(),
                aliases: __aliases
            );
        }
    }
    }

    public class IdentityToolsServiceClientGeneric<C> : IIdentityToolsServiceClient<C> where C : class, IClientTransportContext {
        public IdentityToolsServiceClientGeneric(IClientTransport<C> t) {
            this.Transport = t;
        }

        public IClientTransport<C> Transport { get; private set; }

        /// <summary>
        /// Replaces the current transport: blocking selects the synchronous HTTP transport,
        /// otherwise the asynchronous one is used. Both receive the same endpoint, marshaller and
        /// timeout.
        /// </summary>
        public void SetHTTPTransport(string endpoint, IJsonMarshaller marshaller, bool blocking = false, int timeout = 60) {
            if (blocking) {
                Transport = new SyncHttpTransportGeneric<C>(endpoint, marshaller, timeout);
            } else {
                Transport = new AsyncHttpTransportGeneric<C>(endpoint, marshaller, timeout);
            }
        }
        /// <summary>
        /// Builds the request from the arguments and hands it to the transport together with ctx,
        /// which is null by default. The result or error comes back through the callbacks.
        /// </summary>
        public void ResolveAliases(Int64 company, List<AliasId> aliases, Action<Either<Net.Sylerex.Services.Shared.GenericFailure, ResolvedAliasesResponse>> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null) {
            var req = new IdentityToolsService.InResolveAliases(company: company, aliases: aliases);
            // The strings IdentityToolsService and resolveAliases are what the dispatcher checks,
            // so they must match GetSupportedService and the case in Dispatch.
            this.Transport.Send<IdentityToolsService.InResolveAliases, Either<Net.Sylerex.Services.Shared.GenericFailure, ResolvedAliasesResponse>>("IdentityToolsService", "resolveAliases", req, new ClientTransportCallback<Either<Net.Sylerex.Services.Shared.GenericFailure, ResolvedAliasesResponse>>(onSuccess, onFailure, onAny), ctx);
        }
    }

    public class IdentityToolsServiceClient : IdentityToolsServiceClientGeneric<IClientTransportContext> {
        public IdentityToolsServiceClient(IClientTransport<IClientTransportContext> t) : base(t) {
        }
    }

    public class IdentityToolsServiceDispatcher<C, D> : IServiceDispatcher<C, D> {
        protected IMarshaller<D> marshaller;
        protected IIdentityToolsServiceServer<C> server;
        public IdentityToolsServiceDispatcher(IMarshaller<D> marshaller, IIdentityToolsServiceServer<C> server) {
            this.marshaller = marshaller;
            this.server = server;
        }

        public string GetSupportedService() {
            return "IdentityToolsService";
        }

        /// <summary>
        /// GetSupportedMethods returns this static array itself rather than a copy, so changing an
        /// element changes it for every dispatcher.
        /// </summary>
        private static readonly string[] methods = new string[] { "resolveAliases" };
        public string[] GetSupportedMethods() {
            return methods;
        }

        /// <summary>
        /// Matches the method name exactly and case-sensitively. For resolveAliases it unmarshals
        /// the request, calls the server with its fields and marshals the Either result; any other
        /// name throws DispatcherException.
        /// </summary>
        public D Dispatch(C ctx, string method, D data) {
            switch (method) {
                case "resolveAliases":
                    var reqResolveNameBanned = marshaller.Unmarshal<IdentityToolsService.InResolveAliases>(data);
                    return marshaller.Marshal<Either<Net.Sylerex.Services.Shared.GenericFailure, ResolvedAliasesResponse>>(server.ResolveAliases(ctx, reqResolveNameBanned.Company, reqResolveNameBanned.Aliases));
                default:
                    throw new DispatcherException(string.Format("Method {0} is not supported by IdentityToolsServiceDispatcher.", method));
            }
        }
    }
    public abstract class IdentityToolsServiceServer<C, D> : IdentityToolsServiceDispatcher<C, D>, IIdentityToolsServiceServer<C> {
        /// <summary>
        /// A constructor initializer cannot pass this, so null goes to the base first and server is
        /// set to this afterwards; Dispatch then calls this object's ResolveAliases.
        /// </summary>
        public IdentityToolsServiceServer(IMarshaller<D> marshaller) : base(marshaller, null) {
            server = this;
        }
        /// <summary>
        /// Returns null unless overridden, and Dispatch then marshals that null as the response.
        /// </summary>
        public virtual Either<Net.Sylerex.Services.Shared.GenericFailure, ResolvedAliasesResponse> ResolveAliases(C ctx, Int64 company, List<AliasId> aliases) { return null; }
    }
}
