/*
 * Writes an IdentitySecurity as a wrapper object with one property, named after the concrete
 * class's full name and holding the serialized instance. On read it passes that name to
 * IdentitySecurityStruct.CreateInstance to pick the class, then populates the new object from the
 * property's value.
 */
namespace Net.Sylerex.Services.Fingerprint {
	using System;
    using Newtonsoft.Json;
    using IRT.Marshaller;
    using Newtonsoft.Json.Linq;
	using System.Linq;

 	public class IdentitySecurity_JsonNetConverter : JsonNetConverter<IdentitySecurity> {
		public override void WriteJson(Newtonsoft.Json.JsonWriter writer, IdentitySecurity value, Newtonsoft.Json.JsonSerializer serializer) {
			writer.WriteStartObject();
			writer.WritePropertyName(value.GetFullClassName());
			serializer.Serialize(writer, value);
			writer.WriteEndObject();
		}

		public override IdentitySecurity ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, IdentitySecurity existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer) {
			Newtonsoft.Json.Linq.JObject obj = JObject.Load(reader);
			// Only the first property is used; an empty object makes First throw
			// InvalidOperationException.
			JProperty prop = obj.Properties().First();
			object res = IdentitySecurityStruct.CreateInstance(prop.Name);
			serializer.Populate(prop.Value.CreateReader(), res);
			return (IdentitySecurity)res;
		}
	}
}
