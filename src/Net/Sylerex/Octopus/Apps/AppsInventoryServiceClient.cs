/*
 * Client-side proxy that turns each inventory call into a request on a pluggable transport. Every
 * call method packs its arguments into the matching In type and tags it with the service name
 * "AppsInventoryService" and a camel-case method name. It then passes the request to
 * Transport.Send with a callback built from onSuccess, onFailure and onAny. Nothing is returned,
 * so results reach the caller only through those delegates. The transport is set at construction
 * and can be swapped later by SetHTTPTransport, which affects only calls made after the swap.
 */
using System;
using IRT;
using IRT.Marshaller;
using IRT.Transport;
using IRT.Transport.Client;
using Net.Sylerex.Octopus.Common;
using Net.Sylerex.Services.Bookkeeper;
using Environment = Net.Sylerex.Octopus.Common.Environment;
namespace Net.Sylerex.Octopus.Apps
{
    /// <summary>
    /// C is limited to reference types so that the optional ctx parameters can default to null;
    /// that context is handed to Transport.Send as it was given.
    /// </summary>
    public class AppsInventoryServiceClientGeneric<C> : IAppsInventoryServiceClient<C>
        where C : class, IClientTransportContext
    {
        public AppsInventoryServiceClientGeneric(IClientTransport<C> t)
        {
            Transport = t;
        }
        /// <summary>
        /// The private setter means only the constructor and SetHTTPTransport replace it, and each
        /// call method reads the current value when it sends.
        /// </summary>
        public IClientTransport<C> Transport
        {
            get;
            private set;
        }
        /// <summary>
        /// blocking picks the transport kind: true builds SyncHttpTransportGeneric, and false (the
        /// default) builds AsyncHttpTransportGeneric. endpoint, marshaller and timeout (default 60)
        /// go to either constructor unchanged.
        /// </summary>
        public void SetHTTPTransport(string endpoint, IJsonMarshaller marshaller, bool blocking = false, int timeout = 60)
        {
            if (blocking) {
                Transport = new SyncHttpTransportGeneric<C>(endpoint, marshaller, timeout);
            } else {
                Transport = new AsyncHttpTransportGeneric<C>(endpoint, marshaller, timeout);
            }
        }
        public void CreateItem(AppID app, PortalInventoryItemContent content, Action<AppsInventoryService.OutCreateItem> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null)
        {
            var __in__ = new AppsInventoryService.InCreateItem(app, content);
            // The method string has to match a case in AppsInventoryServiceDispatcher.Dispatch.
            // For example, "createItem" here reaches its createItem case, and a name the
            // dispatcher lacks makes it throw DispatcherException.
            Transport.Send<AppsInventoryService.InCreateItem, AppsInventoryService.OutCreateItem>("AppsInventoryService", "createItem", __in__, new ClientTransportCallback<AppsInventoryService.OutCreateItem>(onSuccess, onFailure, onAny), ctx);
        }

        public void UpdateItem(PortalInventoryItem item, Action<AppsInventoryService.OutUpdateItem> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null)
        {
            var __in__ = new AppsInventoryService.InUpdateItem(item);
            Transport.Send<AppsInventoryService.InUpdateItem, AppsInventoryService.OutUpdateItem>("AppsInventoryService", "updateItem", __in__, new ClientTransportCallback<AppsInventoryService.OutUpdateItem>(onSuccess, onFailure, onAny), ctx);
        }

        public void DeleteItem(ItemID id, Action<AppsInventoryService.OutDeleteItem> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null)
        {
            var __in__ = new AppsInventoryService.InDeleteItem(id);
            Transport.Send<AppsInventoryService.InDeleteItem, AppsInventoryService.OutDeleteItem>("AppsInventoryService", "deleteItem", __in__, new ClientTransportCallback<AppsInventoryService.OutDeleteItem>(onSuccess, onFailure, onAny), ctx);
        }

        public void GetItems(AppID app, Action<AppsInventoryService.OutGetItems> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null)
        {
            var __in__ = new AppsInventoryService.InGetItems(app);
            Transport.Send<AppsInventoryService.InGetItems, AppsInventoryService.OutGetItems>("AppsInventoryService", "getItems", __in__, new ClientTransportCallback<AppsInventoryService.OutGetItems>(onSuccess, onFailure, onAny), ctx);
        }

        /// <summary>
        /// RegisterItem and UnregisterItem take the same ItemID and Environment pair and differ
        /// only in the In/Out types and the method name sent.
        /// </summary>
        public void RegisterItem(ItemID id, Environment env, Action<AppsInventoryService.OutRegisterItem> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null)
        {
            var __in__ = new AppsInventoryService.InRegisterItem(id, env);
            Transport.Send<AppsInventoryService.InRegisterItem, AppsInventoryService.OutRegisterItem>("AppsInventoryService", "registerItem", __in__, new ClientTransportCallback<AppsInventoryService.OutRegisterItem>(onSuccess, onFailure, onAny), ctx);
        }

        public void UnregisterItem(ItemID id, Environment env, Action<AppsInventoryService.OutUnregisterItem> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null)
        {
            var __in__ = new AppsInventoryService.InUnregisterItem(id, env);
            Transport.Send<AppsInventoryService.InUnregisterItem, AppsInventoryService.OutUnregisterItem>("AppsInventoryService", "unregisterItem", __in__, new ClientTransportCallback<AppsInventoryService.OutUnregisterItem>(onSuccess, onFailure, onAny), ctx);
        }
    }
    /// <summary>
    /// Fixes C to IClientTransportContext for callers that need no custom context type.
    /// </summary>
    public class AppsInventoryServiceClient : AppsInventoryServiceClientGeneric<IClientTransportContext>
    {
        public AppsInventoryServiceClient(IClientTransport<IClientTransportContext> t) : base(t)
        {
        }
    }
} // namespace Net.Sylerex.Octopus.Apps
