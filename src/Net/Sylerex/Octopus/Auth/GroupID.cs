/*
 * Identifies a group by a company number and an id, held as one string "GroupID#<company>:<id>".
 * ToString builds that string and From parses it back. The converter writes the string as a bare
 * JSON value, not as an object.
 */
using IRT;
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Net.Sylerex.Octopus.Auth {
[Newtonsoft.Json.JsonConverter(typeof(GroupID_JsonNetConverter))]
public class GroupID  {
	public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.auth";
	public static readonly string RTTI_CLASSNAME = "GroupID";
	public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.auth.GroupID";

	public GroupID() {
	}

	public GroupID(
		long company,
		long id
	) {
		this.Company = company;
		this.Id = id;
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

	public long Company { get; set; }
	public long Id { get; set; }

	/// <summary>
	/// For example, Company 7 and Id 42 give "GroupID#7:42".
	/// </summary>
	public override string ToString() {
		var __id = this.Company.ToString() + (":") + this.Id.ToString();
		return "GroupID" + "#" + __id;
	}

	/// <summary>
	/// Rejects null, a missing "GroupID#" prefix (compared ordinally, so case matters) and any part
	/// count other than two, so "GroupID#7:42:1" throws ArgumentException. long.Parse then throws
	/// on parts that are not numbers or are out of range, such as "GroupID#7:x".
	/// </summary>
	public static GroupID From(string value){
		if (value == null) throw new System.ArgumentNullException("value");
		if (!value.StartsWith("GroupID#", StringComparison.Ordinal)) throw new System.ArgumentException(string.Format("Expected identifier for type GroupID, got {0}", value));
		var cs = value.Substring("GroupID#".Length, value.Length - "GroupID#".Length).Split(idSplitter);
		if (cs.Length != 2) throw new System.ArgumentException(string.Format("Expected identifier for type GroupID with 2 parts, got {0} in string {1}", cs.Length, value));
		return new GroupID {
			Company = long.Parse(cs[0]),
			Id = long.Parse(cs[1])
			};
	}

	private static char[] idSplitter = new char[] { ':' };
}

public class GroupID_JsonNetConverter: IRT.Marshaller.JsonNetConverter<GroupID> {
	public override void WriteJson(JsonWriter writer, GroupID value, JsonSerializer serializer) {
		writer.WriteValue(value.ToString());
	}

	public override GroupID ReadJson(JsonReader reader, Type objectType, GroupID existingValue, bool hasExistingValue, JsonSerializer serializer)
	{
		// Expects the current token to be a JSON string; for a number token reader.Value holds a
		// boxed number, and the cast to string throws InvalidCastException.
		return GroupID.From((string)reader.Value);
	}
}
}
