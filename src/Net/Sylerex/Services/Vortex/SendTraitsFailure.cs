/*
 * Defines the failure value for a send-traits call, which carries one SendTraitsFailures kind,
 * along with its Json.NET converter. The converter writes the value as an object with a single
 * "kind" property holding the enum name, and reads it back through SendTraitsFailuresHelpers.From.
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
	[JsonConverter(typeof(SendTraitsFailure_JsonNetConverter))]
	public class SendTraitsFailure
	{
		public static readonly string RTTI_PACKAGE = "net.sylerex.services.vortex";
		public static readonly string RTTI_CLASSNAME = "SendTraitsFailure";
		public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.vortex.SendTraitsFailure";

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

		public SendTraitsFailure() {}
		public SendTraitsFailure(SendTraitsFailures kind) 
		{
			Kind = kind;
		}

		public SendTraitsFailures Kind { get; set; }
	}

	public class SendTraitsFailure_JsonNetConverter : JsonNetConverter<SendTraitsFailure>
	{
		public override void WriteJson(JsonWriter writer, SendTraitsFailure v, JsonSerializer serializer)
		{
			writer.WriteStartObject();
			// Writes the enum member name, e.g. Kind UnknownDeviceId becomes
			// {"kind":"UnknownDeviceId"}.
			writer.WritePropertyName("kind"); writer.WriteValue(v.Kind.ToString());
			writer.WriteEndObject();
		}

		public override SendTraitsFailure ReadJson(JsonReader reader, Type objectType, SendTraitsFailure existingValue, bool hasExistingValue, JsonSerializer serializer)
		{
			JObject o = JObject.Load(reader);
			// An unrecognised kind name makes From throw ArgumentOutOfRangeException, and a
			// missing "kind" property also fails with an exception.
			return new SendTraitsFailure(SendTraitsFailuresHelpers.From(o["kind"].Value<string>()));
		}
	}
}
