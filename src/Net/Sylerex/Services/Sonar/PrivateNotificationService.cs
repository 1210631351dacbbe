/*
 * Defines the wire format and call plumbing for a four-operation notification service:
 * retrieveOffset, register, fetchByID and cancel. Each operation has an input class that holds its
 * arguments and a Json.NET converter that fixes the JSON shape of that class. On the client side,
 * a typed method packs its arguments into the input class and hands it, with the service and
 * method names, to a swappable transport. The result comes back through callbacks as an Either of
 * GenericFailure or the operation's output. On the server side, the dispatcher maps a method name
 * to the matching input class, unmarshals it, calls the server implementation and marshals the
 * Either that comes back. The abstract server base wires itself in as that implementation.
 */
namespace Net.Sylerex.Services.Sonar
{
    using System;
    using Newtonsoft.Json.Linq;
    using Net.Sylerex.Services.Shared;

    /// <summary>
    /// Static container that holds no state; it groups the per-operation input classes and their
    /// converters so each is named by operation, as PrivateNotificationService.InRegister and so
    /// on.
    /// </summary>
    public static class PrivateNotificationService
    {
        

        //========================================================================
        // Method: retrieveOffset
        // Output: Either<GenericFailure,NotificationList>
        //========================================================================
        [Newtonsoft.Json.JsonConverter(typeof(InRetrieveOffset_JsonNetConverter))]
        public class InRetrieveOffset
        {
            /// <summary>
            /// Leaves every property at its type's default; the converter below calls ToString on
            /// AppId and Provider whether or not they were ever assigned.
            /// </summary>
            public InRetrieveOffset() { }

            // Main constructor
            public InRetrieveOffset(Net.Sylerex.Services.Shared.AppId appId, NotificationProvider provider, System.Nullable<System.Int32> limit, System.Nullable<System.Int32> offset)
            {
                this.AppId = appId;
                this.Provider = provider;
                this.Limit = limit;
                this.Offset = offset;
            }

            /// <summary>
            /// Each of these returns the matching static RTTI field unchanged.
            /// </summary>
            public System.String GetPackageName() { return RTTI_PACKAGE; }
            public System.String GetClassName() { return RTTI_CLASSNAME; }
            public System.String GetFullClassName() { return RTTI_FULLCLASSNAME; }
            /// <summary>
            /// These are the wire-side names, lowercase and dotted, and separate from the C#
            /// namespace. The full name is package + "." + class, as in
            /// "net.sylerex.services.sonar.PrivateNotificationService" + "." + "InRetrieveOffset".
            /// When renaming, keep all three in step.
            /// </summary>
            public static readonly System.String RTTI_PACKAGE = "net.sylerex.services.sonar.PrivateNotificationService";
            public static readonly System.String RTTI_CLASSNAME = "InRetrieveOffset";
            public static readonly System.String RTTI_FULLCLASSNAME = "net.sylerex.services.sonar.PrivateNotificationService.InRetrieveOffset";

            // Input fields
            public Net.Sylerex.Services.Shared.AppId AppId { get; set; }

            /// <summary>
            /// Written as Provider.ToString() and read back through
            /// NotificationProviderHelpers.From, so that pair must agree on the text form for the
            /// value to survive a round trip.
            /// </summary>
            public NotificationProvider Provider { get; set; }

            /// <summary>
            /// Optional page size; when null the key is left out of the JSON entirely rather than
            /// written as null.
            /// </summary>
            public System.Nullable<System.Int32> Limit { get; set; }

            /// <summary>
            /// Optional start position, handled like Limit: omitted on write when null, and null on
            /// read when the key is absent or holds JSON null.
            /// </summary>
            public System.Nullable<System.Int32> Offset { get; set; }

        }

