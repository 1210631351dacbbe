/*
 * Defines the serializable payment records that PaymentsConverter builds. A common base holds the
 * transaction id, time, amount in cents, matched IAP and currency, and one subclass per store adds
 * that store's receipt fields.
 */
using System;
using Newtonsoft.Json.Linq;

namespace SyleRex.TG.Mediator.Payments
{
    [Serializable]
    public abstract class TGPayment : IComparable<TGPayment>
    {
        public string TransactionId;
        public DateTime DateTime;
        public int Amount;
        /// <summary>
        /// Defaults to an empty TGIap, which the converter leaves in place when no product id or
        /// store is available.
        /// </summary>
        public TGIap IAP = new TGIap();
        public string Currency = string.Empty;

        public int CompareTo(TGPayment other)
        {
            // Orders payments by DateTime ascending, so sorting puts the oldest payment first.
            return DateTime.CompareTo(other.DateTime);
        }
    }

    [Serializable]
    public class TGGooglePayment : TGPayment
    {
        public string PackageName;
        public string PurchaseToken;
        public string PurchaseState;
    }

    [Serializable]
    public class TGAmazonPayment : TGPayment
    {
        public string UserId;
        public bool IsSandbox;
    }

    [Serializable]
    public class TGAppStorePayment : TGPayment
    {
        public DateTime CancellationDate;
        public DateTime OriginalPurchaseDate;
        public int Quantity;
        public string OriginalTransactionIdentifier;
        public DateTime SubscriptionExpirationDate;
        public JToken Payload;
    }
}
