/*
 * Represents a batch operation response with no fields, so its JSON is always an empty object and
 * reading it always yields a new, empty instance.
 */
using System;
using IRT.Marshaller;
using Newtonsoft.Json;

namespace Net.Sylerex.Services.Bookkeeper
{
    [JsonConverter(typeof(BatchOperationResponse_JsonNetConverter))]
    public class BatchOperationResponse
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.bookkeeper";
        public static readonly string RTTI_CLASSNAME = "BatchOperationResponse";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.bookkeeper.BatchOperationResponse";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        public BatchOperationResponse() {}

    }

    public class BatchOperationResponse_JsonNetConverter : JsonNetConverter<BatchOperationResponse>
    {
        public override void WriteJson(JsonWriter writer, BatchOperationResponse v, JsonSerializer serializer)
        {
            // No member of v is written, so the result is {} for every instance.
            writer.WriteStartObject();
            writer.WriteEndObject();
        }

        public override BatchOperationResponse ReadJson(JsonReader reader, Type objectType, BatchOperationResponse existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // The incoming value is skipped whole, nested content included, so extra keys are
            // dropped and the reader continues after it.
            reader.Skip();
            return new BatchOperationResponse();
        }
    }
}
