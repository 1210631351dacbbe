using Newtonsoft.Json;
using System;


namespace SyleRex.TG.General.Context
{
    public enum ContextValueType
    {
        [JsonProperty("int")]
		Int,
        [JsonProperty("double")]
		Double,
        [JsonProperty("string")]
		String,
        [JsonProperty("boolean")]
		Boolean,
        [JsonProperty("dateTime")]
        DateTime,
        /// <summary>
        /// Unknown comes last and has no JSON name, so default(ContextValueType) is Int, not
        /// Unknown.
        /// </summary>
        Unknown
	}
}
