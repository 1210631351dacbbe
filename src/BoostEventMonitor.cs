/// <summary>
/// Analytics event of a boost's balance change: one spent on a level (-1), or some bought for
/// gold.
/// </summary>
public class BoostEventMonitor : CharmKingEventMonitor<BoostEventMonitor.BoostEventArgs>
{
    public const int EventId = 104;

    public override int GetEventId => EventId;

    /// <summary>
    /// Builds the event in order: name and base setup first, then level data, boost type and
    /// amount. It is dispatched only after every field has been set.
    /// </summary>
    protected override void Setup(params object[] pars)
    {
        EventName = "boost";
        base.Setup(pars);

        AddCommonLevelData();
        AddBoostData(EventArgs.BoostType, EventArgs.Amount);
        // A purchase for 500 gold records a gold change of -500. A zero price, as in every consume
        // event, leaves the gold change unset.
        if (EventArgs.Price > 0)
            GoldChange = -EventArgs.Price;
        ActionType = EventArgs.ActionType;

        _analyticsAssistant.DispatchMonitor(this);
    }

    public class BoostEventArgs : AnalyticsEventArgs
    {
        /// <summary>
        /// Private, so instances come only from the Create methods.
        /// </summary>
        private BoostEventArgs()
        {
        }

        public Boost.Type BoostType { get; private set; }
        public EventActionType ActionType { get; private set; }
        public int Amount { get; private set; }
        public int Price { get; private set; }

        public static BoostEventArgs Create(Boost.Type boost)
        {
            // Shorthand for one boost spent: the Consume action, amount -1 and price 0.
            return Create(EventActionType.Consume, boost, -1, 0);
        }

        public static BoostEventArgs Create(EventActionType actionType, Boost.Type boost, int amount, int price)
        {
            return new BoostEventArgs { ActionType = actionType, BoostType = boost, Amount = amount, Price = price };
        }
    }
}