        /// <summary>
        /// Fixes the JSON object for InRetrieveOffset: appId and provider as strings, then limit
        /// and offset as integers only when they have values.
        /// </summary>
        public class InRetrieveOffset_JsonNetConverter : IRT.Marshaller.JsonNetConverter<PrivateNotificationService.InRetrieveOffset>
        {
            public override void WriteJson(Newtonsoft.Json.JsonWriter writer, PrivateNotificationService.InRetrieveOffset v, Newtonsoft.Json.JsonSerializer serializer)
            {
                writer.WriteStartObject();

                writer.WritePropertyName("appId");
                // AppId is written through ToString and read back through AppId.From, so the two
                // must stay inverse for the value to round-trip.
                writer.WriteValue(v.AppId.ToString());

                writer.WritePropertyName("provider");
                writer.WriteValue(v.Provider.ToString());

                // Worked example: Limit 10 and Offset null produce an object with appId, provider
                // and "limit":10, and no offset key at all.
                if (v.Limit != null)
                {
                    writer.WritePropertyName("limit");
                    // The cast unwraps the nullable, which the null check above makes valid;
                    // casting a Nullable<int> with no value throws InvalidOperationException.
                    writer.WriteValue((int)v.Limit);
                }

                if (v.Offset != null)
                {
                    writer.WritePropertyName("offset");
                    writer.WriteValue((int)v.Offset);
                }

                writer.WriteEndObject();
            }

            /// <summary>
            /// Loads the whole object into a JObject first so keys can be looked up by name in any
            /// order, then builds the result through the main constructor.
            /// </summary>
            public override PrivateNotificationService.InRetrieveOffset ReadJson(Newtonsoft.Json.JsonReader reader, System.Type objectType, PrivateNotificationService.InRetrieveOffset existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer)
            {
                var o = Newtonsoft.Json.Linq.JObject.Load(reader);

                System.Nullable<System.Int32> limit = null;
                // Both tests are needed: o["limit"] is null when the key is absent, while an
                // explicit JSON null gives a token of type Null; either way limit stays null, so
                // {"limit":null} and {} read the same.
                if (o["limit"] != null && o["limit"].Type != Newtonsoft.Json.Linq.JTokenType.Null)
                {
                    limit = o["limit"].Value<System.Int32>();
                }

                System.Nullable<System.Int32> offset = null;
                if (o["offset"] != null && o["offset"].Type != Newtonsoft.Json.Linq.JTokenType.Null)
                {
                    offset = o["offset"].Value<System.Int32>();
                }

                // Unlike limit and offset, appId and provider are read with no presence check, and
                // their strings pass to AppId.From and NotificationProviderHelpers.From for
                // parsing.
                return new PrivateNotificationService.InRetrieveOffset(Net.Sylerex.Services.Shared.AppId.From(o["appId"].Value<System.String>()), NotificationProviderHelpers.From(o["provider"].Value<System.String>()), limit, offset);
            }
        }

        //========================================================================
        // Method: register
        // Output: Either<GenericFailure,ConfirmedNotification>
        //========================================================================
        [Newtonsoft.Json.JsonConverter(typeof(InRegister_JsonNetConverter))]
        public class InRegister
        {
            public InRegister() { }

            // Main constructor
            public InRegister(Net.Sylerex.Services.Shared.AppId appId, NotificationProvider provider, Notification notification)
            {
                this.AppId = appId;
                this.Provider = provider;
                this.Notification = notification;
            }

            public System.String GetPackageName() { return RTTI_PACKAGE; }
            public System.String GetClassName() { return RTTI_CLASSNAME; }
            public System.String GetFullClassName() { return RTTI_FULLCLASSNAME; }
            public static readonly System.String RTTI_PACKAGE = "net.sylerex.services.sonar.PrivateNotificationService";
            public static readonly System.String RTTI_CLASSNAME = "InRegister";
            public static readonly System.String RTTI_FULLCLASSNAME = "net.sylerex.services.sonar.PrivateNotificationService.InRegister";

            // Input fields
            public Net.Sylerex.Services.Shared.AppId AppId { get; set; }

            public NotificationProvider Provider { get; set; }

            /// <summary>
            /// Written through the serializer passed in, so its JSON shape comes from whatever
            /// converter that serializer applies to Notification rather than from this class.
            /// </summary>
            public Notification Notification { get; set; }

        }

