/*
 * Callback-based administrative client contract for inventory. It manages each application's
 * catalog of registered items and also acts on inventories directly. Item registration takes an
 * AppId, a RegisterItemRequest and the ItemID to assign, updates take a full Item, and
 * unregistering takes only the ID. Results come back through onSuccess or onFailure.
 */
using System;
using System.Collections.Generic;
using IRT;
using IRT.Transport;
using IRT.Transport.Client;
using Net.Sylerex.Services.Bookkeeper;
using Net.Sylerex.Services.Shared;
namespace Net.Sylerex.Services.Bookkeeper {
// PrivateInventoryService

   public interface IPrivateInventoryServiceClient<C> where C : class, IClientTransportContext {
        void RegisterItem(AppId app, RegisterItemRequest item, ItemID id, Action<PrivateInventoryService.OutRegisterItem> onSuccess, Action<System.Exception> onFailure, Action onAny = null, C ctx = null);
        void UpdateItem(Item item, Action<PrivateInventoryService.OutUpdateItem> onSuccess, Action<System.Exception> onFailure, Action onAny = null, C ctx = null);
        void UnregisterItem(ItemID id, Action<PrivateInventoryService.OutUnregisterItem> onSuccess, Action<System.Exception> onFailure, Action onAny = null, C ctx = null);
        void GetRegisteredItems(AppId app, Action<PrivateInventoryService.OutGetRegisteredItems> onSuccess, Action<System.Exception> onFailure, Action onAny = null, C ctx = null);
        /// <summary>
        /// Unlike the user-facing inventory client, this call names the user explicitly by Guid
        /// together with the application.
        /// </summary>
        void Retrieve(Guid user, AppId app, Action<PrivateInventoryService.OutRetrieve> onSuccess, Action<System.Exception> onFailure, Action onAny = null, C ctx = null);
        /// <summary>
        /// Here the bucket comes before the items, the reverse of the user-facing Grant and
        /// Dispose.
        /// </summary>
        void Grant(BucketID bucket, List<ItemUnit> items, Action<PrivateInventoryService.OutGrant> onSuccess, Action<System.Exception> onFailure, Action onAny = null, C ctx = null);
        void Dispose(BucketID bucket, List<ItemUnit> items, Action<PrivateInventoryService.OutDispose> onSuccess, Action<System.Exception> onFailure, Action onAny = null, C ctx = null);
        void Drop(BucketID bucket, Action<PrivateInventoryService.OutDrop> onSuccess, Action<System.Exception> onFailure, Action onAny = null, C ctx = null);
   }
}
