/*
 * Defines a file record identified by a FileID and maps it to {"id": …}. The id is passed to the
 * serializer in both directions, so FileID's own converter turns it into a single string such as
 * "FileID#42" and parses it back.
 */
using System;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Net.Sylerex.Octopus.Files
{
    [JsonConverter(typeof(File_JsonNetConverter))]
    public class File
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.files";
        public static readonly string RTTI_CLASSNAME = "File";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.files.File";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        public File() {}
        public File(FileID id) { Id = id; }

        public FileID Id { get; set; }
    }

    public class File_JsonNetConverter : JsonNetConverter<File>
    {
        public override void WriteJson(JsonWriter writer, File v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            // The id is written as one string value, not as a nested object.
            writer.WritePropertyName("id"); serializer.Serialize(writer, v.Id);
            writer.WriteEndObject();
        }

        public override File ReadJson(JsonReader reader, Type objectType, File existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var jo = JObject.Load(reader);
            // Calling ToObject with the serializer keeps FileID's converter in use; the
            // constructor then stores the parsed id unchanged.
            return new File(jo["id"].ToObject<FileID>(serializer));
        }
    }
}
