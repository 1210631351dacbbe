using Newtonsoft.Json;


namespace SyleRex.TG.General.Context
{
    public enum ContextEntryType
    {
        [JsonProperty("type")]
        Type,
        [JsonProperty("attribute")]
        Attribute,
        [JsonProperty("method")]
        Method
    }

    /// <summary>
    /// ArgumentType uses ContextValueType, so Unknown is a possible argument type.
    /// </summary>
    public struct ContextMethodArgument
    {
        [JsonProperty("argumentName")]
        public string ArgumentName;
        [JsonProperty("argumentType")]
        public ContextValueType ArgumentType;
    }
}
