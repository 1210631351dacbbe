/*
 * Server side of PrivateInventoryService. Dispatch takes a method name and a serialized payload of
 * type D, unmarshals the matching In... request and calls the corresponding method on an
 * IPrivateInventoryServiceServer with the caller's context. It then marshals the Out... result
 * back to D. PrivateInventoryServiceServer makes the dispatcher its own handler, so a subclass
 * overrides only the operations it implements. GetSupportedService and GetSupportedMethods report
 * the service name and the eight method strings the switch accepts.
 */
namespace Net.Sylerex.Services.Bookkeeper
{
    using System.Collections.Generic;
    
    
    public class PrivateInventoryServiceDispatcher<C, D>: IRT.IServiceDispatcher<C, D>
    {
        /// <summary>
        /// Must list exactly the case labels in Dispatch. Being static, one array is shared by
        /// every dispatcher with the same C and D.
        /// </summary>
        private static readonly string[] methods = new[] {"registerItem", "updateItem", "unregisterItem", "getRegisteredItems", "retrieve", "grant", "dispose", "drop"};
        
        protected IRT.Marshaller.IMarshaller<D> marshaller;
        /// <summary>
        /// Receives the unmarshalled calls. PrivateInventoryServiceServer sets it to the server
        /// object itself during construction.
        /// </summary>
        protected IPrivateInventoryServiceServer<C> server;
        
        public
        PrivateInventoryServiceDispatcher(IRT.Marshaller.IMarshaller<D> marshaller, IPrivateInventoryServiceServer<C> server)
        {
            this.marshaller = marshaller;
            this.server = server;
        }
        
        public string GetSupportedService()
        {
            return "PrivateInventoryService";
        }
        
        public string[] GetSupportedMethods()
        {
            // Returns the shared array itself, not a copy, so a caller that writes into it changes
            // what every dispatcher of these type arguments reports.
            return PrivateInventoryServiceDispatcher<C, D>.methods;
        }
        
        
        
        
        
        private static Dictionary<string, int> dmu;
    
        /// <summary>
        /// Method names are matched by exact, case-sensitive string. For example, "grant"
        /// unmarshals InGrant, calls server.Grant(ctx, Bucket, Items) and marshals the OutGrant it
        /// returns. Any other name, including "Grant", throws DispatcherException with the name in
        /// the message. Exceptions from the marshaller or the server method propagate to the caller
        /// unchanged.
        /// </summary>
        public D
        Dispatch(C ctx, string method, D data)
        {
            switch (method) {
                case "registerItem":
                    var v1 = marshaller.Unmarshal<PrivateInventoryService.InRegisterItem>(data);
                    return marshaller.Marshal<PrivateInventoryService.OutRegisterItem>(server.RegisterItem(ctx, v1.App, v1.Item, v1.Id));
                
                case "updateItem":
                    var v2 = marshaller.Unmarshal<PrivateInventoryService.InUpdateItem>(data);
                    return marshaller.Marshal<PrivateInventoryService.OutUpdateItem>(server.UpdateItem(ctx, v2.Item));
                
                case "unregisterItem":
                    var v3 = marshaller.Unmarshal<PrivateInventoryService.InUnregisterItem>(data);
                    return marshaller.Marshal<PrivateInventoryService.OutUnregisterItem>(server.UnregisterItem(ctx, v3.Id));
                
                case "getRegisteredItems":
                    var v4 = marshaller.Unmarshal<PrivateInventoryService.InGetRegisteredItems>(data);
                    return marshaller.Marshal<PrivateInventoryService.OutGetRegisteredItems>(server.GetRegisteredItems(ctx, v4.App));
                
                case "retrieve":
                    var v5 = marshaller.Unmarshal<PrivateInventoryService.InRetrieve>(data);
                    return marshaller.Marshal<PrivateInventoryService.OutRetrieve>(server.Retrieve(ctx, v5.User, v5.App));
                
                case "grant":
                    var v6 = marshaller.Unmarshal<PrivateInventoryService.InGrant>(data);
                    return marshaller.Marshal<PrivateInventoryService.OutGrant>(server.Grant(ctx, v6.Bucket, v6.Items));
                
                case "dispose":
                    var v7 = marshaller.Unmarshal<PrivateInventoryService.InDispose>(data);
                    return marshaller.Marshal<PrivateInventoryService.OutDispose>(server.Dispose(ctx, v7.Bucket, v7.Items));
                
                case "drop":
                    var v8 = marshaller.Unmarshal<PrivateInventoryService.InDrop>(data);
                    return marshaller.Marshal<PrivateInventoryService.OutDrop>(server.Drop(ctx, v8.Bucket));
                
                default:
                    throw new IRT.DispatcherException(string.Format("Method {0} is not supported by PrivateInventoryServiceDispatcher.", method));
            }
        }
    
    }
    
    /// <summary>
    /// Abstract base for an implementation that is both dispatcher and handler. One object receives
    /// Dispatch and runs the overridden operations.
    /// </summary>
    public abstract class PrivateInventoryServiceServer<C, D>: PrivateInventoryServiceDispatcher<C, D>, IPrivateInventoryServiceServer<C>
    {
        public
        PrivateInventoryServiceServer(IRT.Marshaller.IMarshaller<D> marshaller)
            : base(marshaller, null)
        {
            // this cannot be passed in the base(...) initializer, so the base receives null and
            // the field is set here, before any Dispatch can run on the new object.
            server = this;
        }
        
        
        
        
        
        /// <summary>
        /// Every operation returns null unless overridden. Dispatch then passes that null straight
        /// to marshaller.Marshal.
        /// </summary>
        public virtual PrivateInventoryService.OutRegisterItem RegisterItem(C ctx, Net.Sylerex.Services.Shared.AppId app, RegisterItemRequest item, ItemID id)
        {
            return null;
        }
        
        public virtual PrivateInventoryService.OutUpdateItem UpdateItem(C ctx, Item item)
        {
            return null;
        }
        
        public virtual PrivateInventoryService.OutUnregisterItem UnregisterItem(C ctx, ItemID id)
        {
            return null;
        }
        
        public virtual PrivateInventoryService.OutGetRegisteredItems GetRegisteredItems(C ctx, Net.Sylerex.Services.Shared.AppId app)
        {
            return null;
        }
        
        public virtual PrivateInventoryService.OutRetrieve Retrieve(C ctx, System.Guid user, Net.Sylerex.Services.Shared.AppId app)
        {
            return null;
        }
        
        public virtual PrivateInventoryService.OutGrant Grant(C ctx, BucketID bucket, System.Collections.Generic.List<ItemUnit> items)
        {
            return null;
        }
        
        public virtual PrivateInventoryService.OutDispose Dispose(C ctx, BucketID bucket, System.Collections.Generic.List<ItemUnit> items)
        {
            return null;
        }
        
        public virtual PrivateInventoryService.OutDrop Drop(C ctx, BucketID bucket)
        {
            return null;
        }
    }
}
