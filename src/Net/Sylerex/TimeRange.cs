/*
 * Carries no data beyond its RTTI names. It is written as an empty JSON object and read back as a
 * new instance.
 */
using System;
using IRT.Marshaller;
using Newtonsoft.Json;

namespace Net.Sylerex
{
    [JsonConverter(typeof(TimeRange_JsonNetConverter))]
    public class TimeRange
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex";
        public static readonly string RTTI_CLASSNAME = "TimeRange";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.TimeRange";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        public TimeRange() {}

    }

    public class TimeRange_JsonNetConverter : JsonNetConverter<TimeRange>
    {
        public override void WriteJson(JsonWriter writer, TimeRange v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WriteEndObject();
        }

        public override TimeRange ReadJson(JsonReader reader, Type objectType, TimeRange existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // Skip moves the reader past the whole value, whatever it holds. Any fields sent by
            // the other side are dropped, and the rest of the stream stays in step.
            reader.Skip();
            return new TimeRange();
        }
    }
}
