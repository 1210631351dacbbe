/*
 * PortalAppPackageContent has no properties, only its fixed RTTI names. Its converter writes it as
 * an empty object and reads any JSON value back as a new, empty instance, so nothing from the
 * input survives a round trip.
 */
using System;
using IRT.Marshaller;
using Newtonsoft.Json;

namespace Net.Sylerex.Octopus.Apps
{
    [JsonConverter(typeof(PortalAppPackageContent_JsonNetConverter))]
    public class PortalAppPackageContent
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.apps";
        public static readonly string RTTI_CLASSNAME = "PortalAppPackageContent";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.apps.PortalAppPackageContent";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        public PortalAppPackageContent() {}

    }

    public class PortalAppPackageContent_JsonNetConverter : JsonNetConverter<PortalAppPackageContent>
    {
        public override void WriteJson(JsonWriter writer, PortalAppPackageContent v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            // The output is always the two-character object {}.
            writer.WriteEndObject();
        }

        public override PortalAppPackageContent ReadJson(JsonReader reader, Type objectType, PortalAppPackageContent existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // Skipping advances the reader past this value and all of its children, which keeps
            // the surrounding read aligned. Any fields in the input are dropped.
            reader.Skip();
            return new PortalAppPackageContent();
        }
    }
}
