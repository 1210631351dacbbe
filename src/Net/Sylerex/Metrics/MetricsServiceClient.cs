/*
 * Sends a metrics listing request through a replaceable client transport and reports the outcome
 * through callbacks. ListMetrics sends to service "MetricsService", method "listMetrics", with no
 * request body. The reply is delivered as Metrics to onSuccess, an error goes to onFailure, and
 * onAny is passed along with them. SetHTTPTransport swaps in an HTTP transport.
 */
using IRT;
using IRT.Marshaller;
using IRT.Transport;
using IRT.Transport.Client;
using System;

namespace Net.Sylerex.Metrics {
    public class MetricsServiceClientGeneric<C> : IMetricsServiceClient<C>
        where C : class, IClientTransportContext {
        public MetricsServiceClientGeneric(IClientTransport<C> t) {
            Transport = t;
        }

        public IClientTransport<C> Transport { get; private set; }

        /// <summary>
        /// Later calls go through the new transport; blocking picks the synchronous HTTP transport
        /// instead of the asynchronous one.
        /// </summary>
        public void SetHTTPTransport(String endpoint, IJsonMarshaller marshaller, Boolean blocking = false, int timeout = 60) {
            if (blocking) {
                Transport = new SyncHttpTransportGeneric<C>(endpoint, marshaller, timeout);
            } else {
                Transport = new AsyncHttpTransportGeneric<C>(endpoint, marshaller, timeout);
            }
        }

        public void ListMetrics(Action<Net.Sylerex.Metrics.Metrics> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null) {
            // The input is null, typed as object, because listMetrics takes no arguments.
            Transport.Send<object, Net.Sylerex.Metrics.Metrics>("MetricsService", "listMetrics", null, new ClientTransportCallback<Net.Sylerex.Metrics.Metrics>(onSuccess, onFailure, onAny), ctx);
        }
    }

    public class MetricsServiceClient : MetricsServiceClientGeneric<IClientTransportContext> {
        public MetricsServiceClient(IClientTransport<IClientTransportContext> t) : base(t) {
        }
    }
}
