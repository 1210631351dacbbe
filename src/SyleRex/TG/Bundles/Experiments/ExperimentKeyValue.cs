/*
 * A serializable pair of strings that Newtonsoft.Json maps to the JSON fields "key" and "value".
 */
using Newtonsoft.Json;
using System;


namespace SyleRex.TG.Bundles.Experiments
{
	[Serializable]
	public struct ExperimentKeyValue
	{
		[JsonProperty("key")]
		public string Key;

		[JsonProperty("value")]
		public string Value;
	}
}