        /// <summary>
        /// Shape: appId and provider as strings plus a nested notification value; unlike
        /// InRetrieveOffset, every field here is always written.
        /// </summary>
        public class InRegister_JsonNetConverter : IRT.Marshaller.JsonNetConverter<PrivateNotificationService.InRegister>
        {
            public override void WriteJson(Newtonsoft.Json.JsonWriter writer, PrivateNotificationService.InRegister v, Newtonsoft.Json.JsonSerializer serializer)
            {
                writer.WriteStartObject();

                writer.WritePropertyName("appId");
                writer.WriteValue(v.AppId.ToString());

                writer.WritePropertyName("provider");
                writer.WriteValue(v.Provider.ToString());

                writer.WritePropertyName("notification");
                // Passing the same serializer on keeps its settings and converters in effect for
                // the nested value.
                serializer.Serialize(writer, v.Notification);

                writer.WriteEndObject();
            }

            public override PrivateNotificationService.InRegister ReadJson(Newtonsoft.Json.JsonReader reader, System.Type objectType, PrivateNotificationService.InRegister existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer)
            {
                var o = Newtonsoft.Json.Linq.JObject.Load(reader);
                // CreateReader turns the already-loaded token back into a reader so the serializer
                // can deserialize just that subtree.
                var notification = serializer.Deserialize<Notification>(o["notification"].CreateReader());

                return new PrivateNotificationService.InRegister(Net.Sylerex.Services.Shared.AppId.From(o["appId"].Value<System.String>()), NotificationProviderHelpers.From(o["provider"].Value<System.String>()), notification);
            }
        }

        //========================================================================
        // Method: fetchByID
        // Output: Either<GenericFailure,Notification>
        //========================================================================
        [Newtonsoft.Json.JsonConverter(typeof(InFetchByID_JsonNetConverter))]
        public class InFetchByID
        {
            public InFetchByID() { }

            // Main constructor
            public InFetchByID(NotificationID notificationId)
            {
                this.NotificationId = notificationId;
            }

            public System.String GetPackageName() { return RTTI_PACKAGE; }
            public System.String GetClassName() { return RTTI_CLASSNAME; }
            public System.String GetFullClassName() { return RTTI_FULLCLASSNAME; }
            public static readonly System.String RTTI_PACKAGE = "net.sylerex.services.sonar.PrivateNotificationService";
            public static readonly System.String RTTI_CLASSNAME = "InFetchByID";
            public static readonly System.String RTTI_FULLCLASSNAME = "net.sylerex.services.sonar.PrivateNotificationService.InFetchByID";

            // Input fields
            public NotificationID NotificationId { get; set; }

        }

        /// <summary>
        /// Writes a single-key object, {"notificationId": ...}, leaving the identifier's own form
        /// to the serializer.
        /// </summary>
        public class InFetchByID_JsonNetConverter : IRT.Marshaller.JsonNetConverter<PrivateNotificationService.InFetchByID>
        {
            public override void WriteJson(Newtonsoft.Json.JsonWriter writer, PrivateNotificationService.InFetchByID v, Newtonsoft.Json.JsonSerializer serializer)
            {
                writer.WriteStartObject();

                writer.WritePropertyName("notificationId");
                serializer.Serialize(writer, v.NotificationId);

                writer.WriteEndObject();
            }

            public override PrivateNotificationService.InFetchByID ReadJson(Newtonsoft.Json.JsonReader reader, System.Type objectType, PrivateNotificationService.InFetchByID existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer)
            {
                var o = Newtonsoft.Json.Linq.JObject.Load(reader);
                // Delegating NotificationID parsing to the serializer mirrors the Serialize call
                // in WriteJson, so both directions use the same conversion for the identifier.
                var notificationId = serializer.Deserialize<NotificationID>(o["notificationId"].CreateReader());

                return new PrivateNotificationService.InFetchByID(notificationId);
            }
        }

        //========================================================================
        // Method: cancel
        // Output: Either<GenericFailure,CanceledNotification>
        //========================================================================
        [Newtonsoft.Json.JsonConverter(typeof(InCancel_JsonNetConverter))]
        public class InCancel
        {
            public InCancel() { }

