/*
 * Defines the result of a batch upload as a list of FileIDs and maps it to {"all": [...]}. Each id
 * goes through FileID's converter, so ids 3 and 9 are written as {"all":["FileID#3","FileID#9"]},
 * a plain array of strings, and are parsed back by FileID.From in the same order.
 */
using System;
using System.Collections.Generic;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Net.Sylerex.Octopus.Files
{
    [JsonConverter(typeof(UploadBatchResponse_JsonNetConverter))]
    public class UploadBatchResponse
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.files";
        public static readonly string RTTI_CLASSNAME = "UploadBatchResponse";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.files.UploadBatchResponse";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        /// <summary>
        /// All starts as an empty list after default construction; the other constructor keeps its
        /// argument as given.
        /// </summary>
        public UploadBatchResponse() { All = new List<FileID>(); }
        public UploadBatchResponse(List<FileID> all) { All = all; }

        public List<FileID> All { get; set; }
    }

    public class UploadBatchResponse_JsonNetConverter : JsonNetConverter<UploadBatchResponse>
    {
        public override void WriteJson(JsonWriter writer, UploadBatchResponse v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WritePropertyName("all"); serializer.Serialize(writer, v.All);
            writer.WriteEndObject();
        }

        public override UploadBatchResponse ReadJson(JsonReader reader, Type objectType, UploadBatchResponse existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var jo = JObject.Load(reader);
            // Any entry without the "FileID#" prefix makes FileID.From throw, which fails the
            // whole read.
            return new UploadBatchResponse(jo["all"].ToObject<List<FileID>>(serializer));
        }
    }
}
