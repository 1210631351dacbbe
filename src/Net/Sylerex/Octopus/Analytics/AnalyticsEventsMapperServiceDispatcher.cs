/*
 * Server-side routing for AnalyticsEventsMapperService. Dispatch takes a method name and
 * marshalled request data, unmarshals the matching request type, calls the server implementation
 * with its fields and marshals the result back. The abstract server class inherits this routing
 * and acts as its own implementation, so a subclass only overrides the three service methods.
 */
namespace Net.Sylerex.Octopus.Analytics
{
    using System;
    using IRT;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using IRT.Marshaller;
    
    
    /// <summary>
    /// C is the per-call context handed through to the server. D is the marshalled data form the
    /// marshaller reads and writes.
    /// </summary>
    public class AnalyticsEventsMapperServiceDispatcher<C, D>: IServiceDispatcher<C, D>
    {
        protected IMarshaller<D> marshaller;
        protected IAnalyticsEventsMapperServiceServer<C> server;
        
        public AnalyticsEventsMapperServiceDispatcher(IMarshaller<D> marshaller, IAnalyticsEventsMapperServiceServer<C> server) 
        {
            this.marshaller = marshaller;
            this.server = server;
        }
        
        public string GetSupportedService()
        { 
            return "AnalyticsEventsMapperService"; 
        }
        
        /// <summary>
        /// The names here must stay in step with the cases in Dispatch and the names the client
        /// sends.
        /// </summary>
        public string[] GetSupportedMethods()
        { 
            return methods;
        }
        
        /// <summary>
        /// For example, method get unmarshals data as InGet, calls server.Get with its AppID and
        /// LastVersionContent, and returns the marshalled OutGet.
        /// </summary>
        public D Dispatch(C ctx, string method, D data)
        {
            switch (method)
            {
                case "get": {
                    AnalyticsEventsMapperService.InGet inArg = marshaller.Unmarshal<AnalyticsEventsMapperService.InGet>(data);
                    return marshaller.Marshal(server.Get(ctx, inArg.AppID, inArg.LastVersionContent));
                }
                case "put": {
                    AnalyticsEventsMapperService.InPut inArg = marshaller.Unmarshal<AnalyticsEventsMapperService.InPut>(data);
                    return marshaller.Marshal(server.Put(ctx, inArg.AppID, inArg.Upload));
                }
                case "getContent": {
                    AnalyticsEventsMapperService.InGetContent inArg = marshaller.Unmarshal<AnalyticsEventsMapperService.InGetContent>(data);
                    return marshaller.Marshal(server.GetContent(ctx, inArg.AppID, inArg.Version));
                }
                default:
                    // Any other method name, including one that differs only in case, throws
                    // DispatcherException naming it.
                    throw new DispatcherException(String.Format("Method {0} is not supported by AnalyticsEventsMapperServiceDispatcher.", method));
            }
        }
        
        /// <summary>
        /// Being a static readonly field, it is initialized before any instance can use it,
        /// whatever its position in the class.
        /// </summary>
        private static readonly string[] methods = new string[] { "get", "put", "getContent" };
    }
    
    /// <summary>
    /// Subclasses implement the service by overriding Get, Put and GetContent, and inherit Dispatch
    /// unchanged.
    /// </summary>
    public abstract class AnalyticsEventsMapperServiceServer<C, D>: AnalyticsEventsMapperServiceDispatcher<C, D>, IAnalyticsEventsMapperServiceServer<C>
    {
        /// <summary>
        /// C# does not allow this in a constructor initializer, so null goes to the base and server
        /// is set to this right after.
        /// </summary>
        public AnalyticsEventsMapperServiceServer(IMarshaller<D> marshaller): base(marshaller, null) 
        {
            server = this; 
        }
        
        /// <summary>
        /// The defaults return null, and Dispatch passes that value straight to the marshaller.
        /// </summary>
        public virtual AnalyticsEventsMapperService.OutGet Get(C ctx, Net.Sylerex.Octopus.Apps.AppID appID, bool lastVersionContent) { return null; }
        
        public virtual AnalyticsEventsMapperService.OutPut Put(C ctx, Net.Sylerex.Octopus.Apps.AppID appID, Net.Sylerex.Octopus.Apps.AppEntityUpload upload) { return null; }
        
        public virtual AnalyticsEventsMapperService.OutGetContent GetContent(C ctx, Net.Sylerex.Octopus.Apps.AppID appID, long version) { return null; }
    }
}
