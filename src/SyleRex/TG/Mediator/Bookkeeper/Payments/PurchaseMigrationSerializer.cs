/*
 * Write-only Json.NET converter for PurchaseMigrationRequest; because CanRead is false, ReadJson
 * is not used for reading.
 */
using System;
using IRT.Marshaller;
using Newtonsoft.Json;

namespace SyleRex.TG.Mediator.Bookkeeper.Payments
{
    public class PurchaseMigrationSerializer : JsonNetConverter<PurchaseMigrationRequest>
    {
        public override bool CanRead => false;

        public override void WriteJson(JsonWriter writer, PurchaseMigrationRequest value, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            // Type information is written only when the serializer asks for all type names, as
            // "FullName, AssemblyName" without a version.
            if (serializer.TypeNameHandling == TypeNameHandling.All)
            {
                writer.WritePropertyName("$type");
                var t = value.GetType();
                writer.WriteValue(t.FullName + ", " + t.Assembly.GetName().Name);
            }

            writer.WritePropertyName("Payments");
            writer.WriteStartArray();
            foreach (var payment in value.Payments)
            {
                writer.WriteStartObject();
                // Each payment is wrapped in an object keyed by its full class name, giving
                // {"Payments":[{"<class name>":{...}}]}, so the concrete payment type travels with
                // the data.
                writer.WritePropertyName(payment.GetFullClassName());
                serializer.Serialize(writer, payment);
                writer.WriteEndObject();
            }

            writer.WriteEndArray();

            writer.WriteEndObject();
        }

        public override PurchaseMigrationRequest ReadJson(JsonReader reader, Type objectType,
            PurchaseMigrationRequest existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }
    }
}
