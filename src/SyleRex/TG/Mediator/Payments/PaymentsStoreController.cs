/*
 * Wraps Unity IAP for the one store chosen in settings: it initializes purchasing, fills a TGStore
 * with localized product data, starts purchases and routes the store's asynchronous callbacks back
 * to the callers. InitStore checks connectivity, then InitializePurchasing configures the builder
 * and calls UnityPurchasing.Initialize; afterwards OnInitialized or OnInitializeFailed drains the
 * queued callbacks. A purchase goes Purchase, then BuyProductID, then InitiatePurchase. Unity then
 * calls ProcessPurchase or OnPurchaseFailed, and ProcessPurchase hands the receipt to
 * PaymentsController.VerifyPurchase and confirms the pending transaction once that call reports
 * back. Purchase callbacks are held in single fields, so one purchase at a time is tracked.
 */
using System;
using System.Collections.Generic;
using SyleRex.TG.Core;
using SyleRex.TG.Core.Net;
using SyleRex.TG.Mediator.Controller;
using SyleRex.TG.Mediator.Utils;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using Object = UnityEngine.Object;

namespace SyleRex.TG.Mediator.Payments
{
    public class PaymentsStoreController : BaseController, IStoreListener
    {
        /// <summary>
        /// Set just before Unity initialization starts and filled with localized data once it
        /// succeeds; it stays null until the first initialization attempt with a supported store.
        /// </summary>
        public TGStore LastStore { get; private set; }
        /// <summary>
        /// Rebuilt from settings on every InitStore call and never updated with store data.
        /// </summary>
        public TGStore DefaultStore { get; private set; }
        private IStoreController storeController;
        private IExtensionProvider storeExtensionProvider;
        private ConfigurationBuilder builder;
        private General.Settings Settings;

        /// <summary>
        /// Holds callbacks from every caller that asked for initialization while it was in
        /// progress. Each caller adds one entry to both lists, and both are cleared together once
        /// Unity reports back.
        /// </summary>
        private readonly List<Action<TGStore>> initializeSuccessCallbacks = new List<Action<TGStore>>();
        private readonly List<Action<Exception>> initializeFailCallbacks = new List<Action<Exception>>();

        /// <summary>
        /// True from the start of a Unity initialization until OnInitialized or OnInitializeFailed
        /// runs; while it is set, further requests only queue their callbacks.
        /// </summary>
        private bool bPendingInit = false;

        private readonly PaymentsController paymentsController;

        private Action<PurchaseEventArgs> buySuccessCallback;
        private Action<TGPaymentFailException> buyFailCallback;

        public PaymentsStoreController(PaymentsController paymentsController)
        {
            this.paymentsController = paymentsController;
        }

        public void InitStore(General.Settings settings, Action<TGStore> onSuccess, Action<Exception> onFail)
        {
            Settings = settings;

            DefaultStore = new TGStore(Settings.Services.Store);
            // Without a connection the caller fails immediately and Unity IAP is never started.
            if (InternetConnectionChecker.InternetConnection)
            {
                // Reinitializing is skipped once Unity has handed over its controller, and the
                // already populated LastStore is returned synchronously.
                if (IsInitialized())
                {
                    onSuccess(LastStore);
                }
                else
                {
                    InitializePurchasing(onSuccess, onFail);
                }
            }
            else
            {
                onFail(new Exception("Store not available in offline mode"));
            }
        }

        private void InitializePurchasing(Action<TGStore> onSuccess, Action<Exception> onFail)
        {
            if (IsInitialized())
            {
                onSuccess(LastStore);
                return;
            }

            if (bPendingInit)
            {
                initializeSuccessCallbacks.Add(onSuccess);
                initializeFailCallbacks.Add(onFail);
                return;
            }

            bPendingInit = true;

            switch (Settings.Services.Store.GetCurrentStore())
            {
                case TGStoreName.AppStore:
                    TGDebug.Log("PaymentsStoreController:: Init Apple App Store");
                    // Choosing the purchasing module per store means one build talks to exactly
                    // one store. An unsupported store name fails only the current caller.
                    builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance(UnityEngine.Purchasing.AppStore.AppleAppStore));
                    break;
                    
                case TGStoreName.Amazon:
                    TGDebug.Log("PaymentsStoreController:: Init Amazon App Store");
                    builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance(UnityEngine.Purchasing.AppStore.AmazonAppStore));
                    break;
                    
                case TGStoreName.GooglePlay:
                    TGDebug.Log("PaymentsStoreController:: Init Google Play Store");
                    builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance(UnityEngine.Purchasing.AppStore.GooglePlay));
                    break;
                    
