/*
 * Writes a VortexConfiguration as an object with "events" and "traits" properties, each serialized
 * through the serializer. It reads the object back by filling new EventConfiguration and
 * TraitsConfiguration instances, then passes both to the constructor.
 */
using System;

using IRT;
using IRT.Marshaller;
using IRT.Transport;
using IRT.Transport.Client;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

using Net.Sylerex.Services.Shared;

namespace Net.Sylerex.Services.Vortex
{
	public class VortexConfiguration_JsonNetConverter : JsonNetConverter<VortexConfiguration>
	{
		public override void WriteJson(JsonWriter writer, VortexConfiguration v, JsonSerializer serializer)
		{
			writer.WriteStartObject();
			writer.WritePropertyName("events"); serializer.Serialize(writer, v.Events);
			writer.WritePropertyName("traits"); serializer.Serialize(writer, v.Traits);
			writer.WriteEndObject();
		}

		public override VortexConfiguration ReadJson(JsonReader reader, Type objectType, VortexConfiguration existingValue, bool hasExistingValue, JsonSerializer serializer)
		{
			JObject o = JObject.Load(reader);
			// Populate fills these new instances in place; a missing "events" or "traits" key
			// makes o[...] null, so CreateReader throws NullReferenceException.
			var _events = new EventConfiguration();
			serializer.Populate(o["events"].CreateReader(), _events);
			var _traits = new TraitsConfiguration();
			serializer.Populate(o["traits"].CreateReader(), _traits);
			return new VortexConfiguration(
				_events,
				_traits
			);
		}
	}
}
