/*
 * Writes CouponTemplatesListResponse as an object with an all array and an iterator, and reads it
 * back by rebuilding the list element by element.
 */
namespace Net.Sylerex.Services.Bookkeeper {
	using Newtonsoft.Json;
	using Newtonsoft.Json.Linq;
	using System;
	using IRT.Marshaller;
	using System.Collections.Generic;


	public class CouponTemplatesListResponse_JsonNetConverter : JsonNetConverter<CouponTemplatesListResponse> {
		public CouponTemplatesListResponse_JsonNetConverter() {
		}
		
		public override void WriteJson(JsonWriter writer, CouponTemplatesListResponse v, JsonSerializer serializer) {
			writer.WriteStartObject();
			writer.WritePropertyName("all");
			// Each template goes straight into the array with no class-name wrapper; an empty list
			// gives [].
			writer.WriteStartArray();
			foreach (var item_all in v.All) {
				serializer.Serialize(writer, item_all);
			}
			writer.WriteEndArray();
			writer.WritePropertyName("iterator");
			serializer.Serialize(writer, v.Iterator);
			writer.WriteEndObject();
		}
		
		public override CouponTemplatesListResponse ReadJson(JsonReader reader, Type objectType, CouponTemplatesListResponse existingValue, Boolean hasExistingValue, JsonSerializer serializer) {
			JObject jtkn_obj = JObject.Load(reader);
			
			List<CouponTemplate> __all = new System.Collections.Generic.List<CouponTemplate>();
			// all must be present as a JSON array or the cast fails; elements are read in order,
			// each through its own reader, so the list keeps the array's order, and an empty array
			// gives an empty list.
			foreach (var __item_all in (JArray)jtkn_obj["all"]) {
				CouponTemplate __container_all = serializer.Deserialize<CouponTemplate>(__item_all.CreateReader());
				__all.Add(__container_all);
			}
			Net.Sylerex.Services.Shared.OffsetLimit _iterator = serializer.Deserialize<Net.Sylerex.Services.Shared.OffsetLimit>(jtkn_obj["iterator"].CreateReader());
			return new CouponTemplatesListResponse(__all, _iterator);
		}
	}
}
