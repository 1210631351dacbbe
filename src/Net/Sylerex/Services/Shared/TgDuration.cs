/*
 * Placeholder type with no fields. The converter always writes {}. When reading, it skips the
 * incoming value, however large, and hands back a fresh TgDuration, so any data sent for it is
 * lost.
 */
using System;
using IRT.Marshaller;
using Newtonsoft.Json;

namespace Net.Sylerex.Services.Shared
{
    [JsonConverter(typeof(TgDuration_JsonNetConverter))]
    public class TgDuration
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.shared";
        public static readonly string RTTI_CLASSNAME = "TgDuration";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.shared.TgDuration";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        public TgDuration() {}

    }

    public class TgDuration_JsonNetConverter : JsonNetConverter<TgDuration>
    {
        public override void WriteJson(JsonWriter writer, TgDuration v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WriteEndObject();
        }

        public override TgDuration ReadJson(JsonReader reader, Type objectType, TgDuration existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // Skip advances past the entire value, nested objects included, so the next read in
            // the enclosing object starts at the following token.
            reader.Skip();
            return new TgDuration();
        }
    }
}
