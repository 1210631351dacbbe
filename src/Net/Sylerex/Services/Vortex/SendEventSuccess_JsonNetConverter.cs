/*
 * Converts SendEventSuccess to and from {"eventId": ..., "unknownFields": [...]}. Both keys are
 * always written. On reading, the array is turned back into a new list of strings, for example
 * {"eventId":"e1","unknownFields":["a","b"]} gives EventId "e1" and a list holding "a" and "b".
 */
using System;
using System.Collections.Generic;
using IRT;
using Newtonsoft.Json.Linq;

namespace Net.Sylerex.Services.Vortex {
	public class SendEventSuccess_JsonNetConverter: IRT.Marshaller.JsonNetConverter<SendEventSuccess> {

        public SendEventSuccess_JsonNetConverter() { }

        public override void WriteJson(Newtonsoft.Json.JsonWriter writer, SendEventSuccess v, Newtonsoft.Json.JsonSerializer serializer) {
            writer.WriteStartObject();
            writer.WritePropertyName("eventId");
            writer.WriteValue(v.EventId);
            writer.WritePropertyName("unknownFields");
            // The array is always written, even when it is empty, so the reader can expect the key
            // to be present.
            writer.WriteStartArray();
            foreach (var item in v.UnknownFields) {
                writer.WriteValue(item);
            }
            writer.WriteEndArray();
            writer.WriteEndObject();

        }

        public override SendEventSuccess ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, SendEventSuccess existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer) {

            var jsonObject = Newtonsoft.Json.Linq.JObject.Load(reader);
    		var unknownFieldsList = new List<string>();
            // A missing key gives null, and the foreach then throws NullReferenceException. A
            // non-array value makes the cast throw.
            foreach (var item in (Newtonsoft.Json.Linq.JArray) jsonObject["unknownFields"]) {
                var unknownFieldsItemValue = item.Value<String>();
                unknownFieldsList.Add(unknownFieldsItemValue);
            }

            return new SendEventSuccess(jsonObject["eventId"].Value<String>(), unknownFieldsList);
        }
    }
}
