/*
 * Five entry value types; EnumMember attributes give each one its serialized name, for example
 * dateTime for DateTime.
 */
using System.Runtime.Serialization;

namespace SyleRex.TG.General.EventsMapper
{
    public enum EntryDataType
    {
        [EnumMember(Value = "string")]
        String,
        [EnumMember(Value = "int")]
        Int,
        [EnumMember(Value = "double")]
        Double,
        [EnumMember(Value = "boolean")]
        Boolean,
        [EnumMember(Value = "dateTime")]
        DateTime
    }
}
