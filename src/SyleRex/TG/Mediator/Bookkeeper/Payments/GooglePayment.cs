using System;

namespace Net.Sylerex.Services.Bookkeeper
{
    /// <summary>
    /// A Google Play purchase as the bookkeeper's payment service takes it.
    /// </summary>
    public class GooglePayment : Payment, IRT.IRTTI
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.bookkeeper";
        public static readonly string RTTI_CLASSNAME = "GooglePayment";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.bookkeeper.GooglePayment";

        public string GetPackageName() => RTTI_PACKAGE;
        public string GetClassName() => RTTI_CLASSNAME;
        public string GetFullClassName() => RTTI_FULLCLASSNAME;

        public PackageID Package { get; set; }
        public int Amount { get; set; }
        public DateTime At { get; set; }
        public PaymentID Id { get; set; }
        public string Currency { get; set; }
        public string PackageName { get; set; }
        public string PurchaseState { get; set; }
        public string PurchaseToken { get; set; }
        public string ProductID { get; set; }
        public string TransactionID { get; set; }
    }
}
