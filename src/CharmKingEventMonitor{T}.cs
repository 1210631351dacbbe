/*
 * Gives each typed monitor its own argument object. Setup takes the first parameter as T and
 * stores it in EventArgs, then runs the base setup with no parameters. If the first parameter is
 * missing or of another type, Setup logs an error and asks the analytics assistant to destroy the
 * monitor.
 */
using System;

public abstract class CharmKingEventMonitor<T> : CharmKingEventMonitor where T : CharmKingEventMonitor<T>.AnalyticsEventArgs
{
    protected CharmKingEventMonitor()
    {
    }

    public T EventArgs { get; protected set; }

    protected override void Setup(params object[] pars)
    {
        if (pars.Length == 0)
        {
            Log.Error(String.Format("Must pass a(n) {0} object as a parameter when registering a(n) {1}. No parameters passed.",
                                    typeof(T), this.GetType()));
            MonoService<AnalyticsAssistant>.Instance.DestroyMonitor(this);
            return;
        }

        EventArgs = pars[0] as T;

        if (EventArgs == null)
        {
            Log.Error(String.Format("Must pass a(n) {0} object as a parameter when registering a(n) {1}. Wrong type passed as first argument.",
                                    typeof(T), this.GetType()));
            MonoService<AnalyticsAssistant>.Instance.DestroyMonitor(this);
            return;
        }

        // The base setup gets an empty list, so subclasses read their inputs only through
        // EventArgs.
        base.Setup(new object[] {});
    }

    public abstract class AnalyticsEventArgs
    {
        protected AnalyticsEventArgs()
        {
        }
    }
}
