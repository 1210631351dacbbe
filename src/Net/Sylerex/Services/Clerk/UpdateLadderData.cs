/*
 * UpdateLadderData carries no data, only its fixed type-name constants. Its converter always
 * writes an empty object {}. On read, it skips the entire incoming value and returns a new
 * instance, so whatever the JSON holds is dropped and the result is always the same empty object.
 */
using System;
using IRT.Marshaller;
using Newtonsoft.Json;

namespace Net.Sylerex.Services.Clerk
{
    [JsonConverter(typeof(UpdateLadderData_JsonNetConverter))]
    public class UpdateLadderData
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.clerk";
        public static readonly string RTTI_CLASSNAME = "UpdateLadderData";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.clerk.UpdateLadderData";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        public UpdateLadderData() {}

    }

    public class UpdateLadderData_JsonNetConverter : JsonNetConverter<UpdateLadderData>
    {
        public override void WriteJson(JsonWriter writer, UpdateLadderData v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WriteEndObject();
        }

        public override UpdateLadderData ReadJson(JsonReader reader, Type objectType, UpdateLadderData existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // Skip passes over the current token and everything nested in it, leaving the reader
            // at the next sibling. For example, {"a":1,"b":{}} is consumed as one unit.
            reader.Skip();
            return new UpdateLadderData();
        }
    }
}
