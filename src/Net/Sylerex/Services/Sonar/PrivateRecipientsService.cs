/*
 * Defines a one-operation recipient listing service, retrieveOffset, together with the Recipient
 * and RecipientList types its result carries. The client packs appId, provider and optional limit
 * and offset into an input class, whose converter writes the JSON. It then sends the request by
 * name over a swappable transport, and the result comes back as an Either of GenericFailure or
 * RecipientList. The dispatcher unmarshals that input, calls the server implementation and
 * marshals the result, and the abstract server base registers itself as that implementation.
 * RecipientList nests Recipient objects in its content array, and each Recipient carries a GUID
 * fingerprint and a user id written as strings.
 */
namespace Net.Sylerex.Services.Sonar
{
    using System;
    using System.Collections.Generic;
    using Newtonsoft.Json.Linq;
    using Net.Sylerex.Services.Shared;

    /// <summary>
    /// Static container with no state of its own; its InRetrieveOffset is a separate type from the
    /// notification service's class of the same name, with its own RTTI names.
    /// </summary>
    public static class PrivateRecipientsService
    {
        

        //========================================================================
        // Method: retrieveOffset
        // Output: Either<GenericFailure,RecipientList>
        //========================================================================
        [Newtonsoft.Json.JsonConverter(typeof(InRetrieveOffset_JsonNetConverter))]
        public class InRetrieveOffset
        {
            /// <summary>
            /// Leaves Limit and Offset null, so an object built this way and then serialized
            /// carries no limit or offset keys.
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

            public System.String GetPackageName() { return RTTI_PACKAGE; }
            public System.String GetClassName() { return RTTI_CLASSNAME; }
            public System.String GetFullClassName() { return RTTI_FULLCLASSNAME; }
            public static readonly System.String RTTI_PACKAGE = "net.sylerex.services.sonar.PrivateRecipientsService";
            public static readonly System.String RTTI_CLASSNAME = "InRetrieveOffset";
            public static readonly System.String RTTI_FULLCLASSNAME = "net.sylerex.services.sonar.PrivateRecipientsService.InRetrieveOffset";

            // Input fields
            public Net.Sylerex.Services.Shared.AppId AppId { get; set; }

            /// <summary>
            /// Written as Provider.ToString() and parsed back by NotificationProviderHelpers.From,
            /// so both must agree on the text form.
            /// </summary>
            public NotificationProvider Provider { get; set; }

            /// <summary>
            /// Null is left out of the JSON on write and arrives at server.RetrieveOffset as null
            /// after reading.
            /// </summary>
            public System.Nullable<System.Int32> Limit { get; set; }

            public System.Nullable<System.Int32> Offset { get; set; }

        }

        /// <summary>
        /// Same JSON shape as the notification service's InRetrieveOffset converter: appId and
        /// provider always, limit and offset only when set. For example, Offset 40 with Limit null
        /// gives an object with an offset key but no limit key.
        /// </summary>
        public class InRetrieveOffset_JsonNetConverter : IRT.Marshaller.JsonNetConverter<PrivateRecipientsService.InRetrieveOffset>
        {
            public override void WriteJson(Newtonsoft.Json.JsonWriter writer, PrivateRecipientsService.InRetrieveOffset v, Newtonsoft.Json.JsonSerializer serializer)
            {
                writer.WriteStartObject();

                writer.WritePropertyName("appId");
                writer.WriteValue(v.AppId.ToString());

                writer.WritePropertyName("provider");
                writer.WriteValue(v.Provider.ToString());

                if (v.Limit != null)
                {
                    writer.WritePropertyName("limit");
                    // The cast unwraps the nullable inside the null check; casting a Nullable<int>
                    // with no value would throw InvalidOperationException.
                    writer.WriteValue((int)v.Limit);
                }

                if (v.Offset != null)
                {
                    writer.WritePropertyName("offset");
                    writer.WriteValue((int)v.Offset);
                }

                writer.WriteEndObject();
            }

