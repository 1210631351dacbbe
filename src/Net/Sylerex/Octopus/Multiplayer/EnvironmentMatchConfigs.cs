/*
 * Holds the list of match configuration IDs for one environment. A custom Json.NET converter reads
 * and writes it as {"matchConfigs": [...]}, each ID stored as a string. Writing uses each ID's
 * ToString, and reading parses each string back with MatchConfigID.From, so the two must
 * round-trip. The RTTI strings give the type's package and name.
 */
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Net.Sylerex.Services.Rush;
using System;
using System.Collections.Generic;
using IRT;

namespace Net.Sylerex.Octopus.Multiplayer {
    [JsonConverter(typeof(EnvironmentMatchConfigs_JsonNetConverter))]
    public class EnvironmentMatchConfigs {
        public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.multiplayer";
        public static readonly string RTTI_CLASSNAME = "EnvironmentMatchConfigs";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.multiplayer.EnvironmentMatchConfigs";

        /// <summary>
        /// Starts with an empty list so WriteJson can iterate it without a null check.
        /// </summary>
        public EnvironmentMatchConfigs() {
            MatchConfigs = new List<Net.Sylerex.Services.Rush.MatchConfigID>();
        }

        public EnvironmentMatchConfigs(System.Collections.Generic.List<Net.Sylerex.Services.Rush.MatchConfigID> matchConfigs) {
            // Keeps the caller's list itself; a null list makes WriteJson throw at its foreach.
            MatchConfigs = matchConfigs;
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

        public System.Collections.Generic.List<Net.Sylerex.Services.Rush.MatchConfigID> MatchConfigs { get; set; }
    }

    public class EnvironmentMatchConfigs_JsonNetConverter : JsonNetConverter<EnvironmentMatchConfigs> {
        public override void WriteJson(JsonWriter writer, EnvironmentMatchConfigs v, JsonSerializer serializer) {
            writer.WriteStartObject();
            // Field: matchConfigs, index: 0, type: .net.sylerex.services.rush.MatchConfigID
            writer.WritePropertyName(@"matchConfigs");
            writer.WriteStartArray();
            foreach (var a in v.MatchConfigs) {
                // An empty list is written as [].
                writer.WriteValue(a.ToString());
            }
            writer.WriteEndArray();
            writer.WriteEndObject();
        }

        public override EnvironmentMatchConfigs ReadJson(JsonReader reader, Type objectType, EnvironmentMatchConfigs existingValue, bool hasExistingValue, JsonSerializer serializer) {
            // Loads the whole object first; properties other than "matchConfigs" are ignored.
            JObject jsonValue = JObject.Load(reader);
            System.Collections.Generic.List<Net.Sylerex.Services.Rush.MatchConfigID> fieldMatchConfigs = new System.Collections.Generic.List<Net.Sylerex.Services.Rush.MatchConfigID>();
            // Field: matchConfigs, index: 0, type: .net.sylerex.services.rush.MatchConfigID
            foreach (var t in (JArray)jsonValue["matchConfigs"]) {
                // Each array element must be a JSON string, or Value<string> fails. If
                // "matchConfigs" is absent, the cast above yields null and the loop throws.
                var t1 = Net.Sylerex.Services.Rush.MatchConfigID.From(t.Value<string>());
                fieldMatchConfigs.Add(t1);
            }
            // existingValue is ignored; a new instance is always returned.
            return new EnvironmentMatchConfigs(fieldMatchConfigs);
        }
    }
}
