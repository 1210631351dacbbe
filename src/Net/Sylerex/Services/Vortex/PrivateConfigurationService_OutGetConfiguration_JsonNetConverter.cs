/*
 * Writes OutGetConfiguration as a single-property JSON object keyed by the case name, for example
 * {"NotExistConfigFailure": {}} or {"VortexConfiguration": {"events": ...}}. The wrapped value is
 * serialized by the serializer, so its own converter shapes the inner object. Reading inspects
 * only the first property, matches its name exactly against the three case names, and deserializes
 * the value into the matching wrapped type before wrapping it in the case.
 */
using System;
using IRT;

using System.Linq;

namespace Net.Sylerex.Services.Vortex {
	public static partial class PrivateConfigurationService {

		public class OutGetConfiguration_JsonNetConverter: IRT.Marshaller.JsonNetConverter<OutGetConfiguration> {

        public OutGetConfiguration_JsonNetConverter() { }

        public override void WriteJson(Newtonsoft.Json.JsonWriter writer, OutGetConfiguration al, Newtonsoft.Json.JsonSerializer serializer) {
            writer.WriteStartObject();
            // A null result or any other subclass falls through to the throw, so nothing is
            // written after the opening brace in that case.
            if (al is OutGetConfiguration.VortexConfiguration) {
                writer.WritePropertyName("VortexConfiguration");
                var val = (al as OutGetConfiguration.VortexConfiguration).Value;
                serializer.Serialize(writer, val);
            } else if (al is OutGetConfiguration.NotExistConfigFailure) {
                writer.WritePropertyName("NotExistConfigFailure");
                var val = (al as OutGetConfiguration.NotExistConfigFailure).Value;
                serializer.Serialize(writer, val);
            } else if (al is OutGetConfiguration.CommonFailure) {
                writer.WritePropertyName("CommonFailure");
                var val = (al as OutGetConfiguration.CommonFailure).Value;
                serializer.Serialize(writer, val);
            } else {
              throw new Exception("Unknown OutGetConfiguration type: " + al);
            }
            writer.WriteEndObject();
        }

        public override OutGetConfiguration ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, OutGetConfiguration existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer) {

            var jsonObject = Newtonsoft.Json.Linq.JObject.Load(reader);
            // Only the first property is considered, and an empty object makes First throw
            // InvalidOperationException.
            var prop = jsonObject.Properties().First();
            switch (prop.Name) {
                case "VortexConfiguration": {
                    var val = serializer.Deserialize<Net.Sylerex.Services.Vortex.VortexConfiguration>(prop.Value.CreateReader());
                    return new OutGetConfiguration.VortexConfiguration(val);
                }
                case "NotExistConfigFailure": {
                    // The wrapped type's converter skips the value, so any payload here is
                    // accepted and discarded.
                    var val = serializer.Deserialize<Net.Sylerex.Services.Vortex.NotExistConfigFailure>(prop.Value.CreateReader());
                    return new OutGetConfiguration.NotExistConfigFailure(val);
                }
                case "CommonFailure": {
                    var val = serializer.Deserialize<Net.Sylerex.Services.Shared.CommonFailure>(prop.Value.CreateReader());
                    return new OutGetConfiguration.CommonFailure(val);
                }
            }
            // Case names are matched with exact letter case, so for example "commonFailure" is
            // rejected here.
            throw new Exception("Unknown OutGetConfiguration type: " + prop.Name);
        }
    }
    }
}
