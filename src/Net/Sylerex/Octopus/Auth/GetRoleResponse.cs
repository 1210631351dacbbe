/*
 * Wraps one UserRole and carries it as {"role": "<name>"}, writing the role's ToString text and
 * parsing it back with UserRoleHelpers.From.
 */
using IRT;
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Net.Sylerex.Octopus.Auth {
[Newtonsoft.Json.JsonConverter(typeof(GetRoleResponse_JsonNetConverter))]
public class GetRoleResponse  {
	public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.auth";
	public static readonly string RTTI_CLASSNAME = "GetRoleResponse";
	public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.auth.GetRoleResponse";

	public GetRoleResponse() {
	}

	public GetRoleResponse(
		Net.Sylerex.Octopus.Auth.UserRole role
	) {
		this.Role = role;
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

	public Net.Sylerex.Octopus.Auth.UserRole Role { get; set; }
}

public class GetRoleResponse_JsonNetConverter: IRT.Marshaller.JsonNetConverter<GetRoleResponse> {
	public override void WriteJson(JsonWriter writer, GetRoleResponse v, JsonSerializer serializer) {
		writer.WriteStartObject();
		writer.WritePropertyName("role");
		// The reader passes this same text to UserRoleHelpers.From, so both sides depend on the
		// role's text form.
		writer.WriteValue(v.Role.ToString());
		writer.WriteEndObject();
	}

	public override GetRoleResponse ReadJson(JsonReader reader, Type objectType, GetRoleResponse existingValue, bool hasExistingValue, JsonSerializer serializer)
	{
		JObject jo = JObject.Load(reader);
		var role_ = UserRoleHelpers.From(jo["role"].Value<string>());
		return new GetRoleResponse(role_);
	}
}
}
