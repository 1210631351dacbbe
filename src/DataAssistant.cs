using System.Collections.Generic;

public class DataAssistant : MonoService<DataAssistant>
{
    protected List<IAnalyticsEventProcessor> analyticsProcessors;

    /// <summary>
    /// Events go to Unity Analytics and Fabric, and to the log in debug builds.
    /// </summary>
    public DataAssistant()
    {
        analyticsProcessors = new List<IAnalyticsEventProcessor> { new UnityAnalyticsProcessor(), new FabricAnalyticsProcessor() };
        if (UnityEngine.Debug.isDebugBuild)
            analyticsProcessors.Add(new LoggingAnalyticsProcessor());
    }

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
