/*
 * Gives callers one place to reach the store and payment flow, and forwards most calls directly to
 * the catalog controller (octopusStoreController), the Unity IAP wrapper, the payments and
 * subscriptions controllers, a payment validator or analytics. InitStore has to run after the
 * catalog packages are loaded. It hands the store type and package dictionary from
 * octopusStoreController to Unity IAP, then writes the returned products back into that
 * controller. Purchase looks up a package by Guid and asks Unity IAP to buy its store-specific id.
 * It then verifies the result through the validator, sends an analytics payment event and only
 * after that reports success. A missing package, a busy or uninitialized store, an unavailable
 * product and a failed verification all reach the caller as exceptions passed to onFail.
 */
using System;
using System.Collections.Generic;
using Net.Sylerex.Services.Bookkeeper;
using SyleRex.TG.Core;
using SyleRex.TG.Core.Model.Responses.Vault;
using SyleRex.TG.Mediator.Analytics;
using SyleRex.TG.Mediator.Bookkeeper.Payments;
using SyleRex.TG.Mediator.Controller;
using UnityEngine.Purchasing;

namespace SyleRex.TG.Mediator.Bookkeeper.Payments
{
    public class StoreController: BaseController
    {
        private readonly OctopusStoreController octopusStoreController;
        private readonly UnityIAPStoreController unityIapStoreController;
        private readonly PaymentsController paymentsController;
        private readonly SubscriptionsController subscriptionsController;
        private readonly IPaymentsValidator paymentsValidator;
        private readonly SystemAnalyticsController systemAnalyticsController;
        public StoreController(OctopusStoreController octopusStoreController, SubscriptionsController subscriptionsController, UnityIAPStoreController unityIapStoreController, PaymentsController paymentsController, IPaymentsValidator paymentsValidator, SystemAnalyticsController systemAnalyticsController)
        {
            this.octopusStoreController = octopusStoreController;
            this.subscriptionsController = subscriptionsController;
            this.unityIapStoreController = unityIapStoreController;
            this.paymentsController = paymentsController;
            this.paymentsValidator = paymentsValidator;
            this.systemAnalyticsController = systemAnalyticsController;
        }

        public TGStore GetStore()
        {
            return octopusStoreController.GetApiStore();
        }

        /// <summary>
        /// True only once Unity IAP has called back with both a store controller and an extension
        /// provider. Until then, Unity IAP purchases are refused with StoreNotInited.
        /// </summary>
        public bool IsInitialized => unityIapStoreController.IsInitialized;

        /// <summary>
        /// Allocates an array of LocalPayments.Count and fills it in the dictionary's enumeration
        /// order, wrapping each value in a TGPayment. An empty dictionary gives an empty array, not
        /// null.
        /// </summary>
        public TGPayment[] GetUserPayments()
        {
            var payments = new TGPayment[paymentsController.LocalPayments.Count];
            var count = 0;
            foreach (var kvp in paymentsController.LocalPayments)
            {
                payments[count] = new TGPayment(kvp.Value);
                count++;
            }

            return payments;
        }

        /// <summary>
        /// Should be called once after all packages data is loaded to init store and its "available to purchase" list
        /// </summary>
        public void InitStore(Action<TGStore> onSuccess, Action<Exception> onFail)
        {
            // If Unity IAP is already initialized, it calls OnGoogleStoreInitialized at once with
            // the cached controller. If an earlier initialization is still pending, it returns
            // without invoking either callback, so neither onSuccess nor onFail fires for this
            // call.
            unityIapStoreController.InitializeStore(octopusStoreController.GetStore(), octopusStoreController.State.Packages, OnGoogleStoreInitialized, OnStoreInitializeFailed);

            // Runs for whichever store Unity IAP was set up for. UpdateStoreInfo receives the
            // platform products before GetApiStore builds the TGStore handed to onSuccess.
            void OnGoogleStoreInitialized(IStoreController storeController, IExtensionProvider extensionProvider)
            {
                octopusStoreController.UpdateStoreInfo(storeController.products);

                onSuccess?.Invoke(octopusStoreController.GetApiStore());
            }

            // The Unity IAP reason survives only as its enum name in the exception message, e.g.
            // StoreNotKnown for a store with no builder.
            void OnStoreInitializeFailed(UnityIAPStoreController.StoreInitializationFailureReason error)
            {
                onFail?.Invoke(new TGStoreInitializeException(error.ToString()));
            }
        }

        /// <summary>
        /// Reads Id.Id and AnchorCost from the given package directly, while Purchase reads the
        /// same fields from package.Package inside a PackageContainer.
        /// </summary>
        public PaymentValidationResult TryToConvertToPayment(PurchaseEventArgs args, MultiStorePackage package)
        {
            return paymentsValidator.VerifyPurchase(args, package.Id.Id, package.AnchorCost);
        }

        public void Purchase(Guid packageId, AnalyticsCustomVariables analyticsData, Action<PurchaseEventArgs, Payment> onSuccess, Action<Exception> onFail)
        {
            var package = octopusStoreController.GetPackageById(packageId);
            // An unknown Guid fails with ProductUnavailable before Unity IAP is touched, so no
            // purchase is marked as in flight.
            if (package == null)
            {
                StoreDebug.LogWarning("StoreController:: Can't find package with id \"{0}\"", packageId.ToString());
                onFail?.Invoke(new TGPaymentFailException(TGPaymentFailException.ReasonEnum.ProductUnavailable, packageId));
                return;
            }

            // Unity IAP is keyed by the store-specific id, not the Guid. onFail is passed straight
            // through, so pending, uninitialized, unavailable and platform-failed purchases are
            // reported by UnityIAPStoreController itself.
            unityIapStoreController.Purchase(package.StoreSpecificId, GetFakePayment, onFail);

            // This local function is the success callback passed above. Analytics is sent before
            // onSuccess, so the event goes out even if onSuccess throws, and onSuccess only runs
            // for a purchase that verifies; one that does not fails with its reason.
            void GetFakePayment(PurchaseEventArgs args)
            {
                var paymentVerificationResult = paymentsValidator.VerifyPurchase(args, package.Package.Id.Id, package.Package.AnchorCost);
                if (paymentVerificationResult.IsValid)
                {
                    SubmitPurchaseAnalyticsEvent(paymentVerificationResult.Payment, package, analyticsData);
                    onSuccess?.Invoke(args, paymentVerificationResult.Payment);
                }
                else onFail?.Invoke(paymentVerificationResult.Exception);
            }
        }

