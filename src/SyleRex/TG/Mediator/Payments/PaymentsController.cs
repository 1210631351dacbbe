/*
 * Keeps the user's payment history in persisted state and runs the purchase flow through the
 * shared store controller. VerifyPurchase turns a store receipt into a PaymentServerModel,
 * validating it locally first for AppStore and GooglePlay, then asks the vault client to verify
 * it. A verified payment is appended to state, saved, republished as $Payments system contexts and
 * queued for the backend. Server lists and legacy payments can also replace or extend the state,
 * and each change ends with Save followed by UpdateContexts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SyleRex.TG.Core;
using SyleRex.TG.Core.Model;
using SyleRex.TG.Core.Model.Responses.Vault;
using SyleRex.TG.Core.Persistence;
using SyleRex.TG.Core.Stateful;
using SyleRex.TG.Mediator.Controller;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

namespace SyleRex.TG.Mediator.Payments
{
    public sealed class PaymentsController : ControllerWithSave<PaymentControllerState>
    {
        #region Fields

        /// <summary>
        /// Receives the $Payments system contexts, so it must be assigned before UpdateContexts
        /// first runs in the constructor.
        /// </summary>
        private SyleRex.TG.General.Context.ContextController contextController;

        /// <summary>
        /// Holds verified payments waiting for the backend; the public save methods below only
        /// forward to it.
        /// </summary>
        private readonly PaymentsToSaveController paymentsToSaveController;
        
        private readonly StatefulVaultClient client;
        
        /// <summary>
        /// Static, so every new PaymentsController replaces the store controller that all instances
        /// share.
        /// </summary>
        private static PaymentsStoreController paymentsStoreController;

        #endregion

        #region Constructor

        /// <summary>
        /// Fields are assigned before Load, and the context controller before UpdateContexts. When
        /// the legacy payments file exists, it is read with the app id passed to its
        /// PersistenceManager. Its entries are appended to UserPayments and the file is deleted, so
        /// this merge happens only once.
        /// </summary>
        public PaymentsController(StatefulVaultClient clientVault, SyleRex.TG.General.Context.ContextController contextController)
            : base(new ClassDependency(typeof(TGPayments)), TGFilesPaths.User.Payments, true)
        {
            client = clientVault;

            this.contextController = contextController;
            paymentsStoreController = new PaymentsStoreController(this);
            paymentsToSaveController = new PaymentsToSaveController();

            Load(new PaymentControllerState());

            if (File.Exists(TGFilesPaths.User.PaymentsOld))
            {
                PersistenceManager legacyPaymentsPersistence = new PersistenceManager(TGFilesPaths.User.PaymentsOld, BaseController.settings.AppId.ToString());
                List<TGPayment> newPayments = legacyPaymentsPersistence.Load<List<TGPayment>>();
                if (newPayments != null)
                {
                    State.UserPayments.AddRange(newPayments);
                }
                File.Delete(TGFilesPaths.User.PaymentsOld);
            }

            UpdateContexts();
        }

        /// <summary>
        /// Picks the earliest and latest payment only among those with a DateTime. Because the
        /// comparisons are strict, ties keep the lower index, and if no payment has a date both
        /// indexes stay at 0. Amounts are multiplied by 0.01; for example, 499 becomes 4.99.
        /// </summary>
        private void UpdateContexts()
        {
            List<TGSimplePayment> payments = State.AllPayments;
            // With no payments nothing is published, and any earlier context values are left as
            // they were.
            if (State.AllPayments.Count == 0)
                return;

            int firstIndex = 0;
            DateTime minDate = DateTime.MaxValue;

            int lastIndex = 0;
            DateTime maxDate = DateTime.MinValue;

            for (int i = 0; i < payments.Count; i++)
            {
                if (!payments[i].DateTime.HasValue)
                    continue;

                if (payments[i].DateTime < minDate)
                {
                    firstIndex = i;
                    minDate = (DateTime) payments[i].DateTime;
                }
                if (payments[i].DateTime > maxDate)
                {
                    lastIndex = i;
                    maxDate = (DateTime) payments[i].DateTime;
                }
            }

            TGSimplePayment first = payments[firstIndex];
            TGSimplePayment last = payments[lastIndex];

            contextController.SetSystemContext("$Payments.FirstPaymentDate", first.DateTime);
            contextController.SetSystemContext("$Payments.FirstPaymentAmount", first.Amount * 0.01f);

            contextController.SetSystemContext("$Payments.LastPaymentDate", last.DateTime);
            contextController.SetSystemContext("$Payments.LastPaymentAmount", last.Amount * 0.01f);
            contextController.SetSystemContext("$Payments.LastPaymentCurrency", last.Currency);

            contextController.SetSystemContext("$Payments.PaymentCount", payments.Count);
            // Count, total and largest cover every payment, dated or not. The total and maximum
            // are computed in float and then widened to double.
            contextController.SetSystemContext("$Payments.TotalAmountPaid", (double)payments.Sum(p => p.Amount * 0.01f));
            contextController.SetSystemContext("$Payments.LargestPurchaseAmount", (double)payments.Max(p => p.Amount * 0.01f));
            // Counts only dated payments less than 30 days before DateTime.Now. For example, a
            // payment 29.5 days old counts, and one exactly 30 days old does not.
            contextController.SetSystemContext("$Payments.PaymentCountLast30Days",
                payments.Count(p => p.DateTime != null && ((TimeSpan)(DateTime.Now - p.DateTime)).TotalDays < 30));

        }

        /// <summary>
        /// The bundle identifier that is handed to the receipt validator.
        /// </summary>
        private string identifier { get { return Application.identifier; } }

        #endregion

        #region Properties

        /// <summary>
        /// Falls back to DefaultStore until the store controller has a LastStore.
        /// </summary>
        public TGStore Store
        {
            get { return paymentsStoreController.LastStore ?? paymentsStoreController.DefaultStore; }
        }

        #endregion

        #region Data loading

        /// <summary>
        /// Adds only payments whose TransactionId is not already in LegacyPayments. Each added
        /// payment joins that list, so a duplicate later in the same call is skipped too. Save and
        /// the context refresh run only when at least one payment was added.
        /// </summary>
        public void AddLegacyPayment(params TGSimplePayment[] payments)
        {
            bool somethingChanged = false;

            foreach (TGSimplePayment payment in payments)
            {
                if (State.LegacyPayments.Exists((p) => p.TransactionId == payment.TransactionId))
                    continue;

                State.LegacyPayments.Add(payment);
                somethingChanged = true;
            }

            if (somethingChanged)
            {
                Save();
                UpdateContexts();
            }
        }

        /// <summary>
        /// Replaces UserPayments wholesale with the converted server list when the two differ. An
        /// empty dictionary never clears the local list.
        /// </summary>
        public void SetActualPayments(Dictionary<string, PaymentServerModel> paymentsModels)
        {
            if (paymentsModels.Count > 0 && IsDifference(State.UserPayments, paymentsModels))
            {
                State.UserPayments = PaymentsConverter.ToTGPayments(paymentsModels, Store);
                Save();
                UpdateContexts();
            }
        }

        /// <summary>
        /// Reports a difference when the counts differ or a saved TransactionId is missing from the
        /// server keys. For example, saved A,B against server A,C has equal counts, but B is
        /// missing, so it returns true; saved A,B against server B,A returns false.
        /// </summary>
        private bool IsDifference(List<TGPayment> userPayments, Dictionary<string, PaymentServerModel> newPayments)
        {
            if (userPayments.Count != newPayments.Count)
            {
                return true;
            }

            foreach (var saved in userPayments)
            {
                if (!newPayments.ContainsKey(saved.TransactionId)) return true;
            }

            return false;
        }

        #endregion

        /// <summary>
        /// This method and the three after it only forward to paymentsToSaveController, which holds
        /// the payments queued by OnPaymentSuccess.
        /// </summary>
        public Dictionary<string, PaymentServerModel> GetPaymentsToSave()
        {
            return paymentsToSaveController.GetPaymentsToSave();
        }

        public bool IsPaymentsToSave()
        {
            return paymentsToSaveController.IsPaymentsToSave();
        }

        public void PaymentsSavingFail()
        {
            paymentsToSaveController.SavingFail();
        }

        public void PaymentsSavedSuccess()
        {
            paymentsToSaveController.SavedSuccess();
        }

        public void InitStore(Action<TGStore> success, Action<Exception> fail)
        {
            StoreDebug.Log("PaymentsController:: Start UnityPurchasing Init.");
            paymentsStoreController.InitStore(settings, success, fail);
        }

        public void Purchase(string id, Action<PurchaseEventArgs> success, Action<TGPaymentFailException> fail)
        {
            StoreDebug.Log("PaymentsController:: Trying to purchase item " + id + ".");
            paymentsStoreController.Purchase(id, success, fail);
        }

        /// <summary>
        /// On success the vault result records the payment. Only PermissionDeniedException reports
        /// a failure, as InvalidReceipt with "unknown" in place of a product id. Every other error
        /// still goes through OnPaymentSuccess.
        /// </summary>
        private void VerifyPurchaseData(PaymentServerModel payment, string transactionId, Action onSuccess, Action<TGPaymentFailException> onFail)
        {
            client.VerifySinglePayment(payment, transactionId,
                (result) =>
                {
                    OnPaymentSuccess(payment, transactionId, onSuccess);
                },
                (exception) =>
                {
                    if (exception is Core.Exceptions.BadGoogleSettingsException)
                    {
                        FlowDebug.LogError("PaymentsController:: Bad Google Settings, " + exception.Message);
                    }
                    else if (exception is Core.Exceptions.BadAmazonSettingsException)
                    {
                        FlowDebug.LogError("PaymentsController:: Bad Amazon Settings, " + exception.Message);
                    }
                    else if (exception is Core.Exceptions.BadVaultConfigException)
                    {
                        FlowDebug.LogError("PaymentsController:: Bad Vault Config, " + exception.Message);
                    }
                    // This is a separate if, not part of the chain above. The settings errors
                    // logged above therefore also reach it and end in the else branch.
                    if (exception is Core.Exceptions.PermissionDeniedException)
                    {
                        if (onFail != null) onFail(new TGPaymentFailException(TGPaymentFailException.ReasonEnum.InvalidReceipt, "unknown"));
                    }
                    else
                    {
                        OnPaymentSuccess(payment, transactionId, onSuccess);
                    }
                }
            );
        }

        /// <summary>
        /// The steps run in this order: append and save locally, refresh contexts, queue for the
        /// backend, trigger a backend save, then notify the caller.
        /// </summary>
        private void OnPaymentSuccess(PaymentServerModel payment, string transactionId, Action onSuccess)
        {
            State.UserPayments.Add(PaymentsConverter.ToTGPayment(payment, Store));
            Save();
            UpdateContexts();
            paymentsToSaveController.AddPaymentToSave(transactionId, payment);
            BackendController.Instance.SaveData(false, false);
            if (onSuccess != null) onSuccess();
        }

        /// <summary>
        /// Returns true once the payment has been handed to the vault client, whose outcome arrives
        /// only through onSuccess or onFail. A return of false means the purchase was rejected
        /// here, and onFail, when given, has already been called.
        /// </summary>
        public bool VerifyPurchase(PurchaseEventArgs purchaseEvent, decimal price, Action onSuccess, Action<TGPaymentFailException> onFail)
        {
            try
            {
                TGDebug.Log("PaymentsController:: Purchase raw receipt: " + purchaseEvent.purchasedProduct.receipt);

                PaymentServerModel paymentModel = null;
                // The store comes from the current settings, not from the Store property.
                var store = BaseController.settings.Services.Store.GetCurrentStore();
                
                switch (store)
                {
                    // Amazon receipts get no local validation; they are only converted. A
                    // conversion exception is logged and not passed to onFail.
                    case Mediator.Utils.TGStoreName.Amazon:
                        try
                        {
                            paymentModel = PaymentsConverter.ToAmazonPaymentModel(purchaseEvent.purchasedProduct, price);
                        }
                        catch (Exception e)
                        {
                            StoreDebug.LogError("PaymentsController:: Exception during creating model of Amazon payment: " + e.Message);
                        }
                        break;
                    case Mediator.Utils.TGStoreName.AppStore:
                        // Validate throws IAPSecurityException for a receipt that fails the local
                        // check, and the outer catch turns that into InvalidReceipt.
                        var applePayValidator = new CrossPlatformValidator(
                            GooglePlayTangle.Data(),
                            AppleTangle.Data(),
                            identifier);
                        var applePayResult = applePayValidator.Validate(purchaseEvent.purchasedProduct.receipt);

                        try
                        {
                            paymentModel = PaymentsConverter.ToIOSPaymentModel(applePayResult, purchaseEvent.purchasedProduct.receipt, price);
                        }
                        catch (Exception e)
                        {
                            StoreDebug.LogError("PaymentsController:: Exception during creating model of AppStore payment: " + e.Message);
                        }
                        break;
                    case Mediator.Utils.TGStoreName.GooglePlay:
                        var googlePayValidator = new CrossPlatformValidator(
                            GooglePlayTangle.Data(),
                            AppleTangle.Data(),
                            identifier);
                        var googlePayResult = googlePayValidator.Validate(purchaseEvent.purchasedProduct.receipt);

                        try
                        {
                            paymentModel = PaymentsConverter.ToGooglePlayPaymentModel(googlePayResult, price);
                        }
                        catch (Exception e)
                        {
                            StoreDebug.LogError("PaymentsController:: Exception during creating model of GooglePlay payment: " + e.Message);
                        }
                        break;
                    // Any other store fails at once with UnsupportedPlatform and the product id.
                    default:
                        if (onFail != null)
                            onFail(new TGPaymentFailException(TGPaymentFailException.ReasonEnum.UnsupportedPlatform,
                                purchaseEvent.purchasedProduct.definition.id));

                        return false;
                }

                // The store's transaction id becomes the key under which the payment is later
                // queued for the backend.
                VerifyPurchaseData(paymentModel, purchaseEvent.purchasedProduct.transactionID, onSuccess, onFail);
            }
            catch (IAPSecurityException e)
            {
                TGDebug.LogWarning("PaymentsController:: Invalid receipt, not unlocking content: " + e);
                if (onFail != null)
                {
                    onFail(new TGPaymentFailException(TGPaymentFailException.ReasonEnum.InvalidReceipt,
                        purchaseEvent.purchasedProduct.definition.id));
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// Registers the same IAP for Amazon, Apple and Google by appending to the settings'
        /// ExtendedIAPs, so repeated calls add repeated entries.
        /// </summary>
        public void AddAdditionalIAP(TGIap iap)
        {
            BaseController.settings.Services.Store.ExtendedIAPs.Add(new
                SyleRex.TG.General.StoreSettings.MultipleIAP
                {
                    Amazon = iap,
                    Apple = iap,
                    Google = iap
                });
        }
    }
}
