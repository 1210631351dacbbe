/*
 * Holds one mass coupon as a mutable record: the coupon fields it shares with AbstractCouponData,
 * plus an id and an optional Limit. It is written to and read from JSON by
 * MassCoupon_JsonNetConverter, the converter named in its JsonConverter attribute.
 */
#pragma warning disable 219, 162

namespace Net.Sylerex.Services.Bookkeeper
{
    using System;
    using System.Collections.Generic;
    
    using IRT;
    using IRT.Marshaller;
    
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    
    
    [JsonConverter(typeof(MassCoupon_JsonNetConverter))]
    public partial class MassCoupon : AbstractCouponData, IRTTI
    {
        public readonly static string RTTI_PACKAGE = "net.sylerex.services.bookkeeper";
        public readonly static string RTTI_CLASSNAME = "MassCoupon";
        public readonly static string RTTI_FULLCLASSNAME = "net.sylerex.services.bookkeeper.MassCoupon";
        
        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
        
        /// <summary>
        /// Null means no limit value. The converter then leaves the "limit" key out of the JSON,
        /// and it reads a missing or null key back as null.
        /// </summary>
        public System.Nullable<Int64> Limit;

        /// <summary>
        /// Goods starts as an empty list because the converter's WriteJson enumerates Goods without
        /// a null check.
        /// </summary>
        public MassCoupon()
        {
            Goods = new System.Collections.Generic.List<ItemUnit>();
        }
        
        /// <summary>
        /// Stores every argument as given. The goods list is kept by reference, so later changes to
        /// the caller's list show up in this coupon.
        /// </summary>
        public MassCoupon
        (
            String name,
            System.Nullable<DateTime> validTill,
            System.Nullable<DateTime> validFrom,
            String code,
            CouponID id,
            System.Collections.Generic.List<ItemUnit> goods,
            Int64 claims,
            String message,
            Boolean disabled,
            System.Nullable<Int64> limit
        )
        {
            this.Name = name;
            this.ValidTill = validTill;
            this.ValidFrom = validFrom;
            this.Code = code;
            this.Id = id;
            this.Goods = goods;
            this.Claims = claims;
            this.Message = message;
            this.Disabled = disabled;
            this.Limit = limit;
        }
    }
}
