/*
 * Converts store purchase receipts into the provider-tagged server model, and turns server models
 * back into typed payment objects for App Store, Amazon and Google Play. The three
 * To...PaymentModel methods build a flat JObject of metadata with fixed keys (amount, currency,
 * productId, purchaseDate and store-specific ones) and wrap it with a store name. ToTGPayment
 * later reads those same keys back from the model's Meta under "<Provider>.data". ToTGPayments
 * applies ToTGPayment to every value of a dictionary, and ToPaymentModel picks the
 * PaymentServerModel constructor by the runtime payment subclass. Prices go out as decimals and
 * come back as integer cents.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using SyleRex.TG.Core;
using SyleRex.TG.Core.Model.Responses.Vault;
using SyleRex.TG.Core.Persistence;
using SyleRex.TG.Extentions;
using SyleRex.TG.Json;
using SyleRex.TG.Mediator.Controller;
using SyleRex.TG.Mediator.Utils;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

namespace SyleRex.TG.Mediator.Payments
{
    public static class PaymentsConverter
    {
        /// <summary>
        /// Dictionary keys are dropped, and the result holds one payment per value in dictionary
        /// enumeration order. An empty dictionary yields an empty list, while any value whose
        /// provider is not handled makes the whole call throw.
        /// </summary>
        public static List<TGPayment> ToTGPayments(Dictionary<string, PaymentServerModel> payments, TGStore store)
        {
            List<TGPayment> list = new List<TGPayment>();

            foreach (KeyValuePair<string, PaymentServerModel> payment in payments)
            {
                list.Add(ToTGPayment(payment.Value, store));
            }

            return list;
        }

        public static TGPayment ToTGPayment(PaymentServerModel payment, TGStore store)
        {
            // Store metadata sits under a key built from the provider string plus ".data". A
            // provider value must therefore match both a Meta key and a TGStoreName for conversion
            // to work.
            JToken metaData = payment.Meta[payment.Provider + ".data"];

            // Providers other than the three handled store names fall through to the default case
            // and throw ArgumentOutOfRangeException.
            switch (payment.Provider.FromDescription<TGStoreName>())
            {
                case TGStoreName.AppStore:
                {
                    TGAppStorePayment iosPayment = new TGAppStorePayment();

                    iosPayment.DateTime = metaData.TryGet<DateTime>("purchaseDate");
                    iosPayment.TransactionId = metaData.TryGet<string>("transactionId");

                    string currency = metaData.TryGet<string>("currency");
                    // When the lookup yields null, Currency keeps its empty-string default from
                    // TGPayment.
                    if (currency != null)
                    {
                        iosPayment.Currency = currency;
                    }

                    // Converts the price into whole cents, truncating toward zero: an amount of
                    // 2.5 gives 250.
                    iosPayment.Amount = (int) (metaData.TryGet<double>("amount") * 100);

                    string productId = metaData.TryGet<string>("productId");
                    // With no product ID, or with no store to look it up in, IAP stays the blank
                    // TGIap that TGPayment creates by default.
                    if (productId == null)
                    {
                        StoreDebug.LogWarning("PaymentsController:: Product ID is absent.");
                    }
                    else if (store != null)
                    {
                        iosPayment.IAP = store.GetIAP(TGStoreName.AppStore, productId);
                        // A product missing from the configured catalogue still gets an IAP whose
                        // DevId and ProdId are both the raw product ID, so callers always see the
                        // store's product identifier.
                        if (iosPayment.IAP == null)
                        {
                            StoreDebug.LogWarning("PaymentsController:: Product with Product ID = " + productId + " not found.");
                            iosPayment.IAP = new TGIap()
                            {
                                DevId = productId,
                                ProdId = productId
                            };
                        }
                    }

                    iosPayment.CancellationDate = metaData.TryGet<DateTime>("cancellationDate");
                    iosPayment.OriginalPurchaseDate = metaData.TryGet<DateTime>("originalPurchaseDate");
                    iosPayment.OriginalTransactionIdentifier = metaData.TryGet<string>("originalTransactionIdentifier");

                    // ToIOSPaymentModel writes quantity as a string, hence the parse here; a
                    // non-numeric value makes int.Parse throw FormatException.
                    string quantity = metaData.TryGet<string>("quantity");
                    if (quantity != null)
                    {
                        iosPayment.Quantity = int.Parse(quantity);
                    }

                    iosPayment.SubscriptionExpirationDate = metaData.TryGet<DateTime>("subscriptionExpirationDate");
                    // The payload token is taken as-is rather than through TryGet, so whatever
                    // JSON value was stored passes through unchanged; ToIOSPaymentModel writes an
                    // empty string when the receipt had none.
                    iosPayment.Payload = metaData["payload"];

                    return iosPayment;
                }

                case TGStoreName.Amazon:
                {
                    TGAmazonPayment amazonPayment = new TGAmazonPayment();

                    amazonPayment.DateTime = metaData.TryGet<DateTime>("purchaseDate");
                    // Amazon receipts carry their identifier under receiptId, which is the key
                    // ToAmazonPaymentModel writes.
                    amazonPayment.TransactionId = metaData.TryGet<string>("receiptId");

                    string currency = metaData.TryGet<string>("currency");
                    if (currency != null)
                    {
                        amazonPayment.Currency = currency;
                    }

                    amazonPayment.Amount = (int) (metaData.TryGet<double>("amount") * 100);

                    string productId = metaData.TryGet<string>("productId");
                    if (productId == null)
                    {
                        StoreDebug.LogWarning("PaymentsController:: Product ID is absent.");
                    }
                    else if (store != null)
                    {
                        amazonPayment.IAP = store.GetIAP(TGStoreName.Amazon, productId);
                        if (amazonPayment.IAP == null)
                        {
                            StoreDebug.LogWarning("PaymentsController:: Product with Product ID = " + productId + " not found.");
                            amazonPayment.IAP = new TGIap()
                            {
                                DevId = productId,
                                ProdId = productId
                            };
                        }
                    }

                    amazonPayment.UserId = metaData.TryGet<string>("userId");

                    // The flag is read as a string and then parsed, so only "true" or "false" (in
                    // any letter case) are accepted; any other text makes bool.Parse throw.
                    string isSandbox = metaData.TryGet<string>("isSandbox");
                    if (isSandbox != null)
                    {
                        amazonPayment.IsSandbox = bool.Parse(isSandbox);
                    }

                    return amazonPayment;
                }

                case TGStoreName.GooglePlay:
                {
                    TGGooglePayment googlePayment = new TGGooglePayment();

                    googlePayment.DateTime = metaData.TryGet<DateTime>("purchaseDate");
                    googlePayment.TransactionId = metaData.TryGet<string>("transactionId");

                    string currency = metaData.TryGet<string>("currency");
                    if (currency != null)
                    {
                        googlePayment.Currency = currency;
                    }

                    googlePayment.Amount = (int) (metaData.TryGet<double>("amount") * 100);

                    string productId = metaData.TryGet<string>("productId");
                    if (productId == null)
                    {
                        StoreDebug.LogWarning("PaymentsController:: Product ID is absent.");
                    }
                    else if (store != null)
                    {
                        googlePayment.IAP = store.GetIAP(TGStoreName.GooglePlay, productId);
                        if (googlePayment.IAP == null)
                        {
                            StoreDebug.LogWarning("PaymentsController:: Product with Product ID = " + productId + " not found.");
                            googlePayment.IAP = new TGIap()
                            {
                                DevId = productId,
                                ProdId = productId
                            };
                        }
                    }

                    // These three keys mirror what ToGooglePlayPaymentModel writes, including the
                    // purchase token, which is stored under "token".
                    googlePayment.PackageName = metaData.TryGet<string>("packageName");
                    googlePayment.PurchaseState = metaData.TryGet<string>("purchaseState");
                    googlePayment.PurchaseToken = metaData.TryGet<string>("token");

                    return googlePayment;
                }

                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Only the three concrete subclasses are handled; any other TGPayment subtype throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public static PaymentServerModel ToPaymentModel(TGPayment payment)
        {
            if (payment is TGAmazonPayment)
            {
                return new PaymentServerModel(payment as TGAmazonPayment);
            }
            else if (payment is TGGooglePayment)
            {
                return new PaymentServerModel(payment as TGGooglePayment);
            }
            else if (payment is TGAppStorePayment)
            {
                return new PaymentServerModel(payment as TGAppStorePayment);
            }
            else
            {
                throw new ArgumentOutOfRangeException("Unknown payment type");
            }
        }

        /// <summary>
        /// Builds the Amazon server model from the unified receipt JSON on the product. The outer
        /// object must have a Store value containing "Amazon" and a Payload entry, and that Payload
        /// is itself a JSON string that is parsed a second time to reach receiptId, userId and
        /// isSandbox. Malformed JSON or a missing payload key throws.
        /// </summary>
        public static PaymentServerModel ToAmazonPaymentModel(Product product, decimal price)
        {
            Dictionary<string, object> storeSpecific = JObject.Parse(product.receipt).ToObject<Dictionary<string, object>>();
            if (storeSpecific.ContainsKey("Store") && storeSpecific["Store"].ToString().Contains("Amazon") && storeSpecific.ContainsKey("Payload"))
            {
                Dictionary<string, object> payload = JObject.Parse(storeSpecific["Payload"].ToString()).ToObject<Dictionary<string, object>>();
                if (payload != null)
                {
                    JObject meta = new JObject();

                    meta["amount"] = price;
                    meta["currency"] = TGPayments.Store.IsoCurrencyCode;
                    meta["receiptId"] = payload["receiptId"].ToString();
                    meta["userId"] = payload["userId"].ToString();
                    meta["isSandbox"] = bool.Parse(payload["isSandbox"].ToString());
                    meta["productId"] = product.definition.id;
                    // The purchase time is the local device clock at the moment of conversion, not
                    // a time taken from the receipt.
                    meta["purchaseDate"] = DateTime.Now;

                    return new PaymentServerModel(TGStoreName.Amazon, meta);
                }
                else
                {
                    StoreDebug.LogWarning("PaymentsController:: Amazon receipt payload is null!");
                    throw new Exception("Amazon receipt payload is null.");
                }
            }
            else
            {
                StoreDebug.LogWarning("PaymentsController:: Wrong Amazon receipt data!");
                throw new Exception("Wrong Amazon receipt data.");
            }
        }

        /// <summary>
        /// Only the first receipt in the array is examined. If it is a GooglePlayReceipt, its
        /// fields are copied into the metadata; otherwise the method throws at once without looking
        /// at later entries. An empty array throws the "list is empty" exception.
        /// </summary>
        public static PaymentServerModel ToGooglePlayPaymentModel(IPurchaseReceipt[] purchasedProductReceipt, decimal price)
        {
            foreach (IPurchaseReceipt receipt in purchasedProductReceipt)
            {
                GooglePlayReceipt googleReceipt = receipt as GooglePlayReceipt;
                if (googleReceipt != null)
                {
                    JObject meta = new JObject();

                    meta["amount"] = price;
                    meta["currency"] = TGPayments.Store.IsoCurrencyCode;
                    meta["packageName"] = googleReceipt.packageName;
                    meta["productId"] = googleReceipt.productID;
                    meta["purchaseDate"] = googleReceipt.purchaseDate;
                    // purchaseState is stored as its enum name string, which ToTGPayment copies
                    // into PurchaseState unchanged.
                    meta["purchaseState"] = googleReceipt.purchaseState.ToString();
                    meta["token"] = googleReceipt.purchaseToken;
                    meta["transactionId"] = googleReceipt.transactionID;

                    return new PaymentServerModel(TGStoreName.GooglePlay, meta);
                }

                throw new Exception("Recipe is null");
            }

            throw new Exception("PurchasedProductReceipt list is empty");
        }

        /// <summary>
        /// Follows the same first-receipt rule as the Google Play method, but for
        /// AppleInAppPurchaseReceipt. receiptStr is the unified receipt JSON, from which the raw
        /// Payload string is also taken.
        /// </summary>
        public static PaymentServerModel ToIOSPaymentModel(IPurchaseReceipt[] purchasedProductReceipt, string receiptStr, decimal price)
        {
            foreach (IPurchaseReceipt receipt in purchasedProductReceipt)
            {
                AppleInAppPurchaseReceipt appleReceipt = receipt as AppleInAppPurchaseReceipt;
                if (appleReceipt != null)
                {
                    JObject meta = new JObject();

                    meta["amount"] = price;
                    meta["currency"] = TGPayments.Store.IsoCurrencyCode;

                    meta["cancellationDate"] = appleReceipt.cancellationDate;
                    meta["originalPurchaseDate"] = appleReceipt.originalPurchaseDate;
                    meta["originalTransactionIdentifier"] = appleReceipt.originalTransactionIdentifier;
                    meta["productId"] = appleReceipt.productID;
                    meta["purchaseDate"] = appleReceipt.purchaseDate;
                    // Written as a string because ToTGPayment reads quantity back with
                    // TryGet<string> and int.Parse.
                    meta["quantity"] = appleReceipt.quantity.ToString();
                    meta["subscriptionExpirationDate"] = appleReceipt.subscriptionExpirationDate;
                    meta["transactionId"] = appleReceipt.transactionID;

                    // Defaults to an empty string so the payload key is always present, even when
                    // the receipt has no Payload entry. JObject.Parse still throws if receiptStr
                    // is not valid JSON.
                    string payloadStr = string.Empty;
                    Dictionary<string, object> storeSpecific = JObject.Parse(receiptStr).ToObject<Dictionary<string, object>>();
                    if (storeSpecific != null && storeSpecific.ContainsKey("Payload"))
                    {
                        payloadStr = storeSpecific["Payload"].ToString();
                        StoreDebug.Log("PaymentsController:: Base64 payload extracted from receipt.");
                    }

                    meta["payload"] = payloadStr;

                    return new PaymentServerModel(TGStoreName.AppStore, meta);
                }
                throw new Exception("Recipe is null");
            }

            throw new Exception("PurchasedProductReceipt list is empty");
        }
    }
}
