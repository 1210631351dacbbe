/*
 * Declares the callback client call that lists metrics; C is a reference type so ctx may default
 * to null.
 */
using System;
using IRT.Transport.Client;

namespace Net.Sylerex.Metrics
{
    public interface IMetricsServiceClient<C> where C : class, IClientTransportContext
    {
        void ListMetrics(Action<Net.Sylerex.Metrics.Metrics> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
    }
}
