/// <summary>
/// Tale download event monitor.
/// </summary>
public class TaleDownloadMonitor : CharmKingEventMonitor<TaleDownloadMonitor.TalesEventArgs> {
    /// <summary>
    /// Returned by GetEventId. It differs from the other monitors' ids shown.
    /// </summary>
    public const int EventId = 116;
    public TaleDownloadMonitor() {
    }

    /// <summary>
    /// Gets the event id.
    /// </summary>
    /// <value>The event id.</value>
    public override int GetEventId {
        get {
            return TaleDownloadMonitor.EventId;
        }
    }

    protected override void Setup(params object[] pars) {
        this.EventName = "TaleDownload";
        base.Setup(pars);

        AddCommonLevelData();

        // The action type comes from the caller here, unlike the fixed Start used by
        // TalesEventMonitor.
        ActionType = EventArgs.ActionType;
        _analyticsAssistant.DispatchMonitor(this);
    }

    /// <summary>
    /// Tale download event arguments.
    /// </summary>
    public class TalesEventArgs : AnalyticsEventArgs {
        /// <summary>
        /// This is a separate type from TalesEventMonitor.TalesEventArgs despite the same name.
        /// </summary>
        public int TaleId;
        public CharmKingEventMonitor.EventActionType ActionType;

        private TalesEventArgs() { }

        /// <summary>
        /// Creates the specified taleId and actiontype.
        /// </summary>
        /// <returns>The create.</returns>
        /// <param name="taleId">Tale identifier.</param>
        /// <param name="actionType">Action type.</param>
        public static TalesEventArgs Create(int taleId, CharmKingEventMonitor.EventActionType actionType) {
            return new TalesEventArgs() {
                TaleId = taleId,
                ActionType = actionType
            };
        }
    }
}
