/*
 * A closed union over three validation outcomes, each case wrapping the matching standalone data
 * type. Consumers branch on it either through the visitor interface or by casting with the
 * explicit operators. A Json.NET converter writes the union as an object keyed by a short, fixed
 * case tag, unlike the PaymentValidationBase converter, which keys on full class names resolved
 * through a registry.
 */
using System;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using IRT;
using IRT.Marshaller;
using Net.Sylerex.Services.Bookkeeper;

namespace  Net.Sylerex.Services.Bookkeeper {
[JsonConverter(typeof(PaymentValidationResult_JsonNetConverter))]
public abstract class PaymentValidationResult
{
    /// <summary>
    /// The nested case classes can still call this constructor, because nested types can access
    /// their container's private members.
    /// </summary>
    private PaymentValidationResult() {} // Make default constructor private to make this class closed for inheritance

    /// <summary>
    /// Inside this class the names PaymentValid, PaymentInvalid and PaymentUnknown mean the nested
    /// cases, so these overloads take the wrappers, not the data types. That is why the data types
    /// are written with their full namespace below.
    /// </summary>
    public interface IPaymentValidationResultVisitor
    {
        void Visit(PaymentValid visitor);
        void Visit(PaymentInvalid visitor);
        void Visit(PaymentUnknown visitor);
    }

    public abstract void Visit(IPaymentValidationResultVisitor visitor);

    public sealed class PaymentValid : PaymentValidationResult
    {
        public PaymentValid(Net.Sylerex.Services.Bookkeeper.PaymentValid value)
        {
            this.Value = value;
        }

        public Net.Sylerex.Services.Bookkeeper.PaymentValid Value { get; private set; }

        public override void Visit(IPaymentValidationResultVisitor visitor)
        {
            // this has the static type of the nested case, so overload resolution picks the
            // matching Visit at compile time without any type test.
            visitor.Visit(this);
        }

        /// <summary>
        /// Unwrapping returns the stored reference itself; wrapping builds a new case object around
        /// the given value, even a null one.
        /// </summary>
        public static explicit operator Net.Sylerex.Services.Bookkeeper.PaymentValid(PaymentValid m)
        {
            return m.Value;
        }

        public static explicit operator PaymentValid(Net.Sylerex.Services.Bookkeeper.PaymentValid m)
        {
            return new PaymentValid(m);
        }
    }

    public sealed class PaymentInvalid : PaymentValidationResult
    {
        public PaymentInvalid(Net.Sylerex.Services.Bookkeeper.PaymentInvalid value)
        {
            this.Value = value;
        }

        public Net.Sylerex.Services.Bookkeeper.PaymentInvalid Value { get; private set; }

        public override void Visit(IPaymentValidationResultVisitor visitor)
        {
            visitor.Visit(this);
        }

        public static explicit operator Net.Sylerex.Services.Bookkeeper.PaymentInvalid(PaymentInvalid m)
        {
            return m.Value;
        }

        public static explicit operator PaymentInvalid(Net.Sylerex.Services.Bookkeeper.PaymentInvalid m)
        {
            return new PaymentInvalid(m);
        }
    }

    public sealed class PaymentUnknown : PaymentValidationResult
    {
        public PaymentUnknown(Net.Sylerex.Services.Bookkeeper.PaymentUnknown value)
        {
            this.Value = value;
        }

        public Net.Sylerex.Services.Bookkeeper.PaymentUnknown Value { get; private set; }

        public override void Visit(IPaymentValidationResultVisitor visitor)
        {
            visitor.Visit(this);
        }

        public static explicit operator Net.Sylerex.Services.Bookkeeper.PaymentUnknown(PaymentUnknown m)
        {
            return m.Value;
        }

        public static explicit operator PaymentUnknown(Net.Sylerex.Services.Bookkeeper.PaymentUnknown m)
        {
            return new PaymentUnknown(m);
        }
    }
}

public class PaymentValidationResult_JsonNetConverter : JsonNetConverter<PaymentValidationResult>
{
    public PaymentValidationResult_JsonNetConverter() {}

    /// <summary>
    /// For a valid case holding provider P and id I, this writes
    /// {"PaymentValid":{"provider":"P","id":"I"}}, with the inner body produced by the data type's
    /// own converter attribute. A null value fails every is test and reaches the exception.
    /// </summary>
    public override void WriteJson(JsonWriter writer, PaymentValidationResult al, JsonSerializer serializer)
    {
        writer.WriteStartObject();
        if(al is PaymentValidationResult.PaymentValid)
        {
            writer.WritePropertyName("PaymentValid");
            var value = (al as PaymentValidationResult.PaymentValid).Value;
            serializer.Serialize(writer, value);
        }
        else if(al is PaymentValidationResult.PaymentInvalid)
        {
            writer.WritePropertyName("PaymentInvalid");
            var value = (al as PaymentValidationResult.PaymentInvalid).Value;
            serializer.Serialize(writer, value);
        }
        else if(al is PaymentValidationResult.PaymentUnknown)
        {
            writer.WritePropertyName("PaymentUnknown");
            var value = (al as PaymentValidationResult.PaymentUnknown).Value;
            serializer.Serialize(writer, value);
        }
        else
        {
            throw new Exception("Unknown PaymentValidationResult type: " + al);
        }
        writer.WriteEndObject();
    }

    public override PaymentValidationResult ReadJson(JsonReader reader, Type objectType, PaymentValidationResult existingValue, bool hasExistingValue, JsonSerializer serializer)
    {
        JObject obj = JObject.Load(reader);
        // Only the first property names the case; further properties are ignored, and an empty
        // object makes First throw.
        var prop = obj.Properties().First();
        switch(prop.Name)
        {
            case "PaymentValid":
            {
                // Outside the union class, the bare name PaymentValid means the standalone data
                // type, which the serializer reads through its own converter before it is wrapped
                // in the nested case.
                var v = serializer.Deserialize<PaymentValid>(prop.Value.CreateReader());
                return new PaymentValidationResult.PaymentValid(v);
            }
            case "PaymentInvalid":
            {
                var v = serializer.Deserialize<PaymentInvalid>(prop.Value.CreateReader());
                return new PaymentValidationResult.PaymentInvalid(v);
            }
            case "PaymentUnknown":
            {
                var v = serializer.Deserialize<PaymentUnknown>(prop.Value.CreateReader());
                return new PaymentValidationResult.PaymentUnknown(v);
            }
            default: throw new Exception("Unknown PaymentValidationResult type: " + prop.Name);
        }
    }
}
} // package net.sylerex.services.bookkeeper
