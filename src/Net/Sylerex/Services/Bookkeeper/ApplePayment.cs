/*
 * Represents one Apple store payment as a Payment, with extra fields for quantity, payload,
 * transaction ids, and subscription, cancellation and purchase dates. ToPayment and LoadPayment
 * exchange only the five fields Payment shares, which are Package, Amount, At, Id and Currency;
 * the eight Apple-only fields are left out. Json.NET handles this type through
 * ApplePayment_JsonNetConverter, named by the attribute.
 */
namespace Net.Sylerex.Services.Bookkeeper {
    using System;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    
    
    [Newtonsoft.Json.JsonConverterAttribute(typeof(ApplePayment_JsonNetConverter))]
    public class ApplePayment : Payment, IRT.IRTTI {
        
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.bookkeeper";
        
        public static readonly string RTTI_CLASSNAME = "ApplePayment";
        
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.bookkeeper.ApplePayment";
        
        /// <summary>
        /// Every DateTime property stays at default(DateTime) rather than null, because the type is
        /// non-nullable; CancellationDate therefore always has a value, even for a payment that was
        /// never cancelled.
        /// </summary>
        public ApplePayment() {
        }
        
        /// <summary>
        /// Assigns each of the thirteen arguments as given, with no checks.
        /// </summary>
        public ApplePayment(PackageID package, int quantity, string payload, System.DateTime subscriptionExpirationDate, int amount, System.DateTime at, PaymentID id, string originalTransactionIdentifier, System.DateTime cancellationDate, string currency, string productID, System.DateTime originalPurchaseDate, string transactionID) {
            this.Package = package;
            this.Quantity = quantity;
            this.Payload = payload;
            this.SubscriptionExpirationDate = subscriptionExpirationDate;
            this.Amount = amount;
            this.At = at;
            this.Id = id;
            this.OriginalTransactionIdentifier = originalTransactionIdentifier;
            this.CancellationDate = cancellationDate;
            this.Currency = currency;
            this.ProductID = productID;
            this.OriginalPurchaseDate = originalPurchaseDate;
            this.TransactionID = transactionID;
        }
        
        public string GetPackageName() {
            return RTTI_PACKAGE;
        }
        
        public string GetClassName() {
            return RTTI_CLASSNAME;
        }
        
        public string GetFullClassName() {
            return RTTI_FULLCLASSNAME;
        }
        
        public PackageID Package {
            get;
            set;
        }
        
        public int Quantity {
            get;
            set;
        }
        
        public string Payload {
            get;
            set;
        }
        
        public System.DateTime SubscriptionExpirationDate {
            get;
            set;
        }
        
        public int Amount {
            get;
            set;
        }
        
        public System.DateTime At {
            get;
            set;
        }
        
        public PaymentID Id {
            get;
            set;
        }
        
        public string OriginalTransactionIdentifier {
            get;
            set;
        }
        
        public System.DateTime CancellationDate {
            get;
            set;
        }
        
        public string Currency {
            get;
            set;
        }
        
        public string ProductID {
            get;
            set;
        }
        
        public System.DateTime OriginalPurchaseDate {
            get;
            set;
        }
        
        public string TransactionID {
            get;
            set;
        }
        
        /// <summary>
        /// Returns a PaymentStruct rather than an ApplePayment, so fields such as Quantity, Payload
        /// and CancellationDate are lost in the result.
        /// </summary>
        public Payment ToPayment() {
            PaymentStruct _v = new PaymentStruct();
            _v.Package = this.Package;
            _v.Amount = this.Amount;
            _v.At = this.At;
            _v.Id = this.Id;
            _v.Currency = this.Currency;
            return _v;
        }
        
        /// <summary>
        /// Overwrites only the five shared fields; the Apple-only fields keep their previous
        /// values.
        /// </summary>
        public void LoadPayment(Payment value) {
            this.Package = value.Package;
            this.Amount = value.Amount;
            this.At = value.At;
            this.Id = value.Id;
            this.Currency = value.Currency;
        }
    }
}
