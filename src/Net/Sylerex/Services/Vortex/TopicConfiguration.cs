/*
 * TopicConfiguration is the interface for objects that carry a topic. It is serialized as a
 * wrapper object whose only property name is the implementing type's full class name and whose
 * value is that object's own body.
 */
using System;
using System.Linq;

using IRT;
using IRT.Marshaller;
using IRT.Transport;
using IRT.Transport.Client;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace Net.Sylerex.Services.Vortex
{
	[JsonConverter(typeof(TopicConfiguration_JsonNetConverter))]
	public interface TopicConfiguration : IRTTI
	{
		string Topic { get; set; }
	}

	public class TopicConfiguration_JsonNetConverter : JsonNetConverter<TopicConfiguration>
	{
		public override void WriteJson(JsonWriter writer, TopicConfiguration value, JsonSerializer serializer)
		{
			writer.WriteStartObject();
			// e.g. a TraitsConfiguration comes out as
			// {"net.sylerex.services.vortex.TraitsConfiguration":{"topic":"t"}}.
			writer.WritePropertyName(value.GetFullClassName());
			serializer.Serialize(writer, value);
			writer.WriteEndObject();
		}

		public override TopicConfiguration ReadJson(JsonReader reader, Type objectType, TopicConfiguration existingValue, bool hasExistingValue, JsonSerializer serializer)
		{
			JObject o = JObject.Load(reader);
			// Only the first property is read, and its name selects the concrete type to build; an
			// empty object makes First throw InvalidOperationException.
			JProperty jtype = o.Properties().First();
			var instance = TopicConfigurationStruct.CreateInstance(jtype.Name);
			serializer.Populate(jtype.Value.CreateReader(), instance);
			return (TopicConfiguration)instance;
		}
	}
}
