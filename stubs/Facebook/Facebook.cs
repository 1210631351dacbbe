// Stand-in for the Facebook SDK for Unity: no Facebook here, so the SDK is never initialised or logged in and every call answers with an error.
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Facebook.Unity
{
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod { GET, POST, DELETE }

    public interface IResult
    {
        string Error { get; }
        string RawResult { get; }
        IDictionary<string, object> ResultDictionary { get; }
    }

    public interface IGraphResult : IResult { }

    public interface IPayResult : IResult { }

    public interface ILoginResult : IResult
    {
        AccessToken AccessToken { get; }
    }

    public class UnavailableResult : IGraphResult, IPayResult, ILoginResult
    {
        public AccessToken AccessToken { get { return null; } }
        public string Error { get { return "Facebook is not available"; } }
        public string RawResult { get { return string.Empty; } }
        public IDictionary<string, object> ResultDictionary { get; } = new Dictionary<string, object>();
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; private set; }
        public string TokenString { get; private set; }
    }

    public static class AppEventName
    {
        public const string AchievedLevel = "fb_mobile_level_achieved";
    }

    public static class FB
    {
        /// <summary>
        /// Always false in this stub, unlike the SDK, where FB.Init sets it.
        /// </summary>
        public static bool IsInitialized { get { return false; } }

        public static bool IsLoggedIn { get { return false; } }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            // Answers at once with an error and sends no Graph request, unlike the SDK, which
            // calls back when Facebook replies.
            callback?.Invoke(new UnavailableResult());
        }

        /// <summary>The sign-in: answered at once, never logged in.</summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            callback?.Invoke(new UnavailableResult());
        }

        /// <summary>
        /// Empty in this stub; the SDK logs the event to Facebook.
        /// </summary>
        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null) { }

        public static class Canvas
        {
            public static void Pay(string product, string action, int quantity, int? quantityMin, int? quantityMax, string requestId,
                string pricepointId, string testCurrency, FacebookDelegate<IPayResult> callback)
            {
                callback?.Invoke(new UnavailableResult());
            }
        }
    }
}

namespace Facebook.MiniJSON
{
    public static class Json
    {
        public static string Serialize(object value) { return JsonConvert.SerializeObject(value); }
    }
}
