/*
 * Connects the game's inventory calls to the bookkeeper inventory service. It keeps two views: a
 * persisted snapshot of the server inventory in State.ServerInventory, and a LocalInventory that
 * rebuilds itself from that snapshot plus pending queued requests. The *AddedToQueue methods
 * change only the local view. The Process* methods send a request to the service; on success they
 * copy new bucket versions into the local view, apply the change to the snapshot and Save. On
 * not-enough-items or unknown-bucket failures, the local view is rebuilt from the unchanged
 * snapshot with the update event forced. Static helpers turn game-side ids and item/amount pairs
 * into bookkeeper types.
 */
using Net.Sylerex.Services.Bookkeeper;
using static Net.Sylerex.Services.Bookkeeper.InventoryService;
using SyleRex.TG.Core;
using SyleRex.TG.Mediator.Bookkeeper.Inventory.Extensions;
using SyleRex.TG.Mediator.Bookkeeper.Payments;
using SyleRex.TG.Mediator.Controller;
using System;
using System.Collections.Generic;
using BookkeeperItemUnit = Net.Sylerex.Services.Bookkeeper.ItemUnit;
using BookkeeperUserInventory = Net.Sylerex.Services.Bookkeeper.UserInventory;

namespace SyleRex.TG.Mediator.Bookkeeper.Inventory
{
    /// <summary>
    /// Persisted state is an InventoryState, reached through State and written by Save.
    /// </summary>
    public class InventoryController : ControllerWithSaveCoroutine<InventoryState>
    {
        private readonly InventoryServiceClient service;
        private readonly LocalInventory localInventory;

        public InventoryController(InventoryServiceClient service, IBookkeeperQueue bookkeeperQueue, Func<Guid, PackageContainer> getPackagesDelegate)
            : base(TGFilesPaths.User.UserInventory, true, false)
        {
            this.service = service;
            // Load has to run before LocalInventory is built, because the first actualize reads
            // State.ServerInventory.
            Load(new InventoryState(), true, true);

            localInventory = new LocalInventory(bookkeeperQueue, getPackagesDelegate);
            // This first rebuild can't raise an event: LocalInventory has no previous inventory
            // yet, and the mode is NonRaise anyway.
            localInventory.ActualizeLocalInventory(State.ServerInventory, InventoryUpdateEventMode.NonRaise);
        }

        public int GetItemAmount(TGInventoryItem goodType, string bucketId)
        {
            return localInventory.GetItemAmount(goodType, bucketId);
        }

        public TGUserInventory GetUserInventory()
        {
            // Wraps the local view, meaning the snapshot plus replayed queue, not the raw server
            // snapshot.
            return new TGUserInventory(localInventory.GetUserInventory());
        }

        /// <summary>
        /// Changes the local view only, so the UI reflects a grant that is still queued. The result
        /// is whatever UserInventory.ApplyGrant returns.
        /// </summary>
        public bool GrantAddedToQueue(List<BookkeeperItemUnit> items, BucketID bucketId)
        {
            return localInventory.GrantAddedToQueue(items, bucketId);
        }

        public bool TradeAddedToQueue(List<BookkeeperItemUnit> grant, List<BookkeeperItemUnit> dispose, BucketID grantToBucket, BucketID consumeFromBucket)
        {
            return localInventory.TradeAddedToQueue(grant, dispose, grantToBucket, consumeFromBucket);
        }

        public bool DisposeAddedToQueue(List<BookkeeperItemUnit> items, BucketID bucket)
        {
            return localInventory.DisposeAddedToQueue(items, bucket);
        }

        /// <summary>
        /// fromDetachedList is passed through to ApplyDropBucket unchanged.
        /// </summary>
        public bool DropBucketAddedToQueue(BucketID bucket, bool fromDetachedList)
        {
            return localInventory.DropBucketAddedToQueue(bucket, fromDetachedList);
        }

        /// <summary>
        /// The snapshot is replaced and saved before the rebuild, so queued requests are replayed
        /// on top of the new server data.
        /// </summary>
        public void SetServerInventory(BookkeeperUserInventory inventory, InventoryUpdateEventMode updateMode)
        {
            State.ServerInventory = inventory;
            Save();
            localInventory.ActualizeLocalInventory(inventory, updateMode);
        }

        public void ApplyPurchaseToLocal(BucketID bucketId, PackageID packageId)
        {
            localInventory.ApplyPurchaseToLocal(bucketId, packageId);
        }

        public void ApplyPurchaseAndDisposeToLocal(BucketID bucketId, PackageID packageId, List<BookkeeperItemUnit> disposeItems)
        {
            localInventory.ApplyPurchaseAndDisposeToLocal(bucketId, packageId, disposeItems);
        }

