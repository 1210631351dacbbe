/*
 * Converts a PurchaseResponse to a flat JSON object with three fixed keys and back again. Each
 * field goes through the serializer, so it uses its own type's converter; for example, PaymentID
 * becomes its tagged string.
 */
using System;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Net.Sylerex.Services.Bookkeeper
{
    public class PurchaseResponse_JsonNetConverter : JsonNetConverter<PurchaseResponse>
    {
        public override void WriteJson(JsonWriter writer, PurchaseResponse v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WritePropertyName("subsAndDeliveries"); serializer.Serialize(writer, v.SubsAndDeliveries);
            writer.WritePropertyName("paymentID"); serializer.Serialize(writer, v.PaymentID);
            writer.WritePropertyName("inventory"); serializer.Serialize(writer, v.Inventory);
            writer.WriteEndObject();
        }

        public override PurchaseResponse ReadJson(JsonReader reader, Type objectType, PurchaseResponse existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var jo = JObject.Load(reader);
            // Keys must match those written above exactly. The three values are passed to the
            // PurchaseResponse constructor in the order subsAndDeliveries, paymentID, inventory.
            return new PurchaseResponse(jo["subsAndDeliveries"].ToObject<PurchaseSubsAndDeliveries>(serializer), jo["paymentID"].ToObject<PaymentID>(serializer), jo["inventory"].ToObject<UserInventory>(serializer));
        }
    }
}
