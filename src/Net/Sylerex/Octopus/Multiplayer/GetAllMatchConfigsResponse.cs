/*
 * Carries every match configuration plus a map from environment name to that environment's match
 * config IDs. The converter writes {"all": [...], "envs": {"name": {...}}}. Each MatchConfig and
 * each EnvironmentMatchConfigs is handed back to the serializer, so their own converters produce
 * the nested JSON. ReadJson reverses this through JObject, reading "all" as an array and "envs" as
 * an object whose property names become dictionary keys.
 */
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Net.Sylerex.Services.Rush;
using System;
using System.Collections.Generic;
using IRT;

namespace Net.Sylerex.Octopus.Multiplayer {
    [JsonConverter(typeof(GetAllMatchConfigsResponse_JsonNetConverter))]
    public class GetAllMatchConfigsResponse {
        public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.multiplayer";
        public static readonly string RTTI_CLASSNAME = "GetAllMatchConfigsResponse";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.multiplayer.GetAllMatchConfigsResponse";

        /// <summary>
        /// Empty collections let WriteJson run on a fresh instance without null checks.
        /// </summary>
        public GetAllMatchConfigsResponse() {
            All = new List<Net.Sylerex.Services.Rush.MatchConfig>();
            Envs = new Dictionary<String, EnvironmentMatchConfigs>();
        }

        /// <summary>
        /// Stores the given references directly; WriteJson throws if either is null.
        /// </summary>
        public GetAllMatchConfigsResponse(System.Collections.Generic.List<Net.Sylerex.Services.Rush.MatchConfig> all, System.Collections.Generic.Dictionary<String, EnvironmentMatchConfigs> envs) {
            All = all;
            Envs = envs;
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

        public System.Collections.Generic.List<Net.Sylerex.Services.Rush.MatchConfig> All { get; set; }
        public System.Collections.Generic.Dictionary<String, EnvironmentMatchConfigs> Envs { get; set; }
    }

    public class GetAllMatchConfigsResponse_JsonNetConverter : JsonNetConverter<GetAllMatchConfigsResponse> {
        public override void WriteJson(JsonWriter writer, GetAllMatchConfigsResponse v, JsonSerializer serializer) {
            writer.WriteStartObject();
            // Field: all, index: 0, type: .net.sylerex.services.rush.MatchConfig
            writer.WritePropertyName(@"all");
            writer.WriteStartArray();
            foreach (var a in v.All) {
                // The serializer picks the converter registered for MatchConfig.
                serializer.Serialize(writer, a);
            }
            writer.WriteEndArray();
            // Field: envs, index: 1, type: .net.sylerex.octopus.multiplayer.EnvironmentMatchConfigs
            writer.WritePropertyName(@"envs");
            writer.WriteStartObject();
            foreach (var kv in v.Envs) {
                // Dictionary keys are already strings, so each key becomes one JSON property name
                // as is.
                writer.WritePropertyName(kv.Key + "");
                // EnvironmentMatchConfigs carries a JsonConverter attribute, so each value is
                // written as {"matchConfigs": [...]}.
                serializer.Serialize(writer, kv.Value);
            }
            writer.WriteEndObject();
            // The first call closes "envs"; the second closes the outer object.
            writer.WriteEndObject();
        }

        public override GetAllMatchConfigsResponse ReadJson(JsonReader reader, Type objectType, GetAllMatchConfigsResponse existingValue, bool hasExistingValue, JsonSerializer serializer) {
            // Loads the whole object so "all" and "envs" can be read by name in any order.
            JObject jsonValue = JObject.Load(reader);
            System.Collections.Generic.List<Net.Sylerex.Services.Rush.MatchConfig> fieldAll = new System.Collections.Generic.List<Net.Sylerex.Services.Rush.MatchConfig>();
            // Field: all, index: 0, type: .net.sylerex.services.rush.MatchConfig
            foreach (var t in (JArray)jsonValue["all"]) {
                // CreateReader turns the token into a reader, so MatchConfig's own deserialization
                // runs on it.
                var t1 = serializer.Deserialize<Net.Sylerex.Services.Rush.MatchConfig>(t.CreateReader());
                fieldAll.Add(t1);
            }
            // "envs" must be a JSON object. If it is missing, the cast gives null and the
            // Properties call below fails.
            Newtonsoft.Json.Linq.JObject jvenvs = (Newtonsoft.Json.Linq.JObject) jsonValue["envs"];
            System.Collections.Generic.Dictionary<String, EnvironmentMatchConfigs> fieldEnvs = new System.Collections.Generic.Dictionary<String, EnvironmentMatchConfigs>();
            // Field: envs, index: 1, type: .net.sylerex.octopus.multiplayer.EnvironmentMatchConfigs
            foreach (JProperty kv in jvenvs.Properties()) {
                var t1 = serializer.Deserialize<EnvironmentMatchConfigs>(kv.Value.CreateReader());
                // Each property name becomes a key, e.g. {"prod": {"matchConfigs": ["a"]}} gives
                // key "prod" with one ID.
                fieldEnvs.Add(kv.Name, t1);
            }
            // existingValue is ignored; a new response is always built.
            return new GetAllMatchConfigsResponse(fieldAll, fieldEnvs);
        }
    }
}
