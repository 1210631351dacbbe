/*
 * Maps an ApplePayment to a flat JSON object and back. Each date is written with a format picked
 * from its Kind and read back with a single format. PackageID and PaymentID values are left to the
 * serializer, and the other scalars go through writer.WriteValue. ReadJson passes the values
 * straight to ApplePayment's constructor in positional order.
 */
using System;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Net.Sylerex.Services.Bookkeeper
{
    public class ApplePayment_JsonNetConverter : JsonNetConverter<ApplePayment>
    {
        /// <summary>
        /// Every key is always written, so each DateTime field appears even when it holds its
        /// default value.
        /// </summary>
        public override void WriteJson(JsonWriter writer, ApplePayment v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            // PackageID is serialized as a value in its own right, through the serializer.
            writer.WritePropertyName("package"); serializer.Serialize(writer, v.Package);
            writer.WritePropertyName("quantity"); writer.WriteValue(v.Quantity);
            writer.WritePropertyName("payload"); writer.WriteValue(v.Payload);
            // For example, a value whose Kind is Utc is formatted with TsuDefault, and a Local or
            // Unspecified value with TszDefault. The same choice is repeated for each date below.
            writer.WritePropertyName("subscriptionExpirationDate"); writer.WriteValue(v.SubscriptionExpirationDate.ToString(v.SubscriptionExpirationDate.Kind == DateTimeKind.Utc ? JsonNetTimeFormats.TsuDefault : JsonNetTimeFormats.TszDefault));
            writer.WritePropertyName("amount"); writer.WriteValue(v.Amount);
            writer.WritePropertyName("at"); writer.WriteValue(v.At.ToString(v.At.Kind == DateTimeKind.Utc ? JsonNetTimeFormats.TsuDefault : JsonNetTimeFormats.TszDefault));
            writer.WritePropertyName("id"); serializer.Serialize(writer, v.Id);
            writer.WritePropertyName("originalTransactionIdentifier"); writer.WriteValue(v.OriginalTransactionIdentifier);
            // The cancellation date is a plain DateTime, so it is written on every payment and has
            // no null case.
            writer.WritePropertyName("cancellationDate"); writer.WriteValue(v.CancellationDate.ToString(v.CancellationDate.Kind == DateTimeKind.Utc ? JsonNetTimeFormats.TsuDefault : JsonNetTimeFormats.TszDefault));
            writer.WritePropertyName("currency"); writer.WriteValue(v.Currency);
            writer.WritePropertyName("productID"); writer.WriteValue(v.ProductID);
            writer.WritePropertyName("originalPurchaseDate"); writer.WriteValue(v.OriginalPurchaseDate.ToString(v.OriginalPurchaseDate.Kind == DateTimeKind.Utc ? JsonNetTimeFormats.TsuDefault : JsonNetTimeFormats.TszDefault));
            writer.WritePropertyName("transactionID"); writer.WriteValue(v.TransactionID);
            writer.WriteEndObject();
        }

        public override ApplePayment ReadJson(JsonReader reader, Type objectType, ApplePayment existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var jo = JObject.Load(reader);
            // All thirteen keys are required, and a missing one throws. The arguments must stay in
            // the constructor's parameter order, which matches the order WriteJson uses, so adding
            // a field means changing both methods and the constructor together. Dates are parsed
            // with the invariant culture and DateTimeStyles.None. Quantity and amount must convert
            // to int.
            return new ApplePayment(jo["package"].ToObject<PackageID>(serializer), jo["quantity"].Value<int>(), jo["payload"].Value<string>(), DateTime.ParseExact(jo["subscriptionExpirationDate"].Value<string>(), JsonNetTimeFormats.Tsz, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None), jo["amount"].Value<int>(), DateTime.ParseExact(jo["at"].Value<string>(), JsonNetTimeFormats.Tsz, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None), jo["id"].ToObject<PaymentID>(serializer), jo["originalTransactionIdentifier"].Value<string>(), DateTime.ParseExact(jo["cancellationDate"].Value<string>(), JsonNetTimeFormats.Tsz, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None), jo["currency"].Value<string>(), jo["productID"].Value<string>(), DateTime.ParseExact(jo["originalPurchaseDate"].Value<string>(), JsonNetTimeFormats.Tsz, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None), jo["transactionID"].Value<string>());
        }
    }
}