        /// <summary>
        /// callback must not be null because its members are read without a check; onSuccess and
        /// onFail are optional. Any response that is not a UserInventory is handled as
        /// OutRetrieve.CommonFailure.
        /// </summary>
        public void ProcessRetrieveInventory(IRequestCallback<TGUserInventory> callback, Action onSuccess, Action<Exception> onFail)
        {
            service.Retrieve(response =>
            {
                var successResponse = response as OutRetrieve.UserInventory;
                if (successResponse != null)
                {
                    BookkeeperDebug.Log("InventoryController: Retrieve inventory success.");
                    // RaiseIfChanged fires the inventory-updated event only if the rebuilt view
                    // differs from the previous one.
                    SetServerInventory(
                        successResponse.Value,
                        InventoryUpdateEventMode.RaiseIfChanged
                    );

                    // onSuccess runs before callback.OnSuccess. The callback gets the view already
                    // rebuilt from the new snapshot.
                    onSuccess?.Invoke();
                    if (callback.OnSuccess != null)
                    {
                        callback.OnSuccess.Invoke(GetUserInventory());
                    }
                }
                else
                {
                    var failureResponse = (OutRetrieve.CommonFailure)response;
                    BookkeeperDebug.LogError("RetrieveInventoryRequest: Can't retrieve inventory with CommonFailure. Code: {0}. Error: \"{1}\"", failureResponse.Value.Code.ToString(), failureResponse.Value.Message);

                    // The exception carries only the server message; the code appears only in the
                    // log.
                    var exception = new CommonFailureBookkeeperException(failureResponse.Value.Message);
                    onFail?.Invoke(exception);
                    if (callback.OnFail != null)
                    {
                        callback.OnFail.Invoke(exception);
                    }
                }
            }, exception =>
            {
                BookkeeperDebug.LogWarning("InventoryController: Can't retrieve inventory. Error: \"{0}\"", exception.Message);
                onFail?.Invoke(exception);
                if (callback.OnFail != null)
                {
                    callback.OnFail.Invoke(exception);
                }
            });
        }

        /// <summary>
        /// Failure types are tested in order, and any response that matches none of them is taken
        /// as InventoryTransactionSuccess.
        /// </summary>
        public void ProcessGrant(List<BookkeeperItemUnit> items, BucketID bucket, Action onSuccess, Action<Exception> onFail)
        {
            service.Grant(items, bucket, response =>
            {
                var failureResponse = response as OutGrant.CommonFailure;
                if (failureResponse != null)
                {
                    var message = string.Format("Grant items failed with CommonFailure. Code: {0}. Error: \"{1}\".", failureResponse.Value.Code.ToString(), failureResponse.Value.Message);
                    BookkeeperDebug.LogError("InventoryController: " + message);

                    onFail?.Invoke(new CommonFailureBookkeeperException(message));
                }
                else if (response is OutGrant.UnknownItemsFailure)
                {
                    BookkeeperDebug.LogWarning("InventoryController:: Grant items failed with UnknownItemsFailure.");
                    onFail?.Invoke(new UnknownItemsException());
                }
                else
                {
                    BookkeeperDebug.Log("InventoryController: Grant items success.");
                    var successResponse = (OutGrant.InventoryTransactionSuccess)response;

                    // Only the bucket version is copied into the local view; UpdateBucketVersion
                    // does nothing if the bucket isn't there. The items themselves go into the
                    // snapshot next.
                    localInventory.UpdateBucketVersion(bucket, successResponse.Value.BucketVersion);
                    // The snapshot takes the server's new bucket version together with the items,
                    // then is persisted.
                    State.ServerInventory.ApplyGrant(items, bucket, successResponse.Value.BucketVersion);
                    Save();

                    onSuccess?.Invoke();
                }
            }, exception =>
            {
                BookkeeperDebug.LogWarning("InventoryController: Grant items failed with transport exception. Error: \"{0}\".", exception.Message);
                onFail?.Invoke(exception);
            });
        }

