/*
 * Carries two login requests between a client and a server as JSON. A client method packs its
 * arguments into a request class and sends it through its transport under the service name
 * "LoginService" and a method name. The request's converter writes the class as a JSON object and
 * reads it back. On the server side the dispatcher matches that same method name, unmarshals the
 * request class, calls the server implementation with its fields and marshals the returned Either.
 * LoginServiceServer points the dispatcher at itself, so a subclass only overrides the virtual
 * login methods.
 */
using System;
using System.Collections.Generic;
using IRT;
using IRT.Marshaller;
using Net.Sylerex.Services.Shared;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Net.Sylerex.Services.Fingerprint {
    public static class LoginService {
        /// <summary>
        /// Wire form: app and identity as strings from ToString, extras as an array of strings;
        /// every key is written, and ReadJson expects all three.
        /// </summary>
        [JsonConverter(typeof(InLoginWithPrimaryId_JsonNetConverter))]
        public class InLoginWithPrimaryId {
            /// <summary>
            /// The three RTTI strings are returned unchanged by GetPackageName, GetClassName and
            /// GetFullClassName; the full name is the package, a dot, then the class name.
            /// </summary>
            public static readonly string RTTI_PACKAGE = "net.sylerex.services.fingerprint.LoginService";
            public static readonly string RTTI_CLASSNAME = "InLoginWithPrimaryId";
            public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.fingerprint.LoginService.InLoginWithPrimaryId";

            /// <summary>
            /// Starts Extras as an empty list so WriteJson can loop over it; the three-argument
            /// constructor stores whatever list it is given, null included, and WriteJson iterates
            /// that list.
            /// </summary>
            public InLoginWithPrimaryId() {
                Extras = new List<ExtraId>();
            }

            public InLoginWithPrimaryId(AppId app, IdentityId identity, List<ExtraId> extras) {
                App = app;
                Identity = identity;
                Extras = extras;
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

            public AppId App { get; set; }
            public IdentityId Identity { get; set; }
            public List<ExtraId> Extras { get; set; }
        }

        public class InLoginWithPrimaryId_JsonNetConverter : JsonNetConverter<InLoginWithPrimaryId> {
            /// <summary>
            /// Each ExtraId is written through ToString and read back through ExtraIdHelpers.From,
            /// so the two string forms must agree; two extras e1 and e2 become "extras": ["e1",
            /// "e2"] in list order.
            /// </summary>
            public override void WriteJson(JsonWriter writer, InLoginWithPrimaryId v, JsonSerializer serializer) {
                writer.WriteStartObject();
                writer.WritePropertyName("app");
                writer.WriteValue(v.App.ToString());
                writer.WritePropertyName("identity");
                writer.WriteValue(v.Identity.ToString());
                writer.WritePropertyName("extras");
                writer.WriteStartArray();

                foreach (var val_Extras in v.Extras) {
                    writer.WriteValue(val_Extras.ToString());
                }

                writer.WriteEndArray();
                writer.WriteEndObject();
            }

            public override InLoginWithPrimaryId ReadJson(JsonReader reader, Type objectType, InLoginWithPrimaryId existingValue, bool hasExistingValue, JsonSerializer serializer) {
                // Loads the whole object first, so the keys may arrive in any order. The cast
                // expects "extras" to be an array; an absent key casts to null and the foreach
                // throws, so an empty array has to be sent instead.
                JObject object_load = JObject.Load(reader);
                List<ExtraId> extras_ret = new List<ExtraId>();

                foreach (var val_Extras in (JArray) object_load["extras"]) {
                    var val_ExtrasObj = ExtraIdHelpers.From(val_Extras.Value<string>());
                    extras_ret.Add(val_ExtrasObj);
                }

                return new InLoginWithPrimaryId(AppId.From(object_load["app"].Value<string>()), IdentityId.From(object_load["identity"].Value<string>()), extras_ret);
            }
        }

        /// <summary>
        /// Differs from InLoginWithPrimaryId in that the alias Id is serialized as a nested value
        /// through the serializer rather than as a string, and Update is optional.
        /// </summary>
        [JsonConverter(typeof(InLoginWithAlias_JsonNetConverter))]
        public class InLoginWithAlias {
            public static readonly string RTTI_PACKAGE = "net.sylerex.services.fingerprint.LoginService";
            public static readonly string RTTI_CLASSNAME = "InLoginWithAlias";
            public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.fingerprint.LoginService.InLoginWithAlias";

            public InLoginWithAlias() {
                Extras = new List<ExtraId>();
            }

            public InLoginWithAlias(AppId app, AliasId id, AliasData update, List<ExtraId> extras) {
                App = app;
                Id = id;
                Update = update;
                Extras = extras;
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

            public AppId App { get; set; }
            public AliasId Id { get; set; }
            public AliasData Update { get; set; }
            public List<ExtraId> Extras { get; set; }
        }

        public class InLoginWithAlias_JsonNetConverter : JsonNetConverter<InLoginWithAlias> {
            public override void WriteJson(JsonWriter writer, InLoginWithAlias v, JsonSerializer serializer) {
                writer.WriteStartObject();
                writer.WritePropertyName("app");
                writer.WriteValue(v.App.ToString());
                writer.WritePropertyName("id");
                // Id goes through the serializer, so its JSON shape is whatever the serializer
                // produces for AliasId, and ReadJson reads it back with Deserialize<AliasId>.
                serializer.Serialize(writer, v.Id);

                // A null Update leaves the "update" key out entirely instead of writing JSON null.
                if (v.Update != null) {
                    writer.WritePropertyName("update");
                    serializer.Serialize(writer, v.Update);
                }

                writer.WritePropertyName("extras");
                writer.WriteStartArray();

                foreach (var val_Extras in v.Extras) {
                    writer.WriteValue(val_Extras.ToString());
                }

                writer.WriteEndArray();
                writer.WriteEndObject();
            }

            public override InLoginWithAlias ReadJson(JsonReader reader, Type objectType, InLoginWithAlias existingValue, bool hasExistingValue, JsonSerializer serializer) {
                JObject object_load = JObject.Load(reader);
                AliasData update_ret = null;

                // An absent "update" key and an explicit null both leave update_ret null; the cast
                // to object makes the first test a plain reference comparison.
                if ((object) object_load["update"] != null && object_load["update"].Type != JTokenType.Null) {
                    update_ret = serializer.Deserialize<AliasData>(object_load["update"].CreateReader());
                }

                List<ExtraId> extras_ret = new List<ExtraId>();

                foreach (var val_Extras in (JArray) object_load["extras"]) {
                    var val_ExtrasObj = ExtraIdHelpers.From(val_Extras.Value<string>());
                    extras_ret.Add(val_ExtrasObj);
                }

                return new InLoginWithAlias(AppId.From(object_load["app"].Value<string>()), serializer.Deserialize<AliasId>(object_load["id"].CreateReader()), update_ret, extras_ret);
            }
        }
    }

    /// <summary>
    /// Client for LoginService whose context type C is passed to every Send call; C must be a
    /// reference type so ctx can default to null.
    /// </summary>
    public class LoginServiceClientGeneric<C> : ILoginServiceClient<C> where C : class, IRT.Transport.Client.IClientTransportContext {
        public LoginServiceClientGeneric(IRT.Transport.Client.IClientTransport<C> t) {
            Transport = t;
        }

        public IRT.Transport.Client.IClientTransport<C> Transport { get; private set; }

        /// <summary>
        /// Replaces Transport for later calls: blocking true builds a SyncHttpTransportGeneric,
        /// otherwise an AsyncHttpTransportGeneric, each given the endpoint, marshaller and timeout.
        /// </summary>
        public void SetHTTPTransport(string endpoint, IJsonMarshaller marshaller, bool blocking = false, int timeout = 60) {
            if (blocking) {
                Transport = new IRT.Transport.Client.SyncHttpTransportGeneric<C>(endpoint, marshaller, timeout);
            } else {
                Transport = new IRT.Transport.Client.AsyncHttpTransportGeneric<C>(endpoint, marshaller, timeout);
            }
        }

        /// <summary>
        /// The service and method strings must match LoginServiceDispatcher's names exactly, or
        /// Dispatch rejects the call. onSuccess, onFailure and onAny are wrapped in one
        /// ClientTransportCallback typed to the Either reply.
        /// </summary>
        public void LoginWithPrimaryId(AppId app, IdentityId identity, List<ExtraId> extras, Action<Either<GenericFailure, IdentificationResponse>> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null) {
            LoginService.InLoginWithPrimaryId send = new LoginService.InLoginWithPrimaryId(app, identity, extras);
            Transport.Send("LoginService", "loginWithPrimaryId", send, new IRT.Transport.Client.ClientTransportCallback<Either<GenericFailure, IdentificationResponse>>(onSuccess, onFailure, onAny), ctx);
        }

        public void LoginWithAlias(AppId app, AliasId id, AliasData update, List<ExtraId> extras, Action<Either<GenericFailure, IdentificationResponse>> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null) {
            LoginService.InLoginWithAlias send = new LoginService.InLoginWithAlias(app, id, update, extras);
            Transport.Send("LoginService", "loginWithAlias", send, new IRT.Transport.Client.ClientTransportCallback<Either<GenericFailure, IdentificationResponse>>(onSuccess, onFailure, onAny), ctx);
        }
    }

    /// <summary>
    /// Fixes C to the base context interface for callers that need no custom context type.
    /// </summary>
    public class LoginServiceClient : LoginServiceClientGeneric<IRT.Transport.Client.IClientTransportContext> {
        public LoginServiceClient(IRT.Transport.Client.IClientTransport<IRT.Transport.Client.IClientTransportContext> t) : base(t) {
        }
    }

    /// <summary>
    /// Routes one call by method name: unmarshals the request class from D, passes its fields to
    /// server, and marshals the result back into D.
    /// </summary>
    public class LoginServiceDispatcher<C, D> : IServiceDispatcher<C, D> {
        /// <summary>
        /// Lists the same names Dispatch's switch handles; adding a method means changing both.
        /// </summary>
        private static readonly string[] methods = {
            "loginWithPrimaryId",
            "loginWithAlias"
        };

        protected IMarshaller<D> marshaller;
        protected ILoginServiceServer<C> server;

        public LoginServiceDispatcher(IMarshaller<D> marshaller, ILoginServiceServer<C> server) {
            this.marshaller = marshaller;
            this.server = server;
        }

        public string GetSupportedService() {
            return "LoginService";
        }

        public string[] GetSupportedMethods() {
            return methods;
        }

        /// <summary>
        /// Example: "loginWithAlias" with data holding app, id and extras but no update unmarshals
        /// to an InLoginWithAlias with Update null and calls server.LoginWithAlias with that null.
        /// Any other name throws DispatcherException.
        /// </summary>
        public D Dispatch(C ctx, string method, D data) {
            switch (method) {
                case "loginWithPrimaryId": {
                    var send = marshaller.Unmarshal<LoginService.InLoginWithPrimaryId>(data);
                    var ret = server.LoginWithPrimaryId(ctx, send.App, send.Identity, send.Extras);
                    return marshaller.Marshal(ret);
                }
                case "loginWithAlias": {
                    var send = marshaller.Unmarshal<LoginService.InLoginWithAlias>(data);
                    var ret = server.LoginWithAlias(ctx, send.App, send.Id, send.Update, send.Extras);
                    return marshaller.Marshal(ret);
                }
                default:
                    throw new DispatcherException($"Method {method} is not supported by LoginServiceDispatcher.");
            }
        }
    }

    public abstract class LoginServiceServer<C, D> : LoginServiceDispatcher<C, D>, ILoginServiceServer<C> {
        /// <summary>
        /// The base constructor receives null for server, then server is set to this, so Dispatch
        /// calls this object's overrides.
        /// </summary>
        public LoginServiceServer(IMarshaller<D> marshaller) : base(marshaller, null) {
            server = this;
        }
        /// <summary>
        /// Unless overridden, both methods return null, which Dispatch passes straight to Marshal.
        /// </summary>
        public virtual Either<GenericFailure, IdentificationResponse> LoginWithPrimaryId(C ctx, AppId app, IdentityId identity, List<ExtraId> extras) {
            return null;
        }

        public virtual Either<GenericFailure, IdentificationResponse> LoginWithAlias(C ctx, AppId app, AliasId id, AliasData update, List<ExtraId> extras) {
            return null;
        }
    }
}
