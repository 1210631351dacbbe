/*
 * Maps the "configure" input envelope to and from JSON. AppId travels as its string form, and
 * config is written by the serializer as a nested object. On reading, an empty VortexConfiguration
 * is filled from "config" and the AppId is rebuilt from its string.
 */
using System;
using IRT;
using Newtonsoft.Json.Linq;

namespace Net.Sylerex.Services.Vortex {
	public static partial class PrivateConfigurationService {

		public class InConfigure_JsonNetConverter: IRT.Marshaller.JsonNetConverter<InConfigure> {

        public InConfigure_JsonNetConverter() { }

        public override void WriteJson(Newtonsoft.Json.JsonWriter writer, InConfigure v, Newtonsoft.Json.JsonSerializer serializer) {
            writer.WriteStartObject();
            writer.WritePropertyName("appId");
            // The call to ToString needs a non-null AppId, so writing an envelope with a null
            // AppId throws.
            writer.WriteValue(v.AppId.ToString());
            writer.WritePropertyName("config");
            serializer.Serialize(writer, v.Config);
            writer.WriteEndObject();

        }

        public override InConfigure ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, InConfigure existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer) {

            var jsonObject = Newtonsoft.Json.Linq.JObject.Load(reader);
            var configValue = new Net.Sylerex.Services.Vortex.VortexConfiguration();
            // "config" must be present. If the key is missing, the indexer returns null and the
            // CreateReader call throws NullReferenceException.
            serializer.Populate(jsonObject["config"].CreateReader(), configValue);

            return new InConfigure(Net.Sylerex.Services.Shared.AppId.From(jsonObject["appId"].Value<String>()), configValue);
        }
    }
    }
}
