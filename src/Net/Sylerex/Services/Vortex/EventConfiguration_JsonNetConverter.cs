/*
 * Converts EventConfiguration to and from a JSON object that holds a "topic" string and an
 * optional "expireAfter" duration. The write and read sides agree that a null expiry is left out
 * of the output and read back as null. The topic is always written and is read without a presence
 * check.
 */
using System;
using IRT;
using Newtonsoft.Json.Linq;


using Net.Sylerex.Services.Shared;

namespace Net.Sylerex.Services.Vortex {
	public class EventConfiguration_JsonNetConverter: IRT.Marshaller.JsonNetConverter<EventConfiguration> {

        public EventConfiguration_JsonNetConverter() { }

        public override void WriteJson(Newtonsoft.Json.JsonWriter writer, EventConfiguration v, Newtonsoft.Json.JsonSerializer serializer) {
            writer.WriteStartObject();
            writer.WritePropertyName("topic");
            writer.WriteValue(v.Topic);
            // The "expireAfter" key is written only when there is a value, so an event with no
            // expiry becomes {"topic":"t"} with no null entry.
            if (v.ExpireAfter != null) {
                writer.WritePropertyName("expireAfter");
                serializer.Serialize(writer, v.ExpireAfter);
            }
            writer.WriteEndObject();
        }

        public override EventConfiguration ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, EventConfiguration existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer) {
            var jsonObject = Newtonsoft.Json.Linq.JObject.Load(reader);
            TgDuration expireAfterValue = null;
            // Both a missing key and an explicit JSON null give a null expiry. Otherwise a fresh
            // TgDuration is filled in place by the serializer.
            if (jsonObject["expireAfter"] != null && jsonObject["expireAfter"].Type != Newtonsoft.Json.Linq.JTokenType.Null) {
                expireAfterValue = new TgDuration();
                serializer.Populate(jsonObject["expireAfter"].CreateReader(), expireAfterValue);
            }

            return new EventConfiguration(jsonObject["topic"].Value<String>(), expireAfterValue);
        }
    }
}
