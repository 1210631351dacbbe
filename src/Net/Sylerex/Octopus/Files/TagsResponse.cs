/*
 * Defines a response that holds a list of Tags and maps it to {"all": [...]}. Each Tag goes
 * through its own converter, which writes {} and skips input, so a list of three tags round-trips
 * as three empty objects and keeps only the count and order.
 */
using System;
using System.Collections.Generic;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Net.Sylerex.Octopus.Common;

namespace Net.Sylerex.Octopus.Files
{
    [JsonConverter(typeof(TagsResponse_JsonNetConverter))]
    public class TagsResponse
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.files";
        public static readonly string RTTI_CLASSNAME = "TagsResponse";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.files.TagsResponse";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        /// <summary>
        /// An empty list by default keeps All non-null; the list constructor stores whatever it is
        /// given, null included.
        /// </summary>
        public TagsResponse() { All = new List<Tag>(); }
        public TagsResponse(List<Tag> all) { All = all; }

        public List<Tag> All { get; set; }
    }

    public class TagsResponse_JsonNetConverter : JsonNetConverter<TagsResponse>
    {
        public override void WriteJson(JsonWriter writer, TagsResponse v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WritePropertyName("all"); serializer.Serialize(writer, v.All);
            writer.WriteEndObject();
        }

        public override TagsResponse ReadJson(JsonReader reader, Type objectType, TagsResponse existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var jo = JObject.Load(reader);
            // A missing "all" key leaves jo["all"] null, so the call fails.
            return new TagsResponse(jo["all"].ToObject<List<Tag>>(serializer));
        }
    }
}
