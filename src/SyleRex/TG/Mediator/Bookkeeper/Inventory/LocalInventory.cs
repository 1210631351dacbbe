/*
 * Keeps the client-side inventory view: a copy of the server snapshot with the pending bookkeeper
 * queue replayed on top, leaving out the request currently being processed. The *AddedToQueue
 * methods apply a single change straight to that view, and ActualizeLocalInventory throws it away
 * and rebuilds it. After a rebuild, an inventory-updated event may be raised, depending on the
 * mode and on whether the view changed. Purchases are turned into grants of the goods in the store
 * package found through the supplied delegate. The view is null until the first
 * ActualizeLocalInventory, so every other member needs that call first.
 */
using Net.Sylerex.Services.Bookkeeper;
using SyleRex.TG.Core;
using SyleRex.TG.Mediator.Bookkeeper.Inventory.Extensions;
using SyleRex.TG.Mediator.Bookkeeper.Payments;
using SyleRex.TG.Mediator.Utils;
using System;
using System.Collections.Generic;
using BookkeeperItemUnit = Net.Sylerex.Services.Bookkeeper.ItemUnit;
using BookkeeperUserInventory = Net.Sylerex.Services.Bookkeeper.UserInventory;

namespace SyleRex.TG.Mediator.Bookkeeper.Inventory
{
    public class LocalInventory
    {
        /// <summary>
        /// Replaced as a whole on each rebuild, never merged.
        /// </summary>
        private BookkeeperUserInventory inventory;

        private readonly IBookkeeperQueue bookkeeperQueue;
        private readonly SafeApiMethodExecutor inventoryUpdatedDelegate;
        private readonly Func<Guid, PackageContainer> getPackagesDelegate;

        public LocalInventory(IBookkeeperQueue bookkeeperQueue, Func<Guid, PackageContainer> getPackagesDelegate)
        {
            this.getPackagesDelegate = getPackagesDelegate;
            this.bookkeeperQueue = bookkeeperQueue;
            // The update event is raised through this executor, which targets
            // RaiseInventoryUpdated on TGInventory.
            inventoryUpdatedDelegate = new SafeApiMethodExecutor(typeof(TGInventory), ("RaiseInventoryUpdated"));
        }

        public bool GrantAddedToQueue(List<BookkeeperItemUnit> items, BucketID bucketId)
        {
            return inventory.ApplyGrant(items, bucketId);
        }

        public bool TradeAddedToQueue(List<BookkeeperItemUnit> grant, List<BookkeeperItemUnit> dispose, BucketID grantToBucket, BucketID consumeFromBucket)
        {
            return inventory.ApplyTrade(grant, dispose, grantToBucket, consumeFromBucket);
        }

        public bool DisposeAddedToQueue(List<BookkeeperItemUnit> items, BucketID bucket)
        {
            return inventory.ApplyDispose(items, bucket);
        }

        public bool DropBucketAddedToQueue(BucketID bucket, bool fromDetachedList)
        {
            return inventory.ApplyDropBucket(bucket, fromDetachedList);
        }

        /// <summary>
        /// Returns the field itself, so callers share this object until the next rebuild replaces
        /// it.
        /// </summary>
        public BookkeeperUserInventory GetUserInventory()
        {
            return inventory;
        }

        /// <summary>
        /// A bucket that is missing from the view is ignored.
        /// </summary>
        public void UpdateBucketVersion(BucketID bucket, Guid newVersion)
        {
            var existsBucket = inventory.FindBucket(bucket);
            if (existsBucket == null)
            {
                return;
            }

            existsBucket.Version = newVersion;
        }

        public int GetItemAmount(TGInventoryItem goodType, string bucketId)
        {
            var itemGuid = goodType.Id;

            // Looks the bucket up by its string id; a missing bucket gives 0.
            var bucket = inventory.FindBucket(bucketId);
            if (bucket != null)
            {
                // The first goods entry with this item id counts; if there is none, the amount is
                // 0.
                var item = bucket.Goods.Find(i => i.Item.Id == itemGuid);
                return item == null ? 0 : item.Amount;
            }
            return 0;
        }