            // Main constructor
            public InCancel(NotificationID notificationId)
            {
                this.NotificationId = notificationId;
            }

            public System.String GetPackageName() { return RTTI_PACKAGE; }
            public System.String GetClassName() { return RTTI_CLASSNAME; }
            public System.String GetFullClassName() { return RTTI_FULLCLASSNAME; }
            public static readonly System.String RTTI_PACKAGE = "net.sylerex.services.sonar.PrivateNotificationService";
            public static readonly System.String RTTI_CLASSNAME = "InCancel";
            public static readonly System.String RTTI_FULLCLASSNAME = "net.sylerex.services.sonar.PrivateNotificationService.InCancel";

            // Input fields
            public NotificationID NotificationId { get; set; }

        }

        /// <summary>
        /// Same JSON shape as InFetchByID's converter; the two payloads are indistinguishable, so
        /// only the method name the dispatcher switches on tells a cancel from a fetch.
        /// </summary>
        public class InCancel_JsonNetConverter : IRT.Marshaller.JsonNetConverter<PrivateNotificationService.InCancel>
        {
            public override void WriteJson(Newtonsoft.Json.JsonWriter writer, PrivateNotificationService.InCancel v, Newtonsoft.Json.JsonSerializer serializer)
            {
                writer.WriteStartObject();

                writer.WritePropertyName("notificationId");
                serializer.Serialize(writer, v.NotificationId);

                writer.WriteEndObject();
            }

            public override PrivateNotificationService.InCancel ReadJson(Newtonsoft.Json.JsonReader reader, System.Type objectType, PrivateNotificationService.InCancel existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer)
            {
                var o = Newtonsoft.Json.Linq.JObject.Load(reader);
                var notificationId = serializer.Deserialize<NotificationID>(o["notificationId"].CreateReader());

                return new PrivateNotificationService.InCancel(notificationId);
            }
        }

    }

    /// General purpose client template with configurable backend
    public class PrivateNotificationServiceClientGeneric<C> : IPrivateNotificationServiceClient<C> where C : class, IRT.Transport.Client.IClientTransportContext
    {
        // Constructor
        public PrivateNotificationServiceClientGeneric(IRT.Transport.Client.IClientTransport<C> t) {
            // Send reads the Transport property at call time, so a later SetHTTPTransport affects
            // only calls made after it.
            Transport = t;
        }

        public IRT.Transport.Client.IClientTransport<C> Transport { get; private set; }

        /// <summary>
        /// Blocking selects SyncHttpTransportGeneric and the default false selects
        /// AsyncHttpTransportGeneric; endpoint, marshaller and timeout (default 60) pass straight
        /// to the chosen transport's constructor and replace the one set earlier.
        /// </summary>
        public void SetHTTPTransport(string endpoint, IRT.Marshaller.IJsonMarshaller marshaller, bool blocking = false, int timeout = 60) {
            if (blocking) {
                Transport = new IRT.Transport.Client.SyncHttpTransportGeneric<C>(endpoint, marshaller, timeout);
            } else {
                Transport = new IRT.Transport.Client.AsyncHttpTransportGeneric<C>(endpoint, marshaller, timeout);
            }
        }

        

        // Method call "PrivateNotificationService.retrieveOffset" with input fields packed into an object
        public void RetrieveOffset(Net.Sylerex.Services.Shared.AppId appId, NotificationProvider provider, System.Nullable<System.Int32> limit, System.Nullable<System.Int32> offset, System.Action<IRT.Either<GenericFailure, NotificationList>> onSuccess, System.Action<System.Exception> onFailure, System.Action onAny = null, C ctx = null) {
            // Packs the arguments into the input class whose converter defines the JSON; the
            // service and method names given to Send match GetSupportedService and the case labels
            // in PrivateNotificationServiceDispatcher.Dispatch.
            var in_obj = new PrivateNotificationService.InRetrieveOffset(appId, provider, limit, offset);
            // The callback bundles onSuccess, onFailure and the optional onAny; a GenericFailure
            // result still arrives through onSuccess inside the Either, while onFailure takes an
            // Exception.
            Transport.Send<PrivateNotificationService.InRetrieveOffset, IRT.Either<GenericFailure, NotificationList>>("PrivateNotificationService", "retrieveOffset", in_obj, new IRT.Transport.Client.ClientTransportCallback<IRT.Either<GenericFailure, NotificationList>>(onSuccess, onFailure, onAny), ctx);
        }

