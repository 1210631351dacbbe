/*
 * Converts a TaskId to and from a bare JSON string: writing uses the TaskId's ToString text, and
 * reading passes the token's string to TaskId.From.
 */
using System;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Net.Sylerex.Jobot.Scheduler.Api {
    public class TaskId_JsonNetConverter : JsonNetConverter<TaskId> {
        public override void WriteJson(JsonWriter writer, TaskId value, JsonSerializer serializer){
             writer.WriteValue(value.ToString());
        }

        public override TaskId ReadJson(JsonReader reader, Type objectType, TaskId existingValue, bool hasExistingValue, JsonSerializer serializer) {
            // A token that is not a string, such as a number, makes the cast throw
            // InvalidCastException.
            return TaskId.From((string)reader.Value);
        }
    }
}
