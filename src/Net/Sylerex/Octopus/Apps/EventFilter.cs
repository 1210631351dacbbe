using System;
using IRT.Marshaller;
using Newtonsoft.Json;

namespace Net.Sylerex.Octopus.Apps
{
    [JsonConverter(typeof(EventFilter_JsonNetConverter))]
    public class EventFilter
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.apps";
        public static readonly string RTTI_CLASSNAME = "EventFilter";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.apps.EventFilter";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        public EventFilter() {}

    }

    public class EventFilter_JsonNetConverter : JsonNetConverter<EventFilter>
    {
        public override void WriteJson(JsonWriter writer, EventFilter v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WriteEndObject();
        }

        public override EventFilter ReadJson(JsonReader reader, Type objectType, EventFilter existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            reader.Skip();
            return new EventFilter();
        }
    }
}
