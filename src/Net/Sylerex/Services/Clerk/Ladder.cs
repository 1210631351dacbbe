/*
 * Models a ladder with an identifier plus descriptive, segmentation, reset, grace and capacity
 * settings, and maps it to one JSON object. Ladder implements LadderData, so the LadderData
 * converter can wrap it under its full class name. ToLadderData and LoadLadderData move every
 * field except Id between a Ladder and a LadderDataStruct. In JSON, Duration, ResetPeriod and
 * Capacity are each nested inside a single-key object named by the value's GetFullClassName. Id is
 * a "LadderId#..." string, Data and Meta are flat string maps, and gracePeriod appears only when
 * set.
 */
using System;
using System.Collections.Generic;
using IRT;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using IRT.Marshaller;

namespace Net.Sylerex.Services.Clerk
{
[JsonConverter(typeof(Ladder_JsonNetConverter))]
public class Ladder : LadderData, ClientData, IRTTI
{
    // IDL FQN of this struct that is independent on the implementation classname/packagename
    public static readonly string RTTI_PACKAGE = "net.sylerex.services.clerk";
    public static readonly string RTTI_CLASSNAME = "Ladder";
    public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.clerk.Ladder";

    /// <summary>
    /// The two maps start empty, so a default-built instance has non-null Data and Meta for the
    /// write loops. Duration, ResetPeriod and Capacity still start null, and writing needs them
    /// set.
    /// </summary>
    public Ladder()
    {
        Data = new Dictionary<string, string>();
        Meta = new Dictionary<string, string>();
    }

    /// <summary>
    /// Every argument is stored by reference, with no copying or null checks, including both
    /// dictionaries.
    /// </summary>
    public Ladder(
        Duration duration,
        string desc,
        string name,
        Dictionary<string, string> data,
        Segmentation segmentation,
        LadderId id,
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
        this.Id = id;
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

    public LadderId Id { get; set; }

    public Dictionary<string, string> Meta { get; set; }

    public bool CustomFetch { get; set; }

    public Reset ResetPeriod { get; set; }

    public bool AutoBind { get; set; }

    public GracePeriod GracePeriod { get; set; }

    public Capacity Capacity { get; set; }


    // --- Conversion interface.
    // If this or another struct is returned as access interface 
    // (LadderData in this case) - it needs these functions.
    // This is not in struct/interface directly as it depends on all other todays structs
    // and this would make things 2-way dependent. 
    public LadderData ToLadderData()
    {
        // The result shares this ladder's dictionaries and nested objects rather than copying
        // them. It leaves out Id because LadderDataStruct has no such property.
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
    /// Overwrites every LadderData field from value but keeps this ladder's Id. Data and Meta end
    /// up as the same dictionary instances that value holds.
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
}

public class Ladder_JsonNetConverter : JsonNetConverter<Ladder>
{
    public Ladder_JsonNetConverter()
    {
    }

    /// <summary>
    /// Keys are written in a fixed order: duration, desc, name, data, segmentation, id, meta,
    /// customFetch, resetPeriod, autoBind, optional gracePeriod, capacity.
    /// </summary>
    public override void WriteJson(JsonWriter writer, Ladder v, JsonSerializer serializer)
    {

        writer.WriteStartObject();

        writer.WritePropertyName("duration");
        // Wrapping the value as {fullClassName: value} records the concrete class next to its
        // fields. v.Duration must be non-null, because its GetFullClassName is called first.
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
            // Each entry becomes one property of a flat object. For example, Data {"tier": "gold"}
            // is written as "data": {"tier": "gold"}, and a null value is written as JSON null.
            writer.WritePropertyName(vXa.Key.ToString());
            writer.WriteValue(vXa.Value);
        }
        writer.WriteEndObject();
        writer.WritePropertyName("segmentation");
            serializer.Serialize(writer, v.Segmentation);
        writer.WritePropertyName("id");
            // The id is written as the string from LadderId.ToString, which ReadJson turns back
            // into a LadderId with LadderId.From.
            writer.WriteValue(v.Id.ToString());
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
            // A null GracePeriod writes no key at all, rather than a JSON null.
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
    /// Loading the whole object first leaves input key order free. The keys data, meta,
    /// segmentation, id, duration, resetPeriod and capacity are required, since a missing one gives
    /// a null token that is then cast, iterated or asked for a reader.
    /// </summary>
    public override Ladder ReadJson(JsonReader reader, Type objectType, Ladder existingValue, bool hasExistingValue, JsonSerializer serializer)
    {
        JObject jObject = JObject.Load(reader);
        var vData = new Dictionary<string,string>();
        foreach(var p in ((JObject)jObject["data"]).Properties())
        {
            // Property names within a JObject are unique, so Add cannot meet a duplicate key here.
            string vXa = (string)p.Value.Value<string>();
            vData.Add(p.Name, vXa);
        }
            var vSegmentation = serializer.Deserialize<Segmentation>(jObject["segmentation"].CreateReader());
            // The id must be a string in the "LadderId#appId:id" form. LadderId.From throws on
            // null, on a wrong prefix, or on a part count other than two.
            var vId = LadderId.From(jObject["id"].Value<string>());
        var vMeta = new Dictionary<string,string>();
        foreach(var p in ((JObject)jObject["meta"]).Properties())
        {
            string vXa = (string)p.Value.Value<string>();
            vMeta.Add(p.Name, vXa);
        }
        GracePeriod vGracePeriod = null;
        // A missing key and an explicit JSON null both give a null GracePeriod, so either input
        // form reads back the same.
        if (jObject["gracePeriod"] != null && jObject["gracePeriod"].Type != JTokenType.Null)
        {
            vGracePeriod = serializer.Deserialize<GracePeriod>(jObject["gracePeriod"].CreateReader());
        }
        // The three wrapped fields are handed to the serializer with their single-key wrapper
        // object intact, as {fullClassName: {...}}, exactly as WriteJson produced it.
        return new Ladder
        {
            Duration = serializer.Deserialize<Duration>(jObject["duration"].CreateReader()),
            Desc = jObject["desc"].Value<string>(),
            Name = jObject["name"].Value<string>(),
            Data = vData,
            Segmentation = vSegmentation,
            Id = vId,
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
