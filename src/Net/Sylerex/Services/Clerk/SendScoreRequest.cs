/*
 * SendScoreRequest has no fields, only its fixed type-name constants. Its converter therefore
 * writes an empty object {} and, on read, skips whatever JSON value is present and returns a new
 * instance. Content sent by the other side is never inspected, so adding a field here requires
 * changing both converter methods.
 */
using System;
using IRT.Marshaller;
using Newtonsoft.Json;

namespace Net.Sylerex.Services.Clerk
{
    [JsonConverter(typeof(SendScoreRequest_JsonNetConverter))]
    public class SendScoreRequest
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.clerk";
        public static readonly string RTTI_CLASSNAME = "SendScoreRequest";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.clerk.SendScoreRequest";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        public SendScoreRequest() {}

    }

    public class SendScoreRequest_JsonNetConverter : JsonNetConverter<SendScoreRequest>
    {
        public override void WriteJson(JsonWriter writer, SendScoreRequest v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WriteEndObject();
        }

        public override SendScoreRequest ReadJson(JsonReader reader, Type objectType, SendScoreRequest existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // Skip consumes the current value with all its nested tokens, so the outer reader
            // stays aligned; for example, {"x":[1,2]} is fully passed over.
            reader.Skip();
            return new SendScoreRequest();
        }
    }
}
