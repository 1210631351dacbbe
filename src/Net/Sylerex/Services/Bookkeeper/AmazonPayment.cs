/*
 * Represents one Amazon store payment as a Payment with five extra store fields, and converts it
 * to and from JSON. ToPayment and LoadPayment move only the five fields Payment shares, which are
 * Package, Amount, At, Id and Currency; the rest stay on AmazonPayment alone. The converter writes
 * all ten fields unconditionally and reads them back by name. It turns the two id types into
 * strings with ToString and back with their From methods.
 */
namespace Net.Sylerex.Services.Bookkeeper {
    using System;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    
    
    [Newtonsoft.Json.JsonConverterAttribute(typeof(AmazonPayment_JsonNetConverter))]
    public class AmazonPayment : Payment, IRT.IRTTI {
        
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.bookkeeper";
        
        public static readonly string RTTI_CLASSNAME = "AmazonPayment";
        
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.bookkeeper.AmazonPayment";
        
        public AmazonPayment() {
        }
        
        /// <summary>
        /// This is the argument order ReadJson passes in; each value is stored as given, without
        /// checks.
        /// </summary>
        public AmazonPayment(PackageID package, string receiptID, int amount, System.DateTime at, PaymentID id, bool sandbox, string currency, string productID, string transactionID, string userID) {
            this.Package = package;
            this.ReceiptID = receiptID;
            this.Amount = amount;
            this.At = at;
            this.Id = id;
            this.Sandbox = sandbox;
            this.Currency = currency;
            this.ProductID = productID;
            this.TransactionID = transactionID;
            this.UserID = userID;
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
        
        public string ReceiptID {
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
        
        public bool Sandbox {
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
        
        public string TransactionID {
            get;
            set;
        }
        
        public string UserID {
            get;
            set;
        }
        
        /// <summary>
        /// Returns a PaymentStruct, not an AmazonPayment, so ReceiptID, Sandbox, ProductID,
        /// TransactionID and UserID are dropped; a sandbox payment, for example, comes back with no
        /// trace of Sandbox.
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
        /// Overwrites only the five shared fields and keeps the Amazon-only ones, so loading from a
        /// plain Payment leaves the earlier ReceiptID and the other extra fields in place.
        /// </summary>
        public void LoadPayment(Payment value) {
            this.Package = value.Package;
            this.Amount = value.Amount;
            this.At = value.At;
            this.Id = value.Id;
            this.Currency = value.Currency;
        }
    }
    
    public class AmazonPayment_JsonNetConverter : IRT.Marshaller.JsonNetConverter<AmazonPayment> {
        
        public AmazonPayment_JsonNetConverter() {
        }
        
        public override void WriteJson(Newtonsoft.Json.JsonWriter writer, AmazonPayment v, Newtonsoft.Json.JsonSerializer serializer) {
            writer.WriteStartObject();
            writer.WritePropertyName("package");
            // package and id are written as their ToString text; ReadJson rebuilds them with
            // PackageID.From and PaymentID.From.
            writer.WriteValue(v.Package.ToString());
            writer.WritePropertyName("receiptID");
            writer.WriteValue(v.ReceiptID);
            writer.WritePropertyName("amount");
            writer.WriteValue(v.Amount);
            writer.WritePropertyName("at");
            // Utc times are written with TsuDefault and all others with TszDefault; ReadJson
            // parses with Tsz whichever was used.
            writer.WriteValue(v.At.ToString((v.At.Kind == System.DateTimeKind.Utc) 
                                ? IRT.Marshaller.JsonNetTimeFormats.TsuDefault : IRT.Marshaller.JsonNetTimeFormats.TszDefault));
            writer.WritePropertyName("id");
            writer.WriteValue(v.Id.ToString());
            writer.WritePropertyName("sandbox");
            writer.WriteValue(v.Sandbox);
            writer.WritePropertyName("currency");
            writer.WriteValue(v.Currency);
            writer.WritePropertyName("productID");
            writer.WriteValue(v.ProductID);
            writer.WritePropertyName("transactionID");
            writer.WriteValue(v.TransactionID);
            writer.WritePropertyName("userID");
            writer.WriteValue(v.UserID);
            writer.WriteEndObject();
        }
        
        public override AmazonPayment ReadJson(Newtonsoft.Json.JsonReader reader, System.Type objectType, AmazonPayment existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer) {
            Newtonsoft.Json.Linq.JObject jsonObject;
            jsonObject = JObject.Load(reader);
            // Every key is read without a presence check. at is parsed with ParseExact using Tsz
            // and the invariant culture, which throws FormatException on text that does not match.
            return new AmazonPayment(PackageID.From(jsonObject["package"].Value<string>()), jsonObject["receiptID"].Value<string>(), jsonObject["amount"].Value<int>(), System.DateTime.ParseExact(jsonObject["at"].Value<string>(), IRT.Marshaller.JsonNetTimeFormats.Tsz, System.Globalization.CultureInfo.InvariantCulture), PaymentID.From(jsonObject["id"].Value<string>()), jsonObject["sandbox"].Value<bool>(), jsonObject["currency"].Value<string>(), jsonObject["productID"].Value<string>(), jsonObject["transactionID"].Value<string>(), jsonObject["userID"].Value<string>());
        }
    }
}
