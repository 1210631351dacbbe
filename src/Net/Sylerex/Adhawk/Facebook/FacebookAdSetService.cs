/*
 * Carries ad set create, fetch, update, list and delete calls between a client and a server as
 * named JSON messages. Each call's arguments are packed into one of the nested In* classes, and
 * that class's converter writes them as a JSON object keyed by lower-camel argument names. The
 * client builds that object and sends it through an IClientTransport under the service name
 * "FacebookAdSetService" and a method name. On the server side, the dispatcher picks the In* type
 * from that method name, unmarshals the payload and calls the matching handler, then marshals the
 * handler's result back. The method name strings in the client calls, the dispatcher's switch and
 * its methods array must match exactly for a call to reach its handler.
 */
using System;
using System.Collections.Generic;
using IRT.Marshaller;
using IRT.Transport.Client;
using IRT;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Net.Sylerex.Adhawk.Facebook
{
    #region Wire structures



    /// <summary>
    /// Groups the input message types, one per remote method, each paired with a converter that
    /// fixes its JSON field names.
    /// </summary>
    public static class FacebookAdSetService {
        /// <summary>
        /// Input of the "create" call: credentials plus the ad set to create. The attribute makes
        /// Json.NET route every serialization of this type through the converter below.
        /// </summary>
        [JsonConverter(typeof(InCreate_JsonNetConverter))]
        public class InCreate {
            public InCreate() { }
            public InCreate(FacebookCresdData creds, FacebookAdSetData data) {
                this.Creds = creds;
                this.Data = data;
            }
            /// <summary>
            /// The full name is the package plus "." plus the class name, e.g.
            /// "net.sylerex.adhawk.facebook.FacebookAdSetService" + ".InCreate"; keep all three in
            /// step if one changes.
            /// </summary>
            public static readonly string RTTI_PACKAGE = "net.sylerex.adhawk.facebook.FacebookAdSetService";
            public static readonly string RTTI_CLASSNAME = "InCreate";
            public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.adhawk.facebook.FacebookAdSetService.InCreate";

            /// <summary>
            /// These getters return the static names, so an instance reports the same identity as
            /// its type.
            /// </summary>
            public string GetPackageName() { return RTTI_PACKAGE; }
            public string GetClassName() { return RTTI_CLASSNAME; }
            public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
            public FacebookCresdData Creds { get; set; }
            public FacebookAdSetData Data { get; set; }
        }

        public class InCreate_JsonNetConverter : JsonNetConverter<InCreate> {
            public override void WriteJson(JsonWriter writer, InCreate v, JsonSerializer serializer) {
                writer.WriteStartObject();
                // Nested objects go through serializer.Serialize so their own converters apply,
                // while plain strings such as id are written directly with WriteValue.
                writer.WritePropertyName("creds"); serializer.Serialize(writer, v.Creds);
                writer.WritePropertyName("data"); serializer.Serialize(writer, v.Data);
                writer.WriteEndObject();
            }
            /// <summary>
            /// Loads the whole object first so fields can be read by name in any order. Extra keys
            /// are ignored. A missing "creds" or "data" key makes the indexer return null, and
            /// CreateReader then throws.
            /// </summary>
            public override InCreate ReadJson(JsonReader reader, Type objectType, InCreate existingValue, bool hasExistingValue, JsonSerializer serializer) {
                var obj = JObject.Load(reader);

                var Creds = serializer.Deserialize<FacebookCresdData>(obj["creds"].CreateReader());
var Data = serializer.Deserialize<FacebookAdSetData>(obj["data"].CreateReader());
                return new InCreate(Creds, Data);
            }
        }


        /// <summary>
        /// Input of "fetchById": credentials and the id of one ad set. The reply is that ad set's
        /// data.
        /// </summary>
        [JsonConverter(typeof(InFetchById_JsonNetConverter))]
        public class InFetchById {
            public InFetchById() { }
            public InFetchById(FacebookCresdData creds, string id) {
                this.Creds = creds;
                this.Id = id;
            }
            public static readonly string RTTI_PACKAGE = "net.sylerex.adhawk.facebook.FacebookAdSetService";
            public static readonly string RTTI_CLASSNAME = "InFetchById";
            public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.adhawk.facebook.FacebookAdSetService.InFetchById";

            public string GetPackageName() { return RTTI_PACKAGE; }
            public string GetClassName() { return RTTI_CLASSNAME; }
            public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
            public FacebookCresdData Creds { get; set; }
            public string Id { get; set; }
        }

        public class InFetchById_JsonNetConverter : JsonNetConverter<InFetchById> {
            public override void WriteJson(JsonWriter writer, InFetchById v, JsonSerializer serializer) {
                writer.WriteStartObject();
                writer.WritePropertyName("creds"); serializer.Serialize(writer, v.Creds);
                // Id is written even when null, so the key is always present for ReadJson to find.
                writer.WritePropertyName("id"); writer.WriteValue(v.Id);
                writer.WriteEndObject();
            }
            public override InFetchById ReadJson(JsonReader reader, Type objectType, InFetchById existingValue, bool hasExistingValue, JsonSerializer serializer) {
                var obj = JObject.Load(reader);

                var Creds = serializer.Deserialize<FacebookCresdData>(obj["creds"].CreateReader());
// A JSON null id reads back as null.
var Id = obj["id"].Value<string>();
                return new InFetchById(Creds, Id);
            }
        }


        /// <summary>
        /// Input of "update": credentials, the id of the ad set to change and the new data. The
        /// server replies with ad set data.
        /// </summary>
        [JsonConverter(typeof(InUpdate_JsonNetConverter))]
        public class InUpdate {
            public InUpdate() { }
            public InUpdate(FacebookCresdData creds, string id, FacebookAdSetData data) {
                this.Creds = creds;
                this.Id = id;
                this.Data = data;
            }
            public static readonly string RTTI_PACKAGE = "net.sylerex.adhawk.facebook.FacebookAdSetService";
            public static readonly string RTTI_CLASSNAME = "InUpdate";
            public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.adhawk.facebook.FacebookAdSetService.InUpdate";

            public string GetPackageName() { return RTTI_PACKAGE; }
            public string GetClassName() { return RTTI_CLASSNAME; }
            public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
            public FacebookCresdData Creds { get; set; }
            public string Id { get; set; }
            public FacebookAdSetData Data { get; set; }
        }

        public class InUpdate_JsonNetConverter : JsonNetConverter<InUpdate> {
            public override void WriteJson(JsonWriter writer, InUpdate v, JsonSerializer serializer) {
                writer.WriteStartObject();
                writer.WritePropertyName("creds"); serializer.Serialize(writer, v.Creds);
                writer.WritePropertyName("id"); writer.WriteValue(v.Id);
                writer.WritePropertyName("data"); serializer.Serialize(writer, v.Data);
                writer.WriteEndObject();
            }
            /// <summary>
            /// Reads the same three keys WriteJson writes. Each key is required, because a missing
            /// nested key throws at CreateReader.
            /// </summary>
            public override InUpdate ReadJson(JsonReader reader, Type objectType, InUpdate existingValue, bool hasExistingValue, JsonSerializer serializer) {
                var obj = JObject.Load(reader);

                var Creds = serializer.Deserialize<FacebookCresdData>(obj["creds"].CreateReader());
var Id = obj["id"].Value<string>();
var Data = serializer.Deserialize<FacebookAdSetData>(obj["data"].CreateReader());
                return new InUpdate(Creds, Id, Data);
            }
        }


        /// <summary>
        /// Input of "getAll": credentials plus an ad set data object under "data", handed to the
        /// server as is. The reply is a list of ad set data.
        /// </summary>
        [JsonConverter(typeof(InGetAll_JsonNetConverter))]
        public class InGetAll {
            public InGetAll() { }
            public InGetAll(FacebookCresdData creds, FacebookAdSetData data) {
                this.Creds = creds;
                this.Data = data;
            }
            public static readonly string RTTI_PACKAGE = "net.sylerex.adhawk.facebook.FacebookAdSetService";
            public static readonly string RTTI_CLASSNAME = "InGetAll";
            public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.adhawk.facebook.FacebookAdSetService.InGetAll";

            public string GetPackageName() { return RTTI_PACKAGE; }
            public string GetClassName() { return RTTI_CLASSNAME; }
            public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
            public FacebookCresdData Creds { get; set; }
            public FacebookAdSetData Data { get; set; }
        }

        public class InGetAll_JsonNetConverter : JsonNetConverter<InGetAll> {
            public override void WriteJson(JsonWriter writer, InGetAll v, JsonSerializer serializer) {
                writer.WriteStartObject();
                writer.WritePropertyName("creds"); serializer.Serialize(writer, v.Creds);
                writer.WritePropertyName("data"); serializer.Serialize(writer, v.Data);
                writer.WriteEndObject();
            }
            public override InGetAll ReadJson(JsonReader reader, Type objectType, InGetAll existingValue, bool hasExistingValue, JsonSerializer serializer) {
                var obj = JObject.Load(reader);

                var Creds = serializer.Deserialize<FacebookCresdData>(obj["creds"].CreateReader());
var Data = serializer.Deserialize<FacebookAdSetData>(obj["data"].CreateReader());
                return new InGetAll(Creds, Data);
            }
        }


        /// <summary>
        /// Input of "deleteById": same fields and JSON shape as InFetchById, but the server replies
        /// with a bool.
        /// </summary>
        [JsonConverter(typeof(InDeleteById_JsonNetConverter))]
        public class InDeleteById {
            public InDeleteById() { }
            public InDeleteById(FacebookCresdData creds, string id) {
                this.Creds = creds;
                this.Id = id;
            }
            public static readonly string RTTI_PACKAGE = "net.sylerex.adhawk.facebook.FacebookAdSetService";
            public static readonly string RTTI_CLASSNAME = "InDeleteById";
            public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.adhawk.facebook.FacebookAdSetService.InDeleteById";

            public string GetPackageName() { return RTTI_PACKAGE; }
            public string GetClassName() { return RTTI_CLASSNAME; }
            public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
            public FacebookCresdData Creds { get; set; }
            public string Id { get; set; }
        }

        public class InDeleteById_JsonNetConverter : JsonNetConverter<InDeleteById> {
            public override void WriteJson(JsonWriter writer, InDeleteById v, JsonSerializer serializer) {
                writer.WriteStartObject();
                writer.WritePropertyName("creds"); serializer.Serialize(writer, v.Creds);
                writer.WritePropertyName("id"); writer.WriteValue(v.Id);
                writer.WriteEndObject();
            }
            public override InDeleteById ReadJson(JsonReader reader, Type objectType, InDeleteById existingValue, bool hasExistingValue, JsonSerializer serializer) {
                var obj = JObject.Load(reader);

                var Creds = serializer.Deserialize<FacebookCresdData>(obj["creds"].CreateReader());
var Id = obj["id"].Value<string>();
                return new InDeleteById(Creds, Id);
            }
        }
    }
    #endregion

    #region Clients And Services

    
    
    /// <summary>
    /// Client whose calls deliver results only through the callbacks, never as return values. C is
    /// restricted to reference types so that every ctx parameter can default to null.
    /// </summary>
    public class FacebookAdSetServiceClientGeneric<C> : IFacebookAdSetServiceClient<C> where C : class, IClientTransportContext {
        public FacebookAdSetServiceClientGeneric(IClientTransport<C> t) {
            this.Transport = t;
        }

        public IClientTransport<C> Transport { get; private set; }
        /// <summary>
        /// Replaces the transport given to the constructor with an HTTP one: blocking picks
        /// SyncHttpTransportGeneric, otherwise AsyncHttpTransportGeneric. Endpoint, marshaller and
        /// timeout are passed to either one unchanged.
        /// </summary>
        public void SetHTTPTransport(string endpoint, IJsonMarshaller marshaller, bool blocking = false, int timeout = 60) {
            this.Transport = blocking ?
                (IClientTransport<C>)new SyncHttpTransportGeneric<C>(endpoint, marshaller, timeout) :
                (IClientTransport<C>)new AsyncHttpTransportGeneric<C>(endpoint, marshaller, timeout);
        }
        
        /// <summary>
        /// Wraps the arguments in an InCreate and sends it as method "create". onSuccess receives
        /// the server's bool and onFailure receives an exception. onAny and ctx are optional and
        /// are passed through as given.
        /// </summary>
        public void Create(FacebookCresdData creds, FacebookAdSetData data, Action<bool> onSuccess, Action<System.Exception> onFailure, Action onAny = null, C ctx = null) {
            var __input = new FacebookAdSetService.InCreate(creds, data);            
            // The service and method strings select the handler on the receiving side and must
            // equal the names the dispatcher switches on.
            Transport.Send<FacebookAdSetService.InCreate, bool>("FacebookAdSetService", "create", __input, 
                new ClientTransportCallback<bool>(onSuccess, onFailure, onAny),
                ctx
            );
        }
        /// <summary>
        /// Sent as "fetchById"; onSuccess receives the ad set data returned by the server.
        /// </summary>
        public void FetchById(FacebookCresdData creds, string id, Action<FacebookAdSetData> onSuccess, Action<System.Exception> onFailure, Action onAny = null, C ctx = null) {
            var __input = new FacebookAdSetService.InFetchById(creds, id);            
            Transport.Send<FacebookAdSetService.InFetchById, FacebookAdSetData>("FacebookAdSetService", "fetchById", __input, 
                new ClientTransportCallback<FacebookAdSetData>(onSuccess, onFailure, onAny),
                ctx
            );
        }
        /// <summary>
        /// Sent as "update" with id and data; onSuccess receives the ad set data returned by the
        /// server.
        /// </summary>
        public void Update(FacebookCresdData creds, string id, FacebookAdSetData data, Action<FacebookAdSetData> onSuccess, Action<System.Exception> onFailure, Action onAny = null, C ctx = null) {
            var __input = new FacebookAdSetService.InUpdate(creds, id, data);            
            Transport.Send<FacebookAdSetService.InUpdate, FacebookAdSetData>("FacebookAdSetService", "update", __input, 
                new ClientTransportCallback<FacebookAdSetData>(onSuccess, onFailure, onAny),
                ctx
            );
        }
        /// <summary>
        /// Sent as "getAll"; onSuccess receives the whole list in one callback.
        /// </summary>
        public void GetAll(FacebookCresdData creds, FacebookAdSetData data, Action<List<FacebookAdSetData>> onSuccess, Action<System.Exception> onFailure, Action onAny = null, C ctx = null) {
            var __input = new FacebookAdSetService.InGetAll(creds, data);            
            Transport.Send<FacebookAdSetService.InGetAll, List<FacebookAdSetData>>("FacebookAdSetService", "getAll", __input, 
                new ClientTransportCallback<List<FacebookAdSetData>>(onSuccess, onFailure, onAny),
                ctx
            );
        }
        /// <summary>
        /// Sent as "deleteById"; onSuccess receives the server's bool.
        /// </summary>
        public void DeleteById(FacebookCresdData creds, string id, Action<bool> onSuccess, Action<System.Exception> onFailure, Action onAny = null, C ctx = null) {
            var __input = new FacebookAdSetService.InDeleteById(creds, id);            
            Transport.Send<FacebookAdSetService.InDeleteById, bool>("FacebookAdSetService", "deleteById", __input, 
                new ClientTransportCallback<bool>(onSuccess, onFailure, onAny),
                ctx
            );
        }
    }
    /// <summary>
    /// Non-generic form fixed to the base context interface, for callers that need no custom
    /// context type.
    /// </summary>
    public class FacebookAdSetServiceClient : FacebookAdSetServiceClientGeneric<IClientTransportContext> {
        public FacebookAdSetServiceClient(IClientTransport<IClientTransportContext> t) : base(t) {}
    }
    /// <summary>
    /// Server-side router: maps a method name plus a payload of type D to a call on the wrapped
    /// server, and marshals the return value back into D. It holds no state beyond the marshaller
    /// and server given at construction.
    /// </summary>
    public class FacebookAdSetServiceDispatcher<C, D>: IServiceDispatcher<C, D> {
        protected IMarshaller<D> marshaller;
        /// <summary>
        /// Protected so that a subclass can point it at itself after the base constructor has run.
        /// </summary>
        protected IFacebookAdSetServiceServer<C> server;

        public FacebookAdSetServiceDispatcher(IMarshaller<D> marshaller, IFacebookAdSetServiceServer<C> server) {
            this.marshaller = marshaller;
            this.server = server;
        }

        public string GetSupportedService() { return "FacebookAdSetService"; }
        public string[] GetSupportedMethods() { return FacebookAdSetServiceDispatcher<C,D>.methods; }

        /// <summary>
        /// Must list exactly the cases handled in Dispatch. The field is static per closed generic
        /// type, and GetSupportedMethods returns this same array instance to every caller.
        /// </summary>
        static readonly string[] methods = { "create", "fetchById", "update", "getAll", "deleteById" };
        /// <summary>
        /// Example: method "fetchById" unmarshals data as InFetchById, calls server.FetchById(ctx,
        /// creds, id) and returns the marshalled FacebookAdSetData. The comparison is
        /// case-sensitive, so "FetchById" falls to the default branch.
        /// </summary>
        public D Dispatch(C ctx, string method, D data) {
            switch (method) {  
                case "create": {
                    var __inputData = marshaller.Unmarshal<FacebookAdSetService.InCreate>(data);
                    return marshaller.Marshal(server.Create(ctx, __inputData.Creds, __inputData.Data));
                }
                case "fetchById": {
                    var __inputData = marshaller.Unmarshal<FacebookAdSetService.InFetchById>(data);
                    return marshaller.Marshal(server.FetchById(ctx, __inputData.Creds, __inputData.Id));
                }
                case "update": {
                    var __inputData = marshaller.Unmarshal<FacebookAdSetService.InUpdate>(data);
                    return marshaller.Marshal(server.Update(ctx, __inputData.Creds, __inputData.Id, __inputData.Data));
                }
                case "getAll": {
                    var __inputData = marshaller.Unmarshal<FacebookAdSetService.InGetAll>(data);
                    return marshaller.Marshal(server.GetAll(ctx, __inputData.Creds, __inputData.Data));
                }
                case "deleteById": {
                    var __inputData = marshaller.Unmarshal<FacebookAdSetService.InDeleteById>(data);
                    return marshaller.Marshal(server.DeleteById(ctx, __inputData.Creds, __inputData.Id));
                }
                default:
                    // An unknown name raises DispatcherException instead of returning a payload.
                    throw new DispatcherException(String.Format("Method {0} is not supported by FacebookAdSetServiceDispatcher.", method));
            }
        }
    }


    /// <summary>
    /// Base for implementing the service in one object: a subclass overrides the virtual handlers
    /// and inherits Dispatch, which calls back into them.
    /// </summary>
    public abstract class FacebookAdSetServiceServer<C, D> : FacebookAdSetServiceDispatcher<C, D>, IFacebookAdSetServiceServer<C> {
        /// <summary>
        /// The base receives null because "this" cannot be passed in a constructor initializer. The
        /// field is set to this object right after, so Dispatch works only once construction has
        /// finished.
        /// </summary>
        public FacebookAdSetServiceServer(IMarshaller<D> marshaller) : base(marshaller, null) {
            this.server = (IFacebookAdSetServiceServer<C>)this;
        }

        /// <summary>
        /// A handler that is not overridden returns false or null to the caller instead of
        /// throwing.
        /// </summary>
        public virtual bool Create(C ctx, FacebookCresdData creds, FacebookAdSetData data) { return default(bool); }
public virtual FacebookAdSetData FetchById(C ctx, FacebookCresdData creds, string id) { return default(FacebookAdSetData); }
public virtual FacebookAdSetData Update(C ctx, FacebookCresdData creds, string id, FacebookAdSetData data) { return default(FacebookAdSetData); }
public virtual List<FacebookAdSetData> GetAll(C ctx, FacebookCresdData creds, FacebookAdSetData data) { return default(List<FacebookAdSetData>); }
public virtual bool DeleteById(C ctx, FacebookCresdData creds, string id) { return default(bool); }
    }
    #endregion
}
