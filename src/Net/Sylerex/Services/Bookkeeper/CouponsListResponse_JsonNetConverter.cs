/*
 * Writes CouponsListResponse as an object with an all array and an iterator, and reads it back by
 * rebuilding the list element by element.
 */
namespace Net.Sylerex.Services.Bookkeeper {
	using Newtonsoft.Json;
	using Newtonsoft.Json.Linq;
	using System;
	using IRT.Marshaller;
	using System.Collections.Generic;


	public class CouponsListResponse_JsonNetConverter : JsonNetConverter<CouponsListResponse> {
		public CouponsListResponse_JsonNetConverter() {
		}
		
		public override void WriteJson(JsonWriter writer, CouponsListResponse v, JsonSerializer serializer) {
			writer.WriteStartObject();
			writer.WritePropertyName("all");
			writer.WriteStartArray();
			foreach (var item_all in v.All) {
				// Each coupon gets its own one-key object named by its full class name, so two
				// coupons give [{name: fields}, {name: fields}] and each keeps its concrete type.
				writer.WriteStartObject();
				writer.WritePropertyName(item_all.GetFullClassName());
				serializer.Serialize(writer, item_all);
				writer.WriteEndObject();
			}
			writer.WriteEndArray();
			writer.WritePropertyName("iterator");
			serializer.Serialize(writer, v.Iterator);
			writer.WriteEndObject();
		}
		
		public override CouponsListResponse ReadJson(JsonReader reader, Type objectType, CouponsListResponse existingValue, Boolean hasExistingValue, JsonSerializer serializer) {
			JObject jtkn_obj = JObject.Load(reader);
			
			List<IdentifiedCoupon> __all = new System.Collections.Generic.List<IdentifiedCoupon>();
			// all must be present as a JSON array or the cast fails; each element, wrapper
			// included, is passed whole to the IdentifiedCoupon deserializer, and the array's
			// order is kept.
			foreach (var __item_all in (JArray)jtkn_obj["all"]) {
				IdentifiedCoupon __container_all = serializer.Deserialize<IdentifiedCoupon>(__item_all.CreateReader());
				__all.Add(__container_all);
			}
			Net.Sylerex.Services.Shared.OffsetLimit _iterator = serializer.Deserialize<Net.Sylerex.Services.Shared.OffsetLimit>(jtkn_obj["iterator"].CreateReader());
			return new CouponsListResponse(__all, _iterator);
		}
	}
}
