/*
 * Kinds of value a context entry can hold, each but one mapped to a serialized name by EnumMember.
 */
using System.Runtime.Serialization;
using System;


namespace SyleRex.TG.General.Context
{
    public enum ContextValueType
    {
        [EnumMember(Value = "int")]
		Int,
        [EnumMember(Value = "double")]
		Double,
        [EnumMember(Value = "string")]
		String,
        [EnumMember(Value = "boolean")]
		Boolean,
        [EnumMember(Value = "dateTime")]
        DateTime,
        /// <summary>
        /// Unknown alone has no EnumMember attribute, so it has no serialized name of its own.
        /// </summary>
        Unknown
	}
}
