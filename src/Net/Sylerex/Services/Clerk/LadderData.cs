/*
 * Defines the LadderData contract and its plain implementation LadderDataStruct, plus the JSON
 * converters for both. Polymorphic reads go through a registry that maps names to factories. The
 * static constructor of LadderDataStruct fills it with every concrete LadderData type in the
 * executing assembly. The interface converter looks up the wrapping object's key in it, creates an
 * empty instance and populates it from the inner value. Writing goes the other way, wrapping the
 * concrete object's JSON under its GetFullClassName, and LadderDataStruct's own converter writes
 * the same keys as Ladder's, minus id.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using IRT;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using IRT.Marshaller;

namespace Net.Sylerex.Services.Clerk
{

/// <summary>
/// The JsonConverter attribute on the interface sends values declared as LadderData through the
/// wrapping converter below.
/// </summary>
[JsonConverter(typeof(LadderData_JsonNetConverter))]
public interface LadderData : ClientData, IRTTI
{
    Duration Duration { get; set; }
    string Desc { get; set; }
    string Name { get; set; }
    Segmentation Segmentation { get; set; }
    bool CustomFetch { get; set; }
    Reset ResetPeriod { get; set; }
    bool AutoBind { get; set; }
    GracePeriod GracePeriod { get; set; }
    Capacity Capacity { get; set; }
}

/// <summary>
/// Polymorphic form of LadderData: a single-key object whose key picks the concrete class. For
/// example, a Ladder is written as {"net.sylerex.services.clerk.Ladder": {...}} and a
/// LadderDataStruct as {"net.sylerex.services.clerk.LadderData.Struct": {...}}.
/// </summary>
public class LadderData_JsonNetConverter : JsonNetConverter<LadderData>
{
    /// <summary>
    /// serializer.Serialize picks the converter of value's runtime type, so the inner object is
    /// whatever that class's converter writes. For a Ladder, that includes its id.
    /// </summary>
    public override void WriteJson(JsonWriter writer, LadderData value, JsonSerializer serializer)
    {
        writer.WriteStartObject();
        writer.WritePropertyName(value.GetFullClassName());
        serializer.Serialize(writer, value);
        writer.WriteEndObject();
    }

    public override LadderData ReadJson(JsonReader reader, Type objectType, LadderData existingValue, bool hasExistingValue,
        JsonSerializer serializer)
    {
        var jObject = Newtonsoft.Json.Linq.JObject.Load(reader);
        // First throws on an empty object, and any keys after the first are ignored.
        var firstProp = jObject.Properties().First();

        // An unregistered key makes CreateInstance throw "Unknown class name". Only classes found
        // by the static scan or added through Register can be read.
        var newValue = LadderDataStruct.CreateInstance(firstProp.Name);
        // Populate fills the new instance's properties from the inner object's value. The cast
        // below then needs the registered factory to have returned a LadderData.
        serializer.Populate(firstProp.Value.CreateReader(), newValue);

        return (LadderData) newValue;
    }
}


/// <summary>
/// Plain implementation of LadderData and ClientData, without an Id. Its RTTI package includes the
/// interface name, which gives the registry key "net.sylerex.services.clerk.LadderData.Struct".
/// </summary>
[JsonConverter(typeof(LadderDataStruct_JsonNetConverter))]
public class LadderDataStruct : ClientData, LadderData, IRTTI
{
    /** IDL FQN of this struct that is independent on the implementation classname/packagename */
    public static readonly string RTTI_PACKAGE = "net.sylerex.services.clerk.LadderData";
    public static readonly string RTTI_CLASSNAME = "Struct";
    public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.clerk.LadderData.Struct";

    /// <summary>
    /// Empty maps give a default-built instance, such as one made by the registry factory, non-null
    /// Data and Meta from the start.
    /// </summary>
    public LadderDataStruct()
    {
        Data = new Dictionary<string, string>();
        Meta = new Dictionary<string, string>();
    }

    /// <summary>
    /// Arguments are stored by reference, without copying or null checks.
    /// </summary>
    public LadderDataStruct(
        Duration duration,
        string desc,
        string name,
        Dictionary<string, string> data,
        Segmentation segmentation,
        Dictionary<string, string> meta,
        bool customFetch,
        Reset resetPeriod,
        bool autoBind,
        GracePeriod gracePeriod,
        Capacity capacity)
    {
        this.Duration = duration;
        this.Desc = desc;
        this.Name = name;
        this.Data = data;
        this.Segmentation = segmentation;
        this.Meta = meta;
        this.CustomFetch = customFetch;
        this.ResetPeriod = resetPeriod;
        this.AutoBind = autoBind;
        this.GracePeriod = gracePeriod;
        this.Capacity = capacity;
    }
    public string GetPackageName()
    {
        return RTTI_PACKAGE;
    }

    public string GetClassName()
    {
        return RTTI_CLASSNAME;
    }

    public string GetFullClassName()
    {
        return RTTI_FULLCLASSNAME;
    }

    public Duration Duration { get; set; }

    public string Desc { get; set; }

    public string Name { get; set; }

    public Dictionary<string, string> Data { get; set; }

    public Segmentation Segmentation { get; set; }

    public Dictionary<string, string> Meta { get; set; }

    public bool CustomFetch { get; set; }

    public Reset ResetPeriod { get; set; }

    public bool AutoBind { get; set; }

    public GracePeriod GracePeriod { get; set; }

    public Capacity Capacity { get; set; }


    // --- Conversion interface.
    // If this or another struct is returned as access interface 
    // (ClientData in this case) - it needs these functions.
    // This is not in struct/interface directly as it depends on all other todays structs
    // and this would make things 2-way dependent. 
    public ClientData ToClientData()
    {
        // The returned ClientDataStruct shares this object's Data and Meta dictionaries, so
        // changes made through either object are seen by both.
        var ret = new ClientDataStruct
        {
            Data = this.Data,
            Meta = this.Meta
        };
        return ret;
    }


    /// <summary>
    /// Replaces only Data and Meta, taking value's dictionary instances rather than copies.
    /// </summary>
    public void LoadClientData(ClientData value)
    {
        this.Data = value.Data;
        this.Meta = value.Meta;
    }

    // --- Conversion interface.
    // If this or another struct is returned as access interface 
    // (LadderData in this case) - it needs these functions.
    // This is not in struct/interface directly as it depends on all other todays structs
    // and this would make things 2-way dependent. 
    public LadderData ToLadderData()
    {
        // Builds a new LadderDataStruct holding the same field references. This is a shallow copy
        // that shares dictionaries and nested objects.
        var ret = new LadderDataStruct
        {
            Duration = this.Duration,
            Desc = this.Desc,
            Name = this.Name,
            Data = this.Data,
            Segmentation = this.Segmentation,
            Meta = this.Meta,
            CustomFetch = this.CustomFetch,
            ResetPeriod = this.ResetPeriod,
            AutoBind = this.AutoBind,
            GracePeriod = this.GracePeriod,
            Capacity = this.Capacity
        };
        return ret;
    }


    /// <summary>
    /// Overwrites all eleven fields from value, by reference.
    /// </summary>
    public void LoadLadderData(LadderData value)
    {
        this.Duration = value.Duration;
        this.Desc = value.Desc;
        this.Name = value.Name;
        this.Data = value.Data;
        this.Segmentation = value.Segmentation;
        this.Meta = value.Meta;
        this.CustomFetch = value.CustomFetch;
        this.ResetPeriod = value.ResetPeriod;
        this.AutoBind = value.AutoBind;
        this.GracePeriod = value.GracePeriod;
        this.Capacity = value.Capacity;
    }
    /// <summary>
    /// Maps an RTTI full class name to a factory that makes an empty instance. Keys come from each
    /// class's RTTI_FULLCLASSNAME, such as "net.sylerex.services.clerk.Ladder".
    /// </summary>
    private static Dictionary<string, Func<object>> __ctors = new Dictionary<string, Func<object>>();

    /// <summary>
    /// Runs once, before the first use of LadderDataStruct, so the registry is filled before
    /// CreateInstance, Register or Unregister can run.
    /// </summary>
    static LadderDataStruct()
    {
        var BaseType = typeof(LadderData);
        var assemblies = new System.Reflection.Assembly[] { System.Reflection.Assembly.GetExecutingAssembly() };

        foreach (var ass in assemblies)
        {
            System.Type[] asmTypes;
            // If the assembly's types cannot all be loaded, that assembly is skipped and adds no
            // entries, and CreateInstance then throws for its names.
            try
            {
                asmTypes = ass.GetTypes();
            }
            catch (Exception)
            {
                continue;
            }

            foreach (var tp in asmTypes)
            {
                // The filter keeps classes that implement LadderData, such as Ladder and
                // LadderDataStruct itself, and drops the interface. Types without a public
                // RTTI_FULLCLASSNAME field are not registered.
                if (BaseType.IsAssignableFrom(tp) && !tp.IsInterface)
                {
                    var f = tp.GetField("RTTI_FULLCLASSNAME");
                    if (f != null)
                    {
                        // The foreach variable is fresh on each pass, so each lambda builds its
                        // own type. Activator.CreateInstance needs a public parameterless
                        // constructor, and a missing one fails only when the factory is called.
                        Register((string)f.GetValue(null), () => Activator.CreateInstance(tp));
                    }
                }
            }
        }
    }

    /// <summary>
    /// Registering an existing id replaces its factory rather than throwing.
    /// </summary>
    public static void Register(string id, System.Func<object> ctor)
    {
        __ctors[id] = ctor;
    }

    /// <summary>
    /// Removing an id that is not registered does nothing.
    /// </summary>
    public static void Unregister(string id)
    {
        __ctors.Remove(id);
    }

    /// <summary>
    /// Each call runs the factory, so every caller gets a fresh instance.
    /// </summary>
    public static object CreateInstance(string id)
    {
        Func<object> ctor;
        if (!__ctors.TryGetValue(id, out ctor))
        {
            throw new System.Exception("Unknown class name: " + id + " for interface LadderData.");
        }
    return ctor();
}
}

