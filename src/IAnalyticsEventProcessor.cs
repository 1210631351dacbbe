/// <summary>
/// Sends the data of finished event monitors to one analytics service.
/// </summary>
public interface IAnalyticsEventProcessor
{
    void DispatchEventFromMonitor(EventMonitor monitor);
}