        public void ProcessDispose(List<BookkeeperItemUnit> disposeItems, BucketID bucket, Action onSuccess, Action<Exception> onFail)
        {
            // Unlike grant, dispose can also fail for lack of items or an unknown bucket; both of
            // these rebuild the local view.
            service.Dispose(disposeItems, bucket, response =>
            {
                var failureResponse = response as OutDispose.CommonFailure;
                if (failureResponse != null)
                {
                    var message = string.Format("InventoryController: Dispose items failed with CommonFailure. Code: {0}. Error: \"{1}\".", failureResponse.Value.Code.ToString(), failureResponse.Value.Message);
                    BookkeeperDebug.LogError(message);

                    onFail?.Invoke(new CommonFailureBookkeeperException(message));
                }
                else if (response is OutDispose.UnknownItemsFailure)
                {
                    BookkeeperDebug.LogWarning("InventoryController:: Dispose items failed with UnknownItemsFailure.");
                    onFail?.Invoke(new UnknownItemsException());
                }
                else if (response is OutDispose.NotEnoughItemsFailure)
                {
                    BookkeeperDebug.LogWarning("InventoryController: Dispose items failed. Not enough items.");
                    // The rebuild leaves out the request currently being processed, so the
                    // rejected dispose disappears from the local view, and RaiseAnyway tells
                    // listeners even if nothing looks different.
                    localInventory.ActualizeLocalInventory(State.ServerInventory, InventoryUpdateEventMode.RaiseAnyway);

                    onFail?.Invoke(new NotEnoughItemsException());
                }
                else if (response is OutDispose.UnknownBucketFailure)
                {
                    // A null bucket stands for the primary bucket, so "primary" is used as its
                    // name in the log and exception.
                    var bucketId = bucket != null ? bucket.Bucket : "primary";
                    BookkeeperDebug.LogWarning("InventoryController: Dispose items failed. Unknown bucket: \"{0}\"", bucketId);
                    localInventory.ActualizeLocalInventory(State.ServerInventory, InventoryUpdateEventMode.RaiseAnyway);

                    onFail?.Invoke(new UnknownBucketException(bucketId));
                }
                else
                {
                    BookkeeperDebug.Log("InventoryController: Dispose items success.");
                    var successResponse = (OutDispose.InventoryTransactionSuccess)response;
                    localInventory.UpdateBucketVersion(bucket, successResponse.Value.BucketVersion);
                    State.ServerInventory.ApplyDispose(disposeItems, bucket, successResponse.Value.BucketVersion);
                    Save();

                    onSuccess?.Invoke();
                }
            }, exception =>
            {
                BookkeeperDebug.LogWarning("InventoryController: Dispose items failed with transport exception. Error: \"{0}\".", exception.Message);
                onFail?.Invoke(exception);
            });
        }

        public void ProcessDropBucket(BucketID bucket, bool fromDetached, Action onSuccess, Action<Exception> onFail)
        {
            // bucket.Bucket is read in every branch without a null check, so a drop needs a
            // non-null bucket.
            service.Drop(bucket, response =>
            {
                var failureResponse = response as OutDrop.CommonFailure;
                if (failureResponse != null)
                {
                    var message = string.Format("InventoryController: Drop bucket \"{0}\" failed with CommonFailure. Code: {1}. Error: \"{2}\".", bucket.Bucket, failureResponse.Value.Code.ToString(), failureResponse.Value.Message);
                    BookkeeperDebug.LogError(message);

                    onFail?.Invoke(new CommonFailureBookkeeperException(message));
                }
                else if (response is OutDrop.UnknownBucketFailure)
                {
                    BookkeeperDebug.LogWarning("InventoryController: Drop bucket failed with UnknownBucketFailure. Bucket \"{0}\" is not exists.", bucket.Bucket);
                    localInventory.ActualizeLocalInventory(State.ServerInventory, InventoryUpdateEventMode.RaiseAnyway);

                    onFail?.Invoke(new UnknownBucketException(bucket.Bucket));
                }
                else
                {
                    // No bucket version comes back for a drop. Only the snapshot is changed, using
                    // the same fromDetached flag as the queued request.
                    State.ServerInventory.ApplyDropBucket(bucket, fromDetached);
                    Save();

                    BookkeeperDebug.Log("InventoryController: Drop bucket \"{0}\" success.", bucket.Bucket);
                    onSuccess?.Invoke();
                }
            }, exception =>
            {
                BookkeeperDebug.LogWarning("InventoryController: Drop bucket \"{0}\" failed with transport exception. Error: \"{1}\".", bucket.Bucket, exception.Message);
                onFail?.Invoke(exception);
            });
        }

