// Stands in for Unity's UnityEngine.Networking web requests: real HTTP through System.Net.Http.HttpClient.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest
    {
        public const string kHttpVerbGET = "GET";
        public const string kHttpVerbPOST = "POST";

        private static readonly HttpClient client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };
        private readonly Dictionary<string, string> requestHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private Dictionary<string, string> responseHeaders;
        private volatile bool done;
        private UnityWebRequestAsyncOperation operation;

        public UnityWebRequest() { }

        public UnityWebRequest(string url)
        {
            this.url = url;
        }

        public string url { get; set; }
        public string method { get; set; } = kHttpVerbGET;
        /// <summary>Seconds before the request is aborted; 0 means no limit.</summary>
        public int timeout { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public bool isDone => done;
        /// <summary>True for a system error (no connection, timeout); an HTTP error status is not one.</summary>
        public bool isError => done && error != null;

        public void SetRequestHeader(string name, string value)
        {
            requestHeaders[name] = value;
        }

        public string GetRequestHeader(string name)
        {
            return requestHeaders.TryGetValue(name, out var value) ? value : null;
        }

        public Dictionary<string, string> GetResponseHeaders()
        {
            return responseHeaders;
        }

        public UnityWebRequestAsyncOperation Send()
        {
            if (operation != null)
            {
                throw new InvalidOperationException("UnityWebRequest has already been sent; create a new one.");
            }
            operation = new UnityWebRequestAsyncOperation();
            // The request runs and completes on a thread-pool thread, so isDone and the
            // operation's completion change off the main thread, unlike Unity, which updates them
            // on the main thread.
            Task.Run(Run);
            return operation;
        }

        private async Task Run()
        {
            try
            {
                using var cancellation = new CancellationTokenSource(timeout > 0 ? TimeSpan.FromSeconds(timeout) : Timeout.InfiniteTimeSpan);
                var token = cancellation.Token;
                using var message = new HttpRequestMessage(new HttpMethod(method), url);
                var body = uploadHandler?.data;
                if (body != null)
                {
                    message.Content = new ByteArrayContent(body);
                    if (!string.IsNullOrEmpty(uploadHandler.contentType))
                    {
                        message.Content.Headers.TryAddWithoutValidation("Content-Type", uploadHandler.contentType);
                    }
                }
                foreach (var header in requestHeaders)
                {
                    if (!message.Headers.TryAddWithoutValidation(header.Key, header.Value) && message.Content != null)
                    {
                        message.Content.Headers.Remove(header.Key);
                        message.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                    }
                }
                using var response = await client.SendAsync(message, token);
                var data = await response.Content.ReadAsByteArrayAsync(token);
                responseHeaders = response.Headers.Concat(response.Content.Headers)
                    .GroupBy(h => h.Key).ToDictionary(g => g.Key, g => string.Join(", ", g.SelectMany(h => h.Value)));
                // An HTTP error status leaves error null here, unlike Unity, which also sets error
                // for status codes of 400 and above.
                responseCode = (long)response.StatusCode;
                downloadHandler?.Receive(data);
            }
            catch (OperationCanceledException)
            {
                error = "Request timeout";
            }
            catch (Exception e)
            {
                error = e.InnerException?.Message ?? e.Message;
            }
            // Every result is in place before the request and its operation read as done.
            done = true;
            operation.Complete();
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation { }

    public abstract class UploadHandler
    {
        public byte[] data { get; protected set; }
        public string contentType { get; set; }
    }

    public class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data)
        {
            this.data = data;
        }
    }

    public abstract class DownloadHandler
    {
        public byte[] data { get; private set; }

        public string text => data == null ? string.Empty : Encoding.UTF8.GetString(data);

        internal void Receive(byte[] received)
        {
            data = received;
        }
    }

    public class DownloadHandlerBuffer : DownloadHandler { }
}
