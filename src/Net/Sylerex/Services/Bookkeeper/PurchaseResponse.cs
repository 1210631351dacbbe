// ReSharper disable InconsistentNaming
// ReSharper disable RedundantCatchClause
// ReSharper disable InconsistentNaming
// ReSharper disable RedundantNameQualifier
// ReSharper disable SuggestVarOrType_SimpleTypes
// ReSharper disable UnusedAutoPropertyAccessor.Local



using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using IRT;
using IRT.Marshaller;



namespace Net.Sylerex.Services.Bookkeeper {
	/// <summary>
	/// Result of a performed purchase: subscriptions and deliveries, the payment id and the user's
	/// resulting inventory. JSON handling goes through the converter named in this attribute.
	/// </summary>
	[Newtonsoft.Json.JsonConverter(typeof(PurchaseResponse_JsonNetConverter))]
	public class PurchaseResponse {
		/// <summary>
		/// Leaves all three properties null until they are set.
		/// </summary>
		public PurchaseResponse() {}
		/// <summary>
		/// Stores the three values as given, with no checks.
		/// </summary>
		public PurchaseResponse(
			PurchaseSubsAndDeliveries subsAndDeliveries,
			PaymentID paymentID,
			UserInventory inventory) {
			this.SubsAndDeliveries = subsAndDeliveries;
			this.PaymentID = paymentID;
			this.Inventory = inventory;
		}
		
    	/// <summary>
    	/// Names used for runtime type information; RTTI_FULLCLASSNAME is the package name plus "."
    	/// plus the class name.
    	/// </summary>
    	public static readonly string RTTI_PACKAGE = "net.sylerex.services.bookkeeper";
    	public static readonly string RTTI_CLASSNAME = "PurchaseResponse";
    	public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.bookkeeper.PurchaseResponse";

    	public string GetPackageName() { return RTTI_PACKAGE; }
    	public string GetClassName() { return RTTI_CLASSNAME; }
    	public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
		
        public PurchaseSubsAndDeliveries SubsAndDeliveries {
	        get;set;
	    }
        		
        public PaymentID PaymentID {
	        get;set;
	    }
        		
        public UserInventory Inventory {
	        get;set;
	    }
        		
	}
}
