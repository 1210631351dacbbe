/*
 * Writes a CouponID as a bare JSON string from ToString, not as an object, and parses it back with
 * CouponID.From.
 */
namespace Net.Sylerex.Services.Bookkeeper {
	using Newtonsoft.Json;
	using Newtonsoft.Json.Linq;
	using System;
	using IRT.Marshaller;


	public class CouponID_JsonNetConverter : JsonNetConverter<CouponID> {
		public CouponID_JsonNetConverter() {
		}
		
		public override void WriteJson(JsonWriter writer, CouponID value, JsonSerializer serializer) {
			writer.WriteValue(value.ToString());
		}
		
		public override CouponID ReadJson(JsonReader reader, Type objectType, CouponID existingValue, Boolean hasExistingValue, JsonSerializer serializer) {
			// The current token must be a string; any other value type fails the cast before From
			// is reached.
			return CouponID.From((String)reader.Value);
		}
	}
}
