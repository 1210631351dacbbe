/*
 * Kinds of events-mapper entry, named "trait" and "custom" through EnumMember attributes.
 */
using SyleRex.TG.Json;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Runtime.Serialization;

namespace SyleRex.TG.General.EventsMapper
{
    public enum EntryType
    {
        [EnumMember(Value = "trait")]
        Trait,
        [EnumMember(Value = "custom")]
        Custom
    }
}
