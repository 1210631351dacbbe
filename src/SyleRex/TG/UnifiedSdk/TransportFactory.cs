using System;
using System.Collections.Generic;
using IRT;
using IRT.Marshaller;
using IRT.Marshaller.JsonDotNet;
using IRT.Transport;
using IRT.Transport.Client;
using IRT.Unity;
using SyleRex.TG.Core;
using SyleRex.TG.Core.Logging;
using SyleRex.TG.Core.Net;
using SyleRex.TG.Mediator.Controller;
using SyleRex.TG.Tools;

namespace SyleRex.TG.UnifiedSdk
{
    /// <summary>
    /// Makes the transports of the IRT services (Bookkeeper over HTTP, Rush over a socket).
    /// </summary>
    public abstract class BaseTransportFactory
    {
        /// <summary>
        /// The JSON of the IRT models.
        /// </summary>
        public static readonly IJsonMarshaller JsonNet = new JsonNetMarshaller();

        public abstract IClientTransport<IClientTransportContext> CreateHttpSignedTransport(Uri endpoint, IAuthenticator authenticator, int timeout);

        public abstract AuthorizedSocketConnection CreateAuthorizedSocketConnection(Uri endpoint, IAuthenticator authenticator, int socketTimeout, int connectionTimeout);
    }

    public class TransportFactory : BaseTransportFactory
    {
        /// <summary>
        /// JSON over HTTP to "&lt;endpoint&gt;v2/&lt;service&gt;/&lt;method&gt;" with the player's token,
        /// sent as the SDK's coroutines.
        /// </summary>
        public override IClientTransport<IClientTransportContext> CreateHttpSignedTransport(Uri endpoint, IAuthenticator authenticator, int timeout) =>
            new ClientTransport(endpoint, new TransportLog(), JsonNet, authenticator,
                new RequestProcessor(routine => MainThreadDispatcher.RunInMainThread(() => GlobalCoroutiner.StartGlobalCoroutine(routine)), InternetConnectionChecker.Instance),
                timeout);

        public override AuthorizedSocketConnection CreateAuthorizedSocketConnection(Uri endpoint, IAuthenticator authenticator, int socketTimeout, int connectionTimeout) =>
            new AuthorizedSocketConnection(endpoint, authenticator, socketTimeout, connectionTimeout);

        /// <summary>
        /// The transport log, at the levels the settings give for transport logs.
        /// </summary>
        private class TransportLog : DefaultLogger, ITransportLogger
        {
            private readonly TransportLogger log = new TransportLogger(new DefaultLogger(), BaseController.settings.Log.TransportLogs, BaseController.settings.Environment);

            public void LogRequest(string method, string url, string data, Dictionary<string, string> headers) => log.LogRequest(method, url, data, headers);

            public void LogResponse(string method, string url, string response, long resultCode, Dictionary<string, string> headers) =>
                log.LogResponse(method, url, response, resultCode, headers);
        }
    }
}
