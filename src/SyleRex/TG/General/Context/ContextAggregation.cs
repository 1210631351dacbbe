/*
 * Ways a context value can be combined: sum, max, min, or a custom rule.
 */
using Newtonsoft.Json;


namespace SyleRex.TG.General.Context
{
    public enum ContextAggregation
    {
        [JsonProperty("sum")]
		Sum,
        [JsonProperty("max")]
		Max,
        [JsonProperty("min")]
		Min,
        [JsonProperty("custom")]
		Custom
	}
}
