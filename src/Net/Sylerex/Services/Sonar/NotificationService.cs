/*
 * Defines both ends of a three-call notification service: register, fetchByID and cancel. The
 * static class holds one request type per call, and each has a Json.NET converter that writes and
 * reads it under fixed camelCase keys. On the client, each call packs its arguments into the
 * matching request object. It hands that object to the current transport with the service and
 * method strings and a callback built from the caller's delegates. On the server, the dispatcher
 * maps the incoming method string to the same request type, unmarshals it, calls the matching
 * server method and marshals the Either result back. The service name and method strings must be
 * identical on both sides for a call to be routed.
 */
using UnityEngine;

using System;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using IRT;
using IRT.Marshaller;
using IRT.Transport.Client;

namespace Net.Sylerex.Services.Sonar
{
	public static class NotificationService
	{
        /// <summary>
        /// Request body for register. The attribute makes Json.NET use the converter below for this
        /// type, so the wire shape is fixed there and not by the C# property names.
        /// </summary>
        [JsonConverter(typeof(InRegister_JsonNetConverter))]
        public class InRegister
        {
            /// <summary>
            /// Leaves both properties null; the converter never calls it and builds instances
            /// through the two-argument constructor instead.
            /// </summary>
            public InRegister () { }
            public InRegister(NotificationProvider provider, Notification notification)
            {
                this.Provider = provider;
                this.Notification = notification;
            }

            public string GetPackageName()
            {
                return RTTI_PACKAGE;
            }

            public string GetClassName()
            {
                return RTTI_CLASSNAME;
            }

            public string GetFullClassName()
            {
                return RTTI_FULLCLASSNAME;
            }

            public NotificationProvider Provider {get;set;}
            public Notification Notification {get;set;}

            /// <summary>
            /// RTTI_FULLCLASSNAME is RTTI_PACKAGE, a dot, then RTTI_CLASSNAME, e.g.
            /// net.sylerex.services.sonar.NotificationService + InRegister.
            /// </summary>
            public static readonly string RTTI_PACKAGE = "net.sylerex.services.sonar.NotificationService";
            public static readonly string RTTI_CLASSNAME = "InRegister";
            public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.sonar.NotificationService.InRegister";
        }
        public class InRegister_JsonNetConverter : JsonNetConverter<InRegister>
        {
            /// <summary>
            /// Produces {"provider": ..., "notification": ...}. The provider is written as its
            /// ToString() text, while the notification goes through the serializer, so its own
            /// converter, if any, decides its shape.
            /// </summary>
            public override void WriteJson(JsonWriter writer, InRegister v, JsonSerializer serializer)
            {
                writer.WriteStartObject();
                                                                  writer.WritePropertyName("provider");
                                                                      writer.WriteValue(v.Provider.ToString());
                                                                      writer.WritePropertyName("notification");
                      serializer.Serialize(writer, v.Notification);
                                                              writer.WriteEndObject();
            }
            public override InRegister ReadJson(JsonReader reader, Type objectType, InRegister existingValue, bool hasExistingValue, JsonSerializer serializer)
            {
                // Loading the whole object first lets properties be read by name in any order. A
                // missing "notification" key gives a null token, and CreateReader then throws
                // NullReferenceException.
                var jobject = JObject.Load(reader);
                var _notification = serializer.Deserialize<Notification>(jobject["notification"].CreateReader());
                // The provider text is turned back through NotificationProviderHelpers.From, so
                // whatever ToString() produced in WriteJson must be accepted by From for a round
                // trip.
                return new InRegister(NotificationProviderHelpers.From(jobject["provider"].Value<string>()),_notification);
            }
        }

        [JsonConverter(typeof(InFetchByID_JsonNetConverter))]
        public class InFetchByID
        {
            public InFetchByID () { }
            public InFetchByID(NotificationID notificationId)
            {
                this.NotificationId = notificationId;
            }

            public string GetPackageName()
            {
                return RTTI_PACKAGE;
            }

            public string GetClassName()
            {
                return RTTI_CLASSNAME;
            }

            public string GetFullClassName()
            {
                return RTTI_FULLCLASSNAME;
            }

            public NotificationID NotificationId {get;set;}

