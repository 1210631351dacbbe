/*
 * ScoreStruct is the concrete Score holding a long Value. Its static side also serves as the
 * name-to-constructor registry that Score's converter reads from. The static constructor fills
 * that registry by reflection before any Register or CreateInstance call runs, and Register can
 * add or replace entries later. Its own converter writes only {"value": n}, without the type-name
 * wrapper that Score's converter adds.
 */
using System;
using System.Collections.Generic;
using IRT;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Net.Sylerex.Services.Clerk
{
    [JsonConverter(typeof(ScoreStruct_JsonNetConverter))]
    public class ScoreStruct : Score, IRTTI
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.clerk.Score";
        public static readonly string RTTI_CLASSNAME = "Struct";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.clerk.Score.Struct";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        /// <summary>
        /// Keys are full class names. A second Register with the same name replaces the earlier
        /// constructor, so the last one wins.
        /// </summary>
        private static readonly Dictionary<string, Func<object>> __ctors = new Dictionary<string, Func<object>>();

        /// <summary>
        /// Registers every class of this assembly that implements Score and names itself in RTTI_FULLCLASSNAME.
        /// </summary>
        static ScoreStruct()
        {
            foreach (var tp in typeof(Score).Assembly.GetTypes())
            {
                // GetField finds only a public field with exactly this name. Interfaces, types
                // that don't implement Score, and classes without the field are skipped.
                // ScoreStruct itself qualifies, so its own name maps to new ScoreStruct().
                var field = typeof(Score).IsAssignableFrom(tp) && !tp.IsInterface ? tp.GetField("RTTI_FULLCLASSNAME") : null;
                // GetValue(null) reads the static field. Each lambda captures its own loop
                // variable tp, so each entry builds its own type.
                if (field != null) Register((string)field.GetValue(null), () => Activator.CreateInstance(tp));
            }
        }

        public ScoreStruct() {}
        public ScoreStruct(long value) { Value = value; }

        public long Value { get; set; }

        public static void Register(string id, Func<object> ctor) { __ctors[id] = ctor; }

        public static object CreateInstance(string id)
        {
            Func<object> ctor;
            // An unregistered name throws rather than returning null. For example, "Foo" gives
            // "Unknown class name: Foo for interface Score."
            if (!__ctors.TryGetValue(id, out ctor)) throw new Exception("Unknown class name: " + id + " for interface Score.");
            return ctor();
        }
    }

    public class ScoreStruct_JsonNetConverter : JsonNetConverter<ScoreStruct>
    {
        public override void WriteJson(JsonWriter writer, ScoreStruct v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            // For example, new ScoreStruct(5) writes {"value":5}.
            writer.WritePropertyName("value"); writer.WriteValue(v.Value);
            writer.WriteEndObject();
        }

        public override ScoreStruct ReadJson(JsonReader reader, Type objectType, ScoreStruct existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var jo = JObject.Load(reader);
            // Expects "value" as a JSON integer directly in the object, with no class-name wrapper
            // around it.
            return new ScoreStruct(jo["value"].Value<long>());
        }
    }
}
