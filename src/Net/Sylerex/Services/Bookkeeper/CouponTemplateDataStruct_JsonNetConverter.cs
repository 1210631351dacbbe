/*
 * Converts CouponTemplateDataStruct to and from a JSON object with price, data and an optional
 * autoRespondCouponID, loading the whole object before reading any field.
 */
namespace Net.Sylerex.Services.Bookkeeper {
	using Newtonsoft.Json;
	using Newtonsoft.Json.Linq;
	using System;
	using IRT.Marshaller;


	public class CouponTemplateDataStruct_JsonNetConverter : JsonNetConverter<CouponTemplateDataStruct> {
		public CouponTemplateDataStruct_JsonNetConverter() {
		}
		
		public override void WriteJson(JsonWriter writer, CouponTemplateDataStruct v, JsonSerializer serializer) {
			writer.WriteStartObject();
			writer.WritePropertyName("price");
			serializer.Serialize(writer, v.Price);
			writer.WritePropertyName("data");
			// Data is wrapped in a one-key object named by its full class name; ReadJson passes
			// this whole wrapper, not just its inner value, to the AbstractCouponData
			// deserializer.
			writer.WriteStartObject();
			writer.WritePropertyName(v.Data.GetFullClassName());
			serializer.Serialize(writer, v.Data);
			writer.WriteEndObject();
			// The key is left out entirely when AutoRespondCouponID is null, and otherwise holds
			// its CouponTemplateID#app:id text.
			if(v.AutoRespondCouponID != null) {writer.WritePropertyName("autoRespondCouponID");
			writer.WriteValue(v.AutoRespondCouponID.ToString());
			}
			writer.WriteEndObject();
		}
		
		public override CouponTemplateDataStruct ReadJson(JsonReader reader, Type objectType, CouponTemplateDataStruct existingValue, Boolean hasExistingValue, JsonSerializer serializer) {
			JObject jtkn_obj = JObject.Load(reader);
			
			ItemUnit _price = serializer.Deserialize<ItemUnit>(jtkn_obj["price"].CreateReader());
			CouponTemplateID _autoRespondCouponID = null;
			// A missing key and an explicit JSON null both give a null AutoRespondCouponID,
			// matching the writer's omission; price and data must be present.
			if(jtkn_obj["autoRespondCouponID"]!= null && jtkn_obj["autoRespondCouponID"].Type != JTokenType.Null){
				_autoRespondCouponID = CouponTemplateID.From(jtkn_obj["autoRespondCouponID"].Value<String>());
			}
			return new CouponTemplateDataStruct(_price, serializer.Deserialize<AbstractCouponData>(jtkn_obj["data"].CreateReader()), _autoRespondCouponID);
		}
	}
}
