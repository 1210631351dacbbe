using System.Collections.Generic;

/// <summary>
/// Records the purchase of a prize box: its type code, the rewards, the cherry spent and the
/// source.
/// </summary>
public class PrizeBoxEventMonitor : CharmKingEventMonitor<PrizeBoxEventMonitor.PrizeBoxEventArgs> {
    public const string EventKey_PrizeBoxType = "prize_box_type";

    public const int EventId = 106;

    /// <summary>
    /// Only these four types have codes. A PrizeBox.Type added without an entry here has no code
    /// for the lookup in Setup.
    /// </summary>
    private readonly NiceDictionary<PrizeBox.Type, int> PrizeBoxTypeIntCodeMap = new NiceDictionary<PrizeBox.Type, int>{
        {PrizeBox.Type.Bitty, 1},
        {PrizeBox.Type.Fancy, 2},
        {PrizeBox.Type.SE, 3},
        {PrizeBox.Type.SE3Star, 4}
    };

    public PrizeBoxEventMonitor() {}

    /// <summary>
    /// Gets the event id.
    /// </summary>
    /// <value>The event id.</value>
    public override int GetEventId {
        get {
            return EventId;
        }
    }

    /// <summary>
    /// Gets the code of the prize box type.
    /// </summary>
    /// <value>The code of the prize box type.</value>
    public int PrizeBoxCode {
        get;
        private set;
    }

    /// <summary>
    /// Gets the prize box source.
    /// </summary>
    /// <value>The prize box source.</value>
    public int? PrizeBoxSource {
        get;
        private set;
    }

    protected override void Setup(params object[] pars) {
        this.EventName = "prize_box";
        base.Setup(pars);

        // Stored both on the monitor and, as an int, under EventKey_ActionType.
        ActionType = CharmKingEventMonitor.EventActionType.Buy;
        Add(EventKey_ActionType, (int)ActionType);

        // The numeric code is sent under prize_box_type, not the enum name.
        PrizeBoxCode = PrizeBoxTypeIntCodeMap[EventArgs.PrizeType];
        Add(EventKey_PrizeBoxType, PrizeBoxCode);

        AddRewardData(EventArgs.Rewards);

        // CherryChange may already hold a value at this point, so the cost is subtracted from it
        // rather than replacing it. For example, 50 with a cost of 30 gives 20, and null with a
        // cost of 30 gives -30.
        if (!this.CherryChange.HasValue) {
            this.CherryChange = 0;
        }
        this.CherryChange = this.CherryChange - EventArgs.CherryCost;

        // Stored as the enum's integer value.
        PrizeBoxSource = (int)EventArgs.PrizeBoxSource;

        _analyticsAssistant.DispatchMonitor(this);
    }

    /// <summary>
    /// Prize box event arguments.
    /// </summary>
    public class PrizeBoxEventArgs : AnalyticsEventArgs {

        /// <summary>
        /// Private so that instances are built only through Create.
        /// </summary>
        private PrizeBoxEventArgs() { }

        /// <summary>
        /// Gets or sets the type of the prize box.
        /// </summary>
        /// <value>The type of the prize box.</value>
        public PrizeBox.Type PrizeType {
            get; private set;
        }

        /// <summary>
        /// Gets or sets the rewards.
        /// </summary>
        /// <value>The rewards.</value>
        public List<RewardData> Rewards {
            get;
            private set;
        }

        /// <summary>
        /// Gets or sets the cost in cherry to purchase this box.
        /// </summary>
        /// <value>The cost in cherry to purchase this box.</value>
        public int CherryCost {
            get;
            private set;
        }

        /// <summary>
        /// Gets or sets the prize box source.
        /// </summary>
        /// <value>The prize box source.</value>
        public PrizeBox.PrizeBoxSource PrizeBoxSource {
            get;
            private set;
        }

        /// <summary>
        /// Creates an AnalyticsEventArgs.  Arguments are self evident.
        /// </summary>
        /// <returns>The create.</returns>
        /// <param name="prizeType">Prize type.</param>
        /// <param name="rewards">Rewards.</param>
        /// <param name="cherryCost">Cherry cost.</param>
        /// <param name="prizeBoxSource">Prize box source.</param>
        public static PrizeBoxEventArgs Create(PrizeBox.Type prizeType, List<RewardData> rewards, int cherryCost, PrizeBox.PrizeBoxSource prizeBoxSource) {

            // Rewards are stored as given, including null.
            return new PrizeBoxEventArgs() {
                PrizeType = prizeType,
                Rewards = rewards,
                CherryCost = cherryCost,
                PrizeBoxSource = prizeBoxSource
            };
        }
    }
}