                default:
                    onFail(new ArgumentOutOfRangeException());
                    return;
            }

            LastStore = new TGStore(Settings.Services.Store);

            foreach (TGIap iap in Settings.Services.Store.IAPs)
            {
                // Every IAP is registered as consumable under its own id for all three stores, so
                // the store-specific id Unity reports equals iap.Id. ProcessPurchase relies on
                // this when it matches by storeSpecificId.
                builder.AddProduct(iap.Id, ProductType.Consumable, new IDs
                {
                    {iap.Id, AppleAppStore.Name},
                    {iap.Id, GooglePlay.Name},
                    {iap.Id, AmazonApps.Name}
                });
            }

            // Callbacks are queued before Initialize so they are in place whenever Unity reports
            // the result.
            initializeSuccessCallbacks.Add(onSuccess);
            initializeFailCallbacks.Add(onFail);

            UnityPurchasing.Initialize(this, builder);
        }

        #region Callbacks

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            StoreDebug.Log("PaymentsStoreController:: Unity IAP Purchasing is initialized");
            bPendingInit = false;
            storeController = controller;
            storeExtensionProvider = extensions;
            // Store data is copied in before the callbacks run, so they receive a LastStore that
            // already carries localized titles and prices.
            UpdateStoreInfo();

            if (initializeSuccessCallbacks.Count > 0)
            {
                foreach (Action<TGStore> callback in initializeSuccessCallbacks)
                {
                    // Null entries are skipped, so callers may pass no callback.
                    if (callback != null)
                    {
                        callback(LastStore);
                    }
                }

                initializeSuccessCallbacks.Clear();
                initializeFailCallbacks.Clear();
            }
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
            StoreDebug.LogWarning("PaymentsStoreController:: Unity IAP Purchasing initializing is failed: " + error);
            // The controller fields stay null, so IsInitialized remains false and a later
            // InitStore tries again.
            bPendingInit = false;

            if (initializeFailCallbacks.Count > 0)
            {
                foreach (Action<Exception> callback in initializeFailCallbacks)
                {
                    if (callback != null)
                    {
                        // Each fail callback gets its own exception carrying the Unity failure
                        // reason.
                        callback(new Exception("Unity IAP Purchasing initializing is failed: " + error));
                    }
                }

                initializeSuccessCallbacks.Clear();
                initializeFailCallbacks.Clear();
            }
        }

        #endregion Callbacks

        private bool IsInitialized()
        {
            return storeController != null && storeExtensionProvider != null;
        }

        private void UpdateStoreInfo()
        {
            if (storeController == null)
                return;

            if (storeController.products.all.Length > 0)
            {
                // The currency code is taken from the first product Unity returns and applied to
                // the whole store.
                LastStore.IsoCurrencyCode = storeController.products.all[0].metadata.isoCurrencyCode;

                for (int i = 0; i < LastStore.IAPs.Count; i++)
                {
                    Product product = storeController.products.WithID(LastStore.IAPs[i].Id);
                    if (product != null)
                    {
                        LastStore.IAPs[i].LocalData.Title = product.metadata.localizedTitle;
                        LastStore.IAPs[i].LocalData.Description = product.metadata.localizedDescription;
                        LastStore.IAPs[i].LocalizedPriceString = product.metadata.localizedPriceString;
                        // The localized price becomes whole cents, truncating toward zero: 0.99
                        // gives 99. IAPs that Unity does not return are left with their settings
                        // data.
                        LastStore.IAPs[i].LocalData.PriceCents = (int) (product.metadata.localizedPrice * 100);
                        LastStore.IAPs[i].ProductType = product.definition.type;
                    }
                }
            }
        }

        public void Purchase(string id, Action<PurchaseEventArgs> onSucess, Action<TGPaymentFailException> onFail)
        {
            // LastStore is only null when initialization was never started for a supported store.
            // In that case no controller exists, and BuyProductID reports StoreNotInited.
            if (LastStore == null)
            {
                BuyProductID(id, onSucess, onFail);
                return;
            }

            // Once the store exists, only ids in the configured IAP list can be bought; anything
            // else fails with PurchaseIAPNotFound without touching Unity.
            TGIap iap = LastStore.IAPs.Find(x => x.Id == id);
            if (iap != null)
            {
                BuyProductID(iap.Id, onSucess, onFail);
            }
            else
            {
                StoreDebug.LogError("PaymentsStoreController:: PurchaseIAP not found: " + id);
                if (onFail != null)
                {
                    onFail(new TGPaymentFailException(TGPaymentFailException.ReasonEnum.PurchaseIAPNotFound, id));
                }
            }
        }

        private void BuyProductID(string id, Action<PurchaseEventArgs> onSucess, Action<TGPaymentFailException> onFail)
        {
            if (IsInitialized())
            {
                try
                {
                    Product product = storeController.products.WithID(id);

                    if (product != null && product.availableToPurchase)
                    {
                        StoreDebug.Log(string.Concat("PaymentsStoreController:: Purchasing product asynchronously:'", product.definition.id));

                        // Only one pair of callbacks is kept, so starting a new purchase replaces
                        // those of any earlier purchase still in flight.
                        buySuccessCallback = onSucess;
                        buyFailCallback = onFail;

                        // The result arrives later through ProcessPurchase or OnPurchaseFailed,
                        // not from this call.
                        storeController.InitiatePurchase(product);
                    }
                    else
                    {
                        StoreDebug.LogError("PaymentsStoreController:: BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase (" + id + ")");
                        if (onFail != null)
                        {
                            onFail(new TGPaymentFailException(TGPaymentFailException.ReasonEnum.PurchaseIAPNotFound, id));
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any exception from Unity during lookup or purchase start is reported to the
                    // caller as Unknown rather than propagated.
                    StoreDebug.LogError("PaymentsStoreController:: BuyProductID: FAIL. Exception during purchase. (" + id + ") " + ex.Message);
                    if (onFail != null)
                    {
                        onFail(new TGPaymentFailException(TGPaymentFailException.ReasonEnum.Unknown, id));
                    }
                }
            }
            else
            {
                StoreDebug.LogError("PaymentsStoreController:: BuyProductID FAIL. Not initialized. (" + id + ")");
                if (onFail != null)
                {
                    onFail(new TGPaymentFailException(TGPaymentFailException.ReasonEnum.StoreNotInited, id));
                }
            }
        }

        public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
        {
            // Unity may pass a null product, in which case the exception carries an empty product
            // id.
            string productId = i != null ? i.definition.id : string.Empty;
            TGPaymentFailException payException;
            switch (p)
            {
                case PurchaseFailureReason.PurchasingUnavailable:
                    payException = new TGPaymentFailException(TGPaymentFailException.ReasonEnum.PurchasingUnavailable, productId);
                    break;
                case PurchaseFailureReason.ExistingPurchasePending:
                    payException = new TGPaymentFailException(TGPaymentFailException.ReasonEnum.ExistingPurchasePending, productId);
                    break;
                case PurchaseFailureReason.ProductUnavailable:
                    payException = new TGPaymentFailException(TGPaymentFailException.ReasonEnum.ProductUnavailable, productId);
                    break;
                case PurchaseFailureReason.SignatureInvalid:
                    payException = new TGPaymentFailException(TGPaymentFailException.ReasonEnum.SignatureInvalid, productId);
                    break;
                case PurchaseFailureReason.UserCancelled:
                    payException = new TGPaymentFailException(TGPaymentFailException.ReasonEnum.UserCancelled, productId);
                    break;
                case PurchaseFailureReason.PaymentDeclined:
                    payException = new TGPaymentFailException(TGPaymentFailException.ReasonEnum.PaymentDeclined, productId);
                    break;
                case PurchaseFailureReason.DuplicateTransaction:
                    payException = new TGPaymentFailException(TGPaymentFailException.ReasonEnum.DuplicateTransaction, productId);
                    break;
                case PurchaseFailureReason.Unknown:
                    payException = new TGPaymentFailException(TGPaymentFailException.ReasonEnum.Unknown, productId);
                    break;
                default:
                    // A failure reason without a mapping throws here, and no callback is called.
                    throw new ArgumentOutOfRangeException("p", p, null);
            }

            if (buyFailCallback != null)
            {
                buyFailCallback(payException);
            }
        }

        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs purchaseEventArgs)
        {
            // The price comes from the IAP's InternationalData cents, not the localized price: 199
            // cents times 0.01 gives 1.99. The lookup matches the store-specific id against IAP
            // ids, which works because each product was registered with the same id for every
            // store.
            decimal purchasePrice = (decimal) (LastStore.IAPs.Find(x => x.Id == purchaseEventArgs.purchasedProduct.definition.storeSpecificId).InternationalData.PriceCents * 0.01f);
            StoreDebug.Log("PaymentsStoreController:: Processing purchase " + purchaseEventArgs.purchasedProduct.definition.id + " (" + purchasePrice + " USD)");

            // When VerifyPurchase returns true, the purchase is left Pending and Unity keeps the
            // transaction open until ConfirmPendingPurchase runs in either callback. When it
            // returns false, Complete is returned and Unity finalizes the transaction immediately.
            if (paymentsController.VerifyPurchase(purchaseEventArgs, purchasePrice, 
                () =>
                {
                    OnPurchaseServerValidated(purchaseEventArgs);
                    if (buySuccessCallback != null)
                    {
                        buySuccessCallback(purchaseEventArgs);
                    }
                }, 
                exception =>
                {
                    // The transaction is confirmed on the failure path too, so it is closed in
                    // both outcomes before the fail callback receives the exception.
                    OnPurchaseServerValidated(purchaseEventArgs);
                    if (buyFailCallback != null)
                    {
                        buyFailCallback(exception);
                    }
                }
            ))
            {
                return PurchaseProcessingResult.Pending;
            }

            return PurchaseProcessingResult.Complete;
        }

        private void OnPurchaseServerValidated(PurchaseEventArgs purchaseEvent)
        {
            if (purchaseEvent == null)
            {
                StoreDebug.LogError("PaymentsStoreController:: PurchaseEvent is null, can't process validation result");
                return;
            }

            // The product is fetched again from the controller by its id before confirming. This
            // uses storeController, so initialization must have completed.
            Product product = storeController.products.WithID(purchaseEvent.purchasedProduct.definition.id);
            storeController.ConfirmPendingPurchase(product);
        }
    }
}