        public void ActualizeLocalInventory(BookkeeperUserInventory serverInventory, InventoryUpdateEventMode updateMode)
        {
            var lastInventory = inventory;
            // Working on a copy keeps the replayed queue changes out of the persisted server
            // snapshot.
            inventory = serverInventory.Copy();

            // Without a queue, the view is just a copy of the snapshot.
            if (bookkeeperQueue != null)
            {
                foreach (var bookkeeperQueueRequest in bookkeeperQueue.GetQueue())
                {
                    // The request in flight is not replayed, so after the server rejects it the
                    // rebuilt view no longer shows its effect.
                    if (bookkeeperQueueRequest.IsCurrentRequest())
                    {
                        continue;
                    }

                    var tradeRequest = bookkeeperQueueRequest as TradeRequest;
                    if (tradeRequest != null)
                    {
                        inventory.ApplyTrade(
                            tradeRequest.GrantItems,
                            tradeRequest.DisposeItems,
                            tradeRequest.ToBucket,
                            tradeRequest.FromBucket
                        );
                        continue;
                    }

                    var grantItemsRequest = bookkeeperQueueRequest as GrantItemsRequest;
                    if (grantItemsRequest != null)
                    {
                        inventory.ApplyGrant(
                            grantItemsRequest.Items,
                            grantItemsRequest.Bucket
                        );
                        continue;
                    }

                    var disposeItemsRequest = bookkeeperQueueRequest as DisposeItemsRequest;
                    if (disposeItemsRequest != null)
                    {
                        inventory.ApplyDispose(
                            disposeItemsRequest.Items,
                            disposeItemsRequest.Bucket
                        );
                        continue;
                    }

                    var dropBucketRequest = bookkeeperQueueRequest as DropBucketRequest;
                    if (dropBucketRequest != null)
                    {
                        inventory.ApplyDropBucket(
                            dropBucketRequest.BucketId,
                            dropBucketRequest.FromDetached
                        );
                        continue;
                    }

                    var purchaseRequest = bookkeeperQueueRequest as PurchaseRequest;
                    if (purchaseRequest != null)
                    {
                        ApplyPurchaseToLocal(purchaseRequest.BucketId, purchaseRequest.Payment.Package);
                        continue;
                    }

                    var purchaseAndDisposeRequest = bookkeeperQueueRequest as PurchaseAndDisposeRequest;
                    if (purchaseAndDisposeRequest != null)
                    {
                        // A dispose-all purchase is skipped entirely; neither its grant nor its
                        // dispose is replayed.
                        if (purchaseAndDisposeRequest.DisposeAll)
                        {
                            continue;
                        }
                        ApplyPurchaseAndDisposeToLocal(purchaseAndDisposeRequest.BucketId, purchaseAndDisposeRequest.Payment.Package, purchaseAndDisposeRequest.DisposeItems);
                        continue;
                    }
                }
            }

            // The very first rebuild never raises the event.
            if (lastInventory == null)
            {
                return;
            }
            // && binds tighter than ||. RaiseAnyway always raises, RaiseIfChanged raises only when
            // IsInventoryEquals reports a difference, and any other mode never raises.
            if (updateMode == InventoryUpdateEventMode.RaiseAnyway ||
                updateMode == InventoryUpdateEventMode.RaiseIfChanged && !InventoryExtensions.IsInventoryEquals(inventory, lastInventory))
            {
                inventoryUpdatedDelegate.Invoke();
            }
        }

        public bool ApplyPurchaseToLocal(BucketID bucketId, PackageID packageId)
        {
            // The package is found by the Guid inside PackageID. If none is found, the error is
            // logged, false is returned and nothing is granted.
            var package = getPackagesDelegate(packageId.Id);
            if (package == null)
            {
                BookkeeperDebug.LogError("InventoryController:: Can't apply local purchase because store package with id \"{0}\" does not exists.", packageId.ToString());
                return false;
            }
            inventory.ApplyGrant(package.Package.Goods, bucketId);
            return true;
        }

        public bool ApplyPurchaseAndDisposeToLocal(BucketID bucketId, PackageID packageId, List<BookkeeperItemUnit> disposeItems)
        {
            // && short-circuits, so the dispose runs only if the purchase grant was applied. If
            // the dispose then fails, the grant stays in the view.
            return ApplyPurchaseToLocal(bucketId, packageId) && inventory.ApplyDispose(disposeItems, bucketId);
        }
    }
}
