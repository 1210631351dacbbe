/*
 * Acts as the plain CompanyData implementation that other types copy into, and keeps a registry
 * that maps a full class name to a factory for each CompanyData type. The static constructor fills
 * the registry by reflection before the class is first used. CompanyData_JsonNetConverter.ReadJson
 * calls CreateInstance with the tag property name and then populates the new object from the
 * wrapped fields. This type's own converter handles the five strings with the same null rules as
 * Company but has no id.
 */
using IRT.Marshaller;

using System;
using System.Collections.Generic;
using System.Reflection;

namespace Net.Sylerex.Octopus.Auth {
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;



[Newtonsoft.Json.JsonConverter(typeof(CompanyDataStruct_JsonNetConverter))]
public class CompanyDataStruct : CompanyData , IRT.IRTTI 
{
	
	public CompanyDataStruct(){
	}
	public CompanyDataStruct(
		System.String website,
		System.String name,
		System.String description,
		System.String address,
		System.String phone
	)
	{
		this.Website = website;
		this.Name = name;
		this.Description = description;
		this.Address = address;
		this.Phone = phone;
	}
	#region alternatives 
	/// <summary>
	/// Keys are RTTI_FULLCLASSNAME values. Register overwrites an existing key, so the last
	/// registration for a name wins.
	/// </summary>
	private static Dictionary<string, Func<object>> __ctors;
	static CompanyDataStruct(){
		__ctors = new Dictionary<string, Func<object>>();
		var ifaceType = typeof( CompanyData );
		// Only the assembly holding this code is scanned, so CompanyData types in other assemblies
		// have to be added through Register.
		var asms = new [] { System.Reflection.Assembly.GetExecutingAssembly() };
		foreach( var asm in asms ){
			
			System.Type[] types = null;
			try{
				types = asm.GetTypes();
			}catch( System.Exception ){
				continue;
			}
			foreach( var tp in types ){
				// With Company, CompanyCreateRequest and this type in the assembly, the scan
				// yields keys such as net.sylerex.octopus.auth.Company and
				// net.sylerex.octopus.auth.CompanyData.Struct.
				if( ifaceType.IsAssignableFrom( tp ) && !tp.IsInterface ){
					var field = tp.GetField("RTTI_FULLCLASSNAME");
					if( field != null ){
						// GetValue(null) reads the static field. Each lambda captures its own
						// per-iteration tp, so each factory builds its own type through that
						// type's parameterless constructor.
						Register((string)field.GetValue(null), () => System.Activator.CreateInstance(tp) );
					}
				}
			}
		}
	}
	#endregion
	#region IRTTI interface

	public static readonly string  RTTI_PACKAGE = "net.sylerex.octopus.auth.CompanyData";
	public static readonly string  RTTI_CLASSNAME = "Struct";
	public static readonly string  RTTI_FULLCLASSNAME = "net.sylerex.octopus.auth.CompanyData.Struct";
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

	public string Phone { get; set; }
	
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
	public static void Register (string id, Func<object> ctor) {
		__ctors[ id ] = ctor;
	}
	public static void Unregister (string id) {
		__ctors.Remove( id );
	}
	/// <summary>
	/// Throws for any name that is not registered, such as an unknown tag in incoming JSON. The
	/// returned object is empty until the caller populates it.
	/// </summary>
	public static object CreateInstance (string id) {
		Func<object> ctor = null;
		if(!__ctors.TryGetValue( id, out ctor )){
			throw new System.Exception("Unknown class name: "+id+" for interface CompanyData.");
		}
		return ctor();
	}
}

public class CompanyDataStruct_JsonNetConverter : JsonNetConverter<CompanyDataStruct>{
	public CompanyDataStruct_JsonNetConverter(){
	}

	public override void WriteJson(JsonWriter writer, CompanyDataStruct v, JsonSerializer serializer){
		writer.WriteStartObject();

		if(v.Website != null){
			writer.WritePropertyName("website");
			writer.WriteValue(v.Website);
		}
		
		// Name is always written, as JSON null when it is unset, which matches ReadJson reading it
		// without a presence check.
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
		
		if(v.Phone != null){
			writer.WritePropertyName("phone");
			writer.WriteValue(v.Phone);
		}
		

		writer.WriteEndObject();
	}
	public override CompanyDataStruct ReadJson(JsonReader reader, Type objectType, CompanyDataStruct existingValue, bool hasExistingValue, JsonSerializer serializer)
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
		return new CompanyDataStruct(
				__website ,
jsonObject["name"].Value<System.String>() ,
				__description ,
				__address ,
				__phone 
		);
	}
}
}
