/*
 * Maps each PermModule to an AccessLevel and stores the map as a nested JSON object, such as
 * {"access": {"<module>": "<level>"}}. Writing uses the key's and value's ToString text, and
 * reading parses the names back with PermModuleHelpers.From and AccessLevelHelpers.From.
 */
using IRT;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Net.Sylerex.Octopus.Auth {





[Newtonsoft.Json.JsonConverter(typeof(GetTargetPermsReponse_JsonNetConverter))]
public class GetTargetPermsReponse  {
	public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.auth";
	public static readonly string RTTI_CLASSNAME = "GetTargetPermsReponse";
	public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.auth.GetTargetPermsReponse";

	public GetTargetPermsReponse() {
		// A default instance holds an empty map, which is written as "access": {}.
		this.Access = new Dictionary<PermModule, AccessLevel>();
	}

	public GetTargetPermsReponse(
		Dictionary<PermModule, AccessLevel> access
	) {
		this.Access = access;
	}

	public string GetPackageName() {
			return RTTI_PACKAGE;
	}

	public string GetClassName() {
		return RTTI_CLASSNAME;
	}

	public string GetFullClassName() {
		return RTTI_FULLCLASSNAME;
	}

	public Dictionary<PermModule, AccessLevel> Access { get; set; }
}

public class GetTargetPermsReponse_JsonNetConverter: IRT.Marshaller.JsonNetConverter<GetTargetPermsReponse> {
	public override void WriteJson(JsonWriter writer, GetTargetPermsReponse v, JsonSerializer serializer) {
		writer.WriteStartObject();
		writer.WritePropertyName("access");
		writer.WriteStartObject();
		// Property order in the output follows dictionary enumeration; the reader rebuilds the map
		// by name, so the order carries no meaning.
		foreach(KeyValuePair<PermModule, AccessLevel> kv in v.Access){
			writer.WritePropertyName(kv.Key.ToString());
			writer.WriteValue(kv.Value.ToString());
		}
		writer.WriteEndObject(); // End object
		writer.WriteEndObject();
	}

	public override GetTargetPermsReponse ReadJson(JsonReader reader, Type objectType, GetTargetPermsReponse existingValue, bool hasExistingValue, JsonSerializer serializer)
	{
		JObject jo = JObject.Load(reader);
		var access_ = new Dictionary<PermModule, AccessLevel>();
		// The (JObject) cast fails if "access" is not an object; a missing key gives null, and the
		// Properties call throws NullReferenceException.
		foreach (JProperty p in ((JObject)jo["access"]).Properties()){
			var access_val_ = AccessLevelHelpers.From(p.Value.Value<string>());
			// Add throws ArgumentException if two property names map to the same PermModule,
			// instead of letting one entry overwrite the other.
			access_.Add(PermModuleHelpers.From(p.Name), access_val_);
		}
		return new GetTargetPermsReponse(access_);
	}
}
}