        // Method call "PrivateNotificationService.register" with input fields packed into an object
        public void Register(Net.Sylerex.Services.Shared.AppId appId, NotificationProvider provider, Notification notification, System.Action<IRT.Either<GenericFailure, ConfirmedNotification>> onSuccess, System.Action<System.Exception> onFailure, System.Action onAny = null, C ctx = null) {
            var in_obj = new PrivateNotificationService.InRegister(appId, provider, notification);
            // Same pattern as RetrieveOffset; the Notification argument is nested in the request
            // by InRegister's converter.
            Transport.Send<PrivateNotificationService.InRegister, IRT.Either<GenericFailure, ConfirmedNotification>>("PrivateNotificationService", "register", in_obj, new IRT.Transport.Client.ClientTransportCallback<IRT.Either<GenericFailure, ConfirmedNotification>>(onSuccess, onFailure, onAny), ctx);
        }

        // Method call "PrivateNotificationService.fetchByID" with input fields packed into an object
        public void FetchByID(NotificationID notificationId, System.Action<IRT.Either<GenericFailure, Notification>> onSuccess, System.Action<System.Exception> onFailure, System.Action onAny = null, C ctx = null) {
            var in_obj = new PrivateNotificationService.InFetchByID(notificationId);
            // Sent under "fetchByID"; the request body is only the notificationId object.
            Transport.Send<PrivateNotificationService.InFetchByID, IRT.Either<GenericFailure, Notification>>("PrivateNotificationService", "fetchByID", in_obj, new IRT.Transport.Client.ClientTransportCallback<IRT.Either<GenericFailure, Notification>>(onSuccess, onFailure, onAny), ctx);
        }

        // Method call "PrivateNotificationService.cancel" with input fields packed into an object
        public void Cancel(NotificationID notificationId, System.Action<IRT.Either<GenericFailure, CanceledNotification>> onSuccess, System.Action<System.Exception> onFailure, System.Action onAny = null, C ctx = null) {
            var in_obj = new PrivateNotificationService.InCancel(notificationId);
            // Sent under "cancel" with the same body shape as FetchByID, so the method name is the
            // only thing that distinguishes the two.
            Transport.Send<PrivateNotificationService.InCancel, IRT.Either<GenericFailure, CanceledNotification>>("PrivateNotificationService", "cancel", in_obj, new IRT.Transport.Client.ClientTransportCallback<IRT.Either<GenericFailure, CanceledNotification>>(onSuccess, onFailure, onAny), ctx);
        }

    }

    // Instatiation with default context
    public class PrivateNotificationServiceClient : PrivateNotificationServiceClientGeneric<IRT.Transport.Client.IClientTransportContext>
    {

        // Constructor
        public PrivateNotificationServiceClient(IRT.Transport.Client.IClientTransport<IRT.Transport.Client.IClientTransportContext> t) : base(t) {
        }

    }


    /// General purpose service dispatcher with configurable context and backend
    public class PrivateNotificationServiceDispatcher<C, D>: IRT.IServiceDispatcher<C, D>
    {
        /// <summary>
        /// Must list exactly the case labels in Dispatch; GetSupportedMethods returns this same
        /// array instance on every call.
        /// </summary>
        private static readonly string[] methods = new string[] { "retrieveOffset", "register", "fetchByID", "cancel" };

        protected IRT.Marshaller.IMarshaller<D> marshaller;
        /// <summary>
        /// The implementation that Dispatch forwards to; set by the constructor, or pointed at
        /// itself by PrivateNotificationServiceServer.
        /// </summary>
        protected IPrivateNotificationServiceServer<C> server;

