/*
 * Bundles four parts of a user's record, coupons, SubsAndDeliveries, inventory and purchases, into
 * one object whose JSON form comes from UserProfile_JsonNetConverter.
 */
using IRT.Marshaller;
using Newtonsoft.Json;

namespace Net.Sylerex.Services.Bookkeeper
{
    [ JsonConverter(typeof(UserProfile_JsonNetConverter)) ]
    public class UserProfile
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.bookkeeper";
        public static readonly string RTTI_CLASSNAME = "UserProfile";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.bookkeeper.UserProfile";

        /// <summary>
        /// All four properties start null; no part objects are created here.
        /// </summary>
        public UserProfile ()
        {
        }

        /// <summary>
        /// Stores the four parts as passed, in the same order ReadJson supplies them.
        /// </summary>
        public UserProfile (UserCouponsResponse coupons, UserSubsAndDeliveries subsAndDeliveries, UserInventory inventory, UserPurchases purchases)
        {
            Coupons = coupons;
            SubsAndDeliveries = subsAndDeliveries;
            Inventory = inventory;
            Purchases = purchases;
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

        public UserCouponsResponse Coupons { get; set; }
        public UserSubsAndDeliveries SubsAndDeliveries { get; set; }
        public UserInventory Inventory { get; set; }
        public UserPurchases Purchases { get; set; }
    }
}
