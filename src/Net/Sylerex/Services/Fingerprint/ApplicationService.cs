/*
 * Carries the six ApplicationService operations (delete, update, create, createWithId, fetch,
 * list) between a client and a server as JSON. Each operation has a request class whose Json.NET
 * converter fixes the wire field names, and some shared data types (AppsListResponse,
 * BrowserAliasData, Context, ContextData) are encoded the same way. The client wraps a call's
 * arguments in the matching request and hands it to its transport together with the service name
 * and method name. On the server side, the dispatcher takes that method name, unmarshals the
 * request and calls the server implementation with its fields, then marshals the returned Either.
 * The method-name strings in the client's Send calls, the dispatcher's methods array and its
 * switch cases must stay identical for a call to be routed.
 */
#pragma warning disable 0105

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace Net.Sylerex.Services.Fingerprint {

using InDelete = ApplicationService.InDelete;
using InUpdate = ApplicationService.InUpdate;
using InCreate = ApplicationService.InCreate;
using InCreateWithId = ApplicationService.InCreateWithId;
using InFetch = ApplicationService.InFetch;
using InList = ApplicationService.InList;
/// <summary>
/// Static holder for the request payloads. The aliases above the class let the client and
/// dispatcher refer to them by short name. Each request pairs with a converter that writes a flat
/// JSON object and reads it back through a JObject, so field order on the wire does not matter.
/// </summary>
public static class ApplicationService{
    /// <summary>
    /// The attribute binds the converter to the type, so any JsonSerializer handling an InDelete,
    /// including one nested inside another payload, goes through InDelete_JsonNetConverter instead
    /// of reflection.
    /// </summary>
    [JsonConverter(typeof(ApplicationService.InDelete_JsonNetConverter))]
    public class InDelete{
        /// <summary>
        /// Every request class in ApplicationService shares this package string; only the class
        /// name differs between them.
        /// </summary>
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.fingerprint.ApplicationService";
        public static readonly string RTTI_CLASSNAME = "InDelete";
        /// <summary>
        /// The full name is the package, a dot, then the class name:
        /// "net.sylerex.services.fingerprint.ApplicationService" + "." + "InDelete".
        /// </summary>
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.fingerprint.ApplicationService.InDelete";
        /// <summary>
        /// The parameterless constructor leaves Id at its default, so an instance built this way
        /// must have Id set before it is written.
        /// </summary>
        public InDelete(){}
        public InDelete(
            Net.Sylerex.Services.Shared.AppId id
        ){
            this.Id = id;
        }
        public string GetPackageName(){return RTTI_PACKAGE;}
        public string GetClassName(){return RTTI_CLASSNAME;}
        public string GetFullClassName(){return RTTI_FULLCLASSNAME;}
        public Net.Sylerex.Services.Shared.AppId Id { get; set; }
    }
    /// <summary>
    /// The delete payload is a single-field object: {"id": "&lt;AppId as string&gt;"}.
    /// </summary>
    public class InDelete_JsonNetConverter : IRT.Marshaller.JsonNetConverter<InDelete> {
        public InDelete_JsonNetConverter(){}

        public override void WriteJson(JsonWriter writer, InDelete v, JsonSerializer serializer) {
            writer.WriteStartObject();
            writer.WritePropertyName("id");
            // The id goes out as its string form, and ReadJson turns it back with AppId.From, so
            // AppId's ToString and From must agree on one text format for a round trip to work.
            writer.WriteValue(v.Id.ToString());
            writer.WriteEndObject();

        }

        /// <summary>
        /// Loads the whole object first, so properties may arrive in any order and unknown ones are
        /// ignored. existingValue is never reused; a new InDelete is always returned.
        /// </summary>
        public override InDelete ReadJson(JsonReader reader, Type objectType, InDelete existingValue, bool hasExistingValue, JsonSerializer serializer) {
            JObject jo = JObject.Load(reader);

            // A missing "id" makes the JValue cast yield null, and the Value call then throws, so
            // the field is required. A non-scalar "id" fails the cast itself.
            Net.Sylerex.Services.Shared.AppId f_id = Net.Sylerex.Services.Shared.AppId.From(((JValue)jo["id"]).Value<string>());

            return new InDelete(
                f_id
            );

        }
    }


    /// <summary>
    /// Update request: the target id plus the full replacement ApplicationData, sent as {"id": ...,
    /// "data": {...}}.
    /// </summary>
    [JsonConverter(typeof(ApplicationService.InUpdate_JsonNetConverter))]
    public class InUpdate{
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.fingerprint.ApplicationService";
        public static readonly string RTTI_CLASSNAME = "InUpdate";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.fingerprint.ApplicationService.InUpdate";
        public InUpdate(){}
        public InUpdate(
            Net.Sylerex.Services.Shared.AppId id,
            ApplicationData data
        ){
            this.Id = id;
            this.Data = data;
        }
        public string GetPackageName(){return RTTI_PACKAGE;}
        public string GetClassName(){return RTTI_CLASSNAME;}
        public string GetFullClassName(){return RTTI_FULLCLASSNAME;}
        public Net.Sylerex.Services.Shared.AppId Id { get; set; }
        public ApplicationData Data { get; set; }
    }
    public class InUpdate_JsonNetConverter : IRT.Marshaller.JsonNetConverter<InUpdate> {
        public InUpdate_JsonNetConverter(){}

        public override void WriteJson(JsonWriter writer, InUpdate v, JsonSerializer serializer) {
            writer.WriteStartObject();
            writer.WritePropertyName("id");
            writer.WriteValue(v.Id.ToString());
            writer.WritePropertyName("data");
            // Data is serialized through the serializer, so ApplicationData's own converter or
            // contract decides its nested shape.
            serializer.Serialize(writer, v.Data);
            writer.WriteEndObject();

        }

        public override InUpdate ReadJson(JsonReader reader, Type objectType, InUpdate existingValue, bool hasExistingValue, JsonSerializer serializer) {
            JObject jo = JObject.Load(reader);

            // CreateReader gives a reader over just the "data" subtree for the nested deserialize.
            // If "data" is absent, jo["data"] is null and this line throws.
            ApplicationData f_data = serializer.Deserialize<ApplicationData>(jo["data"].CreateReader());
            Net.Sylerex.Services.Shared.AppId f_id = Net.Sylerex.Services.Shared.AppId.From(((JValue)jo["id"]).Value<string>());

            return new InUpdate(
                f_id,f_data
            );

        }
    }


    /// <summary>
    /// Create request: carries only ApplicationData and no id, unlike InCreateWithId.
    /// </summary>
    [JsonConverter(typeof(ApplicationService.InCreate_JsonNetConverter))]
    public class InCreate{
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.fingerprint.ApplicationService";
        public static readonly string RTTI_CLASSNAME = "InCreate";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.fingerprint.ApplicationService.InCreate";
        public InCreate(){}
        public InCreate(
            ApplicationData data
        ){
            this.Data = data;
        }
        public string GetPackageName(){return RTTI_PACKAGE;}
        public string GetClassName(){return RTTI_CLASSNAME;}
        public string GetFullClassName(){return RTTI_FULLCLASSNAME;}
        public ApplicationData Data { get; set; }
    }
    public class InCreate_JsonNetConverter : IRT.Marshaller.JsonNetConverter<InCreate> {
        public InCreate_JsonNetConverter(){}

        public override void WriteJson(JsonWriter writer, InCreate v, JsonSerializer serializer) {
            writer.WriteStartObject();
            writer.WritePropertyName("data");
            // The payload is {"data": {...}} with ApplicationData encoded by its own converter.
            serializer.Serialize(writer, v.Data);
            writer.WriteEndObject();

        }

        public override InCreate ReadJson(JsonReader reader, Type objectType, InCreate existingValue, bool hasExistingValue, JsonSerializer serializer) {
            JObject jo = JObject.Load(reader);

            ApplicationData f_data = serializer.Deserialize<ApplicationData>(jo["data"].CreateReader());

            return new InCreate(
                f_data
            );

        }
    }


    /// <summary>
    /// Same fields and wire shape as InUpdate; the two differ only in the method name they travel
    /// under ("createWithId" versus "update").
    /// </summary>
    [JsonConverter(typeof(ApplicationService.InCreateWithId_JsonNetConverter))]
    public class InCreateWithId{
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.fingerprint.ApplicationService";
        public static readonly string RTTI_CLASSNAME = "InCreateWithId";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.fingerprint.ApplicationService.InCreateWithId";
        public InCreateWithId(){}
        public InCreateWithId(
            Net.Sylerex.Services.Shared.AppId id,
            ApplicationData data
        ){
            this.Id = id;
            this.Data = data;
        }
        public string GetPackageName(){return RTTI_PACKAGE;}
        public string GetClassName(){return RTTI_CLASSNAME;}
        public string GetFullClassName(){return RTTI_FULLCLASSNAME;}
        public Net.Sylerex.Services.Shared.AppId Id { get; set; }
        public ApplicationData Data { get; set; }
    }
    public class InCreateWithId_JsonNetConverter : IRT.Marshaller.JsonNetConverter<InCreateWithId> {
        public InCreateWithId_JsonNetConverter(){}

        public override void WriteJson(JsonWriter writer, InCreateWithId v, JsonSerializer serializer) {
            writer.WriteStartObject();
            writer.WritePropertyName("id");
            writer.WriteValue(v.Id.ToString());
            writer.WritePropertyName("data");
            serializer.Serialize(writer, v.Data);
            writer.WriteEndObject();

        }

        public override InCreateWithId ReadJson(JsonReader reader, Type objectType, InCreateWithId existingValue, bool hasExistingValue, JsonSerializer serializer) {
            JObject jo = JObject.Load(reader);

            ApplicationData f_data = serializer.Deserialize<ApplicationData>(jo["data"].CreateReader());
            Net.Sylerex.Services.Shared.AppId f_id = Net.Sylerex.Services.Shared.AppId.From(((JValue)jo["id"]).Value<string>());

            return new InCreateWithId(
                f_id,f_data
            );

        }
    }


    /// <summary>
    /// Fetch request: an id plus the noCache flag, which is passed unchanged to the server's Fetch.
    /// </summary>
    [JsonConverter(typeof(ApplicationService.InFetch_JsonNetConverter))]
    public class InFetch{
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.fingerprint.ApplicationService";
        public static readonly string RTTI_CLASSNAME = "InFetch";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.fingerprint.ApplicationService.InFetch";
        public InFetch(){}
        public InFetch(
            Net.Sylerex.Services.Shared.AppId id,
            bool noCache
        ){
            this.Id = id;
            this.NoCache = noCache;
        }
        public string GetPackageName(){return RTTI_PACKAGE;}
        public string GetClassName(){return RTTI_CLASSNAME;}
        public string GetFullClassName(){return RTTI_FULLCLASSNAME;}
        public Net.Sylerex.Services.Shared.AppId Id { get; set; }
        public bool NoCache { get; set; }
    }
    public class InFetch_JsonNetConverter : IRT.Marshaller.JsonNetConverter<InFetch> {
        public InFetch_JsonNetConverter(){}

        public override void WriteJson(JsonWriter writer, InFetch v, JsonSerializer serializer) {
            writer.WriteStartObject();
            writer.WritePropertyName("id");
            writer.WriteValue(v.Id.ToString());
            writer.WritePropertyName("noCache");
            // noCache is written as a JSON boolean, not a string, and ReadJson reads it back with
            // Value<bool>.
            writer.WriteValue(v.NoCache);
            writer.WriteEndObject();

        }

        public override InFetch ReadJson(JsonReader reader, Type objectType, InFetch existingValue, bool hasExistingValue, JsonSerializer serializer) {
            JObject jo = JObject.Load(reader);

            // "noCache" is required on read: when it is absent, the cast yields null and the Value
            // call throws, instead of defaulting to false.
            bool f_noCache = ((JValue)jo["noCache"]).Value<bool>();
            Net.Sylerex.Services.Shared.AppId f_id = Net.Sylerex.Services.Shared.AppId.From(((JValue)jo["id"]).Value<string>());

            return new InFetch(
                f_id,f_noCache
            );

        }
    }


    /// <summary>
    /// List request: wraps an OffsetLimit, which is encoded by its own converter under
    /// "pagination".
    /// </summary>
    [JsonConverter(typeof(ApplicationService.InList_JsonNetConverter))]
    public class InList{
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.fingerprint.ApplicationService";
        public static readonly string RTTI_CLASSNAME = "InList";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.fingerprint.ApplicationService.InList";
        public InList(){}
        public InList(
            Net.Sylerex.Services.Shared.OffsetLimit pagination
        ){
            this.Pagination = pagination;
        }
        public string GetPackageName(){return RTTI_PACKAGE;}
        public string GetClassName(){return RTTI_CLASSNAME;}
        public string GetFullClassName(){return RTTI_FULLCLASSNAME;}
        public Net.Sylerex.Services.Shared.OffsetLimit Pagination { get; set; }
    }
    public class InList_JsonNetConverter : IRT.Marshaller.JsonNetConverter<InList> {
        public InList_JsonNetConverter(){}

        public override void WriteJson(JsonWriter writer, InList v, JsonSerializer serializer) {
            writer.WriteStartObject();
            writer.WritePropertyName("pagination");
            serializer.Serialize(writer, v.Pagination);
            writer.WriteEndObject();

        }

        public override InList ReadJson(JsonReader reader, Type objectType, InList existingValue, bool hasExistingValue, JsonSerializer serializer) {
            JObject jo = JObject.Load(reader);

            // If "pagination" is absent, jo["pagination"] is null and CreateReader throws, so
            // callers must always send it.
            Net.Sylerex.Services.Shared.OffsetLimit f_pagination = serializer.Deserialize<Net.Sylerex.Services.Shared.OffsetLimit>(jo["pagination"].CreateReader());

            return new InList(
                f_pagination
            );

        }
    }
}


/// <summary>
/// Client side of the service. C is restricted to reference types so the optional ctx parameter can
/// default to null. Each call builds a request, then sends it with the service name
/// "ApplicationService" and a method name. The transport receives the response or failure and
/// reports it through the supplied callbacks.
/// </summary>
public class ApplicationServiceClientGeneric<C>: IApplicationServiceClient<C> where C: class, IRT.Transport.Client.IClientTransportContext{
    /// <summary>
    /// The private setter means only the constructor and SetHTTPTransport can replace the
    /// transport.
    /// </summary>
    public IRT.Transport.Client.IClientTransport<C> Transport { get; private set; }
    public ApplicationServiceClientGeneric(IRT.Transport.Client.IClientTransport<C> t){
        this.Transport = t;
    }

    /// <summary>
    /// Replaces the current transport with an HTTP one. blocking selects the synchronous transport,
    /// and otherwise the asynchronous one is used. Both get the same endpoint, marshaller and
    /// timeout, with 60 passed when timeout is not given.
    /// </summary>
    public void SetHTTPTransport(string endpoint, IRT.Marshaller.IJsonMarshaller marshaller, bool blocking = false, int timeout = 60){
        if(blocking){
            Transport = new IRT.Transport.Client.SyncHttpTransportGeneric<C>(endpoint, marshaller, timeout);
        } else {
            Transport = new IRT.Transport.Client.AsyncHttpTransportGeneric<C>(endpoint, marshaller, timeout);
        }
    }

    /// <summary>
    /// The success callback receives an Either, so a service-level GenericFailure arrives through
    /// onSuccess as a value. onFailure receives exceptions raised by the transport, and onAny is
    /// handed to the callback alongside them.
    /// </summary>
    public void Delete(Net.Sylerex.Services.Shared.AppId id, System.Action<IRT.Either<Net.Sylerex.Services.Shared.GenericFailure, Application>> onSuccess, System.Action<System.Exception> onFailure, System.Action onAny = null, C ctx = null ){
        InDelete request = new InDelete(
            id
        );
        // The string "delete" must equal the dispatcher's case label; a mismatch reaches the
        // server as an unsupported method.
        Transport.Send<InDelete, IRT.Either<Net.Sylerex.Services.Shared.GenericFailure, Application>>("ApplicationService", "delete", request, new IRT.Transport.Client.ClientTransportCallback<IRT.Either<Net.Sylerex.Services.Shared.GenericFailure, Application>>(onSuccess, onFailure, onAny), ctx);
    }
    public void Update(Net.Sylerex.Services.Shared.AppId id, ApplicationData data, System.Action<IRT.Either<Net.Sylerex.Services.Shared.GenericFailure, Application>> onSuccess, System.Action<System.Exception> onFailure, System.Action onAny = null, C ctx = null ){
        InUpdate request = new InUpdate(
            id,
            data
        );
        // Sent under "update"; the request carries id and data in that order, matching InUpdate's
        // constructor.
        Transport.Send<InUpdate, IRT.Either<Net.Sylerex.Services.Shared.GenericFailure, Application>>("ApplicationService", "update", request, new IRT.Transport.Client.ClientTransportCallback<IRT.Either<Net.Sylerex.Services.Shared.GenericFailure, Application>>(onSuccess, onFailure, onAny), ctx);
    }
    public void Create(ApplicationData data, System.Action<IRT.Either<Net.Sylerex.Services.Shared.GenericFailure, Application>> onSuccess, System.Action<System.Exception> onFailure, System.Action onAny = null, C ctx = null ){
        InCreate request = new InCreate(
            data
        );
        // Sent under "create" with only the data; no id travels with this request.
        Transport.Send<InCreate, IRT.Either<Net.Sylerex.Services.Shared.GenericFailure, Application>>("ApplicationService", "create", request, new IRT.Transport.Client.ClientTransportCallback<IRT.Either<Net.Sylerex.Services.Shared.GenericFailure, Application>>(onSuccess, onFailure, onAny), ctx);
    }
    public void CreateWithId(Net.Sylerex.Services.Shared.AppId id, ApplicationData data, System.Action<IRT.Either<Net.Sylerex.Services.Shared.GenericFailure, Application>> onSuccess, System.Action<System.Exception> onFailure, System.Action onAny = null, C ctx = null ){
        InCreateWithId request = new InCreateWithId(
            id,
            data
        );
        // Sent under "createWithId"; its payload has the same shape as an update, so only this
        // name tells the server which operation to run.
        Transport.Send<InCreateWithId, IRT.Either<Net.Sylerex.Services.Shared.GenericFailure, Application>>("ApplicationService", "createWithId", request, new IRT.Transport.Client.ClientTransportCallback<IRT.Either<Net.Sylerex.Services.Shared.GenericFailure, Application>>(onSuccess, onFailure, onAny), ctx);
    }
    public void Fetch(Net.Sylerex.Services.Shared.AppId id, bool noCache, System.Action<IRT.Either<Net.Sylerex.Services.Shared.GenericFailure, Application>> onSuccess, System.Action<System.Exception> onFailure, System.Action onAny = null, C ctx = null ){
        InFetch request = new InFetch(
            id,
            noCache
        );
        // Sent under "fetch"; noCache travels as a boolean field of the request.
        Transport.Send<InFetch, IRT.Either<Net.Sylerex.Services.Shared.GenericFailure, Application>>("ApplicationService", "fetch", request, new IRT.Transport.Client.ClientTransportCallback<IRT.Either<Net.Sylerex.Services.Shared.GenericFailure, Application>>(onSuccess, onFailure, onAny), ctx);
    }
    /// <summary>
    /// The only call whose success type is AppsListResponse instead of a single Application.
    /// </summary>
    public void List(Net.Sylerex.Services.Shared.OffsetLimit pagination, System.Action<IRT.Either<Net.Sylerex.Services.Shared.GenericFailure, AppsListResponse>> onSuccess, System.Action<System.Exception> onFailure, System.Action onAny = null, C ctx = null ){
        InList request = new InList(
            pagination
        );
        Transport.Send<InList, IRT.Either<Net.Sylerex.Services.Shared.GenericFailure, AppsListResponse>>("ApplicationService", "list", request, new IRT.Transport.Client.ClientTransportCallback<IRT.Either<Net.Sylerex.Services.Shared.GenericFailure, AppsListResponse>>(onSuccess, onFailure, onAny), ctx);
    }

}

/// <summary>
/// Fixes the context type to the base transport-context interface for callers that need no custom
/// context.
/// </summary>
public class ApplicationServiceClient : ApplicationServiceClientGeneric<IRT.Transport.Client.IClientTransportContext> {
    public ApplicationServiceClient(IRT.Transport.Client.IClientTransport<IRT.Transport.Client.IClientTransportContext> t) : base(t){}
}

/// <summary>
/// Routes a raw request to a server implementation. C is the per-call context and D is the
/// marshaller's wire representation. For each call, Dispatch unmarshals D into the request type for
/// the method, calls the server, and marshals the returned Either back into D.
/// </summary>
public class ApplicationServiceDispatcher<C,D>: IRT.IServiceDispatcher<C, D>{
    protected IApplicationServiceServer<C> server;
    protected IRT.Marshaller.IMarshaller<D> marshaller;

    public ApplicationServiceDispatcher(IRT.Marshaller.IMarshaller<D> marshaller, IApplicationServiceServer<C> server){this.marshaller = marshaller;this.server = server;}

    /// <summary>
    /// Must list exactly the names handled in Dispatch's switch; adding an operation means
    /// extending both this array and the switch.
    /// </summary>
    private static readonly string[] methods = { 
        "delete",
        "update",
        "create",
        "createWithId",
        "fetch",
        "list" };

    public string GetSupportedService(){ return "ApplicationService"; }

    /// <summary>
    /// Returns the shared static array itself, so every caller sees the same instance.
    /// </summary>
    public string[] GetSupportedMethods(){ return ApplicationServiceDispatcher<C,D>.methods; }

    /// <summary>
    /// C# string switches compare ordinally, so "Fetch" would not match "fetch". For example,
    /// method "fetch" makes this line unmarshal data as InFetch, call server.Fetch(ctx, request.Id,
    /// request.NoCache) and marshal that Either as the reply.
    /// </summary>
    public D Dispatch(C ctx, string method, D data){
        switch(method){

            case "delete":
            {
                InDelete request = this.marshaller.Unmarshal<InDelete>(data);
                // Whatever server.Delete returns is passed to Marshal unchanged.
                return this.marshaller.Marshal(server.Delete(ctx,
                    request.Id));

            }
            case "update":
            {
                InUpdate request = this.marshaller.Unmarshal<InUpdate>(data);
                return this.marshaller.Marshal(server.Update(ctx,
                    request.Id, request.Data));

            }
            case "create":
            {
                InCreate request = this.marshaller.Unmarshal<InCreate>(data);
                return this.marshaller.Marshal(server.Create(ctx,
                    request.Data));

            }
            case "createWithId":
            {
                InCreateWithId request = this.marshaller.Unmarshal<InCreateWithId>(data);
                return this.marshaller.Marshal(server.CreateWithId(ctx,
                    request.Id, request.Data));

            }
            case "fetch":
            {
                InFetch request = this.marshaller.Unmarshal<InFetch>(data);
                return this.marshaller.Marshal(server.Fetch(ctx,
                    request.Id, request.NoCache));

            }
            case "list":
            {
                InList request = this.marshaller.Unmarshal<InList>(data);
                return this.marshaller.Marshal(server.List(ctx,
                    request.Pagination));

            }
            default:
            {
                // Any name outside the six cases throws a DispatcherException naming the method,
                // instead of returning a value.
                throw new IRT.DispatcherException(String.Format("Method {0} is not supported by ApplicationServiceDispatcher.", method));

            }
        }
    }
}

/// <summary>
/// Lets a subclass be its own dispatcher: it inherits the routing in Dispatch and overrides the
/// operations it serves.
/// </summary>
public abstract class ApplicationServiceServer<C,D>: ApplicationServiceDispatcher<C, D>, IApplicationServiceServer<C> {
    /// <summary>
    /// C# forbids using this in a base-constructor argument, so null is passed first and the server
    /// field is pointed at this instance in the constructor body.
    /// </summary>
    public ApplicationServiceServer(IRT.Marshaller.IMarshaller<D> marshaller) : base(marshaller, null){
        this.server = this;
    }

    /// <summary>
    /// Subclasses override the operations they implement; an operation left as is yields null,
    /// which Dispatch hands straight to the marshaller.
    /// </summary>
    public virtual IRT.Either<Net.Sylerex.Services.Shared.GenericFailure, Application> Delete(C ctx, Net.Sylerex.Services.Shared.AppId id){
        return null;
    }
    public virtual IRT.Either<Net.Sylerex.Services.Shared.GenericFailure, Application> Update(C ctx, Net.Sylerex.Services.Shared.AppId id, ApplicationData data){
        return null;
    }
    public virtual IRT.Either<Net.Sylerex.Services.Shared.GenericFailure, Application> Create(C ctx, ApplicationData data){
        return null;
    }
    public virtual IRT.Either<Net.Sylerex.Services.Shared.GenericFailure, Application> CreateWithId(C ctx, Net.Sylerex.Services.Shared.AppId id, ApplicationData data){
        return null;
    }
    public virtual IRT.Either<Net.Sylerex.Services.Shared.GenericFailure, Application> Fetch(C ctx, Net.Sylerex.Services.Shared.AppId id, bool noCache){
        return null;
    }
    /// <summary>
    /// List is the only operation returning AppsListResponse, which wraps the application list.
    /// </summary>
    public virtual IRT.Either<Net.Sylerex.Services.Shared.GenericFailure, AppsListResponse> List(C ctx, Net.Sylerex.Services.Shared.OffsetLimit pagination){
        return null;
    }

}

/// <summary>
/// Response to list: a list of Application objects encoded as {"apps": [...]}.
/// </summary>
[JsonConverter(typeof(AppsListResponse_JsonNetConverter))]
public class AppsListResponse{
    public static readonly string RTTI_PACKAGE = "net.sylerex.services.fingerprint";
    public static readonly string RTTI_CLASSNAME = "AppsListResponse";
    public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.fingerprint.AppsListResponse";
    /// <summary>
    /// The parameterless constructor starts with an empty list, so WriteJson can iterate even if
    /// nothing was added.
    /// </summary>
    public AppsListResponse(){
        this.Apps = new System.Collections.Generic.List<Application>();
    }
    public AppsListResponse(
        System.Collections.Generic.List<Application> apps
    ){
        // Keeps the caller's list reference, so later changes to that list show up in this
        // response.
        this.Apps = apps;
    }
    public string GetPackageName(){return RTTI_PACKAGE;}
    public string GetClassName(){return RTTI_CLASSNAME;}
    public string GetFullClassName(){return RTTI_FULLCLASSNAME;}
    public System.Collections.Generic.List<Application> Apps { get; set; }
}
public class AppsListResponse_JsonNetConverter : IRT.Marshaller.JsonNetConverter<AppsListResponse> {
    public AppsListResponse_JsonNetConverter(){}

    public override void WriteJson(JsonWriter writer, AppsListResponse v, JsonSerializer serializer) {
        writer.WriteStartObject();
        writer.WritePropertyName("apps");
        writer.WriteStartArray();
        // Each element goes through the serializer, so Application's own converter shapes it. A
        // null Apps list would make this loop throw.
        foreach(Application item in v.Apps){
            serializer.Serialize(writer, item);
        }
        writer.WriteEndArray();
        writer.WriteEndObject();

    }

    public override AppsListResponse ReadJson(JsonReader reader, Type objectType, AppsListResponse existingValue, bool hasExistingValue, JsonSerializer serializer) {
        JObject jo = JObject.Load(reader);

        System.Collections.Generic.List<Application> f_apps = new System.Collections.Generic.List<Application>();
        // "apps" must be a JSON array: any other token fails the JArray cast, and a missing field
        // makes the loop throw. For {"apps":[a,b]} the loop deserializes two Applications in order
        // into f_apps.
        foreach(JToken arrayValue_1 in (JArray)jo["apps"]) {
            Application item_1 = serializer.Deserialize<Application>(arrayValue_1.CreateReader());
            f_apps.Add(item_1);
        }

        return new AppsListResponse(
            f_apps
        );

    }
}


/// <summary>
/// A type with no fields; it is always written as {} and reading it yields a new empty instance.
/// </summary>
[JsonConverter(typeof(BrowserAliasData_JsonNetConverter))]
public class BrowserAliasData{
    public static readonly string RTTI_PACKAGE = "net.sylerex.services.fingerprint";
    public static readonly string RTTI_CLASSNAME = "BrowserAliasData";
    public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.fingerprint.BrowserAliasData";
    public BrowserAliasData(){
    }
    public string GetPackageName(){return RTTI_PACKAGE;}
    public string GetClassName(){return RTTI_CLASSNAME;}
    public string GetFullClassName(){return RTTI_FULLCLASSNAME;}
}
public class BrowserAliasData_JsonNetConverter : IRT.Marshaller.JsonNetConverter<BrowserAliasData> {
    public BrowserAliasData_JsonNetConverter(){}

    public override void WriteJson(JsonWriter writer, BrowserAliasData v, JsonSerializer serializer) {
        writer.WriteStartObject();
        writer.WriteEndObject();

    }

    public override BrowserAliasData ReadJson(JsonReader reader, Type objectType, BrowserAliasData existingValue, bool hasExistingValue, JsonSerializer serializer) {
        // Skip consumes the whole incoming token, including any nested content, so the outer
        // reader continues after it instead of stopping partway through the object.
        reader.Skip();

        return new BrowserAliasData(
        );

    }
}


/// <summary>
/// A stored context: a string-to-string map, the AppId of the app that created it, a creation time
/// and its ContextId.
/// </summary>
[JsonConverter(typeof(Context_JsonNetConverter))]
public class Context{
    public static readonly string RTTI_PACKAGE = "net.sylerex.services.fingerprint";
    public static readonly string RTTI_CLASSNAME = "Context";
    public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.fingerprint.Context";
    /// <summary>
    /// The parameterless constructor creates an empty map so WriteJson can iterate even for a fresh
    /// instance.
    /// </summary>
    public Context(){
        this.Data = new System.Collections.Generic.Dictionary<string, string>();
    }
    public Context(
        System.Collections.Generic.Dictionary<string, string> data,
        Net.Sylerex.Services.Shared.AppId createdByApp,
        System.DateTime createdAt,
        ContextId id
    ){
        this.Data = data;
        this.CreatedByApp = createdByApp;
        this.CreatedAt = createdAt;
        this.Id = id;
    }
    public string GetPackageName(){return RTTI_PACKAGE;}
    public string GetClassName(){return RTTI_CLASSNAME;}
    public string GetFullClassName(){return RTTI_FULLCLASSNAME;}
    public System.Collections.Generic.Dictionary<string, string> Data { get; set; }
    public Net.Sylerex.Services.Shared.AppId CreatedByApp { get; set; }
    public System.DateTime CreatedAt { get; set; }
    public ContextId Id { get; set; }
}
public class Context_JsonNetConverter : IRT.Marshaller.JsonNetConverter<Context> {
    public Context_JsonNetConverter(){}

    public override void WriteJson(JsonWriter writer, Context v, JsonSerializer serializer) {
        writer.WriteStartObject();
        writer.WritePropertyName("data");
        writer.WriteStartObject();
        // The map is written as a nested JSON object with one property per entry; a null Data
        // would make this loop throw.
        foreach(System.Collections.Generic.KeyValuePair<string,string> item in v.Data){
            writer.WritePropertyName(item.Key.ToString());
            writer.WriteValue(item.Value);
        }
        writer.WriteEndObject();
        writer.WritePropertyName("createdByApp");
        writer.WriteValue(v.CreatedByApp.ToString());
        writer.WritePropertyName("createdAt");
        // UTC times are formatted with TsuDefault and all others with TszDefault. Reading parses
        // only with Tsz, so Tsz must accept what both write formats produce for the value to
        // round-trip.
        writer.WriteValue(v.CreatedAt.ToString(v.CreatedAt.Kind == DateTimeKind.Utc ? IRT.Marshaller.JsonNetTimeFormats.TsuDefault : IRT.Marshaller.JsonNetTimeFormats.TszDefault));
        writer.WritePropertyName("id");
        writer.WriteValue(v.Id.ToString());
        writer.WriteEndObject();

    }

    public override Context ReadJson(JsonReader reader, Type objectType, Context existingValue, bool hasExistingValue, JsonSerializer serializer) {
        JObject jo = JObject.Load(reader);

        System.Collections.Generic.Dictionary<string, string> f_data = new System.Collections.Generic.Dictionary<string, string>();
        // "data" must be a JSON object whose values are all scalars; a nested object or array
        // fails the JValue cast. JObject property names are unique, so Add does not meet a
        // duplicate key here.
        foreach (JProperty property_1 in ((JObject)jo["data"]).Properties()) {
            string tmpItem_1 = ((JValue)property_1.Value).Value<string>();
            f_data.Add(property_1.Name, tmpItem_1);
        }
        // DateTimeStyles.None and the invariant culture make the parse depend only on the Tsz
        // pattern; a string that does not match throws a FormatException.
        System.DateTime f_createdAt = DateTime.ParseExact(((JValue)jo["createdAt"]).Value<string>(), IRT.Marshaller.JsonNetTimeFormats.Tsz, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None);
        Net.Sylerex.Services.Shared.AppId f_createdByApp = Net.Sylerex.Services.Shared.AppId.From(((JValue)jo["createdByApp"]).Value<string>());
        // The id is rebuilt with ContextId.From, mirroring the ToString used in WriteJson.
        ContextId f_id = ContextId.From(((JValue)jo["id"]).Value<string>());

        return new Context(
            f_data,f_createdByApp,f_createdAt,f_id
        );

    }
}


/// <summary>
/// Only the map part of a Context, with the same nested-object encoding under "data".
/// </summary>
[JsonConverter(typeof(ContextData_JsonNetConverter))]
public class ContextData{
    public static readonly string RTTI_PACKAGE = "net.sylerex.services.fingerprint";
    public static readonly string RTTI_CLASSNAME = "ContextData";
    public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.fingerprint.ContextData";
    public ContextData(){
        this.Data = new System.Collections.Generic.Dictionary<string, string>();
    }
    public ContextData(
        System.Collections.Generic.Dictionary<string, string> data
    ){
        this.Data = data;
    }
    public string GetPackageName(){return RTTI_PACKAGE;}
    public string GetClassName(){return RTTI_CLASSNAME;}
    public string GetFullClassName(){return RTTI_FULLCLASSNAME;}
    public System.Collections.Generic.Dictionary<string, string> Data { get; set; }
}
public class ContextData_JsonNetConverter : IRT.Marshaller.JsonNetConverter<ContextData> {
    public ContextData_JsonNetConverter(){}

    public override void WriteJson(JsonWriter writer, ContextData v, JsonSerializer serializer) {
        writer.WriteStartObject();
        writer.WritePropertyName("data");
        writer.WriteStartObject();
        foreach(System.Collections.Generic.KeyValuePair<string,string> item in v.Data){
            // Keys are already strings, so ToString leaves them unchanged; each value is written
            // as a JSON string, or null when the entry holds null.
            writer.WritePropertyName(item.Key.ToString());
            writer.WriteValue(item.Value);
        }
        writer.WriteEndObject();
        writer.WriteEndObject();

    }

    public override ContextData ReadJson(JsonReader reader, Type objectType, ContextData existingValue, bool hasExistingValue, JsonSerializer serializer) {
        JObject jo = JObject.Load(reader);

        System.Collections.Generic.Dictionary<string, string> f_data = new System.Collections.Generic.Dictionary<string, string>();
        // The same rules as in Context apply: "data" must be present and an object, and each value
        // must be a scalar.
        foreach (JProperty property_1 in ((JObject)jo["data"]).Properties()) {
            string tmpItem_1 = ((JValue)property_1.Value).Value<string>();
            f_data.Add(property_1.Name, tmpItem_1);
        }

        return new ContextData(
            f_data
        );

    }
}

} // ns: net.sylerex.services.fingerprint
