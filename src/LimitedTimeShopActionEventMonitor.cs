/*
 * Records a limited-time shop action as the "LimitedTimeShop" analytics event (id 119). Callers
 * build the arguments with LimitedTimeShopActionEventArgs.Create. Setup then adds the action type
 * and any reward data and dispatches straight away, without waiting on other events. The remaining
 * argument values are exposed as properties on the arguments object.
 */
using System.Collections.Generic;

public class LimitedTimeShopActionEventMonitor : CharmKingEventMonitor<LimitedTimeShopActionEventMonitor.LimitedTimeShopActionEventArgs>
{
    public const int EventId = 119;

    public override int GetEventId
    {
        get { return EventId; }
    }

    public class LimitedTimeShopActionEventArgs : CharmKingEventMonitor<LimitedTimeShopActionEventArgs>.AnalyticsEventArgs
    {
        private LimitedTimeShopActionEventArgs()
        { }
        
        public int GameEventId { get; private set; }
        public EventActionType ActionType { get; private set; }
        public int? OfferType { get; private set; }
        /// <summary>
        /// The currency type mirrors GameEventId rather than being stored on its own.
        /// </summary>
        public int EventCurrencyType { get { return GameEventId; } }
        public int? EventCurrencyChange { get; private set; }
        public int? TradeRewardType { get; private set; }
        public int? ChestOfferNumber { get; private set; }
        public int? TradeStreak { get; private set; }
        public IEnumerable<RewardData> Rewards { get; private set; }

        /// <summary>
        /// Only the game event id and action type are required. Enum arguments are converted to
        /// nullable ints, so an omitted offer or reward type stays null; EOfferType.TRADE, for
        /// example, becomes 2.
        /// </summary>
        public static LimitedTimeShopActionEventArgs Create(int gameEventId, EventActionType actionType, EOfferType? offerType = null, RewardType? tradeRewardType = null,
                                                            int? chestOfferNumber = null, int? tradeStreak = null, IEnumerable<RewardData> rewards = null, int? eventCurrencyChange = null)
        { 
            return new LimitedTimeShopActionEventArgs
                       {
                           GameEventId = gameEventId,
                           ActionType = actionType,
                           OfferType = offerType.HasValue ? (int?) offerType.Value : null,
                           TradeRewardType = tradeRewardType.HasValue ? (int?) tradeRewardType.Value : null,
                           ChestOfferNumber = chestOfferNumber,
                           TradeStreak = tradeStreak,
                           Rewards = rewards,
                           EventCurrencyChange = eventCurrencyChange
                       };
            
        }
    }
    
    /// <summary>
    /// These numeric values, 1 and 2, are what OfferType holds after Create.
    /// </summary>
    public enum EOfferType
    {
        CHEST = 1,
        TRADE = 2,
    }

    protected override void Setup(params object[] pars)
    {
        EventName = "LimitedTimeShop";

        base.Setup(pars);

        ActionType = EventArgs.ActionType;
        Add(EventKey_ActionType, (int)ActionType);
        AddRewardData(EventArgs.Rewards);

        _analyticsAssistant.DispatchMonitor(this);
    }
}
