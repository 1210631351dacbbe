/*
 * Callback-based client contract for the caller's own inventory. It covers reading the inventory,
 * adding or removing item units in a bucket, dropping a whole bucket, and trading. Every call
 * returns void and passes its output to onSuccess or an exception to onFailure.
 */
using System;
using System.Collections.Generic;
using IRT;
using IRT.Transport;
using IRT.Transport.Client;
using Net.Sylerex.Services.Bookkeeper;
namespace Net.Sylerex.Services.Bookkeeper {
// InventoryService

   public interface IInventoryServiceClient<C> where C : class, IClientTransportContext {
        void Retrieve(Action<InventoryService.OutRetrieve> onSuccess, Action<System.Exception> onFailure, Action onAny = null, C ctx = null);
        void Grant(List<ItemUnit> items, BucketID bucket, Action<InventoryService.OutGrant> onSuccess, Action<System.Exception> onFailure, Action onAny = null, C ctx = null);
        void Dispose(List<ItemUnit> items, BucketID bucket, Action<InventoryService.OutDispose> onSuccess, Action<System.Exception> onFailure, Action onAny = null, C ctx = null);
        void Drop(BucketID bucket, Action<InventoryService.OutDrop> onSuccess, Action<System.Exception> onFailure, Action onAny = null, C ctx = null);
        /// <summary>
        /// Trade takes separate item lists and separate buckets for the granted side and the
        /// consumed side, so the two sides can name different buckets.
        /// </summary>
        void Trade(List<ItemUnit> grantItems, List<ItemUnit> consumeItems, BucketID grantToBucket, BucketID consumeFromBucket, Action<InventoryService.OutTrade> onSuccess, Action<System.Exception> onFailure, Action onAny = null, C ctx = null);
   }
}