            public override PrivateRecipientsService.InRetrieveOffset ReadJson(Newtonsoft.Json.JsonReader reader, System.Type objectType, PrivateRecipientsService.InRetrieveOffset existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer)
            {
                // Loading into a JObject lets the keys be read by name regardless of their order
                // in the input.
                var o = Newtonsoft.Json.Linq.JObject.Load(reader);

                System.Nullable<System.Int32> limit = null;
                // A missing key and an explicit JSON null both leave limit null; any other token
                // goes through Value<int>.
                if (o["limit"] != null && o["limit"].Type != Newtonsoft.Json.Linq.JTokenType.Null)
                {
                    limit = o["limit"].Value<System.Int32>();
                }

                System.Nullable<System.Int32> offset = null;
                if (o["offset"] != null && o["offset"].Type != Newtonsoft.Json.Linq.JTokenType.Null)
                {
                    offset = o["offset"].Value<System.Int32>();
                }

                // appId and provider are read with no presence check, unlike limit and offset;
                // their strings are parsed by AppId.From and NotificationProviderHelpers.From.
                return new PrivateRecipientsService.InRetrieveOffset(Net.Sylerex.Services.Shared.AppId.From(o["appId"].Value<System.String>()), NotificationProviderHelpers.From(o["provider"].Value<System.String>()), limit, offset);
            }
        }

    }

    /// General purpose client template with configurable backend
    public class PrivateRecipientsServiceClientGeneric<C> : IPrivateRecipientsServiceClient<C> where C : class, IRT.Transport.Client.IClientTransportContext
    {
        // Constructor
        public PrivateRecipientsServiceClientGeneric(IRT.Transport.Client.IClientTransport<C> t) {
            // Send reads this property on each call, so SetHTTPTransport only affects requests
            // made after it runs.
            Transport = t;
        }

        public IRT.Transport.Client.IClientTransport<C> Transport { get; private set; }

        /// <summary>
        /// Blocking selects the sync HTTP transport and the default selects the async one;
        /// endpoint, marshaller and timeout (default 60) go straight to its constructor.
        /// </summary>
        public void SetHTTPTransport(string endpoint, IRT.Marshaller.IJsonMarshaller marshaller, bool blocking = false, int timeout = 60) {
            if (blocking) {
                Transport = new IRT.Transport.Client.SyncHttpTransportGeneric<C>(endpoint, marshaller, timeout);
            } else {
                Transport = new IRT.Transport.Client.AsyncHttpTransportGeneric<C>(endpoint, marshaller, timeout);
            }
        }

        

        // Method call "PrivateRecipientsService.retrieveOffset" with input fields packed into an object
        public void RetrieveOffset(Net.Sylerex.Services.Shared.AppId appId, NotificationProvider provider, System.Nullable<System.Int32> limit, System.Nullable<System.Int32> offset, System.Action<IRT.Either<GenericFailure, RecipientList>> onSuccess, System.Action<System.Exception> onFailure, System.Action onAny = null, C ctx = null) {
            var in_obj = new PrivateRecipientsService.InRetrieveOffset(appId, provider, limit, offset);
            // The strings "PrivateRecipientsService" and "retrieveOffset" match
            // GetSupportedService and the single case label in PrivateRecipientsServiceDispatcher;
            // onFailure takes exceptions, while a GenericFailure arrives inside the Either through
            // onSuccess.
            Transport.Send<PrivateRecipientsService.InRetrieveOffset, IRT.Either<GenericFailure, RecipientList>>("PrivateRecipientsService", "retrieveOffset", in_obj, new IRT.Transport.Client.ClientTransportCallback<IRT.Either<GenericFailure, RecipientList>>(onSuccess, onFailure, onAny), ctx);
        }

    }

    // Instatiation with default context
    public class PrivateRecipientsServiceClient : PrivateRecipientsServiceClientGeneric<IRT.Transport.Client.IClientTransportContext>
    {

        // Constructor
        public PrivateRecipientsServiceClient(IRT.Transport.Client.IClientTransport<IRT.Transport.Client.IClientTransportContext> t) : base(t) {
        }

    }


    /// General purpose service dispatcher with configurable context and backend
    public class PrivateRecipientsServiceDispatcher<C, D>: IRT.IServiceDispatcher<C, D>
    {
        /// <summary>
        /// Holds the one name Dispatch accepts; GetSupportedMethods hands out this same instance on
        /// each call.
        /// </summary>
        private static readonly string[] methods = new string[] { "retrieveOffset" };

        protected IRT.Marshaller.IMarshaller<D> marshaller;
        protected IPrivateRecipientsServiceServer<C> server;

        public PrivateRecipientsServiceDispatcher(IRT.Marshaller.IMarshaller<D> marshaller, IPrivateRecipientsServiceServer<C> server) {
            this.marshaller = marshaller;
            this.server = server;
        }

        public string GetSupportedService() {
            return "PrivateRecipientsService";
        }

