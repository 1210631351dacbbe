/*
 * Carries the fields for creating a company together with a nested user, and converts them to and
 * from JSON. The five company strings are shared with CompanyData, so ToCompanyData and
 * LoadCompanyData move them to and from other implementations, while User exists only on this
 * type. The converter writes website, description, address and phone only when they are non-null
 * and always writes name. It hands the user object to the serializer, which selects
 * CompanyCreateUser's own converter through that type's attribute. Reading reverses these steps
 * and uses the same serializer for user.
 */
using IRT.Marshaller;

namespace Net.Sylerex.Octopus.Auth {
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;



[Newtonsoft.Json.JsonConverter(typeof(CompanyCreateRequest_JsonNetConverter))]
public class CompanyCreateRequest : CompanyData , IRT.IRTTI 
{
	
	public CompanyCreateRequest(){
	}
	public CompanyCreateRequest(
		System.String website,
		System.String name,
		System.String description,
		System.String address,
		Net.Sylerex.Octopus.Auth.CompanyCreateUser user,
		System.String phone
	)
	{
		this.Website = website;
		this.Name = name;
		this.Description = description;
		this.Address = address;
		this.User = user;
		this.Phone = phone;
	}

	#region IRTTI interface

	public static readonly string  RTTI_PACKAGE = "net.sylerex.octopus.auth";
	public static readonly string  RTTI_CLASSNAME = "CompanyCreateRequest";
	public static readonly string  RTTI_FULLCLASSNAME = "net.sylerex.octopus.auth.CompanyCreateRequest";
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


	public string Website { get; set; }

	public string Name { get; set; }

	public string Description { get; set; }

	public string Address { get; set; }

	/// <summary>
	/// User is not part of CompanyData, so ToCompanyData leaves it out and LoadCompanyData leaves
	/// it unchanged.
	/// </summary>
	public CompanyCreateUser User { get; set; }

	public string Phone { get; set; }
	
	/// <summary>
	/// Builds a separate CompanyDataStruct from the shared strings, so the result carries no user.
	/// </summary>
	public CompanyData ToCompanyData(){
		return new CompanyDataStruct{
			Website = this.Website,
			Name = this.Name,
			Description = this.Description,

			Address = this.Address,
			Phone = this.Phone,
		};
	}
	public void LoadCompanyData(CompanyData value){
		this.Website = value.Website;
		this.Name = value.Name;
		this.Description = value.Description;

		this.Address = value.Address;
		this.Phone = value.Phone;
	}
}

public class CompanyCreateRequest_JsonNetConverter : JsonNetConverter<CompanyCreateRequest>{
	public CompanyCreateRequest_JsonNetConverter(){
	}

	public override void WriteJson(JsonWriter writer, CompanyCreateRequest v, JsonSerializer serializer){
		writer.WriteStartObject();

		if(v.Website != null){
			writer.WritePropertyName("website");
			writer.WriteValue(v.Website);
		}
		
		writer.WritePropertyName("name");
		writer.WriteValue(v.Name);
		
		if(v.Description != null){
			writer.WritePropertyName("description");
			writer.WriteValue(v.Description);
		}
		
		if(v.Address != null){
			writer.WritePropertyName("address");
			writer.WriteValue(v.Address);
		}
		
		// Passing User to the serializer keeps the nested format defined in one place,
		// CompanyCreateUser_JsonNetConverter. A null User is written as JSON null.
		writer.WritePropertyName("user");
		serializer.Serialize(writer, v.User);
		
		if(v.Phone != null){
			writer.WritePropertyName("phone");
			writer.WriteValue(v.Phone);
		}
		

		writer.WriteEndObject();
	}
	public override CompanyCreateRequest ReadJson(JsonReader reader, Type objectType, CompanyCreateRequest existingValue, bool hasExistingValue, JsonSerializer serializer)
	{
		var jsonObject = JObject.Load(reader);
		
		System.String __website = null;
		if( jsonObject["website"] != null && jsonObject["website"].Type != JTokenType.Null) {
			__website = jsonObject["website"].Value<System.String>();
		}
		
		System.String __description = null;
		if( jsonObject["description"] != null && jsonObject["description"].Type != JTokenType.Null) {
			__description = jsonObject["description"].Value<System.String>();
		}
		
		System.String __address = null;
		if( jsonObject["address"] != null && jsonObject["address"].Type != JTokenType.Null) {
			__address = jsonObject["address"].Value<System.String>();
		}
		// The user token is turned back into a reader so that the serializer can run the nested
		// converter on it. The user key is read without a presence check, so the JSON must include
		// it.
		Net.Sylerex.Octopus.Auth.CompanyCreateUser __user = serializer.Deserialize<Net.Sylerex.Octopus.Auth.CompanyCreateUser>(jsonObject["user"].CreateReader());

		System.String __phone = null;
		if( jsonObject["phone"] != null && jsonObject["phone"].Type != JTokenType.Null) {
			__phone = jsonObject["phone"].Value<System.String>();
		}
		return new CompanyCreateRequest(
				__website ,
jsonObject["name"].Value<System.String>() ,
				__description ,
				__address ,
				__user ,
				__phone 
		);
	}
}
}
