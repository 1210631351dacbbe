/*
 * Converts an IdentifiedCouponStruct to and from a JSON object with one "id" string. Writing
 * stores the ToString form of Id. Reading passes that string to CouponID.From and builds the
 * struct from the result.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Net.Sylerex.Services.Bookkeeper {
    public class IdentifiedCouponStruct_JsonNetConverter : IRT.Marshaller.JsonNetConverter<IdentifiedCouponStruct> {
        public IdentifiedCouponStruct_JsonNetConverter() {
        }

        public override void WriteJson(JsonWriter writer, IdentifiedCouponStruct v, JsonSerializer serializer) {
            writer.WriteStartObject();

            writer.WritePropertyName("id");
            writer.WriteValue(v.Id.ToString());

            writer.WriteEndObject();
        }

        public override IdentifiedCouponStruct ReadJson(JsonReader reader, System.Type objectType, IdentifiedCouponStruct existingValue,
                                       bool hasExistingValue, JsonSerializer serializer) {
            // Unlike the optional bucket in the inventory converters, "id" is read without a
            // presence or null check.
            JObject jo = JObject.Load(reader);
            return new IdentifiedCouponStruct
            (CouponID.From(jo["id"].Value<string>())
            );
        }
    }
}
