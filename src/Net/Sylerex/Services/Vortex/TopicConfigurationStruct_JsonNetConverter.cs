/*
 * Serializes TopicConfigurationStruct as a flat object with one "topic" string property and
 * rebuilds it from the same shape through its one-argument constructor.
 */
using System;

using IRT;
using IRT.Marshaller;
using IRT.Transport;
using IRT.Transport.Client;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace Net.Sylerex.Services.Vortex
{
	public class TopicConfigurationStruct_JsonNetConverter : JsonNetConverter<TopicConfigurationStruct>
	{
		public override void WriteJson(JsonWriter writer, TopicConfigurationStruct v, JsonSerializer serializer)
		{
			writer.WriteStartObject();
			// A null Topic is written as JSON null.
			writer.WritePropertyName("topic"); writer.WriteValue(v.Topic);
			writer.WriteEndObject();
		}

		public override TopicConfigurationStruct ReadJson(JsonReader reader, Type objectType, TopicConfigurationStruct existingValue, bool hasExistingValue, JsonSerializer serializer)
		{
			JObject o = JObject.Load(reader);
			// A JSON null topic gives a null Topic, while a missing "topic" key fails with an
			// exception.
			return new TopicConfigurationStruct(
				o["topic"].Value<string>()
			);
		}
	}
}
