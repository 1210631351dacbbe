/*
 * Reads Experiment objects with their dates kept as DateTimeOffset, and does not support writing.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SyleRex.TG.Bundles.Experiments;
using Newtonsoft.Json.Serialization;

namespace SyleRex.TG.Json
{
    /**
     * Experiment
     */
    public class ExperimentParser : JsonConverter
	{
        public override bool CanWrite { get { return false; } }
        public override bool CanConvert(Type objectType)
        {
            return typeof(Experiment).IsAssignableFrom(objectType);
        }

        public ExperimentParser()
        {
            
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // Set before loading so that date strings become DateTimeOffset tokens. The setting
            // stays on the reader after this call.
            reader.DateParseHandling = DateParseHandling.DateTimeOffset;
            var jo = JObject.Load(reader);
            // Uses a default serializer rather than the one passed in, so that serializer's
            // converters and settings do not apply. The result is always a plain Experiment, even
            // when objectType is derived.
            return jo.ToObject<Experiment>();
        }
    }
}
