/*
 * Pairs a TargetedCoupon with a UserInventory and exposes constant package and class names; the
 * attribute ties its JSON form, an object with coupon and inventory keys, to
 * CouponPurchaseResponse_JsonNetConverter.
 */
namespace Net.Sylerex.Services.Bookkeeper {
    using Newtonsoft.Json;
    using System;
    using IRT.Marshaller;

	[JsonConverter(typeof(CouponPurchaseResponse_JsonNetConverter))]
    public class CouponPurchaseResponse {
        public CouponPurchaseResponse() {
        }
		
		/// <summary>
		/// Both references are stored as given; the default constructor leaves Coupon and Inventory
		/// null.
		/// </summary>
		public CouponPurchaseResponse(TargetedCoupon coupon, UserInventory inventory) {
            this.Coupon = coupon;
            this.Inventory = inventory;
        }

        public String GetPackageName() {
            return RTTI_PACKAGE;
        }
		
		public String GetClassName() {
            return RTTI_CLASSNAME;
        }
		
		public String GetFullClassName() {
            return RTTI_FULLCLASSNAME;
        }
		
		public TargetedCoupon Coupon { get; set; }
		public UserInventory Inventory { get; set; }
		
		public static readonly String RTTI_PACKAGE = "net.sylerex.services.bookkeeper";
        public static readonly String RTTI_CLASSNAME = "CouponPurchaseResponse";
        public static readonly String RTTI_FULLCLASSNAME = "net.sylerex.services.bookkeeper.CouponPurchaseResponse";
    }
}
