/*
 * Stands for a promotions record with no fields. Its JSON form is the empty object in both
 * directions: WriteJson emits {} and ReadJson skips the value under the reader. Any keys a sender
 * includes therefore vanish on reading. The Get methods report the static RTTI names.
 */
using System;
using IRT.Marshaller;
using Newtonsoft.Json;

namespace Net.Sylerex.Octopus.Apps
{
    [JsonConverter(typeof(AppEntityEnvironmentPromotions_JsonNetConverter))]
    public class AppEntityEnvironmentPromotions
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.apps";
        public static readonly string RTTI_CLASSNAME = "AppEntityEnvironmentPromotions";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.apps.AppEntityEnvironmentPromotions";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        public AppEntityEnvironmentPromotions() {}

    }

    public class AppEntityEnvironmentPromotions_JsonNetConverter : JsonNetConverter<AppEntityEnvironmentPromotions>
    {
        public override void WriteJson(JsonWriter writer, AppEntityEnvironmentPromotions v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WriteEndObject();
        }

        public override AppEntityEnvironmentPromotions ReadJson(JsonReader reader, Type objectType, AppEntityEnvironmentPromotions existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // For input such as {"a": {"b": 1}}, Skip advances to the closing brace of the outer
            // object, and the returned instance holds none of that content.
            reader.Skip();
            return new AppEntityEnvironmentPromotions();
        }
    }
}
