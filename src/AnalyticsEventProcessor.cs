/*
 * Base class for analytics outputs. It checks each event's id against a set of ids under an allow
 * rule and hands only the events that pass to the derived DispatchData.
 */
using System.Collections.Generic;

public abstract class AnalyticsEventProcessor : IAnalyticsEventProcessor
{
    /// <summary>
    /// All passes every event, Whitelist passes only the listed ids, and Blacklist passes every id
    /// except the listed ones.
    /// </summary>
    public enum AllowanceDeterminant
    {
        All,
        Whitelist,
        Blacklist
    }

    // derived classes define how the event data is dispatched
    protected abstract void DispatchData(EventMonitor monitor);

    private AllowanceDeterminant _eventAllowanceDeterminant;
    private HashSet<int> _eventIds = new HashSet<int>();

    public AnalyticsEventProcessor(AllowanceDeterminant eventDeterminant = AllowanceDeterminant.All, ICollection<int> eventIdCollection = null)
    {
        this._eventAllowanceDeterminant = eventDeterminant;

        // With no collection the set stays empty, so Whitelist passes nothing and Blacklist passes
        // everything. The HashSet drops any duplicate ids.
        if (eventIdCollection != null)
        {
            foreach (int eventId in eventIdCollection)
            {
                this._eventIds.Add(eventId);
            }
        }
    }

    // check to see if we should continue with data dispatch.
    // checks against the event id collection
    public void DispatchEventFromMonitor(EventMonitor monitor)
    {
        // Example: with Whitelist and ids {3, 7}, an event with id 7 is dispatched and one with id
        // 5 is dropped.
        if (this._eventAllowanceDeterminant == AllowanceDeterminant.All ||

            (this._eventAllowanceDeterminant == AllowanceDeterminant.Blacklist && 
                !this._eventIds.Contains(monitor.GetEventId)) ||

            (this._eventAllowanceDeterminant == AllowanceDeterminant.Whitelist && 
                this._eventIds.Contains(monitor.GetEventId)))
        {
            this.DispatchData(monitor);
        }
    }
}
