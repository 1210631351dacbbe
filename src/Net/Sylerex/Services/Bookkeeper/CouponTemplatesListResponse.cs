/*
 * Carries a list of CouponTemplate objects in All together with a Shared.OffsetLimit in Iterator;
 * the attribute ties its JSON form, an object with all and iterator, to
 * CouponTemplatesListResponse_JsonNetConverter.
 */
namespace Net.Sylerex.Services.Bookkeeper {
    using Newtonsoft.Json;
    using System;
    using IRT.Marshaller;

	[JsonConverter(typeof(CouponTemplatesListResponse_JsonNetConverter))]
    public class CouponTemplatesListResponse {
        /// <summary>
        /// All starts as an empty list so a new instance serializes without a null list; Iterator
        /// stays null.
        /// </summary>
        public CouponTemplatesListResponse() {
			this.All = new System.Collections.Generic.List<CouponTemplate>();
		}
		
		/// <summary>
		/// The list reference is stored as given, not copied, so later changes to that list show
		/// here.
		/// </summary>
		public CouponTemplatesListResponse(System.Collections.Generic.List<CouponTemplate> all, Net.Sylerex.Services.Shared.OffsetLimit iterator) {
            this.All = all;
            this.Iterator = iterator;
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
		
		public System.Collections.Generic.List<CouponTemplate> All { get; set; }
		public Net.Sylerex.Services.Shared.OffsetLimit Iterator { get; set; }
		
		public static readonly String RTTI_PACKAGE = "net.sylerex.services.bookkeeper";
        public static readonly String RTTI_CLASSNAME = "CouponTemplatesListResponse";
        public static readonly String RTTI_FULLCLASSNAME = "net.sylerex.services.bookkeeper.CouponTemplatesListResponse";
    }
}