        private Payment GetFakePayment(Guid packageId)
        {
            return null;
        }

        private PackageContainer GetPackageById(Guid id)
        {
            return octopusStoreController.GetPackageById(id);
        }

        public void RetrievePackages(Action<StoreState> onSuccess, Action<Exception> onFail)
        {
            octopusStoreController.RetrievePackages(onSuccess, onFail);
        }

        #region Payment Controller methods

        /// <summary>
        /// Every method in this region forwards unchanged to PaymentsController, which owns the
        /// local and verified server payment collections.
        /// </summary>
        public void RetrieveAllPurchases(Action<IEnumerable<NakedPayment>> onSuccess, Action<Exception> onFail)
        {
            paymentsController.RetrieveAllPurchases(onSuccess, onFail);
        }

        public int GetVerifiedPaymentsCount()
        {
            // Counts VerifiedServerPayments, not the LocalPayments that GetUserPayments walks.
            return paymentsController.VerifiedServerPayments.Count;
        }

        public bool AllVerifiedServerPaymentsPaymentsAreNotExisted(List<Payment> serverPayments)
        {
            return paymentsController.AllVerifiedServerPaymentsPaymentsAreNotExisted(serverPayments);
        }

        public void AddServerPayments(List<Payment> serverPayments)
        {
            paymentsController.AddVerifiedServerPayments(serverPayments);
        }

        public void AddLocalPayments(List<Payment> payments)
        {
            paymentsController.AddPaymentsToLocalList(payments);
        }

        public void SetServerPayments(List<Payment> serverPayments)
        {
            paymentsController.SetVerifiedServerPayments(serverPayments);
        }

        public void AddPaymentToLocalList(Payment payment)
        {
            paymentsController.AddPaymentToLocalList(payment, true);
        }

        public void VaultPaymentsMigration(Dictionary<string, PaymentServerModel> payments)
        {
            paymentsController.VaultPaymentsMigration(payments);
        }

        public void ProcessMigrateRequest(List<Payment> payments, Action<PaymentService.OutMigrate> onSuccess, Action<Exception> onFail)
        {
            paymentsController.ProcessMigrateRequest(payments, onSuccess, onFail);
        }

        public void ProcessPurchaseRequest(Payment purchasePayment, BucketID purchaseBucketId, Action<PurchaseResponse> onSuccess, Action<Exception> onFail)
        {
            paymentsController.ProcessPurchaseRequest(purchasePayment, purchaseBucketId, onSuccess, onFail);
        }

        public void ProcessPurchaseAndDisposeRequest(Payment purchasePayment, BucketID purchaseBucketId, bool disposeAll, List<ItemUnit> disposeItems, Action<PurchaseResponse> onSuccess, Action<Exception> onFail)
        {
            paymentsController.ProcessPurchaseAndDisposeRequest(purchasePayment, purchaseBucketId, disposeAll, disposeItems, onSuccess, onFail);
        }

        #endregion

        #region Subscriptions Controller methods

        /// <summary>
        /// Every method in this region forwards unchanged to SubscriptionsController.
        /// </summary>
        public void ProcessCollectRequest(PackageID packageId, BucketID bucketId, Action<UserInventory> onSuccess, Action<Exception> onFail)
        {
            subscriptionsController.ProcessCollectRequest(packageId, bucketId, onSuccess, onFail);
        }

        /// <summary>
        /// The caller gets the controller's own State object, not a copy.
        /// </summary>
        public SubscriptionsState GetUserSubsAndDeliveries()
        {
            return subscriptionsController.GetUserSubsAndDeliveries();
        }

        public void SetSubsAndDeliveriesForPackage(UserSubsAndDeliveries subsAndDeliveries)
        {
            subscriptionsController.SetSubsAndDeliveries(subsAndDeliveries);
        }

        public void ProcessRetrieveSubscriptions(Action onSuccess, Action<Exception> onFail)
        {
            subscriptionsController.ProcessRetrieveSubscriptions(onSuccess, onFail);
        }

        public void AddSubsAndDeliveries(PurchaseSubsAndDeliveries purchaseSubsAndDeliveries)
        {
            subscriptionsController.AddSubsAndDeliveries(purchaseSubsAndDeliveries);
        }

        #endregion

        #region AnalyticsManager Controller methods

        public void SubmitPurchaseAnalyticsEvent(Payment payment, PackageContainer package, AnalyticsCustomVariables analyticsData)
        {
            // Both prices are in cents and are divided by 100.0, e.g. a LocalizedPriceCents of 499
            // is sent as 4.99 and an AnchorCost of 1000 as 10.0. A null analyticsData sends null
            // custom variables, but payment must be non-null because its Currency is read.
            systemAnalyticsController.SendPayment(payment.Currency, package.Package.Id.ToString(), package.LocalizedPackage.LocalizedPriceCents / 100.0, package.Package.AnchorCost / 100.0, analyticsData?.ToEvent());
        }

        #endregion
    }
}
