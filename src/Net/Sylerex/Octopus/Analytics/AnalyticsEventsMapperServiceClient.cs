/*
 * Client side of AnalyticsEventsMapperService. Each call packs its arguments into the matching
 * request object. It then hands that object to the transport together with the service name and a
 * method name. The reply arrives later through callbacks as the typed result. The transport is
 * chosen at construction or replaced by SetHTTPTransport. Every call goes through whichever
 * transport is current.
 */
namespace Net.Sylerex.Octopus.Analytics
{
    using System;
    using IRT;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using IRT.Marshaller;
    using IRT.Transport.Client;
    
    
    /// <summary>
    /// The transport context type C must be a reference type implementing IClientTransportContext;
    /// the non-generic subclass below fixes it to that interface.
    /// </summary>
    public class AnalyticsEventsMapperServiceClientGeneric<C>: IAnalyticsEventsMapperServiceClient<C> where C: class, IClientTransportContext
    {
        
        public AnalyticsEventsMapperServiceClientGeneric(IClientTransport<C> t) { Transport = t; }
        public IClientTransport<C> Transport { get; private set; }
        
        /// <summary>
        /// Replaces Transport outright: blocking true selects the synchronous HTTP transport,
        /// otherwise the asynchronous one, each given the same endpoint, marshaller and timeout.
        /// Calls made afterwards use the new transport.
        /// </summary>
        public void SetHTTPTransport(String endpoint, IJsonMarshaller marshaller, bool blocking = false, int timeout = 60)
        {
           if (blocking) {
               Transport = new SyncHttpTransportGeneric<C>(endpoint, marshaller, timeout);
           } else {
               Transport = new AsyncHttpTransportGeneric<C>(endpoint, marshaller, timeout);
           }
        }
        
        /// <summary>
        /// The method names sent, get, put and getContent, must equal the case strings in
        /// AnalyticsEventsMapperServiceDispatcher.Dispatch. These methods return nothing, so
        /// results reach the caller only through onSuccess, onFailure and the optional onAny,
        /// wrapped in a ClientTransportCallback.
        /// </summary>
        public void Get(Net.Sylerex.Octopus.Apps.AppID appID, bool lastVersionContent, Action<AnalyticsEventsMapperService.OutGet> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null)
        {
            AnalyticsEventsMapperService.InGet inArg = new AnalyticsEventsMapperService.InGet(appID, lastVersionContent);
            Transport.Send<AnalyticsEventsMapperService.InGet, AnalyticsEventsMapperService.OutGet>("AnalyticsEventsMapperService", "get", inArg, 
                new ClientTransportCallback<AnalyticsEventsMapperService.OutGet>(onSuccess, onFailure, onAny), ctx);
        }
        
        /// <summary>
        /// Same pattern as Get: the upload travels inside an InPut, and the reply is decoded as
        /// OutPut.
        /// </summary>
        public void Put(Net.Sylerex.Octopus.Apps.AppID appID, Net.Sylerex.Octopus.Apps.AppEntityUpload upload, Action<AnalyticsEventsMapperService.OutPut> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null)
        {
            AnalyticsEventsMapperService.InPut inArg = new AnalyticsEventsMapperService.InPut(appID, upload);
            Transport.Send<AnalyticsEventsMapperService.InPut, AnalyticsEventsMapperService.OutPut>("AnalyticsEventsMapperService", "put", inArg, 
                new ClientTransportCallback<AnalyticsEventsMapperService.OutPut>(onSuccess, onFailure, onAny), ctx);
        }
        
        /// <summary>
        /// Same pattern again, with the version carried in an InGetContent and the reply decoded as
        /// OutGetContent.
        /// </summary>
        public void GetContent(Net.Sylerex.Octopus.Apps.AppID appID, long version, Action<AnalyticsEventsMapperService.OutGetContent> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null)
        {
            AnalyticsEventsMapperService.InGetContent inArg = new AnalyticsEventsMapperService.InGetContent(appID, version);
            Transport.Send<AnalyticsEventsMapperService.InGetContent, AnalyticsEventsMapperService.OutGetContent>("AnalyticsEventsMapperService", "getContent", inArg, 
                new ClientTransportCallback<AnalyticsEventsMapperService.OutGetContent>(onSuccess, onFailure, onAny), ctx);
        }
    }
    
    /// <summary>
    /// Convenience form for callers that need no custom context type.
    /// </summary>
    public class AnalyticsEventsMapperServiceClient: AnalyticsEventsMapperServiceClientGeneric<IClientTransportContext>
    {
        public AnalyticsEventsMapperServiceClient(IClientTransport<IClientTransportContext> t): base(t) {}
    }
}
