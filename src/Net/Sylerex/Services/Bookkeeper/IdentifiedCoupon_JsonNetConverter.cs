/*
 * Lets values declared as the IdentifiedCoupon interface keep their concrete class when
 * round-tripped through Json.NET. It relies on the name registry that IdentifiedCouponStruct
 * fills.
 */
using System;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Linq;

namespace Net.Sylerex.Services.Bookkeeper
{
    /// <summary>
    /// Writes {"&lt;full class name&gt;": value} and builds the class registered under that name in IdentifiedCouponStruct.
    /// </summary>
    public class IdentifiedCoupon_JsonNetConverter : JsonNetConverter<IdentifiedCoupon>
    {
        public override void WriteJson(JsonWriter writer, IdentifiedCoupon value, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WritePropertyName(value.GetFullClassName());
            serializer.Serialize(writer, value);
            writer.WriteEndObject();
        }

        public override IdentifiedCoupon ReadJson(JsonReader reader, Type objectType, IdentifiedCoupon existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // Only the first property counts, and extra keys are ignored. An empty object makes
            // First throw InvalidOperationException.
            var property = JObject.Load(reader).Properties().First();
            var result = IdentifiedCouponStruct.CreateInstance(property.Name);
            // Populate fills the instance chosen by the key, rather than letting the serializer
            // pick a type from the declared interface.
            serializer.Populate(property.Value.CreateReader(), result);
            return (IdentifiedCoupon)result;
        }
    }
}
