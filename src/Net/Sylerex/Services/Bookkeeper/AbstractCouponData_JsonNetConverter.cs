/*
 * Gives the AbstractCouponData interface polymorphic JSON: each value is nested under its full
 * class name, and on read that name chooses the class to build.
 */
using System;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Linq;

namespace Net.Sylerex.Services.Bookkeeper
{
    /// <summary>
    /// Writes {"&lt;full class name&gt;": value} and builds the class registered under that name in AbstractCouponDataStruct.
    /// </summary>
    public class AbstractCouponData_JsonNetConverter : JsonNetConverter<AbstractCouponData>
    {
        public override void WriteJson(JsonWriter writer, AbstractCouponData value, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            // The key comes from the instance, so each concrete class must report the name it is
            // registered under.
            writer.WritePropertyName(value.GetFullClassName());
            serializer.Serialize(writer, value);
            writer.WriteEndObject();
        }

        public override AbstractCouponData ReadJson(JsonReader reader, Type objectType, AbstractCouponData existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // Only the first property is used, and an empty object makes First throw.
            var property = JObject.Load(reader).Properties().First();
            var result = AbstractCouponDataStruct.CreateInstance(property.Name);
            // Populate writes the inner fields into the instance that
            // AbstractCouponDataStruct.CreateInstance created.
            serializer.Populate(property.Value.CreateReader(), result);
            return (AbstractCouponData)result;
        }
    }
}
