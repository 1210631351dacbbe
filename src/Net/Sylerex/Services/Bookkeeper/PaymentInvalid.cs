/*
 * Represents the outcome of a rejected payment: the reason text plus the store and payment id it
 * concerns, seen both as a PaymentValidationBase and as a WithErrorMessage. Each of these views
 * can be copied out into its own struct object or loaded back from one, and each carries only its
 * own fields. A Json.NET converter, tied on by the attribute, writes the three values under the
 * keys cause, provider and id. It rebuilds the object from them through the three-argument
 * constructor.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using IRT;
using IRT.Marshaller;
using Net.Sylerex.Services.Bookkeeper;
namespace  Net.Sylerex.Services.Bookkeeper {
/// <summary>
/// Outcome when a payment was rejected. Cause carries the reason text.
/// </summary>
[JsonConverter(typeof(PaymentInvalid_JsonNetConverter))]
public class PaymentInvalid : PaymentValidationBase, WithErrorMessage, IRTTI
{
    public static readonly string RTTI_PACKAGE = "net.sylerex.services.bookkeeper";
    public static readonly string RTTI_CLASSNAME = "PaymentInvalid";
    public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.bookkeeper.PaymentInvalid";


    public PaymentInvalid() {}
    public PaymentInvalid(string cause, Store provider, PaymentID id) {
        this.Cause = cause;
        this.Provider = provider;
        this.Id = id;
    }

    public string GetPackageName() {
        return RTTI_PACKAGE;
    }

    public string GetClassName() {
        return RTTI_CLASSNAME;
    }

    public string GetFullClassName() {
        return RTTI_FULLCLASSNAME;
    }

    public string Cause { get; set; }

    public Store Provider { get; set; }

    public PaymentID Id { get; set; }

    // Implement PaymentValidationBase
    public PaymentValidationBase ToPaymentValidationBase()
    {
        // Only Provider and Id go into the copy; Cause belongs to the WithErrorMessage view.
        PaymentValidationBaseStruct obj = new PaymentValidationBaseStruct();
        obj.Provider = this.Provider;
        obj.Id = this.Id;
        return obj;
    }
    public void LoadPaymentValidationBase(PaymentValidationBase value)
    {
        this.Provider = value.Provider;
        this.Id = value.Id;
    }

    // Implement WithErrorMessage
    public WithErrorMessage ToWithErrorMessage()
    {
        WithErrorMessageStruct obj = new WithErrorMessageStruct();
        obj.Cause = this.Cause;
        return obj;
    }
    public void LoadWithErrorMessage(WithErrorMessage value)
    {
        this.Cause = value.Cause;
    }
}

public class PaymentInvalid_JsonNetConverter : JsonNetConverter<PaymentInvalid>
{
    public PaymentInvalid_JsonNetConverter() {}

    public override void WriteJson(JsonWriter writer, PaymentInvalid v, JsonSerializer serializer)
    {
        writer.WriteStartObject();
        writer.WritePropertyName("cause"); writer.WriteValue(v.Cause);
        // Provider and Id are stored as their ToString text, which ReadJson turns back with
        // StoreHelpers.From and PaymentID.From, so these text forms must round-trip.
        writer.WritePropertyName("provider"); writer.WriteValue(v.Provider.ToString());
        writer.WritePropertyName("id"); writer.WriteValue(v.Id.ToString());
        writer.WriteEndObject();
    }
    public override PaymentInvalid ReadJson(JsonReader reader, Type objectType, PaymentInvalid existingValue, bool hasExistingValue, JsonSerializer serializer)
    {
        // Loading the whole object first lets the three keys appear in any order.
        JObject obj = JObject.Load(reader);
        return new PaymentInvalid(
            (obj["cause"].Value<string>()),
            StoreHelpers.From(obj["provider"].Value<string>()),
            PaymentID.From(obj["id"].Value<string>())
        );
    }
}
} // package net.sylerex.services.bookkeeper