            public static readonly string RTTI_PACKAGE = "net.sylerex.services.sonar.NotificationService";
            public static readonly string RTTI_CLASSNAME = "InFetchByID";
            public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.sonar.NotificationService.InFetchByID";
        }
        public class InFetchByID_JsonNetConverter : JsonNetConverter<InFetchByID>
        {
            public override void WriteJson(JsonWriter writer, InFetchByID v, JsonSerializer serializer)
            {
                writer.WriteStartObject();
                                                                  writer.WritePropertyName("notificationId");
                      serializer.Serialize(writer, v.NotificationId);
                                                              writer.WriteEndObject();
            }
            public override InFetchByID ReadJson(JsonReader reader, Type objectType, InFetchByID existingValue, bool hasExistingValue, JsonSerializer serializer)
            {
                var jobject = JObject.Load(reader);
                var _notificationId = serializer.Deserialize<NotificationID>(jobject["notificationId"].CreateReader());
                return new InFetchByID(_notificationId);
            }
        }

        /// <summary>
        /// Request body for cancel. Its JSON shape is identical to InFetchByID's; only the RTTI
        /// names and the dispatcher case differ, so the method string alone tells the two apart.
        /// </summary>
        [JsonConverter(typeof(InCancel_JsonNetConverter))]
        public class InCancel
        {
            public InCancel () { }
            public InCancel(NotificationID notificationId)
            {
                this.NotificationId = notificationId;
            }

            public string GetPackageName()
            {
                return RTTI_PACKAGE;
            }

            public string GetClassName()
            {
                return RTTI_CLASSNAME;
            }

            public string GetFullClassName()
            {
                return RTTI_FULLCLASSNAME;
            }

            public NotificationID NotificationId {get;set;}

            public static readonly string RTTI_PACKAGE = "net.sylerex.services.sonar.NotificationService";
            public static readonly string RTTI_CLASSNAME = "InCancel";
            public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.sonar.NotificationService.InCancel";
        }
        public class InCancel_JsonNetConverter : JsonNetConverter<InCancel>
        {
            public override void WriteJson(JsonWriter writer, InCancel v, JsonSerializer serializer)
            {
                writer.WriteStartObject();
                                                                  writer.WritePropertyName("notificationId");
                      serializer.Serialize(writer, v.NotificationId);
                                                              writer.WriteEndObject();
            }
            public override InCancel ReadJson(JsonReader reader, Type objectType, InCancel existingValue, bool hasExistingValue, JsonSerializer serializer)
            {
                var jobject = JObject.Load(reader);
                var _notificationId = serializer.Deserialize<NotificationID>(jobject["notificationId"].CreateReader());
                return new InCancel(_notificationId);
            }
        }
	}


    /// <summary>
    /// Every call returns void, and its result comes back only through the callbacks given to the
    /// transport. C must be a reference type so that ctx can default to null.
    /// </summary>
    public class NotificationServiceClientGeneric<C> : INotificationServiceClient<C> where C : class, IClientTransportContext
    {
        public NotificationServiceClientGeneric (IClientTransport<C> t)
        {
            Transport = t;
        }
        public IClientTransport<C> Transport { get; private set; }
        /// <summary>
        /// Replaces the transport given to the constructor. A blocking value of true picks
        /// SyncHttpTransportGeneric, otherwise AsyncHttpTransportGeneric, with endpoint, marshaller
        /// and timeout passed through unchanged; calls made afterwards use the new one.
        /// </summary>
        public void SetHTTPTransport(string endpoint, IJsonMarshaller marshaller, bool blocking = false, int timeout = 60)
        {
            if (blocking)
            {
                Transport = new SyncHttpTransportGeneric<C>(endpoint, marshaller, timeout);
            }
            else
            {
                Transport = new AsyncHttpTransportGeneric<C>(endpoint, marshaller, timeout);
            }

        }

        /// <summary>
        /// The Either passed to onSuccess holds either a GenericFailure or a ConfirmedNotification,
        /// so the handler must check which side it received. onFailure takes an Exception, and
        /// onAny takes no argument.
        /// </summary>
        public  void Register(NotificationProvider provider, Notification notification, Action<Either<Net.Sylerex.Services.Shared.GenericFailure, ConfirmedNotification>> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null)
        {
            var inData = new NotificationService.InRegister(provider, notification);
            // "NotificationService" and "register" must equal GetSupportedService's value and the
            // case label in NotificationServiceDispatcher.Dispatch, or the dispatcher throws
            // DispatcherException.
            Transport.Send<NotificationService.InRegister, Either<Net.Sylerex.Services.Shared.GenericFailure, ConfirmedNotification>>("NotificationService", "register", inData, new ClientTransportCallback<Either<Net.Sylerex.Services.Shared.GenericFailure, ConfirmedNotification>>(onSuccess, onFailure, onAny), ctx);
        }
        public  void FetchByID(NotificationID notificationId, Action<Either<Net.Sylerex.Services.Shared.GenericFailure, Notification>> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null)
        {
            var inData = new NotificationService.InFetchByID(notificationId);
            Transport.Send<NotificationService.InFetchByID, Either<Net.Sylerex.Services.Shared.GenericFailure, Notification>>("NotificationService", "fetchByID", inData, new ClientTransportCallback<Either<Net.Sylerex.Services.Shared.GenericFailure, Notification>>(onSuccess, onFailure, onAny), ctx);
        }
        public  void Cancel(NotificationID notificationId, Action<Either<Net.Sylerex.Services.Shared.GenericFailure, CanceledNotification>> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null)
        {
            var inData = new NotificationService.InCancel(notificationId);
            Transport.Send<NotificationService.InCancel, Either<Net.Sylerex.Services.Shared.GenericFailure, CanceledNotification>>("NotificationService", "cancel", inData, new ClientTransportCallback<Either<Net.Sylerex.Services.Shared.GenericFailure, CanceledNotification>>(onSuccess, onFailure, onAny), ctx);
        }
    }

