// Stands in for the IRT runtime: the client transports through which the generated service clients send.
using System;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using IRT.Marshaller;

namespace IRT.Transport.Client
{
    /// <summary>
    /// Per-call options a transport may look at.
    /// </summary>
    public interface IClientTransportContext
    {
    }

    public interface IClientTransport<C>
    {
        /// <summary>
        /// Sends payload to the method of the service and answers through callback, with the reply
        /// as O or with the exception that stopped it.
        /// </summary>
        void Send<I, O>(string service, string method, I payload, ClientTransportCallback<O> callback, C ctx);
    }

    /// <summary>
    /// The callbacks of one call: onSuccess or onFailure, then onAny either way. Each may be null.
    /// </summary>
    public class ClientTransportCallback<T>
    {
        private readonly Action<T> onSuccess;
        private readonly Action<Exception> onFailure;
        private readonly Action onAny;

        public ClientTransportCallback(Action<T> onSuccess, Action<Exception> onFailure, Action onAny = null)
        {
            this.onSuccess = onSuccess;
            this.onFailure = onFailure;
            this.onAny = onAny;
        }

        public void Success(T data)
        {
            onSuccess?.Invoke(data);
            onAny?.Invoke();
        }

        public void Failure(Exception error)
        {
            onFailure?.Invoke(error);
            onAny?.Invoke();
        }
    }

    /// <summary>
    /// Posts the marshalled payload as JSON to "&lt;endpoint&gt;v2/&lt;service&gt;/&lt;method&gt;" (a GET
    /// when the payload is null) and blocks until the answer is unmarshalled and handed to the
    /// callback. Only a 200 with a body counts as an answer. timeout is in seconds.
    /// </summary>
    public class SyncHttpTransportGeneric<C> : IClientTransport<C>
    {
        private static readonly HttpClient client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };
        private readonly string endpoint;
        private readonly IJsonMarshaller marshaller;
        private readonly int timeout;

        public SyncHttpTransportGeneric(string endpoint, IJsonMarshaller marshaller, int timeout = 60)
        {
            this.endpoint = new Uri(endpoint).AbsoluteUri;
            this.marshaller = marshaller;
            this.timeout = timeout;
        }

        public virtual void Send<I, O>(string service, string method, I payload, ClientTransportCallback<O> callback, C ctx)
        {
            O reply;
            try
            {
                reply = Exchange<I, O>($"{endpoint}v2/{service}/{method}", payload);
            }
            catch (TransportException e)
            {
                callback.Failure(e);
                return;
            }
            callback.Success(reply);
        }

        private O Exchange<I, O>(string url, I payload)
        {
            var request = new HttpRequestMessage(payload == null ? HttpMethod.Get : HttpMethod.Post, url);
            try
            {
                if (payload != null)
                {
                    request.Content = new StringContent(marshaller.Marshal(payload), Encoding.UTF8, "application/json");
                }
            }
            catch (Exception e)
            {
                throw new TransportException($"Unexpected exception {e.Message}", e);
            }

            long code;
            string text;
            try
            {
                using (var cancel = new CancellationTokenSource(TimeSpan.FromSeconds(timeout)))
                using (var response = client.Send(request, cancel.Token))
                {
                    code = (long)response.StatusCode;
                    text = response.Content.ReadAsStringAsync(cancel.Token).GetAwaiter().GetResult();
                }
            }
            catch (Exception e)
            {
                throw new BadConnectionException($"Request failed with system error: \"{e.Message}\". Url: {url}");
            }

            if (code == 401)
            {
                throw new UnauthorizedException("Request failed due to authorization reason.", code);
            }
            if (string.IsNullOrEmpty(text))
            {
                throw new TransportException("Request failed. Empty response. Code: " + code, code);
            }
            if (code != 200)
            {
                throw new TransportException($"Request failed. Response code: {code}. Message: \"{text}\"", code);
            }
            try
            {
                return marshaller.Unmarshal<O>(text);
            }
            catch (Exception e)
            {
                throw new TransportMarshallingException($"Unexpected exception occured while unmarshalling response ({url}) {e.Message}", e);
            }
        }
    }

    /// <summary>
    /// The same exchange, run on the thread pool: Send returns at once and the callback runs on a
    /// pool thread when the answer is in.
    /// </summary>
    public class AsyncHttpTransportGeneric<C> : SyncHttpTransportGeneric<C>
    {
        public AsyncHttpTransportGeneric(string endpoint, IJsonMarshaller marshaller, int timeout = 60) : base(endpoint, marshaller, timeout)
        {
        }

        public override void Send<I, O>(string service, string method, I payload, ClientTransportCallback<O> callback, C ctx)
        {
            Task.Run(() => base.Send(service, method, payload, callback, ctx));
        }
    }
}
