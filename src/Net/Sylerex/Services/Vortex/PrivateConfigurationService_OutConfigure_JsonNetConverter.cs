/*
 * Writes OutConfigure as a JSON object with exactly one property, named after the case, that holds
 * the wrapped value. For example, a success becomes {"CommonSuccess": {...}}. Reading takes the
 * first property, chooses the case from its name, and deserializes the value as the matching
 * shared type. Case names are compared exactly, and the write and read sides must use the same
 * strings.
 */
using System;
using IRT;

using System.Linq;

namespace Net.Sylerex.Services.Vortex {
	public static partial class PrivateConfigurationService {

		public class OutConfigure_JsonNetConverter: IRT.Marshaller.JsonNetConverter<OutConfigure> {

        public OutConfigure_JsonNetConverter() { }

        public override void WriteJson(Newtonsoft.Json.JsonWriter writer, OutConfigure al, Newtonsoft.Json.JsonSerializer serializer) {
            writer.WriteStartObject();
            // The check order does not matter because the two cases are sealed and distinct. A
            // null input matches neither case and reaches the throw.
            if (al is OutConfigure.CommonSuccess) {
                writer.WritePropertyName("CommonSuccess");
                var val = (al as OutConfigure.CommonSuccess).Value;
                serializer.Serialize(writer, val);
            } else if (al is OutConfigure.CommonFailure) {
                writer.WritePropertyName("CommonFailure");
                var val = (al as OutConfigure.CommonFailure).Value;
                serializer.Serialize(writer, val);
            } else {
              throw new Exception("Unknown OutConfigure type: " + al);
            }
            writer.WriteEndObject();
        }

        public override OutConfigure ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, OutConfigure existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer) {

            var jsonObject = Newtonsoft.Json.Linq.JObject.Load(reader);
            // Only the first property is used and any others are ignored. An empty object makes
            // First throw InvalidOperationException.
            var prop = jsonObject.Properties().First();
            switch (prop.Name) {
                case "CommonSuccess": {
                    var val = serializer.Deserialize<Net.Sylerex.Services.Shared.CommonSuccess>(prop.Value.CreateReader());
                    return new OutConfigure.CommonSuccess(val);
                }
                case "CommonFailure": {
                    var val = serializer.Deserialize<Net.Sylerex.Services.Shared.CommonFailure>(prop.Value.CreateReader());
                    return new OutConfigure.CommonFailure(val);
                }
            }
            // This is reached for any property name other than the two case names, for example
            // {"Success": {}}.
            throw new Exception("Unknown OutConfigure type: " + prop.Name);
        }
    }
    }
}