public class LadderDataStruct_JsonNetConverter : JsonNetConverter<LadderDataStruct>
{
    public LadderDataStruct_JsonNetConverter()
    {
    }

    /// <summary>
    /// Writes the Ladder layout without the id key. Duration, ResetPeriod and Capacity must be
    /// non-null, since their GetFullClassName is called.
    /// </summary>
    public override void WriteJson(JsonWriter writer, LadderDataStruct v, JsonSerializer serializer)
    {

        writer.WriteStartObject();

        writer.WritePropertyName("duration");
        writer.WriteStartObject();
        writer.WritePropertyName(v.Duration.GetFullClassName());
        serializer.Serialize(writer, v.Duration);
        writer.WriteEndObject();
        writer.WritePropertyName("desc");
        writer.WriteValue(v.Desc);
        writer.WritePropertyName("name");
        writer.WriteValue(v.Name);
        writer.WritePropertyName("data");
        writer.WriteStartObject();
        foreach(var vXa in v.Data)
        {
            writer.WritePropertyName(vXa.Key.ToString());
            writer.WriteValue(vXa.Value);
        }
        writer.WriteEndObject();
        writer.WritePropertyName("segmentation");
            serializer.Serialize(writer, v.Segmentation);
        writer.WritePropertyName("meta");
        writer.WriteStartObject();
        foreach(var vXa in v.Meta)
        {
            writer.WritePropertyName(vXa.Key.ToString());
            writer.WriteValue(vXa.Value);
        }
        writer.WriteEndObject();
        writer.WritePropertyName("customFetch");
        writer.WriteValue(v.CustomFetch);
        writer.WritePropertyName("resetPeriod");
        writer.WriteStartObject();
        writer.WritePropertyName(v.ResetPeriod.GetFullClassName());
        serializer.Serialize(writer, v.ResetPeriod);
        writer.WriteEndObject();
        writer.WritePropertyName("autoBind");
        writer.WriteValue(v.AutoBind);
            // Omitted when null. ReadJson maps a missing key and a JSON null alike to null.
            if (v.GracePeriod != null)
            {
                writer.WritePropertyName("gracePeriod");
                serializer.Serialize(writer, v.GracePeriod);
            }
        writer.WritePropertyName("capacity");
        writer.WriteStartObject();
        writer.WritePropertyName(v.Capacity.GetFullClassName());
        serializer.Serialize(writer, v.Capacity);
        writer.WriteEndObject();

        writer.WriteEndObject();
    }

