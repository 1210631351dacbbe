/*
 * Defines the JSON model of a game context definition, made of groups of named entries that each
 * have a type and a default. It also defines ContextValue, the typed boxed value that
 * ContextController stores for each path and converts on demand.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace SyleRex.TG.General.Context
{
    [Serializable]
    public class Context 
    {
        [JsonProperty("appId")]
        public int AppId;

        [JsonProperty("$formatVersion")]
        public string FormatVersion = string.Empty;

        [JsonProperty("$version")]
        public int Version;

        [JsonProperty("$updated")]
        public DateTime UpdatedAt;

        [JsonProperty("groups")]
        public List<ContextGroup> Groups = new List<ContextGroup>();
    }

    [Serializable]
    public class ContextGroup
    {
        [JsonProperty("name")]
        public string Name;

        [JsonProperty("entries")]
        public List<ContextEntry> Entries = new List<ContextEntry>();
    }

    [Serializable]
    public class ContextEntry
    {
        /// <summary>
        /// Not written to JSON. ContextController fills it with the group name, a dot and the entry
        /// name; for example "Player" and "Level" give "Player.Level".
        /// </summary>
        [JsonIgnore]
        public string Path;

        [JsonProperty("name")]
        public string Name;

        [JsonProperty("nameHash")]
        public string Hash;

        [JsonProperty("description")]
        public string Description;

        [JsonProperty("dataType")]
        public ContextValueType DataType;

        [JsonProperty("entryType")]
        public ContextEntryType EntryType;

        [JsonProperty("dataDefault")]
        public object DefaultValue;

        /// <summary>
        /// Serialized as the enum member name, whereas DataType and EntryType use the default
        /// numeric form.
        /// </summary>
        [JsonProperty("aggregation")]
        [JsonConverter(typeof(StringEnumConverter))]
        public ContextAggregation Aggregation;

        [JsonProperty("arguments")]
        public List<ContextMethodArgument> Arguments;
    }

    /// <summary>
    /// A struct, so a copy read from a dictionary must be stored back for changes to take effect.
    /// </summary>
    public struct ContextValue
    {
        public ContextValueType Type;
        public object Value;

        [JsonIgnore]
        public double NumberValue
        {
            get {
                switch (Type) {
                    case ContextValueType.Int:
                        // Goes through GetInt, which parses the text of Value, so an int, a long
                        // or a numeric string all work. Types other than Int and Double read as 0.
                        return GetInt();
                    case ContextValueType.Double:
                        return GetDouble();
                }
                return 0;
            }
            set {
                switch (Type) {
                    case ContextValueType.Int:
                        // The double is truncated toward zero, so 2.9 is stored as 2. For other
                        // types the setter does nothing.
                        Value = (int) value;
                        break;
                    case ContextValueType.Double:
                        Value = value;
                        break;
                }
            }
        }

        public int GetInt()
        {
            // Parses the text form, so a long beyond the int range throws OverflowException.
            return int.Parse(Value.ToString());
        }

        public string GetString()
        {
            return Value.ToString();
        }

        public double GetDouble()
        {
            return double.Parse(Value.ToString());
        }

        public DateTime GetDateTime()
        {
            // Unboxes directly, so it throws if Value holds another type, such as a string, or if
            // Value is null.
            return (DateTime)Value;
        }

        public bool GetBool()
        {
            return (bool)Value;
        }
    }
}
