using SyleRex.TG;

/// <summary>
/// Thin wrapper around CharmKingEventMonitor to alert analytics service of new kind of event to track
/// </summary>
public class DirectNavigationEventMonitor : CharmKingEventMonitor<DirectNavigationEventMonitor.DirectNavigationEventArgs>
{
    public override int GetEventId { get { return EventId; } }

    /// <summary>
    /// This id is what GetEventId reports to the analytics service; it must stay distinct from
    /// other monitors' ids.
    /// </summary>
    public const int EventId = 127;


    protected override void Setup(params object[] pars)
    {
        EventName = "navigation";

        // Base setup runs after EventName is set and before ActionType, so it sees the name but
        // this Start type overrides whatever it assigns.
        base.Setup(pars);

        ActionType = CharmKingEventMonitor.EventActionType.Start;
        _analyticsAssistant.DispatchMonitor(this);
    }



    public class DirectNavigationEventArgs : AnalyticsEventArgs
    {
        public NavigationOrigin Origin { get; private set; }
        public NavigationDestination Destination { get; private set; }


        /// <summary>
        /// Private constructor forces callers through Create so both fields are always set
        /// together.
        /// </summary>
        DirectNavigationEventArgs() { }

        public static DirectNavigationEventArgs Create(NavigationOrigin origin, NavigationDestination destination)
        {
            return new DirectNavigationEventArgs
            {
                Origin = origin,
                Destination = destination
            };
        }
    }

    /// <summary>
    /// Numeric values are set explicitly, so keep existing numbers unchanged when adding entries.
    /// </summary>
    public enum NavigationDestination 
    {
        MainMap = 1,
        Shop = 2,
        Collections = 3,
        TalesHub = 4,
        Social = 5
    }

    /// <summary>
    /// won't usually be able to tell where a player came from via direct navigation.
    /// </summary>
    public enum NavigationOrigin
    {
        Collections = 1
    }
}
