/*
 * TraitsConfiguration is a TopicConfiguration holding a traits topic. It has type-name constants
 * for the IRTTI lookups and a converter that writes and reads it as {"topic": ...}. It converts to
 * and loads from any TopicConfiguration by copying Topic alone.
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
	[JsonConverter(typeof(TraitsConfiguration_JsonNetConverter))]
	public class TraitsConfiguration : TopicConfiguration
	{
		public static readonly string RTTI_PACKAGE = "net.sylerex.services.vortex";
		public static readonly string RTTI_CLASSNAME = "TraitsConfiguration";
		public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.vortex.TraitsConfiguration";

		public string GetPackageName()
		{
			return RTTI_PACKAGE;
		}

		public string GetClassName()
		{
			return RTTI_CLASSNAME;
		}

		public string GetFullClassName()
		{
			return RTTI_FULLCLASSNAME;
		}

		/// <summary>
		/// Leaves Topic null; VortexConfiguration_JsonNetConverter creates instances this way
		/// before Populate fills them.
		/// </summary>
		public TraitsConfiguration() {}
		public TraitsConfiguration(string topic) 
		{
			Topic = topic;
		}

		public string Topic { get; set; }

		/// <summary>
		/// Returns a separate TopicConfigurationStruct, so assigning this object's Topic later does
		/// not change the copy.
		/// </summary>
		public TopicConfiguration ToTopicConfiguration()
		{
			return new TopicConfigurationStruct
			{
				Topic = this.Topic
			};
		}

		/// <summary>
		/// Copies only Topic; a null value throws NullReferenceException.
		/// </summary>
		public void LoadTopicConfiguration(TopicConfiguration value)
		{
			this.Topic = value.Topic;
		}
	}

	public class TraitsConfiguration_JsonNetConverter : JsonNetConverter<TraitsConfiguration>
	{
		public override void WriteJson(JsonWriter writer, TraitsConfiguration v, JsonSerializer serializer)
		{
			writer.WriteStartObject();
			// Writes the bare body, without the type-name wrapper that
			// TopicConfiguration_JsonNetConverter adds.
			writer.WritePropertyName("topic"); writer.WriteValue(v.Topic);
			writer.WriteEndObject();
		}

		public override TraitsConfiguration ReadJson(JsonReader reader, Type objectType, TraitsConfiguration existingValue, bool hasExistingValue, JsonSerializer serializer)
		{
			JObject o = JObject.Load(reader);
			return new TraitsConfiguration(
				o["topic"].Value<string>()
			);
		}
	}
}
