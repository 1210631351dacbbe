/*
 * Perms holds nothing but its type-name constants. Its converter writes an empty object, and when
 * reading it skips any incoming value and returns a new Perms.
 */
using System;
using IRT.Marshaller;
using Newtonsoft.Json;

namespace Net.Sylerex.Octopus.Auth
{
    [JsonConverter(typeof(Perms_JsonNetConverter))]
    public class Perms
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.auth";
        public static readonly string RTTI_CLASSNAME = "Perms";
        /// <summary>
        /// Equals RTTI_PACKAGE + "." + RTTI_CLASSNAME, and is what GetFullClassName reports.
        /// </summary>
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.auth.Perms";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        public Perms() {}

    }

    public class Perms_JsonNetConverter : JsonNetConverter<Perms>
    {
        public override void WriteJson(JsonWriter writer, Perms v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WriteEndObject();
        }

        public override Perms ReadJson(JsonReader reader, Type objectType, Perms existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // Skipping advances past the whole token tree so that the outer reader stays aligned;
            // any properties sent are lost.
            reader.Skip();
            return new Perms();
        }
    }
}
