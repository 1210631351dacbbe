using System.Collections.Generic;

public class DataAssistant : MonoService<DataAssistant>
{
    protected List<IAnalyticsEventProcessor> analyticsProcessors;

    public DataAssistant()
    {}

    /// <summary>
    /// Sends the finished monitor to every processor in list order. A null monitor is only logged.
    /// </summary>
    public virtual void DispatchEventFromMonitor(EventMonitor monitor)
    {
        if (monitor != null)
        {
            analyticsProcessors.ForEach(processor => processor.DispatchEventFromMonitor(monitor));
        }
        else
        {
            Log.Error("monitor is NULL!");
        }
    }
}
