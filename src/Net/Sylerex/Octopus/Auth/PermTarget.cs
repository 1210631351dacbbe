/*
 * Declares PermTarget as a type that carries no fields, only its type-name constants. Its
 * converter emits {} and, when reading, discards whatever value is present and returns a new
 * instance.
 */
using System;
using IRT.Marshaller;
using Newtonsoft.Json;

namespace Net.Sylerex.Octopus.Auth
{
    [JsonConverter(typeof(PermTarget_JsonNetConverter))]
    public class PermTarget
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.auth";
        public static readonly string RTTI_CLASSNAME = "PermTarget";
        /// <summary>
        /// The package plus "." plus the class name gives this string, and GetFullClassName returns
        /// it.
        /// </summary>
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.auth.PermTarget";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        public PermTarget() {}

    }

    public class PermTarget_JsonNetConverter : JsonNetConverter<PermTarget>
    {
        public override void WriteJson(JsonWriter writer, PermTarget v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WriteEndObject();
        }

        public override PermTarget ReadJson(JsonReader reader, Type objectType, PermTarget existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // The reader has to move past the entire value, children included, or the caller would
            // go on reading inside it; the content itself is ignored.
            reader.Skip();
            return new PermTarget();
        }
    }
}
