/*
 * Routes incoming calls for "MetricsService" by method name. Only "listMetrics" is handled: its
 * result is marshalled into the transport type D. The abstract server class makes itself the
 * dispatch target, so a subclass only needs to override ListMetrics.
 */
using IRT;
using IRT.Marshaller;
using System;

namespace Net.Sylerex.Metrics {
    // Dispatcher of service MetricsService
    public class MetricsServiceDispatcher<C, D> : IServiceDispatcher<C, D> {
        private static readonly string[] methods = {
            "listMetrics"
        };
        protected IMarshaller<D> marshaller;
        protected IMetricsServiceServer<C> server;
        public MetricsServiceDispatcher(IMarshaller<D> marshaller, IMetricsServiceServer<C> server) {
            this.marshaller = marshaller;
            this.server = server;
        }

        public string GetSupportedService() {
            return "MetricsService";
        }

        public string[] GetSupportedMethods() {
            return methods;
        }

        /// <summary>
        /// The incoming data is not read, since listMetrics has no input.
        /// </summary>
        public D Dispatch(C ctx, String method, D data) {
            switch (method) {
                case "listMetrics": {
                        return marshaller.Marshal(server.ListMetrics(ctx));
                    }
                default: {
                        // Any name other than "listMetrics", null included, fails here.
                        throw new DispatcherException(String.Format("Method {0} is not supported by MetricsServiceDispatcher.", method));
                    }
            }
        }
    }

    //
    // Abstract service MetricsService
    //
    public abstract class MetricsServiceServer<C, D> : MetricsServiceDispatcher<C, D>, IMetricsServiceServer<C> {
        public MetricsServiceServer(IMarshaller<D> marshaller)
            : base(marshaller, null) {
            // A constructor initializer cannot pass this, so the server is set after the base
            // constructor runs.
            server = this;
        }

        virtual public Metrics ListMetrics(C ctx) {
            // Without an override, Dispatch marshals this default value.
            return default(Metrics);
        }
    }
}
