/*
 * Sends service calls as HTTP requests and hands either the decoded reply or an error to a
 * callback. Send decides whether to fetch an authorization value first. InternalSend builds the
 * request through PrepareRequest and passes it to the shared request processor. ProcessRequest
 * receives the result, unmarshals the body and picks up a refreshed token from the reply. The
 * httpHeaders dictionary is shared state: the authenticator writes the Authorization entry into
 * it, SetHeaders replaces it wholesale, and each later request copies its entries.
 */
using System;
using System.Collections.Generic;
using System.Text;
using IRT.Marshaller;
using IRT.Transport;
using IRT.Transport.Authorization;
using IRT.Transport.Client;
using Newtonsoft.Json;
using UnityEngine.Networking;

namespace IRT.Transport
{
    public class ClientTransport : IClientTransport<IClientTransportContext>
    {
        private const string REQUEST_JSON_WEB_TOKEN_HEADER = "Authorization";

        private const string CACHE_CONTROL_HEADER_KEY = "Cache-Control";
        private const string CACHE_CONTROL_HEADER_VALUES = "private, max-age=0, no-cache, no-store";
        private const string PRAGMA_HEADER_KEY = "Pragma";
        private const string PRAGMA_HEADER_VALUES = "no-cache";
        private readonly ITransportLogger logger;
        private readonly IAuthenticator authenticator;
        private readonly IJsonMarshaller marshaller;
        private readonly string endpoint;
        private readonly int timeout;
        /// <summary>
        /// Headers copied onto each outgoing request. SetHeaders swaps in the caller's own
        /// dictionary, so later Authorization writes land in that dictionary too.
        /// </summary>
        private Dictionary<string, string> httpHeaders = new Dictionary<string, string>();

        /// <summary>
        /// Static, so one processor serves every ClientTransport instance.
        /// </summary>
        private static IRequestProcessor requestProcessor;


        public ClientTransport(Uri endpoint, ITransportLogger logger, IJsonMarshaller marshaller, IAuthenticator authenticator, IRequestProcessor requestProcessor, int timeout = 60)
        {
            // Keeps the first non-null processor passed to any instance; processors given to later
            // instances are ignored once one is stored.
            ClientTransport.requestProcessor = ClientTransport.requestProcessor ?? requestProcessor;
            this.endpoint = endpoint.AbsoluteUri;
            this.logger = logger;
            this.marshaller = marshaller;
            this.authenticator = authenticator;
            this.timeout = timeout;
        }

        /// <summary>
        /// Formats the request url.
        /// </summary>
        /// <param name="endpoint">The endpoint.</param>
        /// <param name="service">Name of the transport service.</param>
        /// <param name="method">Name of the transport method.</param>
        /// <returns>Request url.</returns>
        protected virtual string FormatUrl(string endpoint, string service, string method)
        {
            // The endpoint is concatenated without adding a separator, so it has to end in "/".
            // For example, an endpoint ending "/api/" with service "users" and method "get" yields
            // ".../api/v2/users/get".
            return $"{endpoint}v2/{service}/{method}";
        }

        private UnityWebRequest PrepareRequest<T>(string service, string serviceMethod, T payload)
        {
            string serviceUrl = FormatUrl(endpoint, service, serviceMethod);

            // A null payload means a bodiless GET; any other value is sent as a POST with a UTF-8
            // JSON body.
            string verb = payload == null ? UnityWebRequest.kHttpVerbGET : UnityWebRequest.kHttpVerbPOST;

            var request = new UnityWebRequest()
            {
                downloadHandler = new DownloadHandlerBuffer(),
                url = serviceUrl,
                method = verb
            };

            if (httpHeaders != null)
            {
                foreach (var pair in httpHeaders)
                {
                    request.SetRequestHeader(pair.Key, pair.Value);
                }
            }

            // These no-cache headers are set on every request after the custom ones, whatever
            // httpHeaders holds.
            request.SetRequestHeader(CACHE_CONTROL_HEADER_KEY, CACHE_CONTROL_HEADER_VALUES);
            request.SetRequestHeader(PRAGMA_HEADER_KEY, PRAGMA_HEADER_VALUES);

            string serializedPayload = null;
            if (payload is object)
            {
                // A marshaller that returns null is rejected with a TransportException, which
                // InternalSend turns into a failure callback.
                serializedPayload = marshaller.Marshal(payload) ?? throw new TransportException(
                    "UnitySdkTransport only supports Marshallers which return a string.");

                byte[] postData = Encoding.UTF8.GetBytes(serializedPayload);
                request.uploadHandler = new UploadHandlerRaw(postData) { contentType = "application/json" };
            }

            // UnityWebRequest.timeout is in seconds; the constructor defaults it to 60.
            request.timeout = timeout;

            // Only the custom headers are passed to the logger; the cache headers set above are
            // not logged.
            logger.LogRequest(verb, serviceUrl, serializedPayload, httpHeaders);

            return request;
        }

