// Stands in for Unity IAP's receipt validation (UnityEngine.Purchasing.Security): no signing keys here; a receipt validates when the billing stand-in was paid for it.
using System;

namespace UnityEngine.Purchasing.Security
{
    public class IAPSecurityException : Exception
    {
        public IAPSecurityException(string message) : base(message) { }
    }

    public interface IPurchaseReceipt
    {
        string productID { get; }
        string transactionID { get; }
        DateTime purchaseDate { get; }
    }

    public enum GooglePurchaseState { Purchased, Cancelled, Refunded }

    public class GooglePlayReceipt : IPurchaseReceipt
    {
        public string productID { get; set; }
        public string transactionID { get; set; }
        public DateTime purchaseDate { get; set; }
        public string packageName { get; set; }
        public string purchaseToken { get; set; }
        public GooglePurchaseState purchaseState { get; set; }
    }

    public class AppleInAppPurchaseReceipt : IPurchaseReceipt
    {
        public string productID { get; set; }
        public string transactionID { get; set; }
        public DateTime purchaseDate { get; set; }
        public string originalTransactionIdentifier { get; set; }
        public DateTime originalPurchaseDate { get; set; }
        public DateTime subscriptionExpirationDate { get; set; }
        public DateTime cancellationDate { get; set; }
        public int quantity { get; set; }
    }

    /// <summary>Holds the store's public key; the stand-in ships none.</summary>
    public static class GooglePlayTangle
    {
        public static byte[] Data() { return Array.Empty<byte>(); }
    }

    /// <summary>Holds Apple's root certificate; the stand-in ships none.</summary>
    public static class AppleTangle
    {
        public static byte[] Data() { return Array.Empty<byte>(); }
    }

    public class CrossPlatformValidator
    {
        private readonly string appBundleId;

        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId)
        {
            this.appBundleId = appBundleId;
        }

        /// <summary>
        /// The stand-in holds no store key or certificate: a receipt is valid when the billing
        /// stand-in was paid for its transaction (StoreStandIn.PaidTransactions); any other is refused.
        /// </summary>
        public IPurchaseReceipt[] Validate(string unityIAPReceipt)
        {
            var receipt = Newtonsoft.Json.Linq.JObject.Parse(unityIAPReceipt);
            var transaction = (string)receipt["TransactionID"];
            if (transaction == null || !StandIn.StoreStandIn.PaidTransactions.TryGetValue(transaction, out var paid))
            {
                throw new IAPSecurityException("The store was not paid for this receipt.");
            }
            if ((string)receipt["Store"] == AppleAppStore.Name)
            {
                return new IPurchaseReceipt[] { new AppleInAppPurchaseReceipt { productID = paid.Product, transactionID = transaction, originalTransactionIdentifier = transaction, purchaseDate = paid.At, originalPurchaseDate = paid.At, quantity = 1 } };
            }
            return new IPurchaseReceipt[] { new GooglePlayReceipt { productID = paid.Product, transactionID = transaction, purchaseToken = transaction, packageName = appBundleId, purchaseDate = paid.At, purchaseState = GooglePurchaseState.Purchased } };
        }
    }
}
