/*
 * Maps UserCouponsResponse to an object with two arrays, unclaimed and claimed. Unclaimed coupons
 * are written directly by the serializer, while each claimed coupon is wrapped in a one-property
 * object keyed by its full class name. ReadJson loads the object, hands every element of each
 * array to the serializer as that list's element type, and builds the response from the two new
 * lists.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using IRT.Transport;
using IRT.Marshaller;

namespace Net.Sylerex.Services.Bookkeeper
{
    public class UserCouponsResponse_JsonNetConverter : JsonNetConverter<UserCouponsResponse>
    {
        public UserCouponsResponse_JsonNetConverter()
        {
        }

        override public void WriteJson(JsonWriter writer, UserCouponsResponse v, JsonSerializer serializer)
        {
            writer.WriteStartObject();

            writer.WritePropertyName("unclaimed");
            writer.WriteStartArray();
            for (int i=0 ; i<v.Unclaimed.Count ; i++)
            {
                serializer.Serialize(writer, v.Unclaimed[i]);
            }
            writer.WriteEndArray();

            writer.WritePropertyName("claimed");
            writer.WriteStartArray();
            // The wrapper records the entry's concrete class, for example {"<full class name>":
            // {...}}; the key comes from GetFullClassName, so a null entry throws here.
            foreach (IdentifiedCoupon entry in v.Claimed)
            {
                writer.WriteStartObject();
                writer.WritePropertyName(entry.GetFullClassName());
                serializer.Serialize(writer, entry);
                writer.WriteEndObject();
            }
            writer.WriteEndArray();

            writer.WriteEndObject();
        }

        override public UserCouponsResponse ReadJson(JsonReader reader, Type objectType, UserCouponsResponse existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            JObject jsonObj = JObject.Load(reader);
            List<TargetedCoupon> UnclaimedValue = new List<TargetedCoupon>();
            foreach (var k in ((JArray)jsonObj["unclaimed"]))
            {
                TargetedCoupon k_value = (TargetedCoupon)serializer.Deserialize<TargetedCoupon>(k.CreateReader());
                UnclaimedValue.Add(k_value);
            }
            List<IdentifiedCoupon> ClaimedValue = new List<IdentifiedCoupon>();
            foreach (var k in ((JArray)jsonObj["claimed"]))
            {
                // The whole element, wrapper object included, is given to the serializer as
                // IdentifiedCoupon.
                IdentifiedCoupon k_value = (IdentifiedCoupon)serializer.Deserialize<IdentifiedCoupon>(k.CreateReader());
                ClaimedValue.Add(k_value);
            }
            return new UserCouponsResponse(UnclaimedValue, ClaimedValue);
        }
    }
}
