/*
 * Store contract built on Unity IAP types. It initializes the store through callbacks and reports
 * whether it is initialized. It buys a package into a bucket with custom analytics variables,
 * optionally disposing listed items or all of them. It can also collect a package into a bucket.
 * Purchases report Unity's PurchaseEventArgs on success, and getters return payments, the store,
 * and subscriptions and deliveries, which can also be retrieved through callbacks.
 */
using System;
using System.Collections.Generic;
using SyleRex.TG.Mediator.Analytics;
using UnityEngine.Purchasing;

namespace SyleRex.TG.Mediator.Bookkeeper
{
    public interface IStoreMediator
    {
        void InitStore(Action<TGStore> onSuccess, Action<Exception> onFail);

        bool IsStoreInitialized();

        void Purchase(Guid id, string bucket, AnalyticsCustomVariables customVariables, Action<PurchaseEventArgs> onSuccess, Action<Exception> onFail);

        void PurchaseAndDispose(Guid packageId, string bucket, AnalyticsCustomVariables customVariables, bool disposeAll, List<TGInventoryItemAmountPair> disposeItems, Action<PurchaseEventArgs> onSuccess, Action<Exception> onFail);

        TGPayment[] GetUserPayments();

        TGStore GetStore();

        TGUserSubsAndDeliveries GetUserSubsAndDeliveries();

        void RetrieveUserSubsAndDeliveries(Action<TGUserSubsAndDeliveries> onSuccess, Action<Exception> onFail);

        void Collect(Guid packageId, string bucketId, Action<TGUserInventory> onSuccess, Action<Exception> onFail);
    }
}
