/*
 * Writes a CouponTemplateID as a bare JSON string from ToString, not as an object, and parses it
 * back with CouponTemplateID.From.
 */
namespace Net.Sylerex.Services.Bookkeeper {
	using Newtonsoft.Json;
	using Newtonsoft.Json.Linq;
	using System;
	using IRT.Marshaller;


	public class CouponTemplateID_JsonNetConverter : JsonNetConverter<CouponTemplateID> {
		public CouponTemplateID_JsonNetConverter() {
		}
		
		public override void WriteJson(JsonWriter writer, CouponTemplateID value, JsonSerializer serializer) {
			writer.WriteValue(value.ToString());
		}
		
		public override CouponTemplateID ReadJson(JsonReader reader, Type objectType, CouponTemplateID existingValue, Boolean hasExistingValue, JsonSerializer serializer) {
			// The current token must be a string; any other value type fails the cast before From
			// is reached.
			return CouponTemplateID.From((String)reader.Value);
		}
	}
}
