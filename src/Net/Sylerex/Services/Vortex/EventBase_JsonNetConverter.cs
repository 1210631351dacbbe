/*
 * Wraps any EventBase in a one-key JSON object whose key is its RTTI full class name and whose
 * value is its own serialization. Reading uses that key to create the type through
 * EventBaseStruct's registry, then fills it from the value.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Linq;
using IRT.Marshaller;
namespace Net.Sylerex.Services.Vortex
{
	/// @cond
	public class EventBase_JsonNetConverter: JsonNetConverter<EventBase> {
		public override void WriteJson(JsonWriter writer, EventBase value, JsonSerializer serializer) {
			writer.WriteStartObject();
			writer.WritePropertyName(value.GetFullClassName());
			serializer.Serialize(writer, (object)value);
			writer.WriteEndObject();
		}
		public override EventBase ReadJson(JsonReader reader, Type objectType, EventBase existingValue, bool hasExistingValue, JsonSerializer serializer) {
			var jo = JObject.Load(reader);
			// Only the first property is read; an empty object makes First() throw.
			var first = jo.Properties().First();
			var inst = (EventBase)EventBaseStruct.CreateInstance(first.Name);
			var subReader = first.Value.CreateReader();
			serializer.Populate(subReader, inst);
			return inst;
		}
	}
	/// @endcond
}
