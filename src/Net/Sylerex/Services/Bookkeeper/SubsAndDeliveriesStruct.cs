/*
 * SubsAndDeliveriesStruct is the concrete SubsAndDeliveries, holding a list of subscriptions and a
 * list of package deliveries. It also owns the name-to-constructor table that the polymorphic
 * SubsAndDeliveries converter reads from. The static constructor fills that table by reflection
 * before any static member is first used, so CreateInstance always sees every scanned class.
 * Register can add further entries.
 */
using System;
using System.Collections.Generic;
using IRT;
using Newtonsoft.Json;

namespace Net.Sylerex.Services.Bookkeeper
{
    [JsonConverter(typeof(SubsAndDeliveriesStruct_JsonNetConverter))]
    public class SubsAndDeliveriesStruct : SubsAndDeliveries, IRTTI
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.bookkeeper.SubsAndDeliveries";
        public static readonly string RTTI_CLASSNAME = "Struct";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.bookkeeper.SubsAndDeliveries.Struct";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        /// <summary>
        /// The table is keyed by RTTI full class name. Register assigns through the indexer, so on
        /// a duplicate name the last registration wins.
        /// </summary>
        private static readonly Dictionary<string, Func<object>> __ctors = new Dictionary<string, Func<object>>();

        /// <summary>
        /// Registers every class of this assembly that implements SubsAndDeliveries and names itself in RTTI_FULLCLASSNAME.
        /// </summary>
        static SubsAndDeliveriesStruct()
        {
            foreach (var tp in typeof(SubsAndDeliveries).Assembly.GetTypes())
            {
                var field = typeof(SubsAndDeliveries).IsAssignableFrom(tp) && !tp.IsInterface ? tp.GetField("RTTI_FULLCLASSNAME") : null;
                // GetField finds only a public field, and GetValue(null) reads it as static. Each
                // lambda captures its own tp. Activator.CreateInstance needs a public
                // parameterless constructor, but that is only checked when the entry is used.
                if (field != null) Register((string)field.GetValue(null), () => Activator.CreateInstance(tp));
            }
        }

        /// <summary>
        /// The default constructor starts both lists empty. The other constructor stores the given
        /// list references as they are, null included.
        /// </summary>
        public SubsAndDeliveriesStruct() { Subs = new List<Subscription>(); Deliveries = new List<PackageDelivery>(); }
        public SubsAndDeliveriesStruct(List<Subscription> subs, List<PackageDelivery> deliveries) { Subs = subs; Deliveries = deliveries; }

        public List<Subscription> Subs { get; set; }
        public List<PackageDelivery> Deliveries { get; set; }

        public static void Register(string id, Func<object> ctor) { __ctors[id] = ctor; }

        public static object CreateInstance(string id)
        {
            Func<object> ctor;
            // An unregistered name throws a plain Exception that names the id. For entries added
            // by the static constructor, every call returns a new object.
            if (!__ctors.TryGetValue(id, out ctor)) throw new Exception("Unknown class name: " + id + " for interface SubsAndDeliveries.");
            return ctor();
        }
    }
}
