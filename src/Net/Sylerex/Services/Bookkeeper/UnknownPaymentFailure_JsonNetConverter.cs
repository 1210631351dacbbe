/*
 * Handles UnknownPaymentFailure in JSON as a field-free object: output is always {} and input of
 * any shape becomes a new default instance.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using IRT.Transport;
using IRT.Marshaller;

namespace Net.Sylerex.Services.Bookkeeper
{
    public class UnknownPaymentFailure_JsonNetConverter : JsonNetConverter<UnknownPaymentFailure>
    {
        public UnknownPaymentFailure_JsonNetConverter()
        {
        }

        override public void WriteJson(JsonWriter writer, UnknownPaymentFailure v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WriteEndObject();
        }

        override public UnknownPaymentFailure ReadJson(JsonReader reader, Type objectType, UnknownPaymentFailure existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // The incoming value is skipped whole, nested members included, so the reader ends on
            // its last token; its content never reaches the returned object.
            reader.Skip();
            return new UnknownPaymentFailure();
        }
    }
}
