/*
 * Carries a list of IdentifiedCoupon values in All together with a Shared.OffsetLimit in Iterator;
 * the attribute ties its JSON form, an object with all and iterator, to
 * CouponsListResponse_JsonNetConverter.
 */
namespace Net.Sylerex.Services.Bookkeeper {
    using Newtonsoft.Json;
    using System;
    using IRT.Marshaller;

	[JsonConverter(typeof(CouponsListResponse_JsonNetConverter))]
    public class CouponsListResponse {
        /// <summary>
        /// All starts as an empty list so a new instance serializes without a null list; Iterator
        /// stays null.
        /// </summary>
        public CouponsListResponse() {
			this.All = new System.Collections.Generic.List<IdentifiedCoupon>();
		}
		
		/// <summary>
		/// The list reference is stored as given, not copied, so later changes to that list show
		/// here.
		/// </summary>
		public CouponsListResponse(System.Collections.Generic.List<IdentifiedCoupon> all, Net.Sylerex.Services.Shared.OffsetLimit iterator) {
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
		
		public System.Collections.Generic.List<IdentifiedCoupon> All { get; set; }
		public Net.Sylerex.Services.Shared.OffsetLimit Iterator { get; set; }
		
		public static readonly String RTTI_PACKAGE = "net.sylerex.services.bookkeeper";
        public static readonly String RTTI_CLASSNAME = "CouponsListResponse";
        public static readonly String RTTI_FULLCLASSNAME = "net.sylerex.services.bookkeeper.CouponsListResponse";
    }
}
