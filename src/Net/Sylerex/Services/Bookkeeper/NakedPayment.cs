/*
 * Holds a single payment record: a package id, an amount, a time, a payment id and a currency
 * text. It converts to and from the Payment interface, and its JSON is handled by
 * NakedPayment_JsonNetConverter.
 */
#pragma warning disable 219, 162

namespace Net.Sylerex.Services.Bookkeeper
{
    using System;
    
    using IRT;
    using IRT.Marshaller;
    
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    
    
    [JsonConverter(typeof(NakedPayment_JsonNetConverter))]
    public class NakedPayment : Payment, IRTTI
    {
        public readonly static string RTTI_PACKAGE = "net.sylerex.services.bookkeeper";
        public readonly static string RTTI_CLASSNAME = "NakedPayment";
        public readonly static string RTTI_FULLCLASSNAME = "net.sylerex.services.bookkeeper.NakedPayment";
        
        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
        
        public PackageID Package { get; set; }
        public Int32 Amount { get; set; }
        public DateTime At { get; set; }
        public PaymentID Id { get; set; }
        public String Currency { get; set; }

        /// <summary>
        /// Leaves every property at its default, so Currency is null, Amount is 0 and At is
        /// DateTime.MinValue.
        /// </summary>
        public NakedPayment()
        {
            
        }
        
        public NakedPayment
        (
            PackageID package,
            Int32 amount,
            DateTime at,
            PaymentID id,
            String currency
        )
        {
            this.Package = package;
            this.Amount = amount;
            this.At = at;
            this.Id = id;
            this.Currency = currency;
        }
        
        /// <summary>
        /// Copies all five properties into a new PaymentStruct, leaving none out.
        /// </summary>
        public Payment ToPayment()
        {
            return new PaymentStruct() { Package = Package, Amount = Amount, At = At, Id = Id, Currency = Currency };
        }
        
        /// <summary>
        /// Overwrites all five properties from value, the reverse of ToPayment.
        /// </summary>
        public void LoadPayment(Payment value)
        {
            this.Package = value.Package;
            this.Amount = value.Amount;
            this.At = value.At;
            this.Id = value.Id;
            this.Currency = value.Currency;
        }
    }
}
