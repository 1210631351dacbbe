// Stands in for the IRT runtime: the marshaller contracts and the Json.NET converter base of the generated models.
using Newtonsoft.Json;

namespace IRT.Marshaller
{
    /// <summary>
    /// Base of the generated *_JsonNetConverter classes, which override the typed WriteJson and ReadJson.
    /// </summary>
    public abstract class JsonNetConverter<T> : JsonConverter<T>
    {
    }

    /// <summary>
    /// Timestamp patterns: written with TsuDefault when the value is UTC ("Z"), else with TszDefault
    /// (an offset); Tsz reads both back, with or without a fraction of a second.
    /// </summary>
    public static class JsonNetTimeFormats
    {
        public const string TsuDefault = "yyyy-MM-dd'T'HH:mm:ss.fff'Z'";
        public const string TszDefault = "yyyy-MM-dd'T'HH:mm:ss.fffzzz";
        public const string Tsz = "yyyy-MM-dd'T'HH:mm:ss.FFFFFFFK";
    }

    /// <summary>
    /// Turns values into their wire form D and back.
    /// </summary>
    public interface IMarshaller<D>
    {
        D Marshal<I>(I data);
        O Unmarshal<O>(D data);
    }

    public interface IJsonMarshaller : IMarshaller<string>
    {
    }

    /// <summary>
    /// Named by the generated code (as RTTI) but not used by it.
    /// </summary>
    public sealed class JsonClassInfo
    {
    }

    /// <summary>
    /// Named by the generated code (as TYPEID) but not used by it.
    /// </summary>
    public sealed class JsonTypeId
    {
    }
}
