/*
 * Round-trips any Payment through Json.NET by wrapping it in an object keyed with the concrete
 * class's full name. On reading, the key selects a factory registered in PaymentStruct, and the
 * inner value fills the new instance.
 */
using System;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Linq;

namespace Net.Sylerex.Services.Bookkeeper
{
    /// <summary>
    /// Writes {"&lt;full class name&gt;": value} and builds the class registered under that name in PaymentStruct.
    /// </summary>
    public class Payment_JsonNetConverter : JsonNetConverter<Payment>
    {
        public override void WriteJson(JsonWriter writer, Payment value, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WritePropertyName(value.GetFullClassName());
            serializer.Serialize(writer, value);
            writer.WriteEndObject();
        }

        public override Payment ReadJson(JsonReader reader, Type objectType, Payment existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var property = JObject.Load(reader).Properties().First();
            // An unregistered key throws from CreateInstance. An empty object has already thrown
            // at First.
            var result = PaymentStruct.CreateInstance(property.Name);
            serializer.Populate(property.Value.CreateReader(), result);
            return (Payment)result;
        }
    }
}
