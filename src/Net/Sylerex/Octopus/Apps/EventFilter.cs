/*
 * Maps an event filter's numeric id to and from {"id": n}. The id is written directly as a JSON
 * number and read back as a long without going through the serializer, so serializer settings and
 * converters never touch it.
 */
using System;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Net.Sylerex.Octopus.Apps
{
    /// <summary>
    /// An event an event filter node waits for: the analytics (or local) event of that id.
    /// </summary>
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
        public EventFilter(long id) { Id = id; }

        public long Id { get; set; }
    }

    public class EventFilter_JsonNetConverter : JsonNetConverter<EventFilter>
    {
        public override void WriteJson(JsonWriter writer, EventFilter v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WritePropertyName("id"); writer.WriteValue(v.Id);
            writer.WriteEndObject();
        }

        public override EventFilter ReadJson(JsonReader reader, Type objectType, EventFilter existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // The "id" key must be present and hold a value convertible to long. Extra keys are
            // ignored, since only "id" is read.
            return new EventFilter(JObject.Load(reader)["id"].Value<long>());
        }
    }
}
