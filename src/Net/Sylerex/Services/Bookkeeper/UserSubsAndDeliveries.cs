/*
 * Holds a user's subscriptions and package deliveries as two lists. It also converts to and from
 * the SubsAndDeliveries interface, using SubsAndDeliveriesStruct as the plain implementation of
 * that interface. Its converter writes both lists as JSON arrays under "subs" and "deliveries",
 * and reads them back the same way.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using IRT;

namespace Net.Sylerex.Services.Bookkeeper {
    [JsonConverter(typeof(UserSubsAndDeliveries_JsonNetConverter))]
    public class UserSubsAndDeliveries : Net.Sylerex.Services.Bookkeeper.SubsAndDeliveries, IRTTI
    {
        /// <summary>
        /// The parameterless constructor creates both lists empty, so the writer's loops never see
        /// null on a fresh instance.
        /// </summary>
        public UserSubsAndDeliveries() { Subs = new System.Collections.Generic.List<Net.Sylerex.Services.Bookkeeper.Subscription>(); Deliveries = new System.Collections.Generic.List<Net.Sylerex.Services.Bookkeeper.PackageDelivery>(); }
        public UserSubsAndDeliveries(System.Collections.Generic.List<Net.Sylerex.Services.Bookkeeper.Subscription> subs, System.Collections.Generic.List<Net.Sylerex.Services.Bookkeeper.PackageDelivery> deliveries)
        {
            Subs = subs;
            Deliveries = deliveries;
        }
        
        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
        
        public System.Collections.Generic.List<Net.Sylerex.Services.Bookkeeper.Subscription> Subs { get; set; }
        public System.Collections.Generic.List<Net.Sylerex.Services.Bookkeeper.PackageDelivery> Deliveries { get; set; }

        /// <summary>
        /// The new struct receives the same list objects, not copies, so a change made to a list
        /// through either object shows up in the other.
        /// </summary>
        public Net.Sylerex.Services.Bookkeeper.SubsAndDeliveries ToSubsAndDeliveries()
        {
            return new Net.Sylerex.Services.Bookkeeper.SubsAndDeliveriesStruct()
            {
                Subs = Subs,
                Deliveries = Deliveries,
            };
        }

        /// <summary>
        /// Takes the list references from value; a null value throws a NullReferenceException.
        /// </summary>
        public void LoadSubsAndDeliveries(Net.Sylerex.Services.Bookkeeper.SubsAndDeliveries value)
        {
            Subs = value.Subs;
            Deliveries = value.Deliveries;
        }

        public static readonly string RTTI_PACKAGE = "net.sylerex.services.bookkeeper";
        public static readonly string RTTI_CLASSNAME = "UserSubsAndDeliveries";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.bookkeeper.UserSubsAndDeliveries";
    }

    public class UserSubsAndDeliveries_JsonNetConverter : IRT.Marshaller.JsonNetConverter<UserSubsAndDeliveries>
    {
        public override void WriteJson(JsonWriter writer, UserSubsAndDeliveries v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            
            writer.WritePropertyName("subs");
            writer.WriteStartArray();
            // Each list is always written as an array, even when it is empty. A null list throws
            // when the loop reaches it.
            foreach (var e in v.Subs)
            {
                serializer.Serialize(writer, e);
            }
            writer.WriteEndArray();
            
            writer.WritePropertyName("deliveries");
            writer.WriteStartArray();
            foreach (var e in v.Deliveries)
            {
                serializer.Serialize(writer, e);
            }
            writer.WriteEndArray();
            
            writer.WriteEndObject();
        }

        public override UserSubsAndDeliveries ReadJson(JsonReader reader, System.Type objectType, UserSubsAndDeliveries existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            JObject jo = JObject.Load(reader);
            
            var _subs = new System.Collections.Generic.List<Net.Sylerex.Services.Bookkeeper.Subscription>();
            // Both "subs" and "deliveries" must be present, because a missing key makes jo[...]
            // null and the foreach throws.
            foreach (var je in jo["subs"])
            {
                var e = je.ToObject<Net.Sylerex.Services.Bookkeeper.Subscription>(serializer);
                _subs.Add(e);
            }
            
            var _deliveries = new System.Collections.Generic.List<Net.Sylerex.Services.Bookkeeper.PackageDelivery>();
            foreach (var je in jo["deliveries"])
            {
                var e = je.ToObject<Net.Sylerex.Services.Bookkeeper.PackageDelivery>(serializer);
                _deliveries.Add(e);
            }
            
            // The lists are built fresh and handed to the constructor, so the parsed object owns
            // them alone.
            return new UserSubsAndDeliveries(_subs, _deliveries);
        }
    }
}
