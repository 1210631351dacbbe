/*
 * Maps the "getConfiguration" input envelope to and from a one-field JSON object, {"appId":
 * "<string form>"}. Reading parses the string back through AppId.From.
 */
using System;
using IRT;
using Newtonsoft.Json.Linq;


namespace Net.Sylerex.Services.Vortex {
	public static partial class PrivateConfigurationService {
		public class InGetConfiguration_JsonNetConverter: IRT.Marshaller.JsonNetConverter<InGetConfiguration> {

        public InGetConfiguration_JsonNetConverter() { }

        public override void WriteJson(Newtonsoft.Json.JsonWriter writer, InGetConfiguration v, Newtonsoft.Json.JsonSerializer serializer) {
            writer.WriteStartObject();
            writer.WritePropertyName("appId");
            // The call to ToString needs a non-null AppId.
            writer.WriteValue(v.AppId.ToString());
            writer.WriteEndObject();

        }

        public override InGetConfiguration ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, InGetConfiguration existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer) {

            var jsonObject = Newtonsoft.Json.Linq.JObject.Load(reader);

            // A missing "appId" key makes the indexer return null, and Value<String>() is then
            // called on that null.
            return new InGetConfiguration(Net.Sylerex.Services.Shared.AppId.From(jsonObject["appId"].Value<String>()));
        }
    }
    }
}
