/*
 * Keeps the user's subscriptions and pending deliveries in a saved SubscriptionsState and keeps it
 * in step with the subscription service. ProcessRetrieveSubscriptions replaces both lists with
 * what the server returns. AddSubsAndDeliveries merges a purchase's deliveries into the local
 * list. ProcessCollectRequest empties a delivery's goods once the server confirms the collection.
 * Transport errors reach onFail as the original exception, while typed failure responses are
 * turned into bookkeeper exceptions.
 */
using System;

using Net.Sylerex.Services.Bookkeeper;

using SyleRex.TG.Core;
using SyleRex.TG.Mediator.Bookkeeper.Inventory.Extensions;
using SyleRex.TG.Mediator.Controller;

namespace SyleRex.TG.Mediator.Bookkeeper.Payments
{
    public class SubscriptionsController: ControllerWithSave<SubscriptionsState>
    {
        private readonly SubscriptionServiceClient service;

        public SubscriptionsController(SubscriptionServiceClient service): base(TGFilesPaths.User.Subscriptions, true, false)
        {
            this.service = service;
            Load(new SubscriptionsState(), true, true);
        }

        public SubscriptionsState GetUserSubsAndDeliveries()
        {
            return State;
        }

        public void ProcessRetrieveSubscriptions(Action onSuccess, Action<Exception> onFail)
        {
            service.Retrieve(null, null, OnSuccess, OnFail, null, null);

            void OnSuccess(SubscriptionService.OutRetrieve response)
            {
                if (response is SubscriptionService.OutRetrieve.UserSubsAndDeliveries content)
                {
                    StoreDebug.Log("SubscriptionsController:: Retrieved last user subs and deliveries.");
                    // State is replaced and saved before onSuccess runs, so the callback already
                    // sees the new subscriptions.
                    SetSubsAndDeliveries(content.Value);
                    onSuccess?.Invoke();
                }
                else
                {
                    // Any response that is not UserSubsAndDeliveries is cast straight to
                    // CommonFailure; the code relies on the service returning only these two
                    // cases.
                    var failure = (SubscriptionService.OutRetrieve.CommonFailure)response;
                    StoreDebug.LogWarning("SubscriptionsController:: Retrieving user subs and deliveries is failed with common failure. Error: \"{0}\". Code: {1}", failure.Value.Message, failure.Value.Code.ToString());
                    onFail?.Invoke(new CommonFailureBookkeeperException(failure.Value.Message));
                }
            }

            void OnFail(Exception ex)
            {
                StoreDebug.LogWarning("SubscriptionsController:: Retrieving last user subs and deliveries is failed with transport exception. Error: \"{0}\".", ex.Message);
                onFail?.Invoke(ex);
            }
        }
        public void ProcessCollectRequest(PackageID packageId, BucketID bucketId, Action<UserInventory> onSuccess, Action<Exception> onFail)
        {
            service.Collect(packageId, bucketId, null, null, OnSuccess, OnFail, null, null);

            void OnSuccess(SubscriptionService.OutCollect response)
            {
                // Response types are tested in this order. A response matching none of the four
                // known cases is reported as PackageNotFoundException.
                if (response is SubscriptionService.OutCollect.UserInventory content)
                {
                    StoreDebug.Log("SubscriptionsController:: Package \"{0}\" was collected.", packageId.Id.ToString());
                    // The local delivery is emptied and saved before onSuccess, so the caller's
                    // handler sees its goods already gone.
                    MarkDeliveryAsCollected(packageId.Id);

                    onSuccess?.Invoke(content.Value);
                }
                else if (response is SubscriptionService.OutCollect.CollectNotAvailableFailure)
                {
                    StoreDebug.LogWarning("SubscriptionsController:: Collecting package \"{0}\" failed with CollectNotAvailableFailure.", packageId.ToString());
                    onFail?.Invoke(new CollectNotAvailableException());
                }
                else if (response is SubscriptionService.OutCollect.UnknownItemsFailure)
                {
                    StoreDebug.Log("SubscriptionsController:: Collecting package \"{0}\" failed with UnknownItemsFailure.", packageId.Id.ToString());
                    onFail?.Invoke(new UnknownItemsException());
                }
                else if (response is SubscriptionService.OutCollect.CommonFailure failure)
                {
                    StoreDebug.LogWarning("SubscriptionsController:: Collecting package \"{0}\" failed. Code: {1}. Error: \"{2}\"", packageId.Id.ToString(), failure.Value.Code.ToString(), failure.Value.Message);
                    onFail?.Invoke(new CommonFailureBookkeeperException(failure.Value.Message));
                }
                else
                {
                    StoreDebug.LogError("SubscriptionsController:: Collecting package \"{0}\" failed with packageNotFound exception.", packageId.ToString());
                    onFail?.Invoke(new PackageNotFoundException());
                }
            }

            void OnFail(Exception ex)
            {
                StoreDebug.LogWarning("SubscriptionsController:: Collecting package \"{0}\" failed with transport exception. Error: \"{1}\"", packageId.Id.ToString(), ex.Message);
                onFail?.Invoke(ex);
            }
        }

