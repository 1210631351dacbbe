/*
 * Event categories for the events mapper, each with a lowercase EnumMember name; this type is
 * separate from the Vortex EventType.
 */
using SyleRex.TG.Json;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Runtime.Serialization;

namespace SyleRex.TG.General.EventsMapper
{
	public enum EventType
	{
		[EnumMember(Value = "analytics")]
		Analytics,
		[EnumMember(Value = "template")]
		Template,
		[EnumMember(Value = "local")]
		Local,
		[EnumMember(Value = "system")]
		System
	}
}
