/*
 * Defines the provider-and-id shape shared by payment validation outcomes, and the machinery to
 * serialize it polymorphically. The outer interface carries the two properties; the inner one adds
 * copy methods and runtime type names. Both interfaces route Json.NET to a converter that wraps
 * the body under the concrete type's full class name. On reading, that name is looked up in a
 * registry of constructors kept by the plain struct class, which fills the registry at first use
 * by scanning the running assembly for implementations.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using IRT;
using IRT.Marshaller;
using Net.Sylerex.Services.Bookkeeper;
namespace  Net.Sylerex.Services.Bookkeeper {
[JsonConverter(typeof(PaymentValidationBase_JsonNetConverter))]
public interface NetSylerexServicesBookkeeperPaymentValidationBase
{
    Store Provider { get; set; }
    PaymentID Id { get; set; }
}

[JsonConverter(typeof(PaymentValidationBase_JsonNetConverter))]
public interface PaymentValidationBase : NetSylerexServicesBookkeeperPaymentValidationBase, IRTTI {
    PaymentValidationBase ToPaymentValidationBase();
    void LoadPaymentValidationBase(PaymentValidationBase value); // just copy everything from <value>
}

[JsonConverter(typeof(PaymentValidationBaseStruct_JsonNetConverter))]
public class PaymentValidationBaseStruct : PaymentValidationBase, IRTTI
{
    /// <summary>
    /// The package string includes the interface name, so the full name ends in
    /// ".PaymentValidationBase.Struct"; the scan below finds this class too and registers it under
    /// that name.
    /// </summary>
    public static readonly string RTTI_PACKAGE = "net.sylerex.services.bookkeeper.PaymentValidationBase";
    public static readonly string RTTI_CLASSNAME = "Struct";
    public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.bookkeeper.PaymentValidationBase.Struct";
    public PaymentValidationBaseStruct() {}
    public PaymentValidationBaseStruct(Store provider, PaymentID id) {
        this.Provider = provider;
        this.Id = id;
    }
    static PaymentValidationBaseStruct()
    {
        // find all classes that implement this interface and register their constructors
        var t = typeof(PaymentValidationBase);
        // Only the assembly holding this code is scanned, so implementations elsewhere are known
        // only if passed to Register. Static field initializers run before this body, so the
        // dictionary already exists here.
        var assemblies = new System.Reflection.Assembly[] { System.Reflection.Assembly.GetExecutingAssembly() };
        foreach(var a in assemblies)
        {
            Type[] ts = null;
            // An assembly whose types cannot all be loaded is skipped entirely instead of failing
            // the static constructor.
            try { ts = a.GetTypes(); } catch(System.Exception) { continue; }
            foreach(var tp in ts)
            {
                if(!t.IsAssignableFrom(tp)) continue;
                if(tp.IsInterface) continue;
                // Types without a public RTTI_FULLCLASSNAME field are left out. The field is read
                // as static, and each lambda captures its own tp, so every entry creates its own
                // type through its parameterless constructor.
                var fldFullClassName = tp.GetField("RTTI_FULLCLASSNAME");
                if(null != fldFullClassName)
                {
                    Register((string)fldFullClassName.GetValue(null), () => { return System.Activator.CreateInstance(tp); });
                }
            }
        }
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

    public static void Register(string id, Func<object> ctor)
    {
        // Indexer assignment means a repeated id replaces the earlier constructor instead of
        // throwing.
        __ctors[id] = ctor;
    }

    public static void Unregister(string id)
    {
        __ctors.Remove(id);
    }

    /// <summary>
    /// Touching this static member first runs the static constructor, so the scan has already
    /// happened before the lookup. An id that is not registered throws.
    /// </summary>
    public static object CreateInstance(string id)
    {
        Func<object> ctor = null;
        if(!__ctors.TryGetValue(id, out ctor))
        {
            throw new Exception("Unknown class name: " + id + " for interface " + "PaymentValidationBase" + ".");
        }
        return ctor();
    }

    private static Dictionary<string, Func<object>> __ctors = new Dictionary<string, Func<object>>();
}

public class PaymentValidationBase_JsonNetConverter : JsonNetConverter<PaymentValidationBase>
{
    public PaymentValidationBase_JsonNetConverter() {}

    /// <summary>
    /// Example: {"net.sylerex.services.bookkeeper.PaymentValid":{"provider":"…","id":"…"}}. The
    /// inner body is written by the concrete type's own converter.
    /// </summary>
    public override void WriteJson(JsonWriter writer, PaymentValidationBase value, JsonSerializer serializer)
    {
        writer.WriteStartObject();
        writer.WritePropertyName(value.GetFullClassName());
        serializer.Serialize(writer, value);
        writer.WriteEndObject();
    }
    public override PaymentValidationBase ReadJson(JsonReader reader, Type objectType, PaymentValidationBase existingValue, bool hasExistingValue, JsonSerializer serializer) {
        JObject obj = JObject.Load(reader);
        // Only the first property is read, for example the name
        // net.sylerex.services.bookkeeper.PaymentValid. An empty object makes First throw, and any
        // further properties are ignored.
        var prop = obj.Properties().First();
        var value = PaymentValidationBaseStruct.CreateInstance(prop.Name);
        // The instance is created empty and then filled from the inner object by the serializer.
        serializer.Populate(prop.Value.CreateReader(), value);
        return (PaymentValidationBase)value;
    }
}
} // package net.sylerex.services.bookkeeper