        public string[] GetSupportedMethods() {
            return methods;
        }

        /// <summary>
        /// Only "retrieveOffset", matched exactly and case-sensitively, reaches the server; its
        /// Limit and Offset arrive as null when the JSON omitted them.
        /// </summary>
        public D Dispatch(C ctx, string method, D data) {
            switch(method) {
                
                case "retrieveOffset": {
                    // Unpack input fields from the input container object     
                    var _in = marshaller.Unmarshal<PrivateRecipientsService.InRetrieveOffset>(data);
                    return marshaller.Marshal<IRT.Either<GenericFailure, RecipientList>>(server.RetrieveOffset(ctx, _in.AppId, _in.Provider, _in.Limit, _in.Offset));
                }
                // Any other method name, including a differently cased "RetrieveOffset", ends here
                // with a DispatcherException.
                default: throw new IRT.DispatcherException("Method " + method + " is not supported by PrivateRecipientsServiceDispatcher.");
            }
        }
    }


    // General purpose service fully abstract server with configurable context and backend
    public abstract class PrivateRecipientsServiceServer<C, D> : PrivateRecipientsServiceDispatcher<C, D>, IPrivateRecipientsServiceServer<C>
    {
        /// <summary>
        /// this cannot appear in a constructor initializer, so null is passed up and the server
        /// field is set to this object immediately afterwards.
        /// </summary>
        public PrivateRecipientsServiceServer(IRT.Marshaller.IMarshaller<D> marshaller) : base(marshaller, null) {
            base.server = this;
        }

        

        // Abstract method PrivateRecipientsService.retrieveOffset
        public virtual IRT.Either<GenericFailure, RecipientList> RetrieveOffset(C ctx, Net.Sylerex.Services.Shared.AppId appId, NotificationProvider provider, System.Nullable<System.Int32> limit, System.Nullable<System.Int32> offset) {
            // Unless overridden, this returns null, and Dispatch marshals that null as the
            // response.
            return null;
        }

    }


}


namespace Net.Sylerex.Services.Sonar
{
    using System;
    using System.Collections.Generic;
    using Newtonsoft.Json.Linq;
    using Net.Sylerex.Services.Shared;

    /// <summary>
    /// Unique notification recipient 
    /// </summary>
    [Newtonsoft.Json.JsonConverter(typeof(Recipient_JsonNetConverter))]
    public class Recipient
    {
        /// <summary>
        /// Leaves FingerprintID at the default Guid and Id at its type's default.
        /// </summary>
        public Recipient() { }

        // Main constructor
        public Recipient(System.Guid fingerprintID, Net.Sylerex.Services.Shared.AppUserId id)
        {
            this.FingerprintID = fingerprintID;
            this.Id = id;
        }

        public System.String GetPackageName() { return RTTI_PACKAGE; }
        public System.String GetClassName() { return RTTI_CLASSNAME; }
        public System.String GetFullClassName() { return RTTI_FULLCLASSNAME; }
        public static readonly System.String RTTI_PACKAGE = "net.sylerex.services.sonar";
        public static readonly System.String RTTI_CLASSNAME = "Recipient";
        public static readonly System.String RTTI_FULLCLASSNAME = "net.sylerex.services.sonar.Recipient";


        // Fields
        public System.Guid FingerprintID { get; set; }

        /// <summary>
        /// Written with ToString and read with AppUserId.From, which must accept that text for the
        /// id to round-trip.
        /// </summary>
        public Net.Sylerex.Services.Shared.AppUserId Id { get; set; }

    }

    /// Json converter
    public class Recipient_JsonNetConverter : IRT.Marshaller.JsonNetConverter<Recipient>
    {

        /// <summary>
        /// Writes {"fingerprintID": ..., "id": ...} with both values as strings.
        /// </summary>
        public override void WriteJson(Newtonsoft.Json.JsonWriter writer, Recipient v, Newtonsoft.Json.JsonSerializer serializer)
        {
            writer.WriteStartObject();

            writer.WritePropertyName("fingerprintID");
            // Guid.ToString() gives the hyphenated 32-hex-digit form, which new Guid(string) in
            // ReadJson parses back.
            writer.WriteValue(v.FingerprintID.ToString());

            writer.WritePropertyName("id");
            writer.WriteValue(v.Id.ToString());

            writer.WriteEndObject();
        }

