/*
 * Defines a response that holds a list of Files and maps it to {"all": [...]}. Each element goes
 * through File's converter, so a list with ids 1 and 2 is written as
 * {"all":[{"id":"FileID#1"},{"id":"FileID#2"}]} and read back into a new list in the same order.
 */
using System;
using System.Collections.Generic;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Net.Sylerex.Octopus.Files
{
    [JsonConverter(typeof(FilesResponse_JsonNetConverter))]
    public class FilesResponse
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.files";
        public static readonly string RTTI_CLASSNAME = "FilesResponse";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.files.FilesResponse";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        /// <summary>
        /// The default constructor starts with an empty list so that All is not null; the other
        /// constructor keeps the list it is given, null included.
        /// </summary>
        public FilesResponse() { All = new List<File>(); }
        public FilesResponse(List<File> all) { All = all; }

        public List<File> All { get; set; }
    }

    public class FilesResponse_JsonNetConverter : JsonNetConverter<FilesResponse>
    {
        public override void WriteJson(JsonWriter writer, FilesResponse v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WritePropertyName("all"); serializer.Serialize(writer, v.All);
            writer.WriteEndObject();
        }

        public override FilesResponse ReadJson(JsonReader reader, Type objectType, FilesResponse existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var jo = JObject.Load(reader);
            // A missing "all" key leaves jo["all"] null, so the call on it fails.
            return new FilesResponse(jo["all"].ToObject<List<File>>(serializer));
        }
    }
}
