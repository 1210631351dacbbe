/*
 * Base of the condition expression tree. Each node carries its kind, read from the JSON key type
 * as an enum name, and a Result slot that evaluation fills and JSON ignores. The shared Serializer
 * is built once, with ConditionStuctureParser registered.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using SyleRex.TG.Json;
using SyleRex.TG.General.Context;

namespace SyleRex.TG.Bundles.Evaluator
{
	[System.Serializable]
	public abstract class BaseConditionStructure
	{
		public static readonly JsonSerializer Serializer;

		[JsonProperty("type")]
		[JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
		public ConditionType ConditionType;


		[JsonIgnore]
		public ContextValue Result;

		protected BaseConditionStructure()
		{
		}

		/// <summary>
		/// Overrides pass the same list on to their children, so a single list gathers the context
		/// names of a whole tree. A null argument starts a new list.
		/// </summary>
		public virtual List<string> GetReferencedContexts(List<string> toFill = null)
		{
			List<string> res = toFill ?? new List<string>();
			return res;
		}

		static BaseConditionStructure()
		{
			JsonSerializer ser = new JsonSerializer();
			ser.Converters.Add(new ConditionStuctureParser());
			Serializer = ser;
		}
	}
}
