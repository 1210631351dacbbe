/*
 * Client side of the PrivateInventoryService remote calls. Each public call packs its arguments
 * into the matching In... request object. It then hands that request to the shared Transport,
 * along with the service name, a lowercase method name, a callback built from the caller's
 * onSuccess, onFailure and onAny delegates, and an optional context. Every call method returns
 * void, so results reach the caller only through those delegates. The constructor sets the
 * transport and SetHTTPTransport can replace it later; calls made after a swap go through the new
 * transport. The service and method strings match the ones PrivateInventoryServiceDispatcher
 * switches on.
 */
namespace Net.Sylerex.Services.Bookkeeper
{
    
    
    
    /// <summary>
    /// C is limited to reference types implementing IClientTransportContext, which is what lets
    /// each call method default its ctx parameter to null.
    /// </summary>
    public class PrivateInventoryServiceClientGeneric<C>: IPrivateInventoryServiceClient<C> where C: class, IRT.Transport.Client.IClientTransportContext 
    {        
        /// <summary>
        /// The transport is stored as given, with no null check, so the first call made through a
        /// null Transport throws when it reaches Transport.Send.
        /// </summary>
        public PrivateInventoryServiceClientGeneric(IRT.Transport.Client.IClientTransport<C> t)
        {
            Transport = t;
        }

        /// <summary>
        /// It can be set only inside this class, by the constructor and by SetHTTPTransport.
        /// </summary>
        public IRT.Transport.Client.IClientTransport<C> Transport
        {
            get; private set;
        }
        
        /// <summary>
        /// Replaces the current transport with an HTTP one for endpoint. blocking=true picks
        /// SyncHttpTransportGeneric and the default false picks AsyncHttpTransportGeneric. In both
        /// cases marshaller and timeout (default 60) are passed to the constructor unchanged.
        /// </summary>
        public void SetHTTPTransport(string endpoint, IRT.Marshaller.IJsonMarshaller marshaller, bool blocking=false, int timeout=60)
        {
            if (blocking)
            {
                Transport = new IRT.Transport.Client.SyncHttpTransportGeneric<C>(endpoint, marshaller, timeout);
            }
            else
            {
                Transport = new IRT.Transport.Client.AsyncHttpTransportGeneric<C>(endpoint, marshaller, timeout);
            }
        }
        
        
        
        /// <summary>
        /// app, item and id travel together as one InRegisterItem. The other call methods follow
        /// the same shape and differ only in request and response types, method string and
        /// arguments.
        /// </summary>
        public void RegisterItem(Net.Sylerex.Services.Shared.AppId app, RegisterItemRequest item, ItemID id, 
            System.Action<PrivateInventoryService.OutRegisterItem> onSuccess,
            System.Action<System.Exception> onFailure,
            System.Action onAny=null,
            C ctx = null)
        {
            var q = new PrivateInventoryService.InRegisterItem(app, item, id);
            // ClientTransportCallback bundles the three delegates, with onAny null unless given.
            // ctx, null unless passed, goes to the transport with the request as is.
            Transport.Send<PrivateInventoryService.InRegisterItem, PrivateInventoryService.OutRegisterItem>(
                "PrivateInventoryService", 
                "registerItem", 
                q, 
                new IRT.Transport.Client.ClientTransportCallback<PrivateInventoryService.OutRegisterItem>(
                    onSuccess, 
                    onFailure,
                    onAny),
                ctx);
        }
        
        /// <summary>
        /// The whole Item is sent as the single field of InUpdateItem.
        /// </summary>
        public void UpdateItem(Item item, 
            System.Action<PrivateInventoryService.OutUpdateItem> onSuccess,
            System.Action<System.Exception> onFailure,
            System.Action onAny=null,
            C ctx = null)
        {
            var q = new PrivateInventoryService.InUpdateItem(item);
            Transport.Send<PrivateInventoryService.InUpdateItem, PrivateInventoryService.OutUpdateItem>(
                "PrivateInventoryService", 
                "updateItem", 
                q, 
                new IRT.Transport.Client.ClientTransportCallback<PrivateInventoryService.OutUpdateItem>(
                    onSuccess, 
                    onFailure,
                    onAny),
                ctx);
        }
        
        /// <summary>
        /// Only the ItemID is sent. On the server side the dispatcher passes it on as the Id of
        /// InUnregisterItem.
        /// </summary>
        public void UnregisterItem(ItemID id, 
            System.Action<PrivateInventoryService.OutUnregisterItem> onSuccess,
            System.Action<System.Exception> onFailure,
            System.Action onAny=null,
            C ctx = null)
        {
            var q = new PrivateInventoryService.InUnregisterItem(id);
            Transport.Send<PrivateInventoryService.InUnregisterItem, PrivateInventoryService.OutUnregisterItem>(
                "PrivateInventoryService", 
                "unregisterItem", 
                q, 
                new IRT.Transport.Client.ClientTransportCallback<PrivateInventoryService.OutUnregisterItem>(
                    onSuccess, 
                    onFailure,
                    onAny),
                ctx);
        }
        
