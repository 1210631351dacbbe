using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Linq;

using IRT.Marshaller;

namespace Net.Sylerex.Octopus.Auth {

/// <summary>
/// Tagged form of CompanyData: one property named by the full class name, wrapping the fields, e.g.
/// {"net.sylerex.octopus.auth.Company": {"name": "A", "id": 7}}.
/// </summary>
public class CompanyData_JsonNetConverter : JsonNetConverter<CompanyData>{
	public CompanyData_JsonNetConverter(){
	}

	public override void WriteJson(JsonWriter writer, CompanyData value, JsonSerializer serializer){
		writer.WriteStartObject();
		writer.WritePropertyName(value.GetFullClassName());
		// Serializes by the runtime type, so the concrete class's own converter writes the inner
		// object.
		serializer.Serialize(writer, value);
		writer.WriteEndObject();
	}
	
	public override CompanyData ReadJson(JsonReader reader, Type objectType, CompanyData existingValue, bool hasExistingValue, JsonSerializer serializer)
	{
		var jsonObject = JObject.Load(reader);
		// Only the first property is read and the others are ignored. An empty object throws here.
		var prop = jsonObject.Properties().First();
		var instance = CompanyDataStruct.CreateInstance( prop.Name );
		serializer.Populate( prop.Value.CreateReader(), instance);
		return (CompanyData)instance;
	}
}
}
