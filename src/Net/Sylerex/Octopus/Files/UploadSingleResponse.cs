/*
 * Carries the FileID returned for one upload and maps it to and from a JSON object with a single
 * "file" property. The class only holds the value. Its converter writes {"file": ...} by handing
 * the FileID to the serializer, so FileID's own JSON form is used inside, and it reads the value
 * back the same way.
 */
using System;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Net.Sylerex.Octopus.Files
{
    [JsonConverter(typeof(UploadSingleResponse_JsonNetConverter))]
    public class UploadSingleResponse
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.files";
        public static readonly string RTTI_CLASSNAME = "UploadSingleResponse";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.files.UploadSingleResponse";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        public UploadSingleResponse() {}
        public UploadSingleResponse(FileID file) { File = file; }

        public FileID File { get; set; }
    }

    public class UploadSingleResponse_JsonNetConverter : JsonNetConverter<UploadSingleResponse>
    {
        public override void WriteJson(JsonWriter writer, UploadSingleResponse v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WritePropertyName("file"); serializer.Serialize(writer, v.File);
            writer.WriteEndObject();
        }

        public override UploadSingleResponse ReadJson(JsonReader reader, Type objectType, UploadSingleResponse existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // The whole object is loaded before the lookup, so "file" may sit anywhere among the
            // properties, and any other properties are ignored.
            var jo = JObject.Load(reader);
            return new UploadSingleResponse(jo["file"].ToObject<FileID>(serializer));
        }
    }
}
