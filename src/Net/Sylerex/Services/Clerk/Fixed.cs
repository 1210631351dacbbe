using System;
using IRT;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using IRT.Marshaller;

namespace Net.Sylerex.Services.Clerk
{
/// <summary>
/// Fixed holds only a ResetPeriod value. Its JSON form is {"type": "&lt;enum member name&gt;"}.
/// </summary>
[JsonConverter(typeof(Fixed_JsonNetConverter))]
public class Fixed : Reset, IRTTI
{
    // IDL FQN of this struct that is independent on the implementation classname/packagename
    public static readonly string RTTI_PACKAGE = "net.sylerex.services.clerk";
    public static readonly string RTTI_CLASSNAME = "Fixed";
    public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.clerk.Fixed";

    public Fixed()
    {
    }

    public Fixed(
        ResetPeriod type)
    {
        this.Type = type;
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

    public ResetPeriod Type { get; set; }

    // --- Conversion interface.
    // If this or another struct is returned as access interface 
    // (Reset in this case) - it needs these functions.
    // This is not in struct/interface directly as it depends on all other todays structs
    // and this would make things 2-way dependent. 
    public Reset ToReset()
    {
        var ret = new ResetStruct
        {
        };
        return ret;
    }


    public void LoadReset(Reset value)
    {
    }
}


public class Fixed_JsonNetConverter : JsonNetConverter<Fixed>
{
    public Fixed_JsonNetConverter()
    {
    }

    public override void WriteJson(JsonWriter writer, Fixed v, JsonSerializer serializer)
    {

        writer.WriteStartObject();

        writer.WritePropertyName("type");
        // The enum is written by name, so a round trip needs ResetPeriodHelpers.From to accept
        // exactly the names ToString produces. Renaming an enum member changes the wire value.
        writer.WriteValue(v.Type.ToString());

        writer.WriteEndObject();
    }

    public override Fixed ReadJson(JsonReader reader, Type objectType, Fixed existingValue, bool hasExistingValue, JsonSerializer serializer)
    {
        var jObject = JObject.Load(reader);

        // A missing "type" key makes jObject["type"] null, and the read throws instead of using a
        // default period.
        return new Fixed()
        {
            Type = ResetPeriodHelpers.From(jObject["type"].Value<string>())
        };
    }
}
}
