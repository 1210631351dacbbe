/*
 * Models a single promotion as a type with no fields whose JSON is always {}. The converter writes
 * only the braces and reads by skipping the value under the reader, returning a new instance each
 * time.
 */
using System;
using IRT.Marshaller;
using Newtonsoft.Json;

namespace Net.Sylerex.Octopus.Apps
{
    [JsonConverter(typeof(AppEntityPromotion_JsonNetConverter))]
    public class AppEntityPromotion
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.apps";
        public static readonly string RTTI_CLASSNAME = "AppEntityPromotion";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.apps.AppEntityPromotion";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        public AppEntityPromotion() {}

    }

    public class AppEntityPromotion_JsonNetConverter : JsonNetConverter<AppEntityPromotion>
    {
        public override void WriteJson(JsonWriter writer, AppEntityPromotion v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WriteEndObject();
        }

        public override AppEntityPromotion ReadJson(JsonReader reader, Type objectType, AppEntityPromotion existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // The reader starts on the value's first token, and Skip consumes everything through
            // its matching end token.
            reader.Skip();
            return new AppEntityPromotion();
        }
    }
}
