/*
 * Marks that a requested ladder was not found. It carries no data, so its JSON form is always an
 * empty object. The RTTI strings name it for the Get methods, and the converter writes {} and
 * ignores the input's content when reading.
 */
using System;
using System.Linq;
using IRT;
using Newtonsoft.Json;
using IRT.Marshaller;

namespace Net.Sylerex.Services.Clerk
{
[JsonConverter(typeof(LadderNotFoundFailure_JsonNetConverter))]
public class LadderNotFoundFailure
{
    // IDL FQN of this struct that is independent on the implementation classname/packagename
    public static readonly string RTTI_PACKAGE = "net.sylerex.services.clerk";
    public static readonly string RTTI_CLASSNAME = "LadderNotFoundFailure";
    public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.clerk.LadderNotFoundFailure";

    public LadderNotFoundFailure()
    {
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
}


public class LadderNotFoundFailure_JsonNetConverter : JsonNetConverter<LadderNotFoundFailure>
{
    public LadderNotFoundFailure_JsonNetConverter()
    {
    }

    public override void WriteJson(JsonWriter writer, LadderNotFoundFailure v, JsonSerializer serializer)
    {

        writer.WriteStartObject();

        writer.WriteEndObject();
    }

    public override LadderNotFoundFailure ReadJson(JsonReader reader, Type objectType, LadderNotFoundFailure existingValue, bool hasExistingValue, JsonSerializer serializer)
    {
        // Skip moves the reader past the current value, including anything nested in it. Whatever
        // the object held is discarded, and the reader stays in step for the caller.
        reader.Skip();
        return new LadderNotFoundFailure();
    }
}
}
