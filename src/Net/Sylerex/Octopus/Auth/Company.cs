/*
 * Holds a company record with a numeric id and converts it to and from JSON and to and from the
 * shared CompanyData shape. The attribute makes Json.NET use Company_JsonNetConverter. That
 * converter writes lower-case property names, leaves out optional strings that are null, and
 * always writes name and id. Reading mirrors this: an absent or null optional field becomes null.
 * ToCompanyData and LoadCompanyData copy the five shared strings into or out of a
 * CompanyDataStruct or any other CompanyData, so a Company can exchange data with the other types
 * that share that shape.
 */
using IRT.Marshaller;

namespace Net.Sylerex.Octopus.Auth {
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;



[Newtonsoft.Json.JsonConverter(typeof(Company_JsonNetConverter))]
public class Company : CompanyData , IRT.IRTTI 
{
	
	public Company(){
	}
	public Company(
		System.String website,
		System.String name,
		System.String description,
		System.Int64 id,
		System.String address,
		System.String phone
	)
	{
		this.Website = website;
		this.Name = name;
		this.Description = description;
		this.Id = id;
		this.Address = address;
		this.Phone = phone;
	}

	#region IRTTI interface

	/// <summary>
	/// The full class name is the package, a dot and the class name. CompanyDataStruct's static
	/// scan reads this field by reflection and registers Company under that key for tagged JSON.
	/// </summary>
	public static readonly string  RTTI_PACKAGE = "net.sylerex.octopus.auth";
	public static readonly string  RTTI_CLASSNAME = "Company";
	public static readonly string  RTTI_FULLCLASSNAME = "net.sylerex.octopus.auth.Company";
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

	public long Id { get; set; }

	public string Address { get; set; }

	public string Phone { get; set; }
	
	/// <summary>
	/// Returns a new CompanyDataStruct rather than this object, so later changes to either object
	/// do not reach the other.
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
	/// <summary>
	/// Copies field by field from value. A null value throws on the first read, before any field is
	/// assigned.
	/// </summary>
	public void LoadCompanyData(CompanyData value){
		this.Website = value.Website;
		this.Name = value.Name;
		this.Description = value.Description;

		this.Address = value.Address;
		this.Phone = value.Phone;
	}
}

public class Company_JsonNetConverter : JsonNetConverter<Company>{
	public Company_JsonNetConverter(){
	}

	public override void WriteJson(JsonWriter writer, Company v, JsonSerializer serializer){
		writer.WriteStartObject();

		if(v.Website != null){
			writer.WritePropertyName("website");
			writer.WriteValue(v.Website);
		}
		
		// Name is written even when it is null, which produces a JSON null, so the key is always
		// present in the output.
		writer.WritePropertyName("name");
		writer.WriteValue(v.Name);
		
		if(v.Description != null){
			writer.WritePropertyName("description");
			writer.WriteValue(v.Description);
		}
		
		writer.WritePropertyName("id");
		writer.WriteValue(v.Id);
		
		if(v.Address != null){
			writer.WritePropertyName("address");
			writer.WriteValue(v.Address);
		}
		
		if(v.Phone != null){
			writer.WritePropertyName("phone");
			writer.WriteValue(v.Phone);
		}
		

		writer.WriteEndObject();
	}
	public override Company ReadJson(JsonReader reader, Type objectType, Company existingValue, bool hasExistingValue, JsonSerializer serializer)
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
		
		System.String __phone = null;
		if( jsonObject["phone"] != null && jsonObject["phone"].Type != JTokenType.Null) {
			__phone = jsonObject["phone"].Value<System.String>();
		}
		// Unlike the optional fields, name and id are read without a presence check, so the input
		// must carry both keys.
		return new Company(
				__website ,
jsonObject["name"].Value<System.String>() ,
				__description ,
jsonObject["id"].Value<System.Int64>() ,
				__address ,
				__phone 
		);
	}
}
}
