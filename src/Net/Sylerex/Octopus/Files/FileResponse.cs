/*
 * Defines a response that holds one File and maps it to {"file": …}. The file goes through the
 * serializer in both directions, so File's converter, and in turn FileID's, handles the nested
 * content; for example, a File with id 7 is written as {"file":{"id":"FileID#7"}}.
 */
using System;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Net.Sylerex.Octopus.Files
{
    [JsonConverter(typeof(FileResponse_JsonNetConverter))]
    public class FileResponse
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.files";
        public static readonly string RTTI_CLASSNAME = "FileResponse";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.files.FileResponse";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        public FileResponse() {}
        public FileResponse(File file) { File = file; }

        public File File { get; set; }
    }

    public class FileResponse_JsonNetConverter : JsonNetConverter<FileResponse>
    {
        public override void WriteJson(JsonWriter writer, FileResponse v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            // A null File is written as JSON null.
            writer.WritePropertyName("file"); serializer.Serialize(writer, v.File);
            writer.WriteEndObject();
        }

        public override FileResponse ReadJson(JsonReader reader, Type objectType, FileResponse existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var jo = JObject.Load(reader);
            // A missing "file" key makes jo["file"] null, so ToObject is called on null and fails.
            return new FileResponse(jo["file"].ToObject<File>(serializer));
        }
    }
}
