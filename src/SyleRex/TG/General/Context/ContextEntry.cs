/*
 * Describes context entries: an enum of entry kinds (type, attribute, method) with lowercase
 * serialized names, and a record for one method argument.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;


namespace SyleRex.TG.General.Context
{
    public enum ContextEntryType
    {
        [EnumMember(Value = "type")]
        Type,
        [EnumMember(Value = "attribute")]
        Attribute,
        [EnumMember(Value = "method")]
        Method
    }

    /// <summary>
    /// JSON names the fields argumentName and argumentType.
    /// </summary>
    public struct ContextMethodArgument
    {
        [JsonProperty("argumentName")]
        public string ArgumentName;
        /// <summary>
        /// Limits an argument to the kinds listed in ContextValueType.
        /// </summary>
        [JsonProperty("argumentType")]
        public ContextValueType ArgumentType;
    }
}