        /// <summary>
        /// Find touches only the first delivery with this package id. Its Goods are cleared, but
        /// the entry and its Next schedule stay. Nothing is saved when no delivery matches.
        /// </summary>
        private void MarkDeliveryAsCollected(Guid packageId)
        {
            var delivery = State.Deliveries.Find(p => p.Package.Id == packageId);
            if (delivery != null)
            {
                delivery.Goods.Clear();
                Save();
            }
        }

        public void SetSubsAndDeliveries(UserSubsAndDeliveries subsAndDeliveries)
        {
            // Both lists are replaced wholesale. Any delivery merged locally by
            // AddSubsAndDeliveries that the server response lacks is dropped.
            State.Subs = subsAndDeliveries.Subs;
            State.Deliveries = subsAndDeliveries.Deliveries;
            Save();
        }

        public void AddSubsAndDeliveries(PurchaseSubsAndDeliveries purchaseSubsAndDeliveries)
        {
            // An empty Deliveries list leaves the state untouched and unsaved.
            if (purchaseSubsAndDeliveries.Deliveries.Count == 0)
            {
                return;
            }

            // The first incoming delivery's package id decides between appending and merging. In
            // the merge branch, every incoming delivery is merged into the single local delivery
            // found for that id.
            var packageId = purchaseSubsAndDeliveries.Deliveries[0].Package.Id;
            var delivery = State.Deliveries.Find(d => d.Package.Id == packageId);
            if (delivery == null)
            {
                // No local delivery exists for the package yet, so the incoming delivery objects
                // are added as they are, without Copy.
                for (var i = 0; i < purchaseSubsAndDeliveries.Deliveries.Count; i++)
                {
                    State.Deliveries.Add(purchaseSubsAndDeliveries.Deliveries[i]);
                }
            }
            else
            {
                for (var i = 0; i < purchaseSubsAndDeliveries.Deliveries.Count; i++)
                {
                    var purchasePackageDelivery = purchaseSubsAndDeliveries.Deliveries[i];
                    for (var j = 0; j < purchasePackageDelivery.Goods.Count; j++)
                    {
                        var item = purchasePackageDelivery.Goods[j];
                        // Goods merge by item id. For example, local {A: 2} plus incoming {A: 3,
                        // B: 1} gives {A: 5, B: 1}, where B is added through item.Copy().
                        var stateItem = delivery.Goods.Find(g => g.Item.Id == item.Item.Id);
                        if (stateItem != null)
                        {
                            stateItem.Amount += item.Amount;
                        }
                        else
                        {
                            delivery.Goods.Add(item.Copy());
                        }
                    }
                    
                    // Every future delivery in Next is appended with its unit passed through Copy.
                    // Entries are not merged by When, so the same time can appear more than once.
                    for (var j = 0; j < purchasePackageDelivery.Next.Count; j++)
                    {
                        var next = purchasePackageDelivery.Next[j];
                        delivery.Next.Add(new NextItemUnit(next.When,  next.Unit.Copy()));
                    }
                }
                
                Save();
                StoreDebug.Log("SubscriptionsController:: Deliveries for package \"{0}\" was added to local state.", packageId.ToString());
            }
        }
    }
}
