/*
 * Serializes any EventProperties as a single-key wrapper object whose key is its RTTI full class
 * name. On reading, it creates that class through EventPropertiesStruct's registry and populates
 * it from the wrapped value.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Linq;
using IRT.Marshaller;
namespace Net.Sylerex.Services.Vortex
{
	/// @cond
	public class EventProperties_JsonNetConverter: JsonNetConverter<EventProperties> {
		public override void WriteJson(JsonWriter writer, EventProperties value, JsonSerializer serializer) {
			writer.WriteStartObject();
			writer.WritePropertyName(value.GetFullClassName());
			serializer.Serialize(writer, (object)value);
			writer.WriteEndObject();
		}
		public override EventProperties ReadJson(JsonReader reader, Type objectType, EventProperties existingValue, bool hasExistingValue, JsonSerializer serializer) {
			var jo = JObject.Load(reader);
			// Only the first property is read; an empty object makes First() throw.
			var first = jo.Properties().First();
			var inst = (EventProperties)EventPropertiesStruct.CreateInstance(first.Name);
			var subReader = first.Value.CreateReader();
			serializer.Populate(subReader, inst);
			return inst;
		}
	}
	/// @endcond
}
