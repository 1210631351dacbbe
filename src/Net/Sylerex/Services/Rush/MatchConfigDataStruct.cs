/*
 * Registry mapping full class names to constructors for every MatchConfigData class;
 * MatchConfigData_JsonNetConverter reads through it. The class is itself an empty MatchConfigData
 * variant, whose converter writes {} and skips whatever it reads. The static constructor fills the
 * registry by reflection before first use, and Register can add or replace entries afterwards.
 */
using System;
using System.Collections.Generic;
using IRT;
using IRT.Marshaller;
using Newtonsoft.Json;

namespace Net.Sylerex.Services.Rush
{
    [JsonConverter(typeof(MatchConfigDataStruct_JsonNetConverter))]
    public class MatchConfigDataStruct : MatchConfigData, IRTTI
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.rush.MatchConfigData";
        public static readonly string RTTI_CLASSNAME = "Struct";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.rush.MatchConfigData.Struct";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        /// <summary>
        /// Keys are full class names and values build a fresh instance; Register overwrites an
        /// existing key, so the last registration of a name wins.
        /// </summary>
        private static readonly Dictionary<string, Func<object>> __ctors = new Dictionary<string, Func<object>>();

        /// <summary>
        /// Registers every class of this assembly that implements MatchConfigData and names itself in RTTI_FULLCLASSNAME.
        /// </summary>
        static MatchConfigDataStruct()
        {
            foreach (var tp in typeof(MatchConfigData).Assembly.GetTypes())
            {
                // Interfaces are skipped because they cannot be instantiated. GetField sees only
                // public fields, so a class without a public RTTI_FULLCLASSNAME is not registered.
                // This class registers itself as
                // "net.sylerex.services.rush.MatchConfigData.Struct".
                var field = typeof(MatchConfigData).IsAssignableFrom(tp) && !tp.IsInterface ? tp.GetField("RTTI_FULLCLASSNAME") : null;
                // Activator.CreateInstance needs a public parameterless constructor, but it runs
                // only when CreateInstance is called, so a class lacking one fails then, not here.
                if (field != null) Register((string)field.GetValue(null), () => Activator.CreateInstance(tp));
            }
        }

        public MatchConfigDataStruct() {}


        public static void Register(string id, Func<object> ctor) { __ctors[id] = ctor; }

        public static object CreateInstance(string id)
        {
            Func<object> ctor;
            // For "net.sylerex.services.rush.MatchConfig" this returns a new MatchConfig; an
            // unknown name throws a plain Exception.
            if (!__ctors.TryGetValue(id, out ctor)) throw new Exception("Unknown class name: " + id + " for interface MatchConfigData.");
            return ctor();
        }
    }

    public class MatchConfigDataStruct_JsonNetConverter : JsonNetConverter<MatchConfigDataStruct>
    {
        public override void WriteJson(JsonWriter writer, MatchConfigDataStruct v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WriteEndObject();
        }

        public override MatchConfigDataStruct ReadJson(JsonReader reader, Type objectType, MatchConfigDataStruct existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // Skip consumes the whole value so the reader ends past it, even though no content is
            // kept.
            reader.Skip();
            return new MatchConfigDataStruct();
        }
    }
}
