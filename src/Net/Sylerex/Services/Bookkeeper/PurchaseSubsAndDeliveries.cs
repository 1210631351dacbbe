/*
 * Holds the subscriptions and package deliveries produced by a purchase, and maps them to JSON as
 * an object with "subs" and "deliveries" arrays. The converter serializes each list through the
 * serializer, so list elements use their own converters. It reads the object back through the
 * two-list constructor.
 */
using System;
using System.Collections.Generic;
using IRT;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Net.Sylerex.Services.Bookkeeper
{
    [JsonConverter(typeof(PurchaseSubsAndDeliveries_JsonNetConverter))]
    public class PurchaseSubsAndDeliveries : SubsAndDeliveries, IRTTI
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.bookkeeper";
        public static readonly string RTTI_CLASSNAME = "PurchaseSubsAndDeliveries";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.bookkeeper.PurchaseSubsAndDeliveries";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        /// <summary>
        /// Starts with empty lists, so a new instance serializes as two empty arrays rather than
        /// nulls.
        /// </summary>
        public PurchaseSubsAndDeliveries() { Subs = new List<Subscription>(); Deliveries = new List<PackageDelivery>(); }
        /// <summary>
        /// Stores the given list objects themselves, so later changes to those lists show up here;
        /// a null list is kept as null.
        /// </summary>
        public PurchaseSubsAndDeliveries(List<Subscription> subs, List<PackageDelivery> deliveries) { Subs = subs; Deliveries = deliveries; }

        public List<Subscription> Subs { get; set; }
        public List<PackageDelivery> Deliveries { get; set; }
    }

    public class PurchaseSubsAndDeliveries_JsonNetConverter : JsonNetConverter<PurchaseSubsAndDeliveries>
    {
        public override void WriteJson(JsonWriter writer, PurchaseSubsAndDeliveries v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WritePropertyName("subs"); serializer.Serialize(writer, v.Subs);
            writer.WritePropertyName("deliveries"); serializer.Serialize(writer, v.Deliveries);
            writer.WriteEndObject();
        }

        public override PurchaseSubsAndDeliveries ReadJson(JsonReader reader, Type objectType, PurchaseSubsAndDeliveries existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var jo = JObject.Load(reader);
            // This path bypasses the parameterless constructor, so no empty lists are substituted
            // and a JSON null gives a null list.
            return new PurchaseSubsAndDeliveries(jo["subs"].ToObject<List<Subscription>>(serializer), jo["deliveries"].ToObject<List<PackageDelivery>>(serializer));
        }
    }
}
