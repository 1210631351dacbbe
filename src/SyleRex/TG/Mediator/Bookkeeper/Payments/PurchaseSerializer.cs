/*
 * Write-only Json.NET converter for PurchaseRequest that writes the payment, the bucket id and an
 * unprocessed marker; since CanRead is false, ReadJson is not used for reading.
 */
using System;
using IRT.Marshaller;
using Newtonsoft.Json;

namespace SyleRex.TG.Mediator.Bookkeeper.Payments
{
    public class PurchaseSerializer : JsonNetConverter<PurchaseRequest>
    {
        public override bool CanRead => false;

        public override void WriteJson(JsonWriter writer, PurchaseRequest value, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            if (serializer.TypeNameHandling == TypeNameHandling.All)
            {
                writer.WritePropertyName("$type");
                var t = value.GetType();
                writer.WriteValue(t.FullName + ", " + t.Assembly.GetName().Name);
            }

            // A null payment or bucket id is left out rather than written as null.
            if (value.Payment != null)
            {
                writer.WritePropertyName("Payment");
                writer.WriteStartObject();
                // Same wrapping as for migration requests: {"Payment":{"<class name>":{...}}}.
                writer.WritePropertyName(value.Payment.GetFullClassName());
                serializer.Serialize(writer, value.Payment);
                writer.WriteEndObject();
            }

            if (value.BucketId != null)
            {
                writer.WritePropertyName("BucketId");
                serializer.Serialize(writer, value.BucketId);
            }

            // The marker is only ever written as true; its absence means IsNeverProcessed returned
            // false.
            if (value.IsNeverProcessed())
            {
                writer.WritePropertyName("unprocessed");
                serializer.Serialize(writer, true);
            }

            writer.WriteEndObject();
        }

        public override PurchaseRequest ReadJson(JsonReader reader, Type objectType, PurchaseRequest existingValue,
            bool hasExistingValue, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }
    }
}
