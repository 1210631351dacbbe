/*
 * Serializes UserProfile as an object of four nested values, coupons, subsAndDeliveries, inventory
 * and purchases, each delegated to the serializer so that the part's own handling applies. Reading
 * loads the object, opens a reader on each property and deserializes it into its part type before
 * calling the four-argument constructor.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using IRT.Transport;
using IRT.Marshaller;

namespace Net.Sylerex.Services.Bookkeeper
{
    public class UserProfile_JsonNetConverter : JsonNetConverter<UserProfile>
    {
        public UserProfile_JsonNetConverter()
        {
        }

        override public void WriteJson(JsonWriter writer, UserProfile v, JsonSerializer serializer)
        {
            writer.WriteStartObject();

            writer.WritePropertyName("coupons");
            // Delegating to the serializer means coupons goes through
            // UserCouponsResponse_JsonNetConverter, the converter the JsonConverter attribute on
            // that class selects.
            serializer.Serialize(writer, v.Coupons);

            writer.WritePropertyName("subsAndDeliveries");
            serializer.Serialize(writer, v.SubsAndDeliveries);

            writer.WritePropertyName("inventory");
            serializer.Serialize(writer, v.Inventory);

            writer.WritePropertyName("purchases");
            serializer.Serialize(writer, v.Purchases);

            writer.WriteEndObject();
        }

        override public UserProfile ReadJson(JsonReader reader, Type objectType, UserProfile existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            JObject jsonObj = JObject.Load(reader);
            // Each part must be present: a missing property gives a null token and CreateReader
            // throws, so the whole profile fails to load.
            UserCouponsResponse CouponsValue = (UserCouponsResponse)serializer.Deserialize<UserCouponsResponse>(jsonObj["coupons"].CreateReader());
            UserSubsAndDeliveries SubsAndDeliveriesValue = (UserSubsAndDeliveries)serializer.Deserialize<UserSubsAndDeliveries>(jsonObj["subsAndDeliveries"].CreateReader());
            UserInventory InventoryValue = (UserInventory)serializer.Deserialize<UserInventory>(jsonObj["inventory"].CreateReader());
            UserPurchases PurchasesValue = (UserPurchases)serializer.Deserialize<UserPurchases>(jsonObj["purchases"].CreateReader());
            return new UserProfile(CouponsValue, SubsAndDeliveriesValue, InventoryValue, PurchasesValue);
        }
    }
}
