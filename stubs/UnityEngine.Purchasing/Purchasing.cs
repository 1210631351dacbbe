// Stands in for Unity IAP (UnityEngine.Purchasing): a billing stand-in whose only store sells the products of its catalogue and takes no payment unless a test pays.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum AppStore { NotSpecified, GooglePlay, AmazonAppStore, AppleAppStore }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }

    public static class AppleAppStore { public const string Name = "AppleAppStore"; }
    public static class GooglePlay { public const string Name = "GooglePlay"; }
    public static class AmazonApps { public const string Name = "AmazonApps"; }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs purchaseEvent);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
        void ConfirmPendingPurchase(Product product);
    }

    /// <summary>
    /// Empty here, unlike Unity IAP, whose IExtensionProvider offers GetExtension&lt;T&gt; for
    /// store-specific extensions.
    /// </summary>
    public interface IExtensionProvider { }

    public class ProductDefinition
    {
        public ProductDefinition(string id, string storeSpecificId, ProductType type)
        {
            this.id = id;
            this.storeSpecificId = storeSpecificId;
            this.type = type;
        }

        public string id { get; }
        public string storeSpecificId { get; }
        public ProductType type { get; }
    }

    public class ProductMetadata
    {
        public ProductMetadata(string priceString, string title, string description, string currencyCode, decimal localizedPrice)
        {
            localizedPriceString = priceString;
            localizedTitle = title;
            localizedDescription = description;
            isoCurrencyCode = currencyCode;
            this.localizedPrice = localizedPrice;
        }

        public string localizedPriceString { get; }
        public string localizedTitle { get; }
        public string localizedDescription { get; }
        public string isoCurrencyCode { get; }
        public decimal localizedPrice { get; }
    }

    public class Product
    {
        internal Product(ProductDefinition definition, ProductMetadata metadata)
        {
            this.definition = definition;
            this.metadata = metadata;
        }

        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; }
        public bool availableToPurchase => metadata != null;
        /// <summary>The unified receipt JSON (Store, TransactionID, Payload) of the last purchase.</summary>
        public string receipt { get; internal set; }
        public string transactionID { get; internal set; }
    }

    public class ProductCollection
    {
        internal ProductCollection(Product[] products)
        {
            all = products;
        }

        public Product[] all { get; }

        public Product WithID(string id)
        {
            return all.FirstOrDefault(p => p.definition.id == id) ?? all.FirstOrDefault(p => p.definition.storeSpecificId == id);
        }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }

        public Product purchasedProduct { get; }
    }

    /// <summary>Store-specific product ids: store name to id.</summary>
    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        private readonly Dictionary<string, string> ids = new Dictionary<string, string>();

        public void Add(string id, params string[] stores)
        {
            foreach (var store in stores)
            {
                ids[store] = id;
            }
        }

        internal string For(string store)
        {
            return ids.TryGetValue(store, out var id) ? id : null;
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() => ids.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class ConfigurationBuilder
    {
        internal readonly List<IPurchasingModule> modules = new List<IPurchasingModule>();
        internal readonly List<(string id, ProductType type, IDs storeIDs)> products = new List<(string, ProductType, IDs)>();

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            var builder = new ConfigurationBuilder();
            builder.modules.Add(first);
            builder.modules.AddRange(rest);
            return builder;
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            products.Add((id, type, storeIDs));
            return this;
        }
    }

    public class StandardPurchasingModule : AbstractPurchasingModule
    {
        private readonly AppStore store;

        private StandardPurchasingModule(AppStore store)
        {
            this.store = store;
        }

        public static StandardPurchasingModule Instance(AppStore androidStore)
        {
            return new StandardPurchasingModule(androidStore);
        }

        public override void Configure()
        {
            // The store name follows only the argument: AppleAppStore is chosen only when it is
            // passed, and any other value gives GooglePlay. Unity's module instead picks the store
            // of the running platform and treats the argument as the Android store.
            RegisterStore(store == AppStore.AmazonAppStore ? AmazonApps.Name : store == AppStore.AppleAppStore ? AppleAppStore.Name : GooglePlay.Name, new StandIn.StoreStandIn());
        }
    }

    public static class UnityPurchasing
    {
        /// <summary>Configures the modules, asks the first registered store for the builder's products and reports to the listener.</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var stores = new List<(string name, IStore store)>();
            foreach (var module in builder.modules)
            {
                module.Configure(new PurchasingBinder((name, store) => stores.Add((name, store))));
            }
            if (stores.Count == 0)
            {
                listener.OnInitializeFailed(InitializationFailureReason.PurchasingUnavailable);
                return;
            }
            new PurchasingSession(listener, stores[0].name, stores[0].store, builder).Start();
        }
    }

    /// <summary>Unity IAP's wrapper between the listener and a store: products, purchases and their confirmation.</summary>
    internal class PurchasingSession : IStoreController, IExtensionProvider, IStoreCallback
    {
        private readonly IStoreListener listener;
        private readonly string storeName;
        private readonly IStore store;
        private readonly List<ProductDefinition> definitions;
        private bool initialized;

        public PurchasingSession(IStoreListener listener, string storeName, IStore store, ConfigurationBuilder builder)
        {
            this.listener = listener;
            this.storeName = storeName;
            this.store = store;
            definitions = builder.products.Select(p => new ProductDefinition(p.id, p.storeIDs?.For(storeName) ?? p.id, p.type)).ToList();
        }

        public ProductCollection products { get; private set; }

        public void Start()
        {
            store.Initialize(this);
            store.RetrieveProducts(new ReadOnlyCollection<ProductDefinition>(definitions));
        }

        public void OnProductsRetrieved(List<ProductDescription> retrieved)
        {
            products = new ProductCollection(definitions.Select(d => new Product(d, retrieved.FirstOrDefault(r => r.storeSpecificId == d.storeSpecificId)?.metadata)).ToArray());
            if (initialized)
            {
                return;
            }
            if (!products.all.Any(p => p.availableToPurchase))
            {
                listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                return;
            }
            initialized = true;
            listener.OnInitialized(this, this);
        }

        public void OnSetupFailed(InitializationFailureReason reason)
        {
            listener.OnInitializeFailed(reason);
        }

        public void InitiatePurchase(Product product)
        {
            if (product == null || !product.availableToPurchase)
            {
                listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
                return;
            }
            store.Purchase(product.definition, null);
        }

        public void OnPurchaseSucceeded(string storeSpecificId, string receipt, string transactionIdentifier)
        {
            var product = products.all.First(p => p.definition.storeSpecificId == storeSpecificId);
            product.transactionID = transactionIdentifier;
            product.receipt = new JObject { ["Store"] = storeName, ["TransactionID"] = transactionIdentifier, ["Payload"] = receipt }.ToString(Formatting.None);
            // A Pending result is not kept beyond this session, unlike Unity IAP, which delivers
            // an unconfirmed purchase to ProcessPurchase again at the next initialisation.
            if (listener.ProcessPurchase(new PurchaseEventArgs(product)) == PurchaseProcessingResult.Complete)
            {
                ConfirmPendingPurchase(product);
            }
        }

        public void OnPurchaseFailed(PurchaseFailureDescription description)
        {
            listener.OnPurchaseFailed(products.WithID(description.productId), description.reason);
        }

        public void ConfirmPendingPurchase(Product product)
        {
            if (product?.transactionID != null)
            {
                store.FinishTransaction(product.definition, product.transactionID);
            }
        }
    }

    public static class MiniJson
    {
        public static string JsonEncode(object json)
        {
            return JsonConvert.SerializeObject(json);
        }
    }
}

