/*
 * Kinds of configuration value, each given a lowercase serialized name through EnumMember.
 */
using System.Runtime.Serialization;


namespace SyleRex.TG
{
	public enum ConfigDataType
	{
		[EnumMember(Value = "number")]
		Number,
		[EnumMember(Value = "text")]
		Text,
		[EnumMember(Value = "boolean")]
		Boolean,
		[EnumMember(Value = "binary")]
		Binary,
		/// <summary>
		/// Time alone has no EnumMember attribute, so it has no lowercase serialized name.
		/// </summary>
		Time,
		[EnumMember(Value = "node")]
		Node
	}
}
