/*
 * Runs the IRT client services over one WebSocket. SocketTransport.Send stores a callback in
 * pending under a fresh id and sends the call. Receive settles it by the answer's ref; a timeout,
 * a send failure or the socket closing settles it otherwise. AuthorizedSocketConnection fetches
 * the auth method and opens the transport with it. Open must succeed before Send, or every call
 * fails at once.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using IRT;
using IRT.Marshaller;
using IRT.Transport;
using IRT.Transport.Client;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SyleRex.TG.Tools;
using WebSocketSharp;

namespace SyleRex.TG.UnifiedSdk
{
    /// <summary>
    /// The IRT services over a WebSocket. Every message is a JSON object: a call
    /// {"id", "service", "method", "data"} is answered by {"ref": id, "data"} or {"ref": id,
    /// "error"}; a message the server sends by itself ({"service", "method", "data"}, no "ref")
    /// goes to the buzzer registered for its service. The first message sent is
    /// {"authorization": "Bearer ..."}. Answers and messages reach the callbacks on the main thread.
    /// </summary>
    public class SocketTransport : IClientTransport<IClientTransportContext>
    {
        private readonly WebSocket socket;
        private readonly IJsonMarshaller marshaller;
        private readonly int requestTimeout;
        /// <summary>
        /// Whichever of answer, timeout or send failure comes first takes the entry with TryRemove
        /// and runs it, and later ones find nothing. The dictionary is concurrent because the send
        /// callback may run on the socket's thread.
        /// </summary>
        private readonly ConcurrentDictionary<string, Action<JToken, string>> pending = new ConcurrentDictionary<string, Action<JToken, string>>();
        /// <summary>
        /// Every registered dispatcher whose service matches receives the message.
        /// </summary>
        private readonly List<IServiceDispatcher<IClientTransportContext, string>> buzzers = new List<IServiceDispatcher<IClientTransportContext, string>>();

        public SocketTransport(Uri endpoint, IJsonMarshaller marshaller, int requestTimeout)
        {
            this.marshaller = marshaller;
            this.requestTimeout = requestTimeout;
            socket = new WebSocket(endpoint.AbsoluteUri);
            // Incoming text is handled on the main thread, so Receive and the pending callbacks
            // all run there.
            socket.OnMessage += (sender, message) => MainThreadDispatcher.Enqueue(() => Receive(message.Data));
            socket.OnClose += (sender, close) => MainThreadDispatcher.Enqueue(() =>
            {
                // On close, every waiting call fails with the close reason before OnClose
                // subscribers hear of it.
                foreach (var call in pending.Values) call(null, "Socket closed: " + close.Reason);
                pending.Clear();
                OnClose?.Invoke(close);
            });
        }

        public event Action<CloseEventArgs> OnClose;

        public bool IsOpen => socket.ReadyState == WebSocketState.Open;

        public void RegisterBuzzer(IServiceDispatcher<IClientTransportContext, string> dispatcher) => buzzers.Add(dispatcher);

        /// <summary>
        /// Opens the socket (on a worker thread) and sends the authorization.
        /// </summary>
        public void Open(string authorization, Action onSuccess, Action<Exception> onFail)
        {
            // Connect blocks, so it runs on a worker task; both callbacks are queued back to the
            // main thread.
            System.Threading.Tasks.Task.Run(() =>
            {
                try
                {
                    socket.Connect();
                    // Throwing here sends a connect that did not end Open to onFail.
                    if (socket.ReadyState != WebSocketState.Open) throw new BadConnectionException("Can't open socket " + socket.Url);
                    socket.Send(new JObject { ["authorization"] = authorization }.ToString(Formatting.None));
                    MainThreadDispatcher.Enqueue(() => onSuccess?.Invoke());
                }
                catch (Exception exception)
                {
                    MainThreadDispatcher.Enqueue(() => onFail?.Invoke(exception));
                }
            });
        }

        public void Close(Action onClosed)
        {
            if (socket.ReadyState == WebSocketState.Closed || socket.ReadyState == WebSocketState.Connecting)
            {
                onClosed?.Invoke();
                return;
            }
            // A one-shot handler that removes itself, so only this Close call's onClosed runs when
            // the OnClose event fires on the main thread.
            void Closed(CloseEventArgs args)
            {
                OnClose -= Closed;
                onClosed?.Invoke();
            }
            OnClose += Closed;
            socket.CloseAsync();
        }

        public void Send<I, O>(string service, string method, I payload, ClientTransportCallback<O> callback, IClientTransportContext ctx)
        {
            // Fails synchronously, and nothing is added to pending.
            if (!IsOpen)
            {
                callback.Failure(new BadConnectionException("Socket is not open."));
                return;
            }
            var id = Guid.NewGuid().ToString();
            pending[id] = (data, error) =>
            {
                if (error != null) callback.Failure(new TransportException(error));
                else
                {
                    O reply;
                    // An answer with neither "data" nor "error" leaves data null. The
                    // NullReferenceException is caught here and reported as a marshalling failure.
                    try { reply = marshaller.Unmarshal<O>(data.ToString(Formatting.None)); }
                    catch (Exception exception)
                    {
                        callback.Failure(new TransportMarshallingException("Unexpected answer of " + service + "." + method + ": " + exception.Message, exception));
                        return;
                    }
                    callback.Success(reply);
                }
            };
            // The marshalled payload is parsed back into a token so it is embedded as JSON, not as
            // a quoted string.
            var message = new JObject { ["id"] = id, ["service"] = service, ["method"] = method, ["data"] = JToken.Parse(marshaller.Marshal(payload)) };
            socket.SendAsync(message.ToString(Formatting.None), sent => { if (!sent) Fail(id, "Sending failed."); });
            // Seconds; zero or less sets no timeout. The timer fires even after an answer, and
            // Fail then finds nothing to do.
            if (requestTimeout > 0)
            {
                System.Threading.Tasks.Task.Delay(TimeSpan.FromSeconds(requestTimeout))
                    .ContinueWith(_ => MainThreadDispatcher.Enqueue(() => Fail(id, "No answer within " + requestTimeout + " s.")));
            }
        }

        private void Fail(string id, string error)
        {
            if (pending.TryRemove(id, out var call)) call(null, error);
        }

        private void Receive(string text)
        {
            var message = JObject.Parse(text);
            // The presence of "ref" separates answers from messages the server sends by itself. An
            // answer whose ref is unknown or already settled is dropped.
            var reference = message.Value<string>("ref");
            if (reference != null)
            {
                if (pending.TryRemove(reference, out var call)) call(message["data"], message.Value<string>("error"));
                return;
            }
            var service = message.Value<string>("service");
            foreach (var buzzer in buzzers)
            {
                // Dispatched with a null context, the method name, and the data as compact JSON,
                // or null when there is no data.
                if (buzzer.GetSupportedService() == service)
                    buzzer.Dispatch(null, message.Value<string>("method"), message["data"]?.ToString(Formatting.None));
            }
        }
    }

    /// <summary>
    /// A socket to a service that the player's token opens.
    /// </summary>
    public class AuthorizedSocketConnection
    {
        private readonly IAuthenticator authenticator;

        public AuthorizedSocketConnection(Uri endpoint, IAuthenticator authenticator, int socketTimeout, int connectionTimeout)
        {
            this.authenticator = authenticator;
            // socketTimeout becomes the per-request timeout in seconds.
            Transport = new SocketTransport(endpoint, BaseTransportFactory.JsonNet, socketTimeout);
        }

        public SocketTransport Transport { get; }

        public void Connect(Action onSuccess, Action<Exception> onFail) =>
            authenticator.GetAuthMethod(true, auth => Transport.Open(auth.ToValue(), onSuccess, onFail), onFail);

        public void Close(Action onClosed) => Transport.Close(onClosed);
    }
}
