/*
 * Carries three requests between a client and a server as JSON: two that answer with an
 * IdentificationResponse and one, DestroyIdentity, that answers with a DeletedIdentity. Each
 * client method builds a request class and sends it under the service name "ManagementService" and
 * its method name; the class's converter writes it as a JSON object. The dispatcher maps the
 * incoming method name back to that request class, unmarshals it, calls the matching server method
 * and marshals the Either it returns. ManagementServiceServer points the dispatcher at itself, so
 * a subclass supplies behaviour by overriding the virtual methods.
 */
using System;
using System.Collections.Generic;
using IRT;
using IRT.Marshaller;
using Net.Sylerex.Services.Shared;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Net.Sylerex.Services.Fingerprint {
    public static class ManagementService {
        /// <summary>
        /// Same wire form as LoginService's primary-id request: app and identity as strings, extras
        /// as a string array, all three keys required when reading.
        /// </summary>
        [JsonConverter(typeof(InLoginWithPrimaryIdAsUser_JsonNetConverter))]
        public class InLoginWithPrimaryIdAsUser {
            public static readonly string RTTI_PACKAGE = "net.sylerex.services.fingerprint.ManagementService";
            public static readonly string RTTI_CLASSNAME = "InLoginWithPrimaryIdAsUser";
            public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.fingerprint.ManagementService.InLoginWithPrimaryIdAsUser";

            /// <summary>
            /// An empty Extras lets WriteJson loop without a null check; the three-argument
            /// constructor keeps whatever list it is given.
            /// </summary>
            public InLoginWithPrimaryIdAsUser() {
                Extras = new List<ExtraId>();
            }

            public InLoginWithPrimaryIdAsUser(AppId app, IdentityId identity, List<ExtraId> extras) {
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

        public class InLoginWithPrimaryIdAsUser_JsonNetConverter : JsonNetConverter<InLoginWithPrimaryIdAsUser> {
            /// <summary>
            /// Writes the keys in the order app, identity, extras; ReadJson loads a JObject first,
            /// so it does not depend on that order.
            /// </summary>
            public override void WriteJson(JsonWriter writer, InLoginWithPrimaryIdAsUser v, JsonSerializer serializer) {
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

            public override InLoginWithPrimaryIdAsUser ReadJson(JsonReader reader, Type objectType, InLoginWithPrimaryIdAsUser existingValue, bool hasExistingValue, JsonSerializer serializer) {
                JObject object_load = JObject.Load(reader);
                List<ExtraId> extras_ret = new List<ExtraId>();

                // The cast expects "extras" to be a JSON array; an absent key yields null and the
                // foreach throws, so an empty array must be sent rather than nothing.
                foreach (var val_Extras in (JArray) object_load["extras"]) {
                    var val_ExtrasObj = ExtraIdHelpers.From(val_Extras.Value<string>());
                    extras_ret.Add(val_ExtrasObj);
                }

                return new InLoginWithPrimaryIdAsUser(AppId.From(object_load["app"].Value<string>()), IdentityId.From(object_load["identity"].Value<string>()), extras_ret);
            }
        }

        /// <summary>
        /// Unlike LoginService.InLoginWithAlias, this request names the target by an IdentityId
        /// written as a plain string, not by an AliasId, and keeps the optional AliasData Update.
        /// </summary>
        [JsonConverter(typeof(InLoginWithAliasIdAsUser_JsonNetConverter))]
        public class InLoginWithAliasIdAsUser {
            public static readonly string RTTI_PACKAGE = "net.sylerex.services.fingerprint.ManagementService";
            public static readonly string RTTI_CLASSNAME = "InLoginWithAliasIdAsUser";
            public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.fingerprint.ManagementService.InLoginWithAliasIdAsUser";

            public InLoginWithAliasIdAsUser() {
                Extras = new List<ExtraId>();
            }

            /// <summary>
            /// Update may be null; WriteJson then omits the key and ReadJson restores null.
            /// </summary>
            public InLoginWithAliasIdAsUser(AppId app, IdentityId identity, AliasData update, List<ExtraId> extras) {
                App = app;
                Identity = identity;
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
            public IdentityId Identity { get; set; }
            public AliasData Update { get; set; }
            public List<ExtraId> Extras { get; set; }
        }

        public class InLoginWithAliasIdAsUser_JsonNetConverter : JsonNetConverter<InLoginWithAliasIdAsUser> {
            public override void WriteJson(JsonWriter writer, InLoginWithAliasIdAsUser v, JsonSerializer serializer) {
                writer.WriteStartObject();
                writer.WritePropertyName("app");
                writer.WriteValue(v.App.ToString());
                writer.WritePropertyName("identity");
                writer.WriteValue(v.Identity.ToString());

                // Leaves "update" out rather than writing null; ReadJson treats an absent key and
                // a JSON null alike.
                if (v.Update != null) {
                    writer.WritePropertyName("update");
                    // Update is written as a nested value through the serializer, so its shape is
                    // whatever the serializer produces for AliasData.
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

            public override InLoginWithAliasIdAsUser ReadJson(JsonReader reader, Type objectType, InLoginWithAliasIdAsUser existingValue, bool hasExistingValue, JsonSerializer serializer) {
                JObject object_load = JObject.Load(reader);
                AliasData update_ret = null;

                // Both tests are needed: the first covers a missing key, the second an explicit
                // null; {"update": null} skips Deserialize and leaves update_ret null.
                if ((object) object_load["update"] != null && object_load["update"].Type != JTokenType.Null) {
                    update_ret = serializer.Deserialize<AliasData>(object_load["update"].CreateReader());
                }

                List<ExtraId> extras_ret = new List<ExtraId>();

                foreach (var val_Extras in (JArray) object_load["extras"]) {
                    var val_ExtrasObj = ExtraIdHelpers.From(val_Extras.Value<string>());
                    extras_ret.Add(val_ExtrasObj);
                }

                return new InLoginWithAliasIdAsUser(AppId.From(object_load["app"].Value<string>()), IdentityId.From(object_load["identity"].Value<string>()), update_ret, extras_ret);
            }
        }

        /// <summary>
        /// Holds a numeric company and an identity; unlike the other requests it has no extras
        /// list, and the empty constructor sets nothing, so Identity stays null until assigned.
        /// </summary>
        [JsonConverter(typeof(InDestroyIdentity_JsonNetConverter))]
        public class InDestroyIdentity {
            public static readonly string RTTI_PACKAGE = "net.sylerex.services.fingerprint.ManagementService";
            public static readonly string RTTI_CLASSNAME = "InDestroyIdentity";
            public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.fingerprint.ManagementService.InDestroyIdentity";

            public InDestroyIdentity() {
            }

            public InDestroyIdentity(long company, IdentityId identity) {
                Company = company;
                Identity = identity;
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

            public long Company { get; set; }
            public IdentityId Identity { get; set; }
        }

        public class InDestroyIdentity_JsonNetConverter : JsonNetConverter<InDestroyIdentity> {
            public override void WriteJson(JsonWriter writer, InDestroyIdentity v, JsonSerializer serializer) {
                writer.WriteStartObject();
                writer.WritePropertyName("company");
                // Company is written as a JSON number, not a string, and read back with
                // Value<long>; Company 42 becomes "company": 42.
                writer.WriteValue(v.Company);
                writer.WritePropertyName("identity");
                // Identity is written through ToString, so it must be set before writing; a
                // request built with the empty constructor and left unchanged has a null Identity.
                writer.WriteValue(v.Identity.ToString());
                writer.WriteEndObject();
            }

            public override InDestroyIdentity ReadJson(JsonReader reader, Type objectType, InDestroyIdentity existingValue, bool hasExistingValue, JsonSerializer serializer) {
                JObject object_load = JObject.Load(reader);
                return new InDestroyIdentity(object_load["company"].Value<long>(), IdentityId.From(object_load["identity"].Value<string>()));
            }
        }
    }

    /// <summary>
    /// Client for ManagementService; each call builds its request class and hands it to
    /// Transport.Send with a callback typed to that method's Either reply.
    /// </summary>
    public class ManagementServiceClientGeneric<C> : IManagementServiceClient<C> where C : class, IRT.Transport.Client.IClientTransportContext {
        public ManagementServiceClientGeneric(IRT.Transport.Client.IClientTransport<C> t) {
            Transport = t;
        }

        public IRT.Transport.Client.IClientTransport<C> Transport { get; private set; }

        /// <summary>
        /// Swaps the transport used by later calls; blocking selects SyncHttpTransportGeneric,
        /// otherwise AsyncHttpTransportGeneric, each given the endpoint, marshaller and timeout.
        /// </summary>
        public void SetHTTPTransport(string endpoint, IJsonMarshaller marshaller, bool blocking = false, int timeout = 60) {
            if (blocking) {
                Transport = new IRT.Transport.Client.SyncHttpTransportGeneric<C>(endpoint, marshaller, timeout);
            } else {
                Transport = new IRT.Transport.Client.AsyncHttpTransportGeneric<C>(endpoint, marshaller, timeout);
            }
        }

        public void LoginWithPrimaryIdAsUser(AppId app, IdentityId identity, List<ExtraId> extras, Action<Either<GenericFailure, IdentificationResponse>> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null) {
            ManagementService.InLoginWithPrimaryIdAsUser send = new ManagementService.InLoginWithPrimaryIdAsUser(app, identity, extras);
            // The method string must equal the dispatcher's case label "loginWithPrimaryIdAsUser",
            // or Dispatch throws DispatcherException.
            Transport.Send("ManagementService", "loginWithPrimaryIdAsUser", send, new IRT.Transport.Client.ClientTransportCallback<Either<GenericFailure, IdentificationResponse>>(onSuccess, onFailure, onAny), ctx);
        }

        public void LoginWithAliasIdAsUser(AppId app, IdentityId identity, AliasData update, List<ExtraId> extras, Action<Either<GenericFailure, IdentificationResponse>> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null) {
            ManagementService.InLoginWithAliasIdAsUser send = new ManagementService.InLoginWithAliasIdAsUser(app, identity, update, extras);
            // Sends "loginWithAliasIdAsUser", the name Dispatch matches to unmarshal an
            // InLoginWithAliasIdAsUser; a null update travels as a missing "update" key.
            Transport.Send("ManagementService", "loginWithAliasIdAsUser", send, new IRT.Transport.Client.ClientTransportCallback<Either<GenericFailure, IdentificationResponse>>(onSuccess, onFailure, onAny), ctx);
        }

        /// <summary>
        /// The success side carries a DeletedIdentity rather than an IdentificationResponse, so its
        /// callback type differs from the two login calls.
        /// </summary>
        public void DestroyIdentity(long company, IdentityId identity, Action<Either<GenericFailure, DeletedIdentity>> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null) {
            ManagementService.InDestroyIdentity send = new ManagementService.InDestroyIdentity(company, identity);
            Transport.Send("ManagementService", "destroyIdentity", send, new IRT.Transport.Client.ClientTransportCallback<Either<GenericFailure, DeletedIdentity>>(onSuccess, onFailure, onAny), ctx);
        }
    }

    public class ManagementServiceClient : ManagementServiceClientGeneric<IRT.Transport.Client.IClientTransportContext> {
        public ManagementServiceClient(IRT.Transport.Client.IClientTransport<IRT.Transport.Client.IClientTransportContext> t) : base(t) {
        }
    }

    /// <summary>
    /// Server-side router for ManagementService, generic over the call context C and the marshalled
    /// data type D.
    /// </summary>
    public class ManagementServiceDispatcher<C, D> : IServiceDispatcher<C, D> {
        /// <summary>
        /// Returned by GetSupportedMethods; keep it in step with the case labels in Dispatch.
        /// </summary>
        private static readonly string[] methods = {
            "loginWithPrimaryIdAsUser",
            "loginWithAliasIdAsUser",
            "destroyIdentity"
        };

        protected IMarshaller<D> marshaller;
        protected IManagementServiceServer<C> server;

        public ManagementServiceDispatcher(IMarshaller<D> marshaller, IManagementServiceServer<C> server) {
            this.marshaller = marshaller;
            this.server = server;
        }

        public string GetSupportedService() {
            return "ManagementService";
        }

        public string[] GetSupportedMethods() {
            return methods;
        }

        /// <summary>
        /// Each case unmarshals its own request class, so data must hold that method's shape;
        /// "destroyIdentity" with {"company": 7, "identity": ...} becomes
        /// server.DestroyIdentity(ctx, 7, identity). Unknown names throw DispatcherException naming
        /// the method.
        /// </summary>
        public D Dispatch(C ctx, string method, D data) {
            switch (method) {
                case "loginWithPrimaryIdAsUser": {
                    var send = marshaller.Unmarshal<ManagementService.InLoginWithPrimaryIdAsUser>(data);
                    var ret = server.LoginWithPrimaryIdAsUser(ctx, send.App, send.Identity, send.Extras);
                    return marshaller.Marshal(ret);
                }
                case "loginWithAliasIdAsUser": {
                    var send = marshaller.Unmarshal<ManagementService.InLoginWithAliasIdAsUser>(data);
                    var ret = server.LoginWithAliasIdAsUser(ctx, send.App, send.Identity, send.Update, send.Extras);
                    return marshaller.Marshal(ret);
                }
                case "destroyIdentity": {
                    var send = marshaller.Unmarshal<ManagementService.InDestroyIdentity>(data);
                    var ret = server.DestroyIdentity(ctx, send.Company, send.Identity);
                    return marshaller.Marshal(ret);
                }
                default:
                    throw new DispatcherException($"Method {method} is not supported by ManagementServiceDispatcher.");
            }
        }
    }

    public abstract class ManagementServiceServer<C, D> : ManagementServiceDispatcher<C, D>, IManagementServiceServer<C> {
        /// <summary>
        /// Passes null as server to the base, then sets server to this, so Dispatch calls the
        /// overrides below.
        /// </summary>
        public ManagementServiceServer(IMarshaller<D> marshaller) : base(marshaller, null) {
            server = this;
        }
        /// <summary>
        /// Each default here returns null, and Dispatch hands that null to Marshal unchanged;
        /// subclasses override the methods they serve.
        /// </summary>
        public virtual Either<GenericFailure, IdentificationResponse> LoginWithPrimaryIdAsUser(C ctx, AppId app, IdentityId identity, List<ExtraId> extras) {
            return null;
        }

        public virtual Either<GenericFailure, IdentificationResponse> LoginWithAliasIdAsUser(C ctx, AppId app, IdentityId identity, AliasData update, List<ExtraId> extras) {
            return null;
        }

        public virtual Either<GenericFailure, DeletedIdentity> DestroyIdentity(C ctx, long company, IdentityId identity) {
            return null;
        }
    }
}
