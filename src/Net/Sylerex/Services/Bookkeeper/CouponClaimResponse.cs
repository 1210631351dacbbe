/*
 * Pairs an IdentifiedCoupon with a UserInventory and exposes constant package and class names; the
 * attribute ties its JSON form, an object with coupon and inventory keys, to
 * CouponClaimResponse_JsonNetConverter.
 */
namespace Net.Sylerex.Services.Bookkeeper {
    using Newtonsoft.Json;
    using System;
    using IRT.Marshaller;

	[JsonConverter(typeof(CouponClaimResponse_JsonNetConverter))]
    public class CouponClaimResponse {
        public CouponClaimResponse() {
        }
		
		/// <summary>
		/// Both references are stored as given; the default constructor leaves them null, and a
		/// null Coupon makes the converter's WriteJson throw NullReferenceException at
		/// GetFullClassName.
		/// </summary>
		public CouponClaimResponse(IdentifiedCoupon coupon, UserInventory inventory) {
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
		
		public IdentifiedCoupon Coupon { get; set; }
		public UserInventory Inventory { get; set; }
		
		public static readonly String RTTI_PACKAGE = "net.sylerex.services.bookkeeper";
        public static readonly String RTTI_CLASSNAME = "CouponClaimResponse";
        public static readonly String RTTI_FULLCLASSNAME = "net.sylerex.services.bookkeeper.CouponClaimResponse";
    }
}