        private void InternalSend<I, O>(string service, string method, I payload, ClientTransportCallback<O> callback, IClientTransportContext ctx = null)
        {
            UnityWebRequest request;
            try
            {
                request = PrepareRequest(service, method, payload);
            }
            catch (Exception e)
            {
                // A request that cannot be built is never sent; the exception message and stack
                // trace are reported through the callback instead.
                callback.Failure(new TransportException($"Unexpected exception {e.Message}\n{e.StackTrace}"));
                return;
            }
            
            // The method and URL are read back from the request so ProcessRequest can log the
            // response against them.
            requestProcessor.ProcessRequest(request, result => ProcessRequest(request.method, request.url, result, callback));
        }

        private void WithTokenInternal(bool failFast, Action onSuccess, Action<Exception> onFail)
        {
            authenticator.GetAuthMethod(failFast, auth =>
            {
                // The authorization value is stored in the shared headers before the send runs, so
                // PrepareRequest copies it into the request.
                httpHeaders[REQUEST_JSON_WEB_TOKEN_HEADER] = auth.ToValue();
                onSuccess?.Invoke();
            }, onFail);
        }

        
        private void ProcessRequest<T>(string method, string url, UnityWebRequestResult result, ClientTransportCallback<T> callback)
        {
            logger.LogResponse(method, url, result.Text, result.Code, result.Headers);

            if (result.IsTransportError)
            {
                // An unauthorized result makes the authenticator invalidate its token before the
                // failure is reported.
                if(result.TransportException is UnauthorizedException)
                {
                    authenticator.InvalidateToken();
                }

                callback.Failure(result.TransportException);
                return;
            }

            T response;

            try
            {
                // Unmarshalling failures are logged and reported as a
                // TransportMarshallingException that carries the original exception.
                response = marshaller.Unmarshal<T>(result.Text);
            }
            catch (Exception e)
            {
                var message = $"Unexpected exception occured while unmarshalling response ({url}) {e.Message}\n{e.StackTrace}";
                logger.LogError("ClientTransport:: " + message);

                callback.Failure(new TransportMarshallingException(message, e));
                return;
            }


            // A refreshed token is taken only from replies that unmarshalled cleanly. The first
            // seven characters of the X-Jwt value are dropped, and the rest goes to the
            // authenticator before the success callback runs.
            if(result.Headers.TryGetValue("X-Jwt", out var token))
            {
                string newToken = token.Remove(0, 7);
                authenticator.Update(newToken);
            }

            callback.Success(response);
        }


        public void Send<T, T1>(string service, string method, T payload, ClientTransportCallback<T1> callback, IClientTransportContext ctx = null)
        {
            // Without a ClientTransportContext, the call uses authentication and does not fail
            // fast on auth errors.
            bool failOnAuthError = false;
            bool useAuth = true;
            
            if(ctx is ClientTransportContext context)
            {
                failOnAuthError = context.FailOnAuthError;
                useAuth = context.UseAuth;
            }

            if (useAuth)
            {
                WithTokenInternal(failOnAuthError, () => InternalSend(service, method, payload, callback), callback.Failure);
            }
            else
            {
                // Removing the stored Authorization entry keeps an earlier token off an
                // unauthenticated request.
                httpHeaders.Remove(REQUEST_JSON_WEB_TOKEN_HEADER);
                InternalSend(service, method, payload, callback);
            }
        }

        public void SetHeaders(Dictionary<string, string> headers)
        {
            httpHeaders = headers;
        }

        public Dictionary<string, string> GetHeaders()
        {
            return httpHeaders;
        }
    }
}
