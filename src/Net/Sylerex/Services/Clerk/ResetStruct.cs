/*
 * ResetStruct is the concrete Reset with no fields of its own. It hosts the name-to-factory table
 * that Reset_JsonNetConverter uses to turn a wrapper key back into an object. The table is filled
 * by reflection in the static constructor, which runs before Register or CreateInstance is first
 * reached, so lookups always see the scanned classes. Its own converter always writes {} and skips
 * whatever it reads.
 */
using System;
using System.Collections.Generic;
using IRT;
using IRT.Marshaller;
using Newtonsoft.Json;

namespace Net.Sylerex.Services.Clerk
{
    [JsonConverter(typeof(ResetStruct_JsonNetConverter))]
    public class ResetStruct : Reset, IRTTI
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.clerk.Reset";
        public static readonly string RTTI_CLASSNAME = "Struct";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.clerk.Reset.Struct";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        /// <summary>
        /// Maps an RTTI full class name to a factory. Register assigns through the indexer, so
        /// registering a name twice keeps the later factory.
        /// </summary>
        private static readonly Dictionary<string, Func<object>> __ctors = new Dictionary<string, Func<object>>();

        /// <summary>
        /// Registers every class of this assembly that implements Reset and names itself in RTTI_FULLCLASSNAME.
        /// </summary>
        static ResetStruct()
        {
            foreach (var tp in typeof(Reset).Assembly.GetTypes())
            {
                var field = typeof(Reset).IsAssignableFrom(tp) && !tp.IsInterface ? tp.GetField("RTTI_FULLCLASSNAME") : null;
                // ResetStruct itself matches the scan, so
                // "net.sylerex.services.clerk.Reset.Struct" maps to it. A scanned class without a
                // public parameterless constructor only fails when its factory is called.
                if (field != null) Register((string)field.GetValue(null), () => Activator.CreateInstance(tp));
            }
        }

        public ResetStruct() {}


        public static void Register(string id, Func<object> ctor) { __ctors[id] = ctor; }

        public static object CreateInstance(string id)
        {
            Func<object> ctor;
            // The exception is a plain Exception naming the unknown id. Each call runs the factory
            // again, so scanned classes come back as a new object every time.
            if (!__ctors.TryGetValue(id, out ctor)) throw new Exception("Unknown class name: " + id + " for interface Reset.");
            return ctor();
        }
    }

    public class ResetStruct_JsonNetConverter : JsonNetConverter<ResetStruct>
    {
        public override void WriteJson(JsonWriter writer, ResetStruct v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WriteEndObject();
        }

        public override ResetStruct ReadJson(JsonReader reader, Type objectType, ResetStruct existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            reader.Skip();
            return new ResetStruct();
        }
    }
}
