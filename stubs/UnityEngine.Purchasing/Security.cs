// Stands in for Unity IAP's receipt validation (UnityEngine.Purchasing.Security): no signing keys here, so no receipt validates.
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
        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId) { }

        /// <summary>The stand-in holds no store key or certificate to check a signature with, so every receipt is refused.</summary>
        public IPurchaseReceipt[] Validate(string unityIAPReceipt)
        {
            throw new IAPSecurityException("The receipt's signature cannot be checked: no store key or certificate.");
        }
    }
}
