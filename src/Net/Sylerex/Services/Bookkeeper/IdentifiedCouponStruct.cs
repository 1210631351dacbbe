/*
 * Holds a coupon's CouponID and keeps a registry that maps full class names to factories for every
 * IdentifiedCoupon class. The static constructor fills the registry by reflection before the class
 * is first used, so CreateInstance already sees every class found.
 * IdentifiedCoupon_JsonNetConverter calls CreateInstance with the name read from JSON to decide
 * which type to build.
 */
using System;
using System.Collections.Generic;
using IRT;
using Newtonsoft.Json;

namespace Net.Sylerex.Services.Bookkeeper
{
    [JsonConverter(typeof(IdentifiedCouponStruct_JsonNetConverter))]
    public class IdentifiedCouponStruct : IdentifiedCoupon, IRTTI
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.bookkeeper.IdentifiedCoupon";
        public static readonly string RTTI_CLASSNAME = "Struct";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.bookkeeper.IdentifiedCoupon.Struct";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        /// <summary>
        /// Shared by every caller. The static constructor fills it first, and Register can add
        /// entries later.
        /// </summary>
        private static readonly Dictionary<string, Func<object>> __ctors = new Dictionary<string, Func<object>>();

        /// <summary>
        /// Registers every class of this assembly that implements IdentifiedCoupon and names itself in RTTI_FULLCLASSNAME.
        /// </summary>
        static IdentifiedCouponStruct()
        {
            foreach (var tp in typeof(IdentifiedCoupon).Assembly.GetTypes())
            {
                var field = typeof(IdentifiedCoupon).IsAssignableFrom(tp) && !tp.IsInterface ? tp.GetField("RTTI_FULLCLASSNAME") : null;
                // Each iteration's closure captures its own tp, so every factory builds its own
                // class. This class registers itself too, under its RTTI_FULLCLASSNAME.
                if (field != null) Register((string)field.GetValue(null), () => Activator.CreateInstance(tp));
            }
        }

        public IdentifiedCouponStruct() {}
        public IdentifiedCouponStruct(CouponID id) { Id = id; }

        public CouponID Id { get; set; }

        /// <summary>
        /// A repeated name replaces the earlier factory, so the last registration wins.
        /// </summary>
        public static void Register(string id, Func<object> ctor) { __ctors[id] = ctor; }

        public static object CreateInstance(string id)
        {
            Func<object> ctor;
            // A name that was never registered throws here instead of returning null.
            if (!__ctors.TryGetValue(id, out ctor)) throw new Exception("Unknown class name: " + id + " for interface IdentifiedCoupon.");
            return ctor();
        }
    }
}
