/*
 * Reads and writes the plain struct as a flat object with provider and id as text, the same body
 * the polymorphic converter places under its wrapper key. Reading ignores existingValue and
 * returns a new struct.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using IRT;
using IRT.Marshaller;
using Net.Sylerex.Services.Bookkeeper;
namespace  Net.Sylerex.Services.Bookkeeper {
public class PaymentValidationBaseStruct_JsonNetConverter : JsonNetConverter<PaymentValidationBaseStruct>
{
    public PaymentValidationBaseStruct_JsonNetConverter() {}

    public override void WriteJson(JsonWriter writer, PaymentValidationBaseStruct v, JsonSerializer serializer)
    {
        writer.WriteStartObject();
        // Provider is written through ToString and read back through StoreHelpers.From.
        writer.WritePropertyName("provider"); writer.WriteValue(v.Provider.ToString());
        writer.WritePropertyName("id"); writer.WriteValue(v.Id.ToString());
        writer.WriteEndObject();
    }
    public override PaymentValidationBaseStruct ReadJson(JsonReader reader, Type objectType, PaymentValidationBaseStruct existingValue, bool hasExistingValue, JsonSerializer serializer)
    {
        JObject obj = JObject.Load(reader);
        return new PaymentValidationBaseStruct(
            StoreHelpers.From(obj["provider"].Value<string>()),
            PaymentID.From(obj["id"].Value<string>())
        );
    }
}
} // package net.sylerex.services.bookkeeper
