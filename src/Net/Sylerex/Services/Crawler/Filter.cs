/*
 * Filter has no fields beyond its fixed type-name constants. Its converter writes every Filter as
 * an empty object {}. On read, it skips the incoming value, however nested, and returns a new
 * instance, so a list of filters round-trips only as a list of equal empty objects.
 */
using System;
using IRT.Marshaller;
using Newtonsoft.Json;

namespace Net.Sylerex.Services.Crawler
{
    [JsonConverter(typeof(Filter_JsonNetConverter))]
    public class Filter
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.crawler";
        public static readonly string RTTI_CLASSNAME = "Filter";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.crawler.Filter";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        public Filter() {}

    }

    public class Filter_JsonNetConverter : JsonNetConverter<Filter>
    {
        public override void WriteJson(JsonWriter writer, Filter v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WriteEndObject();
        }

        public override Filter ReadJson(JsonReader reader, Type objectType, Filter existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // Skip consumes the entire current value, including nested children, so reading a list
            // of Filter objects moves correctly from one element to the next.
            reader.Skip();
            return new Filter();
        }
    }
}
