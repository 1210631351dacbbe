/*
 * Defines both ends of a two-call configuration service: configure stores a SonarConfiguration for
 * an AppId, and getConfiguration asks for one. Each call has a request type with a Json.NET
 * converter that fixes its JSON keys. The client packs arguments into that type and sends it with
 * the service and method strings through its transport, with results returned via callbacks. The
 * dispatcher does the reverse: it selects the request type by method string, unmarshals it, calls
 * the server and marshals the Either result. The server base class routes dispatch to its own
 * overridable methods.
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
	public static class PrivateConfigurationService
	{
        /// <summary>
        /// Request for configure; it pairs a shared AppId with a SonarConfiguration.
        /// </summary>
        [JsonConverter(typeof(InConfigure_JsonNetConverter))]
        public class InConfigure
        {
            public InConfigure () { }
            public InConfigure(Net.Sylerex.Services.Shared.AppId appId, SonarConfiguration config)
            {
                this.AppId = appId;
                this.Config = config;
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

            public Net.Sylerex.Services.Shared.AppId AppId {get;set;}
            public SonarConfiguration Config {get;set;}

            public static readonly string RTTI_PACKAGE = "net.sylerex.services.sonar.PrivateConfigurationService";
            public static readonly string RTTI_CLASSNAME = "InConfigure";
            public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.sonar.PrivateConfigurationService.InConfigure";
        }
        public class InConfigure_JsonNetConverter : JsonNetConverter<InConfigure>
        {
            public override void WriteJson(JsonWriter writer, InConfigure v, JsonSerializer serializer)
            {
                writer.WriteStartObject();
                                                                  writer.WritePropertyName("appId");
                                                                      // AppId is written as its ToString() text, and
                                                                      // ReadJson rebuilds it with AppId.From, so the two
                                                                      // must round-trip for the request to survive the
                                                                      // wire.
                                                                      writer.WriteValue(v.AppId.ToString());
                                                                      writer.WritePropertyName("config");
                      // The config goes through the serializer, so SonarConfiguration's own
                      // converter, if it has one, decides the shape nested under "config".
                      serializer.Serialize(writer, v.Config);
                                                              writer.WriteEndObject();
            }
            public override InConfigure ReadJson(JsonReader reader, Type objectType, InConfigure existingValue, bool hasExistingValue, JsonSerializer serializer)
            {
                var jobject = JObject.Load(reader);
                // The whole object is already loaded, so reading config before appId makes no
                // difference. A missing "config" key gives a null token, and CreateReader throws
                // NullReferenceException.
                var _config = serializer.Deserialize<SonarConfiguration>(jobject["config"].CreateReader());
                return new InConfigure(Net.Sylerex.Services.Shared.AppId.From(jobject["appId"].Value<string>()),_config);
            }
        }

        /// <summary>
        /// Request for getConfiguration; it carries a single "appId" string.
        /// </summary>
        [JsonConverter(typeof(InGetConfiguration_JsonNetConverter))]
        public class InGetConfiguration
        {
            public InGetConfiguration () { }
            public InGetConfiguration(Net.Sylerex.Services.Shared.AppId appId)
            {
                this.AppId = appId;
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

            public Net.Sylerex.Services.Shared.AppId AppId {get;set;}

            public static readonly string RTTI_PACKAGE = "net.sylerex.services.sonar.PrivateConfigurationService";
            public static readonly string RTTI_CLASSNAME = "InGetConfiguration";
            public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.sonar.PrivateConfigurationService.InGetConfiguration";
        }
        public class InGetConfiguration_JsonNetConverter : JsonNetConverter<InGetConfiguration>
        {
            public override void WriteJson(JsonWriter writer, InGetConfiguration v, JsonSerializer serializer)
            {
                writer.WriteStartObject();
                                                                  writer.WritePropertyName("appId");
                                                                      writer.WriteValue(v.AppId.ToString());
                                                              writer.WriteEndObject();
            }
            public override InGetConfiguration ReadJson(JsonReader reader, Type objectType, InGetConfiguration existingValue, bool hasExistingValue, JsonSerializer serializer)
            {
                var jobject = JObject.Load(reader);
                return new InGetConfiguration(Net.Sylerex.Services.Shared.AppId.From(jobject["appId"].Value<string>()));
            }
        }
	}


    /// <summary>
    /// Methods return void and deliver results only through the callbacks passed to the transport.
    /// C must be a reference type so that ctx can default to null.
    /// </summary>
    public class PrivateConfigurationServiceClientGeneric<C> : IPrivateConfigurationServiceClient<C> where C : class, IClientTransportContext
    {
        public PrivateConfigurationServiceClientGeneric (IClientTransport<C> t)
        {
            Transport = t;
        }
        public IClientTransport<C> Transport { get; private set; }
        /// <summary>
        /// Swaps the transport: blocking true gives SyncHttpTransportGeneric and false gives
        /// AsyncHttpTransportGeneric, each built from the same endpoint, marshaller and timeout.
        /// Later calls use the new transport.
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
        /// onSuccess receives an Either holding a GenericFailure or a CommonSuccess and must check
        /// which. "PrivateConfigurationService" and "configure" must match the dispatcher's service
        /// name and case label.
        /// </summary>
        public  void Configure(Net.Sylerex.Services.Shared.AppId appId, SonarConfiguration config, Action<Either<Net.Sylerex.Services.Shared.GenericFailure, Net.Sylerex.Services.Shared.CommonSuccess>> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null)
        {
            var inData = new PrivateConfigurationService.InConfigure(appId, config);
            Transport.Send<PrivateConfigurationService.InConfigure, Either<Net.Sylerex.Services.Shared.GenericFailure, Net.Sylerex.Services.Shared.CommonSuccess>>("PrivateConfigurationService", "configure", inData, new ClientTransportCallback<Either<Net.Sylerex.Services.Shared.GenericFailure, Net.Sylerex.Services.Shared.CommonSuccess>>(onSuccess, onFailure, onAny), ctx);
        }
        /// <summary>
        /// The success side of the Either is the SonarConfiguration itself. The camel-cased
        /// "getConfiguration" must match the dispatcher's case label exactly.
        /// </summary>
        public  void GetConfiguration(Net.Sylerex.Services.Shared.AppId appId, Action<Either<Net.Sylerex.Services.Shared.GenericFailure, SonarConfiguration>> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null)
        {
            var inData = new PrivateConfigurationService.InGetConfiguration(appId);
            Transport.Send<PrivateConfigurationService.InGetConfiguration, Either<Net.Sylerex.Services.Shared.GenericFailure, SonarConfiguration>>("PrivateConfigurationService", "getConfiguration", inData, new ClientTransportCallback<Either<Net.Sylerex.Services.Shared.GenericFailure, SonarConfiguration>>(onSuccess, onFailure, onAny), ctx);
        }
    }

    /// <summary>
    /// Binds C to IClientTransportContext for callers without a custom context type.
    /// </summary>
    public class PrivateConfigurationServiceClient : PrivateConfigurationServiceClientGeneric<IClientTransportContext>
    {
        public PrivateConfigurationServiceClient(IClientTransport<IClientTransportContext> t) : base(t)
        {
        }
    }


    public class PrivateConfigurationServiceDispatcher<C, D> : IServiceDispatcher<C, D>
    {
        protected IMarshaller<D> marshaller;
        protected IPrivateConfigurationServiceServer<C> server;
    
        public PrivateConfigurationServiceDispatcher(IMarshaller<D> marshaller, IPrivateConfigurationServiceServer<C> server)
        {
            this.marshaller = marshaller;
            this.server = server;
        }
    
        public string GetSupportedService()
        {
            return "PrivateConfigurationService";
        }

        public string[] GetSupportedMethods()
        {
            return methods;
        }
        /// <summary>
        /// GetSupportedMethods returns this shared static array directly, so writing into the
        /// returned array alters it for every instance.
        /// </summary>
        private static readonly string[] methods = new string[]{ "configure", "getConfiguration" };

        /// <summary>
        /// Picks the request type from the method string, unmarshals data into it, calls the server
        /// with ctx and the unpacked fields, and marshals the Either back into D. Any other string,
        /// including a differently cased one, reaches the throw below.
        /// </summary>
        public D Dispatch(C ctx, string method, D data)
        {
            switch (method)
            {
                case "configure":
                    var inConfigure = marshaller.Unmarshal<PrivateConfigurationService.InConfigure>(data);
                    return marshaller.Marshal(server.Configure(ctx, inConfigure.AppId, inConfigure.Config));
                case "getConfiguration":
                    var inGetConfiguration = marshaller.Unmarshal<PrivateConfigurationService.InGetConfiguration>(data);
                    return marshaller.Marshal(server.GetConfiguration(ctx, inGetConfiguration.AppId));
            }

            throw new DispatcherException(string.Format("Method {0} is not supported by PrivateConfigurationServiceDispatcher.", method));
        }
    }  

    /// <summary>
    /// The constructor points server at this instance, so Dispatch calls the virtual Configure and
    /// GetConfiguration defined here. A subclass implements the service by overriding them.
    /// </summary>
    public abstract class PrivateConfigurationServiceServer<C, D> : PrivateConfigurationServiceDispatcher<C, D>, IPrivateConfigurationServiceServer<C>
    {
        public PrivateConfigurationServiceServer(IMarshaller<D> marshaller) : base(marshaller, null)
        {
            // The base constructor gets null because this cannot appear in a constructor
            // initializer; the field is filled in here, after the base part is built.
            this.server = this; // In your derivative server, you should override the methods instead of passing the server in the cstr
        }
    
        // Override this method
        public virtual Either<Net.Sylerex.Services.Shared.GenericFailure, Net.Sylerex.Services.Shared.CommonSuccess> Configure(C ctx, Net.Sylerex.Services.Shared.AppId appId, SonarConfiguration config)
        {
            // Without an override this returns null, which Dispatch passes straight to
            // marshaller.Marshal.
            return null;
        }
        // Override this method
        public virtual Either<Net.Sylerex.Services.Shared.GenericFailure, SonarConfiguration> GetConfiguration(C ctx, Net.Sylerex.Services.Shared.AppId appId)
        {
            return null;
        }
    }
}