        /// <summary>
        /// Sends just the AppId, so the request is scoped to one app.
        /// </summary>
        public void GetRegisteredItems(Net.Sylerex.Services.Shared.AppId app, 
            System.Action<PrivateInventoryService.OutGetRegisteredItems> onSuccess,
            System.Action<System.Exception> onFailure,
            System.Action onAny=null,
            C ctx = null)
        {
            var q = new PrivateInventoryService.InGetRegisteredItems(app);
            Transport.Send<PrivateInventoryService.InGetRegisteredItems, PrivateInventoryService.OutGetRegisteredItems>(
                "PrivateInventoryService", 
                "getRegisteredItems", 
                q, 
                new IRT.Transport.Client.ClientTransportCallback<PrivateInventoryService.OutGetRegisteredItems>(
                    onSuccess, 
                    onFailure,
                    onAny),
                ctx);
        }
        
        /// <summary>
        /// The user Guid and the AppId are sent together in one InRetrieve, in that order.
        /// </summary>
        public void Retrieve(System.Guid user, Net.Sylerex.Services.Shared.AppId app, 
            System.Action<PrivateInventoryService.OutRetrieve> onSuccess,
            System.Action<System.Exception> onFailure,
            System.Action onAny=null,
            C ctx = null)
        {
            var q = new PrivateInventoryService.InRetrieve(user, app);
            Transport.Send<PrivateInventoryService.InRetrieve, PrivateInventoryService.OutRetrieve>(
                "PrivateInventoryService", 
                "retrieve", 
                q, 
                new IRT.Transport.Client.ClientTransportCallback<PrivateInventoryService.OutRetrieve>(
                    onSuccess, 
                    onFailure,
                    onAny),
                ctx);
        }
        
        /// <summary>
        /// The bucket and the whole list of ItemUnit travel together in InGrant. The list is passed
        /// by reference into the request object.
        /// </summary>
        public void Grant(BucketID bucket, System.Collections.Generic.List<ItemUnit> items, 
            System.Action<PrivateInventoryService.OutGrant> onSuccess,
            System.Action<System.Exception> onFailure,
            System.Action onAny=null,
            C ctx = null)
        {
            var q = new PrivateInventoryService.InGrant(bucket, items);
            Transport.Send<PrivateInventoryService.InGrant, PrivateInventoryService.OutGrant>(
                "PrivateInventoryService", 
                "grant", 
                q, 
                new IRT.Transport.Client.ClientTransportCallback<PrivateInventoryService.OutGrant>(
                    onSuccess, 
                    onFailure,
                    onAny),
                ctx);
        }
        
        /// <summary>
        /// Same arguments as Grant, but sent under the "dispose" method name with
        /// InDispose/OutDispose types.
        /// </summary>
        public void Dispose(BucketID bucket, System.Collections.Generic.List<ItemUnit> items, 
            System.Action<PrivateInventoryService.OutDispose> onSuccess,
            System.Action<System.Exception> onFailure,
            System.Action onAny=null,
            C ctx = null)
        {
            var q = new PrivateInventoryService.InDispose(bucket, items);
            Transport.Send<PrivateInventoryService.InDispose, PrivateInventoryService.OutDispose>(
                "PrivateInventoryService", 
                "dispose", 
                q, 
                new IRT.Transport.Client.ClientTransportCallback<PrivateInventoryService.OutDispose>(
                    onSuccess, 
                    onFailure,
                    onAny),
                ctx);
        }
        
        /// <summary>
        /// Only the BucketID is sent. No item list is involved.
        /// </summary>
        public void Drop(BucketID bucket, 
            System.Action<PrivateInventoryService.OutDrop> onSuccess,
            System.Action<System.Exception> onFailure,
            System.Action onAny=null,
            C ctx = null)
        {
            var q = new PrivateInventoryService.InDrop(bucket);
            Transport.Send<PrivateInventoryService.InDrop, PrivateInventoryService.OutDrop>(
                "PrivateInventoryService", 
                "drop", 
                q, 
                new IRT.Transport.Client.ClientTransportCallback<PrivateInventoryService.OutDrop>(
                    onSuccess, 
                    onFailure,
                    onAny),
                ctx);
        }
    }
    
    /// <summary>
    /// Non-generic form that fixes C to IClientTransportContext itself, so callers need no type
    /// argument.
    /// </summary>
    public class PrivateInventoryServiceClient : PrivateInventoryServiceClientGeneric<IRT.Transport.Client.IClientTransportContext>
    {
        public PrivateInventoryServiceClient(IRT.Transport.Client.IClientTransport<IRT.Transport.Client.IClientTransportContext> t)
            : base(t) {}
    }
}
