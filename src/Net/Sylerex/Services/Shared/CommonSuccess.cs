/*
 * Signals success without any data. The converter always writes the empty object {}. On reading it
 * skips whatever token is present and returns a new instance, so any properties the other side
 * includes are thrown away rather than rejected.
 */
using System;
using IRT.Marshaller;
using Newtonsoft.Json;

namespace Net.Sylerex.Services.Shared
{
    [JsonConverter(typeof(CommonSuccess_JsonNetConverter))]
    public class CommonSuccess
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.shared";
        public static readonly string RTTI_CLASSNAME = "CommonSuccess";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.shared.CommonSuccess";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        public CommonSuccess() {}

    }

    public class CommonSuccess_JsonNetConverter : JsonNetConverter<CommonSuccess>
    {
        public override void WriteJson(JsonWriter writer, CommonSuccess v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WriteEndObject();
        }

        public override CommonSuccess ReadJson(JsonReader reader, Type objectType, CommonSuccess existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // Skip consumes the whole current value, including any nested content, so the caller's
            // reader ends just past it; without this the surrounding read would resume inside the
            // object.
            reader.Skip();
            return new CommonSuccess();
        }
    }
}
