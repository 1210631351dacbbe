/*
 * Server side of listing metrics: takes the context and returns the metrics.
 */
namespace Net.Sylerex.Metrics
{
    public interface IMetricsServiceServer<C>
    {
        Metrics ListMetrics(C ctx);
    }
}
