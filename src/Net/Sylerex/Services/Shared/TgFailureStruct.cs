/*
 * Acts both as an empty concrete TgFailure and as the registry that maps full class names to
 * constructors for the TgFailure converter. The static constructor fills the registry by
 * reflection before any other static member of this class is used. Register can then add or
 * replace entries. Its own converter always writes {} and skips input on read.
 */
using System;
using System.Collections.Generic;
using IRT;
using IRT.Marshaller;
using Newtonsoft.Json;

namespace Net.Sylerex.Services.Shared
{
    [JsonConverter(typeof(TgFailureStruct_JsonNetConverter))]
    public class TgFailureStruct : TgFailure, IRTTI
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.shared.TgFailure";
        public static readonly string RTTI_CLASSNAME = "Struct";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.shared.TgFailure.Struct";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        /// <summary>
        /// Shared, process-wide state keyed by full class name. Register assigns by index, so a
        /// second registration under the same name replaces the first.
        /// </summary>
        private static readonly Dictionary<string, Func<object>> __ctors = new Dictionary<string, Func<object>>();

        /// <summary>
        /// Registers every class of this assembly that implements TgFailure and names itself in RTTI_FULLCLASSNAME.
        /// </summary>
        static TgFailureStruct()
        {
            foreach (var tp in typeof(TgFailure).Assembly.GetTypes())
            {
                // Interfaces are excluded because they cannot be instantiated. GetField finds only
                // a public field, so an implementing class without a public RTTI_FULLCLASSNAME is
                // skipped. This class itself qualifies and is registered under
                // "net.sylerex.services.shared.TgFailure.Struct".
                var field = typeof(TgFailure).IsAssignableFrom(tp) && !tp.IsInterface ? tp.GetField("RTTI_FULLCLASSNAME") : null;
                // The lambda captures the per-iteration loop variable, so each entry creates its
                // own type. Activator.CreateInstance runs only when CreateInstance is called, and
                // it needs a public parameterless constructor at that point.
                if (field != null) Register((string)field.GetValue(null), () => Activator.CreateInstance(tp));
            }
        }

        public TgFailureStruct() {}


        public static void Register(string id, Func<object> ctor) { __ctors[id] = ctor; }

        public static object CreateInstance(string id)
        {
            Func<object> ctor;
            // An unregistered name throws a plain Exception that names both the id and the
            // interface, and no instance is created.
            if (!__ctors.TryGetValue(id, out ctor)) throw new Exception("Unknown class name: " + id + " for interface TgFailure.");
            return ctor();
        }
    }

    public class TgFailureStruct_JsonNetConverter : JsonNetConverter<TgFailureStruct>
    {
        public override void WriteJson(JsonWriter writer, TgFailureStruct v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WriteEndObject();
        }

        public override TgFailureStruct ReadJson(JsonReader reader, Type objectType, TgFailureStruct existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // Input is skipped entirely, so any properties inside the value are discarded.
            reader.Skip();
            return new TgFailureStruct();
        }
    }
}
