/*
 * Pairs a UserRole with an access string and carries both as {"role": "<name>", "access":
 * "<text>"}. The role goes out as its ToString text and comes back through UserRoleHelpers.From,
 * while access is written and read as a plain string.
 */
using IRT;
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Net.Sylerex.Octopus.Auth {
[Newtonsoft.Json.JsonConverter(typeof(LoginAsResponse_JsonNetConverter))]
public class LoginAsResponse  {
	public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.auth";
	public static readonly string RTTI_CLASSNAME = "LoginAsResponse";
	public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.auth.LoginAsResponse";

	public LoginAsResponse() {
	}

	public LoginAsResponse(
		Net.Sylerex.Octopus.Auth.UserRole role,
		string access
	) {
		this.Role = role;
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

	public Net.Sylerex.Octopus.Auth.UserRole Role { get; set; }
	public string Access { get; set; }
}

public class LoginAsResponse_JsonNetConverter: IRT.Marshaller.JsonNetConverter<LoginAsResponse> {
	public override void WriteJson(JsonWriter writer, LoginAsResponse v, JsonSerializer serializer) {
		writer.WriteStartObject();
		writer.WritePropertyName("role");
		writer.WriteValue(v.Role.ToString());
		writer.WritePropertyName("access");
		// A null Access is written as JSON null and reads back as null through Value<string>.
		writer.WriteValue(v.Access);
		writer.WriteEndObject();
	}

	public override LoginAsResponse ReadJson(JsonReader reader, Type objectType, LoginAsResponse existingValue, bool hasExistingValue, JsonSerializer serializer)
	{
		JObject jo = JObject.Load(reader);
		// Both keys are looked up by their exact, case-sensitive names.
		var role_ = UserRoleHelpers.From(jo["role"].Value<string>());
		var access_ = jo["access"].Value<string>();
		return new LoginAsResponse(role_, access_);
	}
}
}
