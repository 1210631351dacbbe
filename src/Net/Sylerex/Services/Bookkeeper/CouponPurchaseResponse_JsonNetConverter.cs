/*
 * Writes CouponPurchaseResponse as an object with coupon and inventory and reads it back by
 * loading the whole object into a JObject first.
 */
namespace Net.Sylerex.Services.Bookkeeper {
	using Newtonsoft.Json;
	using Newtonsoft.Json.Linq;
	using System;
	using IRT.Marshaller;


	public class CouponPurchaseResponse_JsonNetConverter : JsonNetConverter<CouponPurchaseResponse> {
		public CouponPurchaseResponse_JsonNetConverter() {
		}
		
		public override void WriteJson(JsonWriter writer, CouponPurchaseResponse v, JsonSerializer serializer) {
			writer.WriteStartObject();
			writer.WritePropertyName("coupon");
			// The coupon is written directly with no class-name wrapper, so its shape is left to
			// the serializer and any converter that TargetedCoupon has.
			serializer.Serialize(writer, v.Coupon);
			writer.WritePropertyName("inventory");
			serializer.Serialize(writer, v.Inventory);
			writer.WriteEndObject();
		}
		
		public override CouponPurchaseResponse ReadJson(JsonReader reader, Type objectType, CouponPurchaseResponse existingValue, Boolean hasExistingValue, JsonSerializer serializer) {
			JObject jtkn_obj = JObject.Load(reader);
			
			// Both keys must exist; each subtree gets its own reader, so the order of the keys in
			// the JSON does not matter.
			TargetedCoupon _coupon = serializer.Deserialize<TargetedCoupon>(jtkn_obj["coupon"].CreateReader());
			UserInventory _inventory = serializer.Deserialize<UserInventory>(jtkn_obj["inventory"].CreateReader());
			return new CouponPurchaseResponse(_coupon, _inventory);
		}
	}
}
