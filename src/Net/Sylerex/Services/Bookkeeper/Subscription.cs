/*
 * Converts two bookkeeper records to and from JSON by hand with Json.NET, and defines the
 * subscription record itself. The struct converter writes and reads a "subs" array and a
 * "deliveries" array. It hands each element back to the serializer, and for Subscription elements
 * that reaches Subscription_JsonNetConverter through the attribute on the class. Subscription
 * fields travel as strings: dates use a format chosen by their Kind, while status and package go
 * through ToString on write and their From helpers on read.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using IRT;
using IRT.Marshaller;
using IRT.Transport;
using IRT.Transport.Client;

namespace Net.Sylerex.Services.Bookkeeper
{
    public class SubsAndDeliveriesStruct_JsonNetConverter : JsonNetConverter<SubsAndDeliveriesStruct>
    {


      public SubsAndDeliveriesStruct_JsonNetConverter() : base() {}

      public override void WriteJson(JsonWriter writer, SubsAndDeliveriesStruct v, JsonSerializer serializer) {
writer.WriteStartObject();
writer.WritePropertyName("subs");
{
writer.WriteStartArray();
// Elements are serialized one at a time through the serializer, so each one picks up the converter
// registered for its own type instead of a default object layout.
foreach(var x2 in v.Subs) {
serializer.Serialize(writer, x2);
}
writer.WriteEndArray();
}
writer.WritePropertyName("deliveries");
{
writer.WriteStartArray();
foreach(var x2 in v.Deliveries) {
serializer.Serialize(writer, x2);
}
writer.WriteEndArray();
}
writer.WriteEndObject();

      }

      public override SubsAndDeliveriesStruct ReadJson(JsonReader reader, Type objectType, SubsAndDeliveriesStruct existingValue, bool hasExistingValue, JsonSerializer serializer)
      {
// The whole object is loaded first, so key order in the input does not matter. Both "subs" and
// "deliveries" must be present: a missing key makes the JArray cast null and the foreach throws.
// An empty array gives an empty list.
var jsonRoot = JObject.Load(reader);
List<Subscription> Subs;
{
List<Subscription> x2 = new List<Subscription>();
foreach(JToken x3 in (JArray)(jsonRoot["subs"])) {
var x4 = serializer.Deserialize<Subscription>(x3.CreateReader());
x2 .Add(x4);
}
Subs = x2;
}
List<PackageDelivery> Deliveries;
{
List<PackageDelivery> x2 = new List<PackageDelivery>();
foreach(JToken x3 in (JArray)(jsonRoot["deliveries"])) {
var x4 = serializer.Deserialize<PackageDelivery>(x3.CreateReader());
x2 .Add(x4);
}
Deliveries = x2;
}
return new SubsAndDeliveriesStruct(Subs, Deliveries);

      }
    }



// >>> SubscriptionClass
    [JsonConverter(typeof(Subscription_JsonNetConverter))]
    public class Subscription
    {
        /// <summary>
        /// These type-name constants are returned by the three getters below. The full name is the
        /// package and the class name joined by a dot.
        /// </summary>
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.bookkeeper";
        public static readonly string RTTI_CLASSNAME = "Subscription";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.bookkeeper.Subscription";
        public Subscription() {}
        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
        public Subscription(DateTime lastClaimAt, DateTime subscribedAt, SubscriptionStatus status, PackageID package) :
            base() { this.LastClaimAt = lastClaimAt; this.SubscribedAt = subscribedAt; this.Status = status; this.Package = package; }
        public DateTime LastClaimAt { get; set; }
        public DateTime SubscribedAt { get; set; }
        public SubscriptionStatus Status { get; set; }
        public PackageID Package { get; set; }
    }
// <<< SubscriptionClass

    public class Subscription_JsonNetConverter : JsonNetConverter<Subscription>
    {
      public Subscription_JsonNetConverter() : base() {}

      public override void WriteJson(JsonWriter writer, Subscription v, JsonSerializer serializer) {
writer.WriteStartObject();
writer.WritePropertyName("lastClaimAt");
// A value whose Kind is Utc is written with TsuDefault, and a Local or Unspecified value with
// TszDefault. The chosen format depends on the Kind, not on the time itself.
writer.WriteValue(
v.LastClaimAt.ToString(v.LastClaimAt.Kind == DateTimeKind.Utc ? JsonNetTimeFormats.TsuDefault : JsonNetTimeFormats.TszDefault));
writer.WritePropertyName("subscribedAt");
writer.WriteValue(
v.SubscribedAt.ToString(v.SubscribedAt.Kind == DateTimeKind.Utc ? JsonNetTimeFormats.TsuDefault : JsonNetTimeFormats.TszDefault));
writer.WritePropertyName("status");
writer.WriteValue(v.Status.ToString());
writer.WritePropertyName("package");
writer.WriteValue(v.Package.ToString());
writer.WriteEndObject();

      }

      public override Subscription ReadJson(JsonReader reader, Type objectType, Subscription existingValue, bool hasExistingValue, JsonSerializer serializer)
      {
var jsonRoot = JObject.Load(reader);
// Every field is required here. Dates are parsed with the Tsz format under the invariant culture:
// text that doesn't match throws FormatException, and a missing key passes a null string to
// ParseExact, which throws. Status and package are parsed by the From helpers from the strings
// WriteJson produced.
return new Subscription(
DateTime.ParseExact((string)jsonRoot["lastClaimAt"], JsonNetTimeFormats.Tsz, CultureInfo.InvariantCulture),
DateTime.ParseExact((string)jsonRoot["subscribedAt"], JsonNetTimeFormats.Tsz, CultureInfo.InvariantCulture),
SubscriptionStatusHelpers.From((string)jsonRoot["status"]),
PackageID.From((string)jsonRoot["package"])
);

      }
    }


} // end of namespace net.sylerex.services.bookkeeper
