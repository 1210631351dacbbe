/*
 * Reads and writes any SubsAndDeliveries as a single-key wrapper object whose key selects the
 * concrete class. It relies on SubsAndDeliveriesStruct's registry to turn that key back into an
 * instance.
 */
using System;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Linq;

namespace Net.Sylerex.Services.Bookkeeper
{
    /// <summary>
    /// Writes {"&lt;full class name&gt;": value} and builds the class registered under that name in SubsAndDeliveriesStruct.
    /// </summary>
    public class SubsAndDeliveries_JsonNetConverter : JsonNetConverter<SubsAndDeliveries>
    {
        public override void WriteJson(JsonWriter writer, SubsAndDeliveries value, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WritePropertyName(value.GetFullClassName());
            serializer.Serialize(writer, value);
            writer.WriteEndObject();
        }

        public override SubsAndDeliveries ReadJson(JsonReader reader, Type objectType, SubsAndDeliveries existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // Only the first property counts: extra keys are ignored, and an empty object makes
            // First throw. For example, key
            // net.sylerex.services.bookkeeper.SubsAndDeliveries.Struct yields a
            // SubsAndDeliveriesStruct, which Populate then fills from the inner value.
            var property = JObject.Load(reader).Properties().First();
            var result = SubsAndDeliveriesStruct.CreateInstance(property.Name);
            serializer.Populate(property.Value.CreateReader(), result);
            return (SubsAndDeliveries)result;
        }
    }
}
