/*
 * Carries a user's coupons in two lists, unclaimed TargetedCoupon entries and claimed
 * IdentifiedCoupon entries, with JSON handled by UserCouponsResponse_JsonNetConverter through the
 * JsonConverter attribute.
 */
using System.Collections.Generic;
using IRT.Marshaller;
using Newtonsoft.Json;

namespace Net.Sylerex.Services.Bookkeeper
{
    [ JsonConverter(typeof(UserCouponsResponse_JsonNetConverter)) ]
    public class UserCouponsResponse
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.bookkeeper";
        public static readonly string RTTI_CLASSNAME = "UserCouponsResponse";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.bookkeeper.UserCouponsResponse";

        /// <summary>
        /// Both lists start empty so a default instance serializes as two empty arrays; left null,
        /// the converter's loops would throw on Count or enumeration.
        /// </summary>
        public UserCouponsResponse ()
        {
            Unclaimed = new List<TargetedCoupon>();
            Claimed = new List<IdentifiedCoupon>();
        }

        /// <summary>
        /// Stores the given lists by reference; a null argument leaves that property null, which
        /// the converter's writer cannot enumerate.
        /// </summary>
        public UserCouponsResponse (List<TargetedCoupon> unclaimed, List<IdentifiedCoupon> claimed)
        {
            Unclaimed = unclaimed;
            Claimed = claimed;
        }

        public string GetPackageName()
        {
            return RTTI_PACKAGE;
        }

        public string GetClassName()
        {
            return RTTI_CLASSNAME;
        }
        
        public string GetFullClassName()
        {
            return RTTI_FULLCLASSNAME;
        }

        public List<TargetedCoupon> Unclaimed { get; set; }
        public List<IdentifiedCoupon> Claimed { get; set; }
    }
}
