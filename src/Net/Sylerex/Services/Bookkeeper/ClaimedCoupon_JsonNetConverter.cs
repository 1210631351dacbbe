/*
 * Converts ClaimedCoupon to and from a JSON object with the keys claimedAt and id, writing the
 * time as formatted text and the id in its CouponID string form.
 */
namespace Net.Sylerex.Services.Bookkeeper {
	using Newtonsoft.Json;
	using Newtonsoft.Json.Linq;
	using System;
	using IRT.Marshaller;
	using System.Globalization;


	public class ClaimedCoupon_JsonNetConverter : JsonNetConverter<ClaimedCoupon> {
		public ClaimedCoupon_JsonNetConverter() {
		}
		
		public override void WriteJson(JsonWriter writer, ClaimedCoupon v, JsonSerializer serializer) {
			writer.WriteStartObject();
			writer.WritePropertyName("claimedAt");
			// A value whose Kind is Utc is formatted with TsuDefault; any other Kind, Local or
			// Unspecified, uses TszDefault.
			writer.WriteValue(v.ClaimedAt.ToString((v.ClaimedAt.Kind == DateTimeKind.Utc) ? JsonNetTimeFormats.TsuDefault : JsonNetTimeFormats.TszDefault));
			writer.WritePropertyName("id");
			writer.WriteValue(v.Id.ToString());
			writer.WriteEndObject();
		}
		
		public override ClaimedCoupon ReadJson(JsonReader reader, Type objectType, ClaimedCoupon existingValue, Boolean hasExistingValue, JsonSerializer serializer) {
			JObject jtkn_obj = JObject.Load(reader);
			
			// Both keys must be present; the time text must match JsonNetTimeFormats.Tsz under the
			// invariant culture or ParseExact throws FormatException, and the id passes through
			// CouponID.From with its prefix and part checks.
			return new ClaimedCoupon(DateTime.ParseExact(jtkn_obj["claimedAt"].Value<String>(), JsonNetTimeFormats.Tsz, CultureInfo.InvariantCulture, DateTimeStyles.None), CouponID.From(jtkn_obj["id"].Value<String>()));
		}
	}
}
