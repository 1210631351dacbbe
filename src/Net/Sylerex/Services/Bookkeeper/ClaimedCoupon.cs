/*
 * Holds one claimed coupon as a claim time and a CouponID, with constant package and class names
 * returned by the three Get*Name methods; the attribute ties its JSON form to
 * ClaimedCoupon_JsonNetConverter.
 */
namespace Net.Sylerex.Services.Bookkeeper {
    using Newtonsoft.Json;
    using System;
    using IRT.Marshaller;

	[JsonConverter(typeof(ClaimedCoupon_JsonNetConverter))]
    public class ClaimedCoupon {
        public ClaimedCoupon() {
        }
		
		public ClaimedCoupon(DateTime claimedAt, CouponID id) {
            this.ClaimedAt = claimedAt;
            this.Id = id;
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
		
		/// <summary>
		/// The Kind of this value decides which time format the converter writes, so a UTC value
		/// and a local one produce different text.
		/// </summary>
		public DateTime ClaimedAt { get; set; }
		public CouponID Id { get; set; }
		
		public static readonly String RTTI_PACKAGE = "net.sylerex.services.bookkeeper";
        public static readonly String RTTI_CLASSNAME = "ClaimedCoupon";
        public static readonly String RTTI_FULLCLASSNAME = "net.sylerex.services.bookkeeper.ClaimedCoupon";
    }
}
