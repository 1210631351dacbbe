/*
 * Reads and writes any CouponTemplateData inside a one-key wrapper, {fullClassName: fields}, so
 * the concrete class survives a round trip.
 */
namespace Net.Sylerex.Services.Bookkeeper {
	using System;
    using System.Linq;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
	using IRT.Marshaller;

    public class CouponTemplateData_JsonNetConverter : JsonNetConverter<CouponTemplateData> {
        public CouponTemplateData_JsonNetConverter() {
        }

        public override void WriteJson(JsonWriter writer, CouponTemplateData value, JsonSerializer serializer) {
            writer.WriteStartObject();
            // The inner value is serialized by its runtime type, so that class's own converter
            // writes the fields inside the wrapper.
            writer.WritePropertyName(value.GetFullClassName());
            serializer.Serialize(writer, value);
            writer.WriteEndObject();
        }

        public override CouponTemplateData ReadJson(JsonReader reader, Type objectType, CouponTemplateData existingValue, Boolean hasExistingValue, JsonSerializer serializer) {
            JObject obj = JObject.Load(reader);
            // Only the first property is used and any others are ignored; an empty object makes
            // First throw, and an unregistered name makes CreateInstance throw before Populate
            // fills the new object.
            JProperty prop = obj.Properties().First();
            var toPopulate = CouponTemplateDataStruct.CreateInstance(prop.Name);
            serializer.Populate(prop.Value.CreateReader(), toPopulate);

            return (CouponTemplateData) toPopulate;
        }
    }
}
