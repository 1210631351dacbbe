/*
 * Identifies a game event by two longs and round-trips it through a single string. ToString builds
 * the string, From parses it, and the converter uses both so the ID appears in JSON as a bare
 * string. For App 7 and Id 42 the text is "GameEventID#7:42", and From on that text gives back App
 * 7 and Id 42.
 */
using System;
using IRT.Marshaller;
using Newtonsoft.Json;

namespace Net.Sylerex.Octopus.Marketing
{
    /// <summary>
    /// Written as one JSON string: "GameEventID#" followed by the escaped app, id joined by ':'.
    /// </summary>
    [JsonConverter(typeof(GameEventID_JsonNetConverter))]
    public class GameEventID
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.marketing";
        public static readonly string RTTI_CLASSNAME = "GameEventID";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.marketing.GameEventID";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        public GameEventID() {}
        /// <summary>
        /// The arguments come in id, app order, which is the reverse of their order in the string.
        /// </summary>
        public GameEventID(long id, long app) { Id = id; App = app; }

        public long App { get; set; }
        public long Id { get; set; }

        public override string ToString()
        {
            return "GameEventID#" + Uri.EscapeDataString(App.ToString()) + ":" + Uri.EscapeDataString(Id.ToString());
        }

        public static GameEventID From(string value)
        {
            if (value == null) throw new ArgumentNullException("value");
            if (!value.StartsWith("GameEventID#", StringComparison.Ordinal)) throw new ArgumentException(string.Format("Expected identifier for type GameEventID, got {0}", value));
            // Substring(12) drops the 12-character prefix. Input such as "GameEventID#7:42:1"
            // splits into 3 parts and throws.
            var parts = value.Substring(12).Split(idSplitter);
            if (parts.Length != 2) throw new ArgumentException(string.Format("Expected identifier for type GameEventID with 2 parts, got {0} in string {1}", parts.Length, value));
            // A part that isn't a whole number, or lies outside the long range, makes long.Parse
            // throw.
            return new GameEventID { App = long.Parse(Uri.UnescapeDataString(parts[0])), Id = long.Parse(Uri.UnescapeDataString(parts[1])) };
        }

        private static readonly char[] idSplitter = new char[] { ':' };
    }

    public class GameEventID_JsonNetConverter : JsonNetConverter<GameEventID>
    {
        public override void WriteJson(JsonWriter writer, GameEventID value, JsonSerializer serializer)
        {
            writer.WriteValue(value.ToString());
        }

        public override GameEventID ReadJson(JsonReader reader, Type objectType, GameEventID existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // A JSON null reaches From as null and throws ArgumentNullException.
            return GameEventID.From((string)reader.Value);
        }
    }
}
