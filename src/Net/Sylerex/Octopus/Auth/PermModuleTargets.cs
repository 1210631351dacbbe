/*
 * Defines PermModuleTargets as a type with no data beyond its type-name constants. Its converter
 * always writes an empty JSON object and reads any JSON value back as a fresh, empty instance.
 */
using System;
using IRT.Marshaller;
using Newtonsoft.Json;

namespace Net.Sylerex.Octopus.Auth
{
    [JsonConverter(typeof(PermModuleTargets_JsonNetConverter))]
    public class PermModuleTargets
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.auth";
        public static readonly string RTTI_CLASSNAME = "PermModuleTargets";
        /// <summary>
        /// The full name is the package and the class name joined by a dot, and GetFullClassName
        /// returns it.
        /// </summary>
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.auth.PermModuleTargets";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        public PermModuleTargets() {}

    }

    public class PermModuleTargets_JsonNetConverter : JsonNetConverter<PermModuleTargets>
    {
        public override void WriteJson(JsonWriter writer, PermModuleTargets v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WriteEndObject();
        }

        public override PermModuleTargets ReadJson(JsonReader reader, Type objectType, PermModuleTargets existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // Skip consumes the whole current value, nested content included, so the enclosing
            // parse resumes after it; whatever that value held is dropped.
            reader.Skip();
            return new PermModuleTargets();
        }
    }
}
