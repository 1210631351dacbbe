/*
 * Writes CouponClaimResponse as an object with coupon and inventory, handing each value to the
 * serializer, and reads it back from a fully loaded JObject.
 */
namespace Net.Sylerex.Services.Bookkeeper {
	using Newtonsoft.Json;
	using Newtonsoft.Json.Linq;
	using System;
	using IRT.Marshaller;


	public class CouponClaimResponse_JsonNetConverter : JsonNetConverter<CouponClaimResponse> {
		public CouponClaimResponse_JsonNetConverter() {
		}
		
		public override void WriteJson(JsonWriter writer, CouponClaimResponse v, JsonSerializer serializer) {
			writer.WriteStartObject();
			writer.WritePropertyName("coupon");
			// The coupon is wrapped in a one-key object named by its full class name, so the JSON
			// records the coupon's concrete type as well as its fields.
			writer.WriteStartObject();
			writer.WritePropertyName(v.Coupon.GetFullClassName());
			serializer.Serialize(writer, v.Coupon);
			writer.WriteEndObject();
			writer.WritePropertyName("inventory");
			serializer.Serialize(writer, v.Inventory);
			writer.WriteEndObject();
		}
		
		public override CouponClaimResponse ReadJson(JsonReader reader, Type objectType, CouponClaimResponse existingValue, Boolean hasExistingValue, JsonSerializer serializer) {
			JObject jtkn_obj = JObject.Load(reader);
			
			// Inventory is read before the coupon; the whole coupon wrapper, key included, is
			// passed to the IdentifiedCoupon deserializer, and both keys must be present.
			UserInventory _inventory = serializer.Deserialize<UserInventory>(jtkn_obj["inventory"].CreateReader());
			return new CouponClaimResponse(serializer.Deserialize<IdentifiedCoupon>(jtkn_obj["coupon"].CreateReader()), _inventory);
		}
	}
}
