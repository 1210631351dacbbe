/*
 * Holds one Google Play purchase record and moves it to and from JSON. The JsonConverter attribute
 * makes Json.NET route every GooglePayment through GooglePayment_JsonNetConverter. That converter
 * writes the properties under fixed camelCase keys and, when reading, builds a new instance from
 * the same key names. Package and Id go through the serializer so their own converters apply,
 * while the remaining properties are written as plain values.
 */
using System;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Net.Sylerex.Services.Bookkeeper
{
    /// <summary>
    /// A Google Play purchase as the bookkeeper's payment service takes it.
    /// </summary>
    [JsonConverter(typeof(GooglePayment_JsonNetConverter))]
    public class GooglePayment : Payment, IRT.IRTTI
    {
        /// <summary>
        /// The full class name is the package and the class name joined by a dot; the three Get
        /// methods below return these constants for IRT.IRTTI.
        /// </summary>
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.bookkeeper";
        public static readonly string RTTI_CLASSNAME = "GooglePayment";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.bookkeeper.GooglePayment";

        public string GetPackageName() => RTTI_PACKAGE;
        public string GetClassName() => RTTI_CLASSNAME;
        public string GetFullClassName() => RTTI_FULLCLASSNAME;

        public PackageID Package { get; set; }
        public int Amount { get; set; }
        public DateTime At { get; set; }
        public PaymentID Id { get; set; }
        public string Currency { get; set; }
        public string PackageName { get; set; }
        public string PurchaseState { get; set; }
        public string PurchaseToken { get; set; }
        public string ProductID { get; set; }
        public string TransactionID { get; set; }
    }

    public class GooglePayment_JsonNetConverter : JsonNetConverter<GooglePayment>
    {
        /// <summary>
        /// Keys are written in a fixed order, and a null string property is written as a JSON null
        /// rather than left out.
        /// </summary>
        public override void WriteJson(JsonWriter writer, GooglePayment v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WritePropertyName("package"); serializer.Serialize(writer, v.Package);
            writer.WritePropertyName("amount"); writer.WriteValue(v.Amount);
            // A time whose Kind is Utc is formatted with TsuDefault; any other Kind (Local or
            // Unspecified) is formatted with TszDefault.
            writer.WritePropertyName("at"); writer.WriteValue(v.At.ToString(v.At.Kind == DateTimeKind.Utc ? JsonNetTimeFormats.TsuDefault : JsonNetTimeFormats.TszDefault));
            writer.WritePropertyName("id"); serializer.Serialize(writer, v.Id);
            writer.WritePropertyName("currency"); writer.WriteValue(v.Currency);
            writer.WritePropertyName("packageName"); writer.WriteValue(v.PackageName);
            writer.WritePropertyName("purchaseState"); writer.WriteValue(v.PurchaseState);
            writer.WritePropertyName("purchaseToken"); writer.WriteValue(v.PurchaseToken);
            writer.WritePropertyName("productID"); writer.WriteValue(v.ProductID);
            writer.WritePropertyName("transactionID"); writer.WriteValue(v.TransactionID);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Loads the whole object before reading it, so key order in the input does not matter;
        /// existingValue is ignored and a new instance is always returned.
        /// </summary>
        public override GooglePayment ReadJson(JsonReader reader, Type objectType, GooglePayment existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var jo = JObject.Load(reader);
            return new GooglePayment
            {
                Package = jo["package"].ToObject<PackageID>(serializer),
                Amount = jo["amount"].Value<int>(),
                At = DateTime.ParseExact(jo["at"].Value<string>(), JsonNetTimeFormats.Tsz, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None),
                Id = jo["id"].ToObject<PaymentID>(serializer),
                Currency = jo["currency"].Value<string>(),
                PackageName = jo["packageName"].Value<string>(),
                PurchaseState = jo["purchaseState"].Value<string>(),
                PurchaseToken = jo["purchaseToken"].Value<string>(),
                ProductID = jo["productID"].Value<string>(),
                TransactionID = jo["transactionID"].Value<string>(),
            };
        }
    }
}
