/*
 * Holds a Vortex event as a name-to-JSON value map, which subclasses fill and read through
 * SetValue and GetValue, and the id of an event.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SyleRex.TG.Extensions;

namespace SyleRex.TG.Core.Model.Responses.Vortex
{
	public class VortexEvent : ModelBase
	{
		[JsonProperty("values")]
		public Dictionary<string, JToken> Values;

		public VortexEvent()
		{
			Values = new Dictionary<string, JToken>();
		}

		protected void SetValue(string name, JToken value)
		{
			// A null value is ignored, so passing null neither adds the name nor removes an
			// earlier value.
			if (value == null)
			{
				return;
			}

			Values[name] = value;
		}

		protected JToken GetValue(string name)
		{
			// A missing name gives null rather than throwing.
			return Values.TryGetValue(name, out var value) ? value : null;
		}
	}

	public class VortexEventId : ModelBase
	{
		[JsonProperty("id")]
		public string Id;
	}
}
