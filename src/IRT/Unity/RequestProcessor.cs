/*
 * Runs each web request as a coroutine through the supplied runner, then classifies the finished
 * request into a UnityWebRequestResult and calls the callback once. A system-level error marks the
 * connection checker offline. Any response that arrives marks it online, after which a 401, an
 * empty body and a code other than 200 are turned into transport exceptions, checked in that
 * order.
 */
using System.Collections;
using System.Collections.Generic;
using IRT.Transport;
using UnityEngine.Networking;

namespace IRT.Unity
{
    public class RequestProcessor : IRequestProcessor
    {
        private readonly System.Action<IEnumerator> coroutineProcessor;
        private readonly IConnectionChecker internetConnectionChecker;

        public RequestProcessor( System.Action<IEnumerator> coroutineProcessor, IConnectionChecker internetConnectionChecker)
        {
            this.coroutineProcessor = coroutineProcessor;
            this.internetConnectionChecker = internetConnectionChecker;
        }

        /// <summary>
        /// Counts requests currently awaiting a response; it is raised before Send is awaited and
        /// lowered when it finishes.
        /// </summary>
        public int ActiveRequests { get; private set; }

        public void ProcessRequest(UnityWebRequest request, System.Action<UnityWebRequestResult> callback)
        {
            coroutineProcessor(InternalProcessRequest(request, callback));
        }

        private IEnumerator InternalProcessRequest(UnityWebRequest request, System.Action<UnityWebRequestResult> callback)
        {
            ActiveRequests++;
            yield return request.Send();
            ActiveRequests--;

            var result = new UnityWebRequestResult
            {
                Code = request.responseCode,
                Headers = request.GetResponseHeaders(),
                Text = request.downloadHandler.text
            };

            if (request.isError)
            {
                result.TransportException =
                    new BadConnectionException("Request failed with system error: \"" + request.error + "\". Code: "
                                               + result.Code);

                internetConnectionChecker.SetOnline(false);

                callback(result);
                yield break;
            }

            internetConnectionChecker.SetOnline(true);

            if (result.Code == 401)
            {
                result.TransportException =
                    new UnauthorizedException("Request failed due to authorization reason.", result.Code);

                callback(result);
                yield break;
            }

            // Checked before the status code, so a 204, or a 500 with no body, reports "Empty
            // response" rather than its response code.
            if (string.IsNullOrEmpty(result.Text))
            {
                result.TransportException =
                    new TransportException("Request failed. Empty response. Code: " + result.Code, result.Code);

                callback(result);
                yield break;
            }

            // Any non-200 code with a body, such as 404, becomes a TransportException that
            // includes the response text.
            if (result.Code != 200)
            {
                result.TransportException = new TransportException(
                    $"Request failed. Response code: {result.Code}. Message: \"{result.Text}\"", result.Code);

                callback(result);
                yield break;
            }

            callback(result);
        }
    }
}
