/*
 * Describes how to sort files, with a SortBy field and an OrderBy direction, and maps it to JSON
 * with both enums written as their member names. ReadJson turns the names back through
 * SortByHelpers.From and OrderByHelpers.From, so the text is compared exactly; for example,
 * SortBy.Name with OrderBy.DESC becomes {"sortBy":"Name","orderBy":"DESC"}.
 */
using System;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Net.Sylerex.Octopus.Files
{
    [JsonConverter(typeof(SortFeature_JsonNetConverter))]
    public class SortFeature
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.files";
        public static readonly string RTTI_CLASSNAME = "SortFeature";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.files.SortFeature";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        public SortFeature() {}
        public SortFeature(SortBy sortBy, OrderBy orderBy) { SortBy = sortBy; OrderBy = orderBy; }

        public SortBy SortBy { get; set; }
        public OrderBy OrderBy { get; set; }
    }

    public class SortFeature_JsonNetConverter : JsonNetConverter<SortFeature>
    {
        public override void WriteJson(JsonWriter writer, SortFeature v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            // Writes names rather than numbers, which is what the helpers read back.
            writer.WritePropertyName("sortBy"); writer.WriteValue(v.SortBy.ToString());
            writer.WritePropertyName("orderBy"); writer.WriteValue(v.OrderBy.ToString());
            writer.WriteEndObject();
        }

        public override SortFeature ReadJson(JsonReader reader, Type objectType, SortFeature existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var jo = JObject.Load(reader);
            // An unknown or differently cased name, such as "desc", makes the helper throw
            // ArgumentOutOfRangeException, which fails the whole read.
            return new SortFeature(SortByHelpers.From(jo["sortBy"].Value<string>()), OrderByHelpers.From(jo["orderBy"].Value<string>()));
        }
    }
}
