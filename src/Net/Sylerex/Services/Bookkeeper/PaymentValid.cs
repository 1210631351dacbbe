/*
 * Data type for a validation outcome that holds only a provider store and a payment id, plus its
 * Json.NET converter. It is one of the concrete types behind the PaymentValidationBase interface,
 * so it can be copied to and from that interface's plain struct form. Its full class name lets the
 * interface's registry create it by name.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using IRT;
using IRT.Marshaller;
using Net.Sylerex.Services.Bookkeeper;
namespace  Net.Sylerex.Services.Bookkeeper {
[JsonConverter(typeof(PaymentValid_JsonNetConverter))]
public class PaymentValid : PaymentValidationBase, IRTTI
{
    public static readonly string RTTI_PACKAGE = "net.sylerex.services.bookkeeper";
    public static readonly string RTTI_CLASSNAME = "PaymentValid";
    public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.bookkeeper.PaymentValid";


    public PaymentValid() {}
    public PaymentValid(Store provider, PaymentID id) {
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

    public Store Provider { get; set; }

    public PaymentID Id { get; set; }

    // Implement PaymentValidationBase
    public PaymentValidationBase ToPaymentValidationBase()
    {
        // The copy is a PaymentValidationBaseStruct, not a PaymentValid, so its RTTI names differ
        // from this object's.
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
}

public class PaymentValid_JsonNetConverter : JsonNetConverter<PaymentValid>
{
    public PaymentValid_JsonNetConverter() {}

    /// <summary>
    /// Writes the flat form {"provider":…,"id":…}, the same keys the struct's converter uses, so
    /// each converter can read the other's body.
    /// </summary>
    public override void WriteJson(JsonWriter writer, PaymentValid v, JsonSerializer serializer)
    {
        writer.WriteStartObject();
        writer.WritePropertyName("provider"); writer.WriteValue(v.Provider.ToString());
        writer.WritePropertyName("id"); writer.WriteValue(v.Id.ToString());
        writer.WriteEndObject();
    }
    /// <summary>
    /// existingValue is ignored and a new instance is returned each time.
    /// </summary>
    public override PaymentValid ReadJson(JsonReader reader, Type objectType, PaymentValid existingValue, bool hasExistingValue, JsonSerializer serializer)
    {
        JObject obj = JObject.Load(reader);
        return new PaymentValid(
            StoreHelpers.From(obj["provider"].Value<string>()),
            PaymentID.From(obj["id"].Value<string>())
        );
    }
}
} // package net.sylerex.services.bookkeeper
