/*
 * Sends JSON requests to the TG services and turns each answer into either a typed TGResponse or
 * an exception for the callback. Invoke counts the request and starts the Send coroutine on the
 * main thread. Send builds the UnityWebRequest, waits for it and records in the shared
 * InternetConnectionChecker whether the server was reached. It then hands the body to Read, which
 * parses the envelope, maps non-200 answers through ToException and converts the data field to T.
 * Each Send ends by calling either Fail or Success once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using IRT.Unity;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SyleRex.TG.Core.Exceptions;
using SyleRex.TG.Core.Model;
using SyleRex.TG.Extensions;
using SyleRex.TG.Json;
using SyleRex.TG.Tools;
using UnityEngine.Networking;

namespace SyleRex.TG.Core.Net
{
    public interface IAsyncCallback
    {
        void Fail(Exception exception);
    }

    /// <summary>
    /// The TG services over HTTP. A request is sent through UnityWebRequest on the main thread and
    /// its answer is read as the services write it: 200 with {"data": ..., "meta": {...},
    /// "jwt": ...}, otherwise an error body {"code": ..., "failures": [...]}.
    /// </summary>
    public class Http : IHttp
    {
        /// <summary>
        /// Updated with Interlocked because Invoke increments on the caller's thread while Send
        /// decrements on the main thread.
        /// </summary>
        private int requestCounter;

        /// <summary>
        /// Requests sent and not yet answered.
        /// </summary>
        public int RequestCounter => requestCounter;

        public void Invoke<T>(HTTPMethod method, string url, IDictionary<string, string> headers, string data, AsyncCallback<T> callback, int timeout)
        {
            // Counted before dispatch, so the request shows in RequestCounter even while it is
            // still waiting for the main thread.
            Interlocked.Increment(ref requestCounter);
            // UnityWebRequest and coroutines run on Unity's main thread, so the whole send is
            // queued there; Invoke returns at once and the result arrives only through the
            // callback.
            MainThreadDispatcher.RunInMainThread(() => GlobalCoroutiner.StartGlobalCoroutine(Send(method, url, headers, data, callback, timeout)));
        }

        private IEnumerator Send<T>(HTTPMethod method, string url, IDictionary<string, string> headers, string data, AsyncCallback<T> callback, int timeout)
        {
            var request = new UnityWebRequest(url)
            {
                method = method.ToString(),
                downloadHandler = new DownloadHandlerBuffer(),
                timeout = timeout
            };
            // A body is attached only when data is non-null, always as UTF-8 with a JSON content
            // type; null data sends no body.
            if (data != null) request.uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(data)) { contentType = "application/json" };
            if (headers != null) request.SetHeaders(headers);
            HttpDebug.LogRequest(request, data);

            // Suspends the coroutine until the request finishes or its timeout in seconds runs
            // out.
            yield return request.Send();

            // Decremented before the answer is read, so the count already excludes this request
            // when its callback runs.
            Interlocked.Decrement(ref requestCounter);
            Exception failure;
            TGResponse<T> response = null;
            // isError covers failures to reach the server, not HTTP error statuses; those arrive
            // as normal answers and are judged in Read.
            if (request.isError)
            {
                // Only the transport result drives the online flag: any answer, even a 500, marks
                // the service as reachable.
                InternetConnectionChecker.Instance.SetOnline(false);
                failure = new ConnectionProblem("Request to \"" + url + "\" failed: " + request.error);
            }
            else
            {
                InternetConnectionChecker.Instance.SetOnline(true);
                HttpDebug.LogResponse(request.responseCode + " " + request.downloadHandler.text);
                failure = Read(request, out response);
            }

            if (failure != null) callback.Fail(failure);
            else callback.Success(response);
        }

        /// <summary>
        /// Returns the failure to report, or null with response set; response stays null whenever
        /// an exception is returned.
        /// </summary>
        private static Exception Read<T>(UnityWebRequest request, out TGResponse<T> response)
        {
            response = null;
            var text = request.downloadHandler.text;
            ResponseContent content;
            try
            {
                // An empty body gives an empty ResponseContent instead of a parse error, so an
                // empty answer is judged by its status code alone.
                content = string.IsNullOrEmpty(text) ? new ResponseContent() : JsonConvert.DeserializeObject<ResponseContent>(text, ResponseContent.Settings);
            }
            catch (Exception exception)
            {
                return new UnhandledHttpException("Unreadable answer (" + request.responseCode + ") from \"" + request.url + "\": " + text, exception, request.responseCode);
            }

            // Any status other than exactly 200 is an error, including other 2xx codes; a 201 with
            // data never reaches Success.
            if (request.responseCode != 200)
            {
                // Without a service code the body is not in the error format, so its raw text goes
                // into the message.
                if (content.Code == null) return new UnhandledHttpException("Answer " + request.responseCode + " from \"" + request.url + "\": " + text, null, request.responseCode);
                return ToException(content.Code.Value, content.Failures ?? new List<ServerFail>());
            }

            try
            {
                var httpResponse = new HttpResponse(request.responseCode, request.GetResponseHeaders(), text, content);
                // A missing or JSON-null data field gives default(T), such as null for a class or
                // 0 for int, and still counts as success.
                var value = content.Data == null || content.Data.Type == JTokenType.Null
                    ? default(T)
                    : content.Data.ToObject<T>(JsonSerializer.Create(ResponseContent.Settings));
                response = new TGResponse<T>(httpResponse, value);
                return null;
            }
            catch (Exception exception)
            {
                return new UnhandledHttpException("Unexpected data from \"" + request.url + "\": " + exception.Message, exception, request.responseCode);
            }
        }

        /// <summary>
        /// The service's code and failure classes pick the exception.
        /// </summary>
        private static HandledHttpException ToException(ExceptionCode code, List<ServerFail> failures)
        {
            // Known codes decide outright; failure classes are consulted only for other codes.
            switch (code)
            {
                case ExceptionCode.INVALID_TOKEN: return new InvalidTokenException(failures);
                case ExceptionCode.PERMISSION_DENIED: return new PermissionDeniedException(failures);
                case ExceptionCode.INVALID_VERSION: return new InvalidVaultVersionException(failures);
                case ExceptionCode.NOT_FOUND: return new VendorUserDataKeyNotFoundException(failures);
            }
            // The first failure whose class matches decides. For example, classes "A",
            // "BadVaultConfig", "SonarDown" give BadVaultConfigException, because the second entry
            // matches before the third is read.
            foreach (var failure in failures)
            {
                // A null class is read as empty, so it matches none of the names. Within one name,
                // VortexConfig is tested before VaultConfig, which is tested before Sonar.
                var name = failure.Class ?? string.Empty;
                if (name.Contains("VortexConfig")) return new EmptyVortexConfigException(failures);
                if (name.Contains("VaultConfig")) return new BadVaultConfigException(failures);
                if (name.Contains("Sonar")) return new SonarException(failures);
            }
            // With no match, the code and all failures go into a generic HandledHttpException.
            return new HandledHttpException(code, failures);
        }

        /// <summary>
        /// How request bodies are written.
        /// </summary>
        public static class Serializer
        {
            public static string Serialize(object data) => HttpJsonSerializer.Instance.Serialize(data);
        }
    }

    /// <summary>
    /// Whether the TG services were last reached. Every instance shares the one state.
    /// </summary>
    public class InternetConnectionChecker : BaseSingleton<InternetConnectionChecker>, IConnectionChecker
    {
        /// <summary>
        /// Guards only subscription changes; the state and the handler are static, so all instances
        /// share them.
        /// </summary>
        private static readonly object sync = new object();

        /// <summary>
        /// True until a request fails to reach its server.
        /// </summary>
        public static bool InternetConnection { get; set; } = true;

        /// <summary>
        /// Raised with the new state when it changes.
        /// </summary>
        public event Action<bool> ConnectionStateChanged
        {
            add { lock (sync) changed += value; }
            remove { lock (sync) changed -= value; }
        }

        /// <summary>
        /// The static backing delegate of the event, so a handler added through any instance hears
        /// changes made through every other.
        /// </summary>
        private static Action<bool> changed;

        public bool IsOnline => InternetConnection;

        public void SetOnline(bool online)
        {
            // Repeated calls with the same value raise nothing. From the initial true, calling
            // SetOnline(false) twice fires the event once, with false.
            if (InternetConnection == online) return;
            // Assigning InternetConnection directly changes the state without raising the event;
            // only this method notifies.
            InternetConnection = online;
            changed?.Invoke(online);
        }
    }
}

namespace SyleRex.TG.Core.Stateless
{
    using System;
    using SyleRex.TG.Core.Model.Requests;
    using SyleRex.TG.Core.Net;
    using SyleRex.TG.Extensions;
    using SyleRex.TG.Tools;

    /// <summary>
    /// Sends the requests of one service: its base address, the request's path and query, body
    /// and headers.
    /// </summary>
    public class StatelessTgClient
    {
        /// <summary>
        /// One Http and one default timeout are shared by every StatelessTgClient, so
        /// SetRequestTimeout affects later requests from all of them.
        /// </summary>
        private static IHttp http = new Http();
        private static int requestTimeout = 30;

        private readonly Uri uri;

        public StatelessTgClient(Uri uri)
        {
            this.uri = uri;
        }

        /// <summary>
        /// Seconds a request may take, for every client (a request's own Timeout wins).
        /// </summary>
        public static void SetRequestTimeout(int seconds) => requestTimeout = seconds;

        public void SendRequest<T>(BaseRequest request, AsyncCallback<T> callback)
        {
            // The request's path is joined onto the service's base address, and a query string is
            // added only when there are parameters.
            var url = StringUtils.CombineUrl(uri.AbsoluteUri, request.Path);
            var parameters = request.Parameters;
            if (parameters != null && parameters.Count > 0) url += "?" + parameters.ToQueryString();
            // Once ComputedBody is set, later sends reuse it without calling UpdateBody again.
            if (request.ComputedBody == null) request.UpdateBody();
            // A positive Timeout on the request wins; 0 or less falls back to the shared value.
            // For example, Timeout 0 sends with 30 seconds unless SetRequestTimeout changed it.
            http.Invoke(request.Method, url, request.Headers, request.ComputedBody, callback, request.Timeout > 0 ? request.Timeout : requestTimeout);
        }
    }
}