    /// <summary>
    /// Fixes the context type to IClientTransportContext for callers that need no custom context.
    /// </summary>
    public class NotificationServiceClient : NotificationServiceClientGeneric<IClientTransportContext>
    {
        public NotificationServiceClient(IClientTransport<IClientTransportContext> t) : base(t)
        {
        }
    }


    /// <summary>
    /// C is the call context, handed untouched to the server; D is the marshalled payload type that
    /// IMarshaller&lt;D&gt; reads and writes.
    /// </summary>
    public class NotificationServiceDispatcher<C, D> : IServiceDispatcher<C, D>
    {
        protected IMarshaller<D> marshaller;
        protected INotificationServiceServer<C> server;
    
        public NotificationServiceDispatcher(IMarshaller<D> marshaller, INotificationServiceServer<C> server)
        {
            this.marshaller = marshaller;
            this.server = server;
        }
    
        public string GetSupportedService()
        {
            return "NotificationService";
        }

        public string[] GetSupportedMethods()
        {
            return methods;
        }
        /// <summary>
        /// This array is static, so every dispatcher instance shares it. GetSupportedMethods
        /// returns it directly, not a copy, so writing into the returned array changes the list for
        /// all instances.
        /// </summary>
        private static readonly string[] methods = new string[]{ "register", "fetchByID", "cancel" };

        /// <summary>
        /// Unmarshals data into the request type named by method, calls the server with ctx and the
        /// unpacked fields, and marshals the Either result back into D. Matching is exact and
        /// case-sensitive, so "Register" reaches the throw.
        /// </summary>
        public D Dispatch(C ctx, string method, D data)
        {
            switch (method)
            {
                case "register":
                    var inRegister = marshaller.Unmarshal<NotificationService.InRegister>(data);
                    return marshaller.Marshal(server.Register(ctx, inRegister.Provider, inRegister.Notification));
                case "fetchByID":
                    var inFetchByID = marshaller.Unmarshal<NotificationService.InFetchByID>(data);
                    return marshaller.Marshal(server.FetchByID(ctx, inFetchByID.NotificationId));
                case "cancel":
                    var inCancel = marshaller.Unmarshal<NotificationService.InCancel>(data);
                    return marshaller.Marshal(server.Cancel(ctx, inCancel.NotificationId));
            }

            throw new DispatcherException(string.Format("Method {0} is not supported by NotificationServiceDispatcher.", method));
        }
    }  

    /// <summary>
    /// Base class for servers that implement the calls by overriding the three virtual methods.
    /// Because the instance is its own server, Dispatch ends up calling those overrides on the same
    /// object.
    /// </summary>
    public abstract class NotificationServiceServer<C, D> : NotificationServiceDispatcher<C, D>, INotificationServiceServer<C>
    {
        public NotificationServiceServer(IMarshaller<D> marshaller) : base(marshaller, null)
        {
            // A constructor initializer cannot pass this, so null goes to the base constructor
            // first and the field is set here.
            this.server = this; // In your derivative server, you should override the methods instead of passing the server in the cstr
        }
    
        // Override this method
        public virtual Either<Net.Sylerex.Services.Shared.GenericFailure, ConfirmedNotification> Register(C ctx, NotificationProvider provider, Notification notification)
        {
            // Without an override this returns null, and Dispatch hands that null to
            // marshaller.Marshal as the response.
            return null;
        }
        // Override this method
        public virtual Either<Net.Sylerex.Services.Shared.GenericFailure, Notification> FetchByID(C ctx, NotificationID notificationId)
        {
            return null;
        }
        // Override this method
        public virtual Either<Net.Sylerex.Services.Shared.GenericFailure, CanceledNotification> Cancel(C ctx, NotificationID notificationId)
        {
            return null;
        }
    }
}
