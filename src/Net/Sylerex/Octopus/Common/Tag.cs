/*
 * Defines a Tag that carries no fields in this form. The converter writes it as an empty object
 * and, when reading, skips the entire incoming value and returns a new Tag, so any data inside a
 * tag in the input is dropped.
 */
using System;
using IRT.Marshaller;
using Newtonsoft.Json;

namespace Net.Sylerex.Octopus.Common
{
    [JsonConverter(typeof(Tag_JsonNetConverter))]
    public class Tag
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.common";
        public static readonly string RTTI_CLASSNAME = "Tag";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.common.Tag";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        public Tag() {}

    }

    public class Tag_JsonNetConverter : JsonNetConverter<Tag>
    {
        public override void WriteJson(JsonWriter writer, Tag v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WriteEndObject();
        }

        public override Tag ReadJson(JsonReader reader, Type objectType, Tag existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // Skip advances past the whole value, nested members included, so the reader ends
            // after it.
            reader.Skip();
            return new Tag();
        }
    }
}