        public PrivateNotificationServiceDispatcher(IRT.Marshaller.IMarshaller<D> marshaller, IPrivateNotificationServiceServer<C> server) {
            this.marshaller = marshaller;
            this.server = server;
        }

        public string GetSupportedService() {
            return "PrivateNotificationService";
        }

        public string[] GetSupportedMethods() {
            return methods;
        }

        /// <summary>
        /// Routes on the exact, case-sensitive method name: unmarshal data into the input class,
        /// call the server with its fields plus ctx, and marshal the Either it returns into D.
        /// Example: "fetchByID" unmarshals InFetchByID and calls server.FetchByID(ctx,
        /// _in.NotificationId).
        /// </summary>
        public D Dispatch(C ctx, string method, D data) {
            switch(method) {
                
                case "retrieveOffset": {
                    // Unpack input fields from the input container object     
                    var _in = marshaller.Unmarshal<PrivateNotificationService.InRetrieveOffset>(data);
                    return marshaller.Marshal<IRT.Either<GenericFailure, NotificationList>>(server.RetrieveOffset(ctx, _in.AppId, _in.Provider, _in.Limit, _in.Offset));
                }
                case "register": {
                    // Unpack input fields from the input container object     
                    var _in = marshaller.Unmarshal<PrivateNotificationService.InRegister>(data);
                    return marshaller.Marshal<IRT.Either<GenericFailure, ConfirmedNotification>>(server.Register(ctx, _in.AppId, _in.Provider, _in.Notification));
                }
                case "fetchByID": {
                    // Unpack input fields from the input container object     
                    var _in = marshaller.Unmarshal<PrivateNotificationService.InFetchByID>(data);
                    return marshaller.Marshal<IRT.Either<GenericFailure, Notification>>(server.FetchByID(ctx, _in.NotificationId));
                }
                case "cancel": {
                    // Unpack input fields from the input container object     
                    var _in = marshaller.Unmarshal<PrivateNotificationService.InCancel>(data);
                    return marshaller.Marshal<IRT.Either<GenericFailure, CanceledNotification>>(server.Cancel(ctx, _in.NotificationId));
                }
                // Any name not listed, including one differing only in case such as "FetchByID",
                // ends here with a DispatcherException.
                default: throw new IRT.DispatcherException("Method " + method + " is not supported by PrivateNotificationServiceDispatcher.");
            }
        }
    }


    // General purpose service fully abstract server with configurable context and backend
    public abstract class PrivateNotificationServiceServer<C, D> : PrivateNotificationServiceDispatcher<C, D>, IPrivateNotificationServiceServer<C>
    {
        /// <summary>
        /// A constructor initializer cannot reference this, so null goes to the base constructor
        /// and the server field is pointed at this object right after; Dispatch then calls this
        /// class's own virtual methods.
        /// </summary>
        public PrivateNotificationServiceServer(IRT.Marshaller.IMarshaller<D> marshaller) : base(marshaller, null) {
            base.server = this;
        }

        

        // Abstract method PrivateNotificationService.retrieveOffset
        public virtual IRT.Either<GenericFailure, NotificationList> RetrieveOffset(C ctx, Net.Sylerex.Services.Shared.AppId appId, NotificationProvider provider, System.Nullable<System.Int32> limit, System.Nullable<System.Int32> offset) {
            // Unless overridden, each operation here returns null, which Dispatch passes straight
            // to marshaller.Marshal.
            return null;
        }

        // Abstract method PrivateNotificationService.register
        public virtual IRT.Either<GenericFailure, ConfirmedNotification> Register(C ctx, Net.Sylerex.Services.Shared.AppId appId, NotificationProvider provider, Notification notification) {
            return null;
        }

        // Abstract method PrivateNotificationService.fetchByID
        public virtual IRT.Either<GenericFailure, Notification> FetchByID(C ctx, NotificationID notificationId) {
            return null;
        }

        // Abstract method PrivateNotificationService.cancel
        public virtual IRT.Either<GenericFailure, CanceledNotification> Cancel(C ctx, NotificationID notificationId) {
            return null;
        }

    }


}
