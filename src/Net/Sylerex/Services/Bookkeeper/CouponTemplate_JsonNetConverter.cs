/*
 * Converts CouponTemplate to and from JSON with price, data and an optional autoRespondCouponID,
 * plus a required id string.
 */
namespace Net.Sylerex.Services.Bookkeeper {
	using Newtonsoft.Json;
	using Newtonsoft.Json.Linq;
	using System;
	using IRT.Marshaller;


	public class CouponTemplate_JsonNetConverter : JsonNetConverter<CouponTemplate> {
		public CouponTemplate_JsonNetConverter() {
		}
		
		public override void WriteJson(JsonWriter writer, CouponTemplate v, JsonSerializer serializer) {
			writer.WriteStartObject();
			writer.WritePropertyName("price");
			serializer.Serialize(writer, v.Price);
			writer.WritePropertyName("data");
			// Data is wrapped in a one-key object named by its full class name, and ReadJson hands
			// that whole wrapper to the AbstractCouponData deserializer.
			writer.WriteStartObject();
			writer.WritePropertyName(v.Data.GetFullClassName());
			serializer.Serialize(writer, v.Data);
			writer.WriteEndObject();
			// The key is left out entirely when AutoRespondCouponID is null; Id has no such check,
			// so a null Id makes WriteJson throw NullReferenceException.
			if(v.AutoRespondCouponID != null) {writer.WritePropertyName("autoRespondCouponID");
			writer.WriteValue(v.AutoRespondCouponID.ToString());
			}
			writer.WritePropertyName("id");
			writer.WriteValue(v.Id.ToString());
			writer.WriteEndObject();
		}
		
		public override CouponTemplate ReadJson(JsonReader reader, Type objectType, CouponTemplate existingValue, Boolean hasExistingValue, JsonSerializer serializer) {
			JObject jtkn_obj = JObject.Load(reader);
			
			ItemUnit _price = serializer.Deserialize<ItemUnit>(jtkn_obj["price"].CreateReader());
			CouponTemplateID _autoRespondCouponID = null;
			if(jtkn_obj["autoRespondCouponID"]!= null && jtkn_obj["autoRespondCouponID"].Type != JTokenType.Null){
				_autoRespondCouponID = CouponTemplateID.From(jtkn_obj["autoRespondCouponID"].Value<String>());
			}
			// A missing or JSON-null autoRespondCouponID reads back as null, while id is required
			// and must pass CouponTemplateID.From; price is read first and data after the optional
			// field.
			return new CouponTemplate(_price, serializer.Deserialize<AbstractCouponData>(jtkn_obj["data"].CreateReader()), _autoRespondCouponID, CouponTemplateID.From(jtkn_obj["id"].Value<String>()));
		}
	}
}