        public void ProcessTrade(List<BookkeeperItemUnit> grantItems, List<BookkeeperItemUnit> disposeItems, BucketID grantToBucket, BucketID disposeFromBucket, Action onSuccess, Action<Exception> onFail)
        {
            // Trade has two buckets, and each gets its own version from the response.
            service.Trade(grantItems, disposeItems, grantToBucket, disposeFromBucket, response =>
            {
                var failureResponse = response as OutTrade.CommonFailure;
                if (failureResponse != null)
                {
                    var message = string.Format("InventoryController: Trade failed with CommonFailure. Code: {0}. Error: \"{1}\".", failureResponse.Value.Code.ToString(), failureResponse.Value.Message);
                    BookkeeperDebug.LogError(message);

                    onFail?.Invoke(new CommonFailureBookkeeperException(message));
                }
                else if (response is OutTrade.UnknownItemsFailure)
                {
                    BookkeeperDebug.LogWarning("InventoryController:: Trade failed with UnknownItemsFailure.");
                    onFail?.Invoke(new UnknownItemsException());
                }
                else if (response is OutTrade.UnknownBucketFailure)
                {
                    // An unknown-bucket failure is reported against the dispose bucket, with null
                    // shown as "primary".
                    var bucketId = disposeFromBucket != null ? disposeFromBucket.Bucket : "primary";
                    BookkeeperDebug.LogWarning("InventoryController: Trade failed. Bucket \"{0}\" does not exists.", bucketId);
                    localInventory.ActualizeLocalInventory(State.ServerInventory, InventoryUpdateEventMode.RaiseAnyway);

                    onFail?.Invoke(new UnknownBucketException(bucketId));
                }
                else if (response is OutTrade.NotEnoughItemsFailure)
                {
                    BookkeeperDebug.LogWarning("InventoryController: Trade failed. Not enough items.");
                    localInventory.ActualizeLocalInventory(State.ServerInventory, InventoryUpdateEventMode.RaiseAnyway);

                    onFail?.Invoke(new NotEnoughItemsException());
                }
                else
                {
                    BookkeeperDebug.Log("InventoryController: Trade items success.");
                    var successResponse = ((OutTrade.TradeTransactionSuccess)response).Value;
                    // GrandBucketVersion belongs to the grant bucket and ConsumeBucketVersion to
                    // the dispose bucket. Swapping them would stamp each bucket with the other's
                    // version.
                    localInventory.UpdateBucketVersion(grantToBucket, successResponse.GrandBucketVersion.BucketVersion);
                    localInventory.UpdateBucketVersion(disposeFromBucket, successResponse.ConsumeBucketVersion.BucketVersion);
                    // The grant is applied to the snapshot before the dispose, in the same order
                    // as the versions above, and one Save covers both.
                    State.ServerInventory.ApplyGrant(grantItems, grantToBucket, successResponse.GrandBucketVersion.BucketVersion);
                    State.ServerInventory.ApplyDispose(disposeItems, disposeFromBucket, successResponse.ConsumeBucketVersion.BucketVersion);
                    Save();

                    BookkeeperDebug.Log("InventoryController: Trade success.");
                    onSuccess?.Invoke();
                }
            }, exception =>
            {
                var message = string.Format("InventoryController: Trade failed with transport exception. Error: \"{0}\".", exception.Message);
                BookkeeperDebug.LogWarning(message);

                // Here the transport exception is replaced by a plain Exception that carries only
                // the formatted message.
                onFail?.Invoke(new Exception(message));
            });
        }

        /// <summary>
        /// Rebuilds the local view from the current snapshot, for example after the queue has
        /// changed.
        /// </summary>
        public void ActualizeLocalInventory(InventoryUpdateEventMode updateMode)
        {
            localInventory.ActualizeLocalInventory(State.ServerInventory, updateMode);
        }

        public static BucketID ConvertToBucketId(string targetBucket)
        {
            // Null or empty gives a null BucketID, which the dispose and trade logs treat as the
            // primary bucket. "bonus" gives BucketID(AppId, UserId, "bonus").
            return string.IsNullOrEmpty(targetBucket)
                ? null
                : new BucketID((BaseController.settings.AppId), BaseController.UserId, targetBucket);
        }

        private static BookkeeperItemUnit ConvertToInternalItem(TGInventoryItemAmountPair item)
        {
            // The item id is scoped to the app by pairing the game item id with settings.AppId.
            var guid = new ItemID((item.Item.Id), BaseController.settings.AppId);
            var amount = (item.Amount);
            return new BookkeeperItemUnit(amount, guid);
        }

        /// <summary>
        /// Keeps the input order; an empty input gives an empty list.
        /// </summary>
        public static List<BookkeeperItemUnit> ConvertToInternalItems(IList<TGInventoryItemAmountPair> items)
        {
            var internalItems = new List<BookkeeperItemUnit>();
            for (var i = 0; i < items.Count; i++)
            {
                internalItems.Add(ConvertToInternalItem(items[i]));
            }
            return internalItems;
        }
    }
}
