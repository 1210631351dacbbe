/*
 * Defines an empty response body for a single download. Its converter always writes {} and, when
 * reading, consumes and discards the incoming value whatever its shape, returning a new instance,
 * so a round trip keeps no data.
 */
using System;
using IRT.Marshaller;
using Newtonsoft.Json;

namespace Net.Sylerex.Octopus.Files
{
    [JsonConverter(typeof(DownloadSingleResponse_JsonNetConverter))]
    public class DownloadSingleResponse
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.files";
        public static readonly string RTTI_CLASSNAME = "DownloadSingleResponse";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.files.DownloadSingleResponse";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        public DownloadSingleResponse() {}

    }

    public class DownloadSingleResponse_JsonNetConverter : JsonNetConverter<DownloadSingleResponse>
    {
        public override void WriteJson(JsonWriter writer, DownloadSingleResponse v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WriteEndObject();
        }

        public override DownloadSingleResponse ReadJson(JsonReader reader, Type objectType, DownloadSingleResponse existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // Skip consumes the current value along with anything nested in it, so the surrounding
            // read carries on after the value rather than inside it.
            reader.Skip();
            return new DownloadSingleResponse();
        }
    }
}