namespace UnityEngine.Purchasing.StandIn
{
    /// <summary>
    /// Not Unity's API: the store behind StandardPurchasingModule. It sells the products of its
    /// catalogue and takes no payment, so a purchase fails with PurchasingUnavailable. Only a
    /// test's own call may set Pay.
    /// </summary>
    public class StoreStandIn : IStore
    {
        /// <summary>
        /// The catalogue's file, the server's packages (data/packages.json, which the host names): each
        /// store id of a package is a product at the package's anchor price (anchorCost in cents, anchorCurrency).
        /// Without it the store has no products, and initialisation fails with NoProductsAvailable.
        /// </summary>
        public static string Catalogue;
        public static bool Pay;
        public static string ReceiptPayload = string.Empty;
        /// <summary>
        /// The transactions this store was paid for: transaction id -> the product's store id and
        /// the time. The receipt validator and the server stand-in check a receipt against it.
        /// </summary>
        public static readonly System.Collections.Concurrent.ConcurrentDictionary<string, (string Product, DateTime At)> PaidTransactions =
            new System.Collections.Concurrent.ConcurrentDictionary<string, (string Product, DateTime At)>();

        private IStoreCallback callback;

        public static void Reset()
        {
            Pay = false;
            ReceiptPayload = string.Empty;
        }

        public void Initialize(IStoreCallback callback)
        {
            this.callback = callback;
        }

        public void RetrieveProducts(ReadOnlyCollection<ProductDefinition> products)
        {
            callback.OnProductsRetrieved(Products().Where(p => products.Any(d => d.storeSpecificId == p.storeSpecificId)).ToList());
        }

        private static IEnumerable<ProductDescription> Products()
        {
            if (Catalogue == null || !File.Exists(Catalogue)) yield break;
            foreach (var package in JArray.Parse(File.ReadAllText(Catalogue)))
            {
                var price = (decimal)package["anchorCost"] / 100;
                var currency = (string)package["anchorCurrency"];
                foreach (var id in ((JObject)package["storeID"]).Properties())
                {
                    yield return new ProductDescription((string)id.Value, new ProductMetadata(PriceString(price, currency), (string)package["name"], string.Empty, currency, price));
                }
            }
        }

        /// <summary>The price with its currency's symbol (that of the country the ISO code starts with), else with the code.</summary>
        private static string PriceString(decimal price, string currency)
        {
            var region = CultureInfo.GetCultures(CultureTypes.SpecificCultures).Select(culture => new RegionInfo(culture.Name))
                .FirstOrDefault(r => r.ISOCurrencySymbol == currency && currency.StartsWith(r.TwoLetterISORegionName));
            return (region != null ? region.CurrencySymbol : currency + " ") + price.ToString("0.00", CultureInfo.InvariantCulture);
        }

        public void Purchase(ProductDefinition product, string developerPayload)
        {
            if (Pay)
            {
                var transaction = Guid.NewGuid().ToString("N");
                PaidTransactions[transaction] = (product.storeSpecificId, DateTime.UtcNow);
                callback.OnPurchaseSucceeded(product.storeSpecificId, ReceiptPayload, transaction);
            }
            else
            {
                callback.OnPurchaseFailed(new PurchaseFailureDescription(product.id, PurchaseFailureReason.PurchasingUnavailable, "The stand-in store takes no payment."));
            }
        }

        /// <summary>
        /// Nothing is finished here, whereas Unity's platform stores close the transaction with the
        /// store so that it is not delivered again.
        /// </summary>
        public void FinishTransaction(ProductDefinition product, string transactionId) { }
    }
}
