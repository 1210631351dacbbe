/*
 * Holds a list of PermModuleTargets and carries it as {"modules": [ ... ]}, with each element
 * written and read by the serializer's own handling of PermModuleTargets.
 */
using IRT;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Net.Sylerex.Octopus.Auth {





[Newtonsoft.Json.JsonConverter(typeof(GetPermTargetsResponse_JsonNetConverter))]
public class GetPermTargetsResponse  {
	public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.auth";
	public static readonly string RTTI_CLASSNAME = "GetPermTargetsResponse";
	public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.auth.GetPermTargetsResponse";

	/// <summary>
	/// Starts with an empty list, so a default instance writes "modules": []. The other constructor
	/// keeps the caller's list object itself, so later changes to that list show here.
	/// </summary>
	public GetPermTargetsResponse() {
		this.Modules = new List<PermModuleTargets>();
	}

	public GetPermTargetsResponse(
		List<PermModuleTargets> modules
	) {
		this.Modules = modules;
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

	public List<PermModuleTargets> Modules { get; set; }
}

public class GetPermTargetsResponse_JsonNetConverter: IRT.Marshaller.JsonNetConverter<GetPermTargetsResponse> {
	public override void WriteJson(JsonWriter writer, GetPermTargetsResponse v, JsonSerializer serializer) {
		writer.WriteStartObject();
		writer.WritePropertyName("modules");
		writer.WriteStartArray();
		foreach(var __element in v.Modules) {
			serializer.Serialize(writer, __element);
		}
		writer.WriteEndArray();
		writer.WriteEndObject();
	}

	public override GetPermTargetsResponse ReadJson(JsonReader reader, Type objectType, GetPermTargetsResponse existingValue, bool hasExistingValue, JsonSerializer serializer)
	{
		JObject jo = JObject.Load(reader);
		var modules_ = new List<PermModuleTargets>();
		// A missing "modules" key casts to null and the foreach then throws
		// NullReferenceException; a value that is not an array fails the cast with
		// InvalidCastException.
		foreach(var e in (JArray)jo["modules"]) {
			var __element = serializer.Deserialize<PermModuleTargets>(e.CreateReader());
			modules_.Add(__element);
		}
		return new GetPermTargetsResponse(modules_);
	}
}
}
