/*
 * Identifies a ladder by two GUIDs, AppId and Id, and gives it a one-string form, "LadderId#" +
 * AppId + ":" + Id. The converter writes that string as a bare JSON string rather than an object.
 * ToString and From are inverses: each part is URI-escaped on the way out and unescaped before
 * being parsed as a Guid.
 */
using System;
using IRT;
using Newtonsoft.Json;
using IRT.Marshaller;

namespace Net.Sylerex.Services.Clerk
{
[JsonConverter(typeof(LadderId_JsonNetConverter))]
public class LadderId
{
    // IDL FQN of this struct that is independent on the implementation classname/packagename
    public static readonly string RTTI_PACKAGE = "net.sylerex.services.clerk";
    public static readonly string RTTI_CLASSNAME = "LadderId";
    public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.clerk.LadderId";

    public LadderId()
    {
    }

    public LadderId(
        Guid appId,
        Guid id)
    {
        this.AppId = appId;
        this.Id = id;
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

    public Guid AppId { get; set; }

    public Guid Id { get; set; }

    public override string ToString()
    {
        string ret = "";
        // Guid.ToString gives hex digits and hyphens, which URI escaping leaves unchanged, so the
        // colon is the only separator in the result.
        ret += Uri.EscapeDataString(this.AppId.ToString());
        ret += ":";
        ret += Uri.EscapeDataString(this.Id.ToString());
        return "LadderId#" + ret;
    }

    private static char[] idSplitter = new char[] { ':' };


    public static LadderId From(String value)
    {
        if (value == null)
        {
            throw new System.ArgumentNullException("value");
        }

        if (!value.StartsWith("LadderId#", StringComparison.Ordinal))
        {
            throw new System.ArgumentException($"Expected identifier for type LadderId, got {value}");
        }

        // The prefix "LadderId#" is 9 characters, so Substring(9) keeps only the two parts.
        // StringSplitOptions.None keeps empty parts, so "LadderId#a:b:c" gives 3 parts and throws
        // below.
        var args = value.Substring(9).Split(idSplitter, System.StringSplitOptions.None);

        if (args.Length != 2)
        {
            throw new System.ArgumentException($"Expected identifier for type LadderId with 2 parts, got {args.Length} in string {value}");
        }
        // A part that cannot be parsed makes the Guid constructor throw a FormatException.
        var ret = new LadderId()
        {
            AppId = new Guid(Uri.UnescapeDataString(args[0])),
            Id = new Guid(Uri.UnescapeDataString(args[1]))
        };
        return ret;
    }
}

public class LadderId_JsonNetConverter : JsonNetConverter<LadderId>
{
    public LadderId_JsonNetConverter()
    {
    }

    public override void WriteJson(JsonWriter writer, LadderId value, JsonSerializer serializer)
    {
        writer.WriteValue(value.ToString());
    }

    public override LadderId ReadJson(JsonReader reader, Type objectType, LadderId existingValue, bool hasExistingValue, JsonSerializer serializer)
    {
        // A JSON null gives a null Value, so From throws ArgumentNullException.
        return LadderId.From((string)reader.Value);
    }
}
}
