/*
 * Write-only Json.NET converter for the request queue (CanRead is false, so Json.NET does not call
 * ReadJson): it emits a JSON array holding only the requests whose IsSerializable returns true, in
 * queue order.
 */
using IRT.Marshaller;
using Newtonsoft.Json;
using System.Collections.Generic;
using System;

namespace SyleRex.TG.Mediator.Bookkeeper
{
    public class BookkeeperQueueSerializer : JsonNetConverter<List<BookkeeperQueueRequestBase>>
    {
        public override bool CanRead
        {
            get
            {
                return false;
            }
        }

        public override void WriteJson(JsonWriter writer, List<BookkeeperQueueRequestBase> value, JsonSerializer serializer)
        {
            writer.WriteStartArray();

            for(int i = 0; i < value.Count; i++)
            {
                var request = value[i];
                // Non-serializable requests are dropped from the output; for a queue [A
                // serializable, B not, C serializable] the array holds A then C.
                if (request.IsSerializable())
                {
                    serializer.Serialize(writer, value[i]);
                }
            }

            writer.WriteEndArray();
        }

        public override List<BookkeeperQueueRequestBase> ReadJson(JsonReader reader, Type objectType, List<BookkeeperQueueRequestBase> existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            throw new System.NotImplementedException();
        }
    }
}