    /// <summary>
    /// Loading the whole object leaves key order free. The keys data, meta, segmentation, duration,
    /// resetPeriod and capacity must be present, and any "id" key in the input is ignored.
    /// </summary>
    public override LadderDataStruct ReadJson(JsonReader reader, Type objectType, LadderDataStruct existingValue, bool hasExistingValue, JsonSerializer serializer)
    {
        JObject jObject = Newtonsoft.Json.Linq.JObject.Load(reader);
        var vData = new Dictionary<string,string>();
        foreach(var p in ((Newtonsoft.Json.Linq.JObject)jObject["data"]).Properties())
        {
            // Each map value is read as a string, and JObject names are unique, so Add sees no
            // duplicates.
            string vXa = (string)p.Value.Value<string>();
            vData.Add(p.Name, vXa);
        }
            var vSegmentation = serializer.Deserialize<Segmentation>(jObject["segmentation"].CreateReader());
        var vMeta = new Dictionary<string,string>();
        foreach(var p in ((Newtonsoft.Json.Linq.JObject)jObject["meta"]).Properties())
        {
            string vXa = (string)p.Value.Value<string>();
            vMeta.Add(p.Name, vXa);
        }
        GracePeriod vGracePeriod = null;
        if (jObject["gracePeriod"] != null && jObject["gracePeriod"].Type != Newtonsoft.Json.Linq.JTokenType.Null)
        {
            vGracePeriod = serializer.Deserialize<GracePeriod>(jObject["gracePeriod"].CreateReader());
        }
        return new LadderDataStruct
        {
            Duration = serializer.Deserialize<Duration>(jObject["duration"].CreateReader()),
            Desc = jObject["desc"].Value<string>(),
            Name = jObject["name"].Value<string>(),
            Data = vData,
            Segmentation = vSegmentation,
            Meta = vMeta,
            CustomFetch = jObject["customFetch"].Value<bool>(),
            ResetPeriod = serializer.Deserialize<Reset>(jObject["resetPeriod"].CreateReader()),
            AutoBind = jObject["autoBind"].Value<bool>(),
            GracePeriod = vGracePeriod,
            Capacity = serializer.Deserialize<Capacity>(jObject["capacity"].CreateReader())
        };
    }
}

}
