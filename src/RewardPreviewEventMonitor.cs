/// <summary>
/// Reward preview event monitor.
/// </summary>
public class RewardPreviewEventMonitor : CharmKingEventMonitor<RewardPreviewEventMonitor.RewardPreviewEventMonitorEventArgs> {
    /// <summary>
    /// Returned by GetEventId. It differs from the other monitors' ids shown.
    /// </summary>
    public const int EventId = 122;
    public RewardPreviewEventMonitor() {
    }

    /// <summary>
    /// Gets the event id.
    /// </summary>
    /// <value>The event id.</value>
    public override int GetEventId {
        get {
            return RewardPreviewEventMonitor.EventId;
        }
    }

    /// <summary>
    /// Only the data from base.Setup is added here. GameEventId and RewardSource are not read in
    /// this method.
    /// </summary>
    protected override void Setup(params object[] pars) {
        EventName = "RewardPreview";
        base.Setup(pars);
        _analyticsAssistant.DispatchMonitor(this);
    }

    /// <summary>
    /// Reward preview event arguments.
    /// </summary>
    public class RewardPreviewEventMonitorEventArgs : AnalyticsEventArgs {

        /// <summary>
        /// Private so that instances are built only through Create.
        /// </summary>
        private RewardPreviewEventMonitorEventArgs() { }

        /// <summary>
        /// Gets or sets the current event identifier.
        /// </summary>
        /// <value>The current event identifier.</value>
        public int? GameEventId { get; private set; }

        /// <summary>
        /// Gets or sets the current reward source.
        /// </summary>
        /// <value>The current reward source.</value>
        public RewardPreviewEventMonitor.RewardSource RewardSource { get; private set; }

        /// <summary>
        /// Creates the specified gameEventId and rewardSource.
        /// </summary>
        /// <returns>The create.</returns>
        /// <param name="gameEventId">Game event identifier.</param>
        /// <param name="rewardSource">Reward source.</param>
        public static RewardPreviewEventMonitorEventArgs Create(int? gameEventId, RewardSource rewardSource) {
            // GameEventId may be null. RewardSource defaults to Undefined only when the caller
            // passes it.
            return new RewardPreviewEventMonitorEventArgs() {
                GameEventId = gameEventId,
                RewardSource = rewardSource
            };
        }
    }

    /// <summary>
    /// Reward source.
    /// </summary>
    public enum RewardSource {
        /// <summary>
        /// The undefined.
        /// </summary>
        Undefined,
        /// <summary>
        /// The prize box.
        /// </summary>
        PrizeBox,
        /// <summary>
        /// The level pass offer.
        /// </summary>
        LevelPassOffer,
        /// <summary>
        /// The traveling trader.
        /// </summary>
        TravelingTrader,
        /// <summary>
        /// The multi sale offer incentive.
        /// </summary>
        MultiSaleOfferIncentive,
        /// <summary>
        /// The tournament.
        /// </summary>
        Tournament,
        /// <summary>
        /// The level up challenge.
        /// </summary>
        LevelUpChallenge,
        /// <summary>
        /// The cherry module.
        /// </summary>
        CherryModule,
        /// <summary>
        /// The challenge.
        /// </summary>
        Challenge
    }
}
