/*
 * Inventory operations on named buckets. Callers can query an item's amount, read the inventory
 * directly or retrieve it through callbacks, and grant, dispose, exchange or drop bucket contents.
 * Exchange takes separate grant and dispose buckets. The grant, dispose, exchange and drop calls
 * return nothing and take no callbacks.
 */
using System;
using System.Collections.Generic;

namespace SyleRex.TG.Mediator.Bookkeeper
{
    public interface IInventoryMediator
    {
        int GetItemAmount(TGInventoryItem goodType, string bucket);

        TGUserInventory GetLocalApiInventory();

        void RetrieveInventory(Action<TGUserInventory> onSuccess, Action<Exception> onFail);

        void GrantItems(IList<TGInventoryItemAmountPair> items, string bucketId);

        void ExchangeItems(IList<TGInventoryItemAmountPair> grantItems, IList<TGInventoryItemAmountPair> disposeItems, string grantToBucket, string disposeFromBucket);

        void DisposeItems(IList<TGInventoryItemAmountPair> items, string bucketId);

        void DropBucket(string bucketId, bool fromDetached);
    }
}
