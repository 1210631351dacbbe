// Stands in for Unity IAP's store extension API (UnityEngine.Purchasing.Extension): modules, stores and the store callback.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace UnityEngine.Purchasing.Extension
{
    public interface IPurchasingModule
    {
        void Configure(IPurchasingBinder binder);
    }

    /// <summary>
    /// Only store registration is declared here; Unity IAP's binder also registers extensions and
    /// configurations.
    /// </summary>
    public interface IPurchasingBinder
    {
        void RegisterStore(string name, IStore store);
    }

    public abstract class AbstractPurchasingModule : IPurchasingModule
    {
        private IPurchasingBinder binder;

        public void Configure(IPurchasingBinder binder)
        {
            this.binder = binder;
            Configure();
        }

        public abstract void Configure();

        protected void RegisterStore(string name, IStore store)
        {
            binder.RegisterStore(name, store);
        }
    }

    internal class PurchasingBinder : IPurchasingBinder
    {
        private readonly Action<string, IStore> register;

        public PurchasingBinder(Action<string, IStore> register)
        {
            this.register = register;
        }

        public void RegisterStore(string name, IStore store) { register(name, store); }
    }

    public interface IStore
    {
        void Initialize(IStoreCallback callback);
        void RetrieveProducts(ReadOnlyCollection<ProductDefinition> products);
        void Purchase(ProductDefinition product, string developerPayload);
        void FinishTransaction(ProductDefinition product, string transactionId);
    }

    public interface IStoreCallback
    {
        void OnSetupFailed(InitializationFailureReason reason);
        void OnProductsRetrieved(List<ProductDescription> products);
        void OnPurchaseSucceeded(string storeSpecificId, string receipt, string transactionIdentifier);
        void OnPurchaseFailed(PurchaseFailureDescription description);
    }

    /// <summary>
    /// Only the constructor with id and metadata exists here; Unity IAP's class also has
    /// constructors that take a receipt and a transaction id.
    /// </summary>
    public class ProductDescription
    {
        public ProductDescription(string id, ProductMetadata metadata)
        {
            storeSpecificId = id;
            this.metadata = metadata;
        }

        public string storeSpecificId { get; }
        public ProductMetadata metadata { get; }
    }

    public class PurchaseFailureDescription
    {
        public PurchaseFailureDescription(string productId, PurchaseFailureReason reason, string message)
        {
            this.productId = productId;
            this.reason = reason;
            this.message = message;
        }

        public string productId { get; }
        public PurchaseFailureReason reason { get; }
        public string message { get; }
    }
}
