/*
 * Holds a pair of 64-bit values, After and Before, and maps them to a JSON object {"after": n,
 * "before": n} written as plain numbers. The static RTTI strings name the type for the Get
 * methods. Ladder and LadderDataStruct carry one as an optional field.
 */
using System;
using IRT;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using IRT.Marshaller;

namespace Net.Sylerex.Services.Clerk
{
[JsonConverter(typeof(GracePeriod_JsonNetConverter))]
public class GracePeriod
{
    // IDL FQN of this struct that is independent on the implementation classname/packagename
    public static readonly string RTTI_PACKAGE = "net.sylerex.services.clerk";
    public static readonly string RTTI_CLASSNAME = "GracePeriod";
    public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.clerk.GracePeriod";

    public GracePeriod()
    {
    }

    public GracePeriod(
        long after,
        long before)
    {
        this.After = after;
        this.Before = before;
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

    public long After { get; set; }

    public long Before { get; set; }
}

public class GracePeriod_JsonNetConverter : JsonNetConverter<GracePeriod>
{
    public GracePeriod_JsonNetConverter()
    {
    }

    public override void WriteJson(JsonWriter writer, GracePeriod v, JsonSerializer serializer)
    {
        writer.WriteStartObject();

        writer.WritePropertyName("after");
        writer.WriteValue(v.After);
        writer.WritePropertyName("before");
        writer.WriteValue(v.Before);
        writer.WriteEndObject();
    }

    /// <summary>
    /// Reading loads the whole object, so key order does not matter. It fills the object through
    /// the initializer rather than the two-argument constructor. Each value goes through
    /// Value&lt;long&gt;, so a value that cannot be converted to a long fails there.
    /// </summary>
    public override GracePeriod ReadJson(JsonReader reader, Type objectType, GracePeriod existingValue, bool hasExistingValue, JsonSerializer serializer)
    {
        JObject jObject = JObject.Load(reader);
        return new GracePeriod
        {
            After = jObject["after"].Value<long>(),
            Before = jObject["before"].Value<long>()
        };
    }
}

}
