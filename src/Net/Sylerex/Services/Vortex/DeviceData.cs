/*
 * Holds a device's type and id strings and converts them to and from a flat JSON object with
 * "type" and "id" keys. The class attribute attaches a hand-written Json.NET converter, so no
 * reflection-based mapping is used.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using IRT.Marshaller;
namespace Net.Sylerex.Services.Vortex
{
	[JsonConverter(typeof(DeviceData_JsonNetConverter))]
	public class DeviceData 
	{
		public string Type { get; set; }
		public string Id { get; set; }
		public DeviceData() {
		}
		public DeviceData(string type, string id) {
			this.Type = type;
			this.Id = id;
		}
		public static readonly string RTTI_PACKAGE = "net.sylerex.services.vortex";
		public static readonly string RTTI_CLASSNAME = "DeviceData";
		public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.vortex.DeviceData";
		public string GetPackageName() { return RTTI_PACKAGE; }
		public string GetClassName() { return RTTI_CLASSNAME; }
		public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
	}
	/// @cond
	public class DeviceData_JsonNetConverter: JsonNetConverter<DeviceData> {
		public override void WriteJson(JsonWriter writer, DeviceData v, JsonSerializer serializer) {
			writer.WriteStartObject();
			writer.WritePropertyName("type"); writer.WriteValue(v.Type);
			writer.WritePropertyName("id"); writer.WriteValue(v.Id);
			writer.WriteEndObject();
		}
		public override DeviceData ReadJson(JsonReader reader, Type objectType, DeviceData existingValue, bool hasExistingValue, JsonSerializer serializer) {
			// Missing keys read back as null, because indexing an absent key yields a null token
			// and the string cast keeps it null.
			var jo = JObject.Load(reader);
			return new DeviceData(
				(string)jo["type"]
				, (string)jo["id"]
			);
		}
	}
	/// @endcond
}
