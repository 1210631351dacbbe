/*
 * Maps PostbackConfiguration to and from a JSON object with three keys: a string key and two
 * nested provider objects. Writing streams each member straight to the writer. Reading first loads
 * the whole object, then builds each provider separately and passes all three values to the full
 * constructor.
 */
using System;
using IRT;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Net.Sylerex.Services.Postbacks {
	public class PostbackConfiguration_JsonNetConverter : global::IRT.Marshaller.JsonNetConverter<global::Net.Sylerex.Services.Postbacks.PostbackConfiguration> {
		/// <summary>
		/// Writes the key as a plain value, so a null key becomes JSON null. Each provider entry
		/// goes to the serializer, which uses the converter declared in ProviderConfiguration's
		/// attribute.
		/// </summary>
		public override void WriteJson(JsonWriter writer, global::Net.Sylerex.Services.Postbacks.PostbackConfiguration v, JsonSerializer serializer) {
			writer.WriteStartObject();
			writer.WritePropertyName("apiKey");
			writer.WriteValue(v.ApiKey);
			writer.WritePropertyName("kochava");
			serializer.Serialize(writer, v.Kochava);
			writer.WritePropertyName("tune");
			serializer.Serialize(writer, v.Tune);
			writer.WriteEndObject();
		}

		public override global::Net.Sylerex.Services.Postbacks.PostbackConfiguration ReadJson(JsonReader reader, Type objectType, global::Net.Sylerex.Services.Postbacks.PostbackConfiguration existingValue, bool hasExistingValue, JsonSerializer serializer) {
			// Load object
			JObject jo = JObject.Load(reader);
			// JObject.Load above reads the whole object, so the keys may appear in any order. Each
			// provider is populated into a new instance, which starts with an empty AllowedFields
			// list. If a key is absent, jo[...] is null and CreateReader on it throws.
			global::Net.Sylerex.Services.Postbacks.ProviderConfiguration p_kochava = new global::Net.Sylerex.Services.Postbacks.ProviderConfiguration();
			serializer.Populate(jo["kochava"].CreateReader(), p_kochava);
			global::Net.Sylerex.Services.Postbacks.ProviderConfiguration p_tune = new global::Net.Sylerex.Services.Postbacks.ProviderConfiguration();
			serializer.Populate(jo["tune"].CreateReader(), p_tune);
			// The arguments follow the constructor's order: the key first, then the two providers.
			global::Net.Sylerex.Services.Postbacks.PostbackConfiguration v = new global::Net.Sylerex.Services.Postbacks.PostbackConfiguration(
				jo["apiKey"].Value<String>(),
				p_kochava,
				p_tune
			);
			return v;
		}
	}

}
