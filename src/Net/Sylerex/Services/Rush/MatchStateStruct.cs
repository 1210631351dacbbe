/*
 * Registry mapping full class names to constructors for every MatchState class;
 * MatchState_JsonNetConverter reads through it. The class is itself an empty MatchState variant,
 * whose converter writes {} and skips input. The static constructor fills the registry by
 * reflection before first use, and Register may add or replace entries later.
 */
using System;
using System.Collections.Generic;
using IRT;
using IRT.Marshaller;
using Newtonsoft.Json;

namespace Net.Sylerex.Services.Rush
{
    [JsonConverter(typeof(MatchStateStruct_JsonNetConverter))]
    public class MatchStateStruct : MatchState, IRTTI
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.rush.MatchState";
        public static readonly string RTTI_CLASSNAME = "Struct";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.rush.MatchState.Struct";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        /// <summary>
        /// Keys are full class names; Register overwrites an existing key, so the last registration
        /// of a name wins.
        /// </summary>
        private static readonly Dictionary<string, Func<object>> __ctors = new Dictionary<string, Func<object>>();

        /// <summary>
        /// Registers every class of this assembly that implements MatchState and names itself in RTTI_FULLCLASSNAME.
        /// </summary>
        static MatchStateStruct()
        {
            foreach (var tp in typeof(MatchState).Assembly.GetTypes())
            {
                // Interfaces are skipped, and GetField sees only public fields, so a class must
                // expose a public RTTI_FULLCLASSNAME to be registered. This class registers itself
                // as "net.sylerex.services.rush.MatchState.Struct".
                var field = typeof(MatchState).IsAssignableFrom(tp) && !tp.IsInterface ? tp.GetField("RTTI_FULLCLASSNAME") : null;
                // The constructor lambda runs only inside CreateInstance, so a type without a
                // public parameterless constructor fails there.
                if (field != null) Register((string)field.GetValue(null), () => Activator.CreateInstance(tp));
            }
        }

        public MatchStateStruct() {}


        public static void Register(string id, Func<object> ctor) { __ctors[id] = ctor; }

        public static object CreateInstance(string id)
        {
            Func<object> ctor;
            // For "net.sylerex.services.rush.MatchState.Struct" this returns a new
            // MatchStateStruct; unknown names throw a plain Exception.
            if (!__ctors.TryGetValue(id, out ctor)) throw new Exception("Unknown class name: " + id + " for interface MatchState.");
            return ctor();
        }
    }

    public class MatchStateStruct_JsonNetConverter : JsonNetConverter<MatchStateStruct>
    {
        public override void WriteJson(JsonWriter writer, MatchStateStruct v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WriteEndObject();
        }

        public override MatchStateStruct ReadJson(JsonReader reader, Type objectType, MatchStateStruct existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // Skip consumes the whole value so the reader ends past it.
            reader.Skip();
            return new MatchStateStruct();
        }
    }
}
