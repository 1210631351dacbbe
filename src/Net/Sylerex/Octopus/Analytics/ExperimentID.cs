/*
 * Identifies an analytics experiment by two longs, App and Id, and turns it into text and back.
 * ToString writes the prefix, then App, a colon and Id. From parses that same form. The Json.NET
 * converter uses both methods, so the type appears in JSON as one string rather than as an object.
 */
using System;
using IRT.Marshaller;
using Net.Sylerex.Octopus.Analytics;
using Newtonsoft.Json;

namespace Net.Sylerex.Octopus.Analytics {
    [JsonConverter(typeof(ExperimentID_JsonNetConverter))]
    public class ExperimentID {

        /// <summary>
        /// From relies on this constructor for its object initializer.
        /// </summary>
        public ExperimentID() {}

        public ExperimentID(long id, long app) {
            this.Id = id;
            this.App = app;
        }

        public string GetPackageName() {
            return RTTI_PACKAGE;
        }

        public string GetClassName() {
            return RTTI_CLASSNAME;
        }

        public string GetFullClassName() {
            return RTTI_FULLCLASSNAME;
        }

        public long Id {get; set;}
        public long App {get; set;}

        const string prefix = "ExperimentID#";
        public override string ToString() {
            // App comes before Id: App 7 and Id 42 give "ExperimentID#7:42".
            var valueStr = App.ToString() + ":" + Id.ToString();
            return prefix + valueStr;
        }

        static char[] idSplitter = new char[] { ':' };
        public static ExperimentID From(string value) {
            if (value == null)
                throw new ArgumentNullException("value");
            if (!value.StartsWith(prefix, StringComparison.Ordinal))
                throw new ArgumentException(string.Format("Expected identifier for type ExperimentID, got {0}", value));
            // Input with an extra colon yields three parts and is rejected below. A leading minus
            // sign stays inside its part.
            var parts = value.Substring((prefix).Length, value.Length - prefix.Length).Split(idSplitter);
            if (parts.Length != 2)
                throw new ArgumentException(string.Format("Expected identifier for type ExperimentID with 2 parts, got {0} in string {1}", parts.Length, value));
            // parts[0] is App, matching ToString's order. long.Parse throws on a part that is not
            // numeric or does not fit in a long.
            return new ExperimentID {
                App = long.Parse(parts[0]),
                Id = long.Parse(parts[1]),
            };
        }

        public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.analytics";
        public static readonly string RTTI_CLASSNAME = "ExperimentID";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.analytics.ExperimentID";
    }
    public class ExperimentID_JsonNetConverter : JsonNetConverter<ExperimentID> {
        public override void WriteJson(Newtonsoft.Json.JsonWriter writer, ExperimentID value, Newtonsoft.Json.JsonSerializer serializer) {
            writer.WriteValue(value.ToString());
        }

        public override ExperimentID ReadJson(Newtonsoft.Json.JsonReader reader, System.Type objectType, ExperimentID existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer) {
            // A JSON null gives a null string, which From rejects with ArgumentNullException.
            return ExperimentID.From((string)reader.Value);
        }
    }
}