        public override Recipient ReadJson(Newtonsoft.Json.JsonReader reader, System.Type objectType, Recipient existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer)
        {
            var o = Newtonsoft.Json.Linq.JObject.Load(reader);

            // Both keys are read with no presence check; new Guid throws FormatException if the
            // fingerprintID text is not a valid GUID.
            return new Recipient(new Guid(o["fingerprintID"].Value<System.String>()), Net.Sylerex.Services.Shared.AppUserId.From(o["id"].Value<System.String>()));
        }
    }
}


namespace Net.Sylerex.Services.Sonar
{
    using System;
    using System.Collections.Generic;
    using Newtonsoft.Json.Linq;
    using Net.Sylerex.Services.Shared;

    /// <summary>
    /// A list of recipients for notification provider
    /// </summary>
    [Newtonsoft.Json.JsonConverter(typeof(RecipientList_JsonNetConverter))]
    public class RecipientList
    {
        public RecipientList() 
        { 
            // An empty list here lets WriteJson enumerate Content on a default-built object.
            this.Content = new System.Collections.Generic.List<Recipient>();
        }

        // Main constructor
        public RecipientList(System.Int32 limit, System.Int32 count, System.Int32 offset, System.Collections.Generic.List<Recipient> content)
        {
            this.Limit = limit;
            // Count is stored as given and is never recomputed from Content.Count.
            this.Count = count;
            this.Offset = offset;
            // The caller's list is stored itself, not copied, so later changes to it show up in
            // this object.
            this.Content = content;
        }

        public System.String GetPackageName() { return RTTI_PACKAGE; }
        public System.String GetClassName() { return RTTI_CLASSNAME; }
        public System.String GetFullClassName() { return RTTI_FULLCLASSNAME; }
        public static readonly System.String RTTI_PACKAGE = "net.sylerex.services.sonar";
        public static readonly System.String RTTI_CLASSNAME = "RecipientList";
        public static readonly System.String RTTI_FULLCLASSNAME = "net.sylerex.services.sonar.RecipientList";


        // List limit
        public System.Int32 Limit { get; set; }

        // Number of list items  
        public System.Int32 Count { get; set; }

        // List offset
        public System.Int32 Offset { get; set; }

        // List items 
        public System.Collections.Generic.List<Recipient> Content { get; set; }

    }

    /// Json converter
    public class RecipientList_JsonNetConverter : IRT.Marshaller.JsonNetConverter<RecipientList>
    {

        /// <summary>
        /// Writes limit, count and offset as numbers, then content as an array whose items go
        /// through the serializer so Recipient's converter shapes them. For example, Limit 2, Count
        /// 2, Offset 0 with two recipients gives
        /// {"limit":2,"count":2,"offset":0,"content":[{...},{...}]}.
        /// </summary>
        public override void WriteJson(Newtonsoft.Json.JsonWriter writer, RecipientList v, Newtonsoft.Json.JsonSerializer serializer)
        {
            writer.WriteStartObject();

            writer.WritePropertyName("limit");
            writer.WriteValue(v.Limit);

            writer.WritePropertyName("count");
            writer.WriteValue(v.Count);

            writer.WritePropertyName("offset");
            writer.WriteValue(v.Offset);

            writer.WritePropertyName("content");
            writer.WriteStartArray();

            // A null Content throws NullReferenceException here; an empty list writes [].
            foreach (var tmp1 in v.Content)
            {
                serializer.Serialize(writer, tmp1);
            }
            writer.WriteEndArray();


            writer.WriteEndObject();
        }

        public override RecipientList ReadJson(Newtonsoft.Json.JsonReader reader, System.Type objectType, RecipientList existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer)
        {
            var o = Newtonsoft.Json.Linq.JObject.Load(reader);
            var content = new System.Collections.Generic.List<Recipient>();

            // The cast requires content to be a JSON array: a missing key makes arr1 null and the
            // foreach throws, and any other token type throws InvalidCastException.
            var arr1 = (Newtonsoft.Json.Linq.JArray)o["content"];
            foreach (var jtok1 in arr1)
            {
                // Each element gets its own reader so Recipient_JsonNetConverter parses it
                // independently of its neighbours.
                var tmp1 = serializer.Deserialize<Recipient>(jtok1.CreateReader());
                content.Add(tmp1);
            }

            // limit, count and offset are required here, unlike in the request, and are taken as
            // read, with no check against the number of items in content.
            return new RecipientList(o["limit"].Value<System.Int32>(), o["count"].Value<System.Int32>(), o["offset"].Value<System.Int32>(), content);
        }
    }
}
