/*
 * Holds the name and email of the user sent inside a company creation request, and converts them
 * to and from a two-field JSON object. Both fields are always written, with null written as JSON
 * null, and both are read back without presence checks, so the JSON must contain name and email.
 */
using IRT.Marshaller;

namespace Net.Sylerex.Octopus.Auth {
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;








[Newtonsoft.Json.JsonConverter(typeof(CompanyCreateUser_JsonNetConverter))]
public class CompanyCreateUser {
	
	public CompanyCreateUser(){
	}
	public CompanyCreateUser(
		System.String name,
		System.String email
	)
	{
		this.Name = name;
		this.Email = email;
	}

	#region IRTTI interface

	/// <summary>
	/// These names follow the pattern of the other types. This class does not implement
	/// CompanyData, so the CompanyDataStruct scan never registers it.
	/// </summary>
	public static readonly string  RTTI_PACKAGE = "net.sylerex.octopus.auth";
	public static readonly string  RTTI_CLASSNAME = "CompanyCreateUser";
	public static readonly string  RTTI_FULLCLASSNAME = "net.sylerex.octopus.auth.CompanyCreateUser";
	public string GetPackageName(){
		return RTTI_PACKAGE;
	}
	public string GetClassName(){
		return RTTI_CLASSNAME;
	}
	public string GetFullClassName(){
		return RTTI_FULLCLASSNAME;
	}
	#endregion


	public string Name { get; set; }

	public string Email { get; set; }
	
}

public class CompanyCreateUser_JsonNetConverter : JsonNetConverter<CompanyCreateUser>{
	public CompanyCreateUser_JsonNetConverter(){
	}

	public override void WriteJson(JsonWriter writer, CompanyCreateUser v, JsonSerializer serializer){
		writer.WriteStartObject();

		writer.WritePropertyName("name");
		writer.WriteValue(v.Name);
		
		writer.WritePropertyName("email");
		writer.WriteValue(v.Email);
		

		writer.WriteEndObject();
	}
	public override CompanyCreateUser ReadJson(JsonReader reader, Type objectType, CompanyCreateUser existingValue, bool hasExistingValue, JsonSerializer serializer)
	{
		var jsonObject = JObject.Load(reader);
		// Properties are looked up by key, so their order in the input does not matter.
		return new CompanyCreateUser(
jsonObject["name"].Value<System.String>() ,
jsonObject["email"].Value<System.String>() 
		);
	}
}
}
