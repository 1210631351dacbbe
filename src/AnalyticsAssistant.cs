/*
 * Keeps a list of live event monitors and controls their lifetime. RegisterEventMonitor creates a
 * monitor, records it and initializes it with the caller's parameters. DispatchMonitor sends a
 * registered monitor through the DataAssistant singleton and then tears it down. DestroyMonitor
 * tears a monitor down without sending it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AnalyticsAssistant : MonoService<AnalyticsAssistant>
{
    protected List<EventMonitor> _monitors;

    public AnalyticsAssistant()
    {
        this._monitors = new List<EventMonitor>();
    }

    protected void ClearMonitors()
    {
        // Each monitor is deinitialized, which destroys it, before the list is emptied.
        this._monitors.ForEach(monitor => monitor.DeInitialize());
        this._monitors.Clear();
    }

    public void DispatchMonitor(EventMonitor monitor)
    {
        if (this._monitors.Contains(monitor))
        {
            monitor.DoFinalDataOperations();
            // DataAssistant passes the monitor on to every one of its processors.
            MonoService<DataAssistant>.Instance.DispatchEventFromMonitor(monitor);
            this._monitors.Remove(monitor);
            // Removing the monitor first and then calling DeInitialize sets its deinitialized
            // flag, so its OnDestroy does not call back into DestroyMonitor.
            monitor.DeInitialize();
        }
        else
        {
            Debug.LogError(string.Format("Attempted to dispatch event monitor {0} that was not registered with AnalyticsAssistant.", monitor == null ? "NULL" : monitor.GetEventId.ToString()));
        }
    }

    public void DestroyMonitor(EventMonitor monitor)
    {
        if (this._monitors.Contains(monitor))
        {
            this._monitors.Remove(monitor);
        }

        monitor.DeInitialize();
    }

    public void RegisterEventMonitor<T>(params object[] pars) where T : EventMonitor, new()
    {
        T instance = EventMonitor.CreateInstance<T>();
        // The monitor is added before Initialize, so a Setup that dispatches or destroys it finds
        // it already registered.
        this._monitors.Add(instance);
        instance.Initialize(this, pars);
    }
}
