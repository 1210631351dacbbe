/// <summary>
/// Sends the League analytics event. Setup names the event, runs base setup, adds the event type
/// from EventArgs.EventData, adds the common level data and then dispatches.
/// LeagueEventActionEventArgs can only be built through Create, which stores the event data, the
/// optional league change and the previous league. Setup reads only the event data's type, so the
/// two nullable values travel on the args without being added here.
/// </summary>
public class LeagueEventMonitor : CharmKingEventMonitor<LeagueEventMonitor.LeagueEventActionEventArgs>
{
    public const string EventKey_EventType = "event_type";

    public const int EventId = 120;

    public LeagueEventMonitor() : base() { }

    public override int GetEventId => EventId;

    protected override void Setup(params object[] pars)
    {
        EventName = "League";

        base.Setup(pars);

        Add(EventKey_EventType, EventArgs.EventData.Type);

        AddCommonLevelData();

        _analyticsAssistant.DispatchMonitor(this);
    }

    public class LeagueEventActionEventArgs : AnalyticsEventArgs
    {
        private LeagueEventActionEventArgs() { }

        public LimitedTimeEventAssistant.EventBase EventData { get; private set; }

        public int? LeagueChange { get; private set; }

        public int? PreviousLeague { get; private set; }

        public static LeagueEventActionEventArgs Create(LimitedTimeEventAssistant.EventBase eventData, int? leagueChange, int? previousLeague)
        {
            return new LeagueEventActionEventArgs
            {
                EventData = eventData,
                LeagueChange = leagueChange,
                PreviousLeague = previousLeague
            };
        }
    }
}
