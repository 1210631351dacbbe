namespace SyleRex.TG.Json
{
    /// <summary>
    /// JSON with the default settings (no type names, dates kept as text).
    /// </summary>
    public class JsonDotNetSerializer : BaseJsonSerializer
    {
        public static JsonDotNetSerializer Instance => BaseSingleton<JsonDotNetSerializer>.Instance;
    }

    /// <summary>
    /// The SDK's file format: type names kept, nulls dropped.
    /// </summary>
    public class PersistenceJsonSerializer : PersistanceJsonSerializer
    {
        public static PersistenceJsonSerializer Instance => BaseSingleton<PersistenceJsonSerializer>.Instance;
    }

    /// <summary>
    /// The format of request bodies: nulls dropped, no type names.
    /// </summary>
    public class HttpJsonSerializer : HTTPJsonSerializer
    {
        public static HttpJsonSerializer Instance => BaseSingleton<HttpJsonSerializer>.Instance;
    }
}
