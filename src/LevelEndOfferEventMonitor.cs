/*
 * Records a level-end offer interaction as an analytics event. Setup copies the optional gold and
 * cherry changes, the rewards, the action type and the level data from the event args. It also
 * sets PreviousCompletionStatus from the level win count and snapshots eleven economy balances.
 * For any action other than Buy it dispatches at once. For Buy it waits for the offer-banner
 * reward message, then adds scroll buff deltas, the ad network for video costs and limited-time
 * event points before dispatching.
 */
using System.Collections.Generic;
using SyleRex.TG;
using SharedCore;
using UnityEngine.Purchasing;

public class LevelEndOfferEventMonitor : CharmKingEventMonitor<LevelEndOfferEventMonitor.LevelEndOfferEventArgs>
{
    public const string EventKey_EventRewardVariant = "reward_variant";

    public const string EventKey_EventType = "event_type";

    public const int EventId = 117;

    public int? CachedGoldBalance { get; private set; }

    public int? CachedLifeBalance { get; private set; }

    public int? CachedCherryBalance { get; private set; }

    public int? CachedPGBMagicWandBalance { get; private set; }

    public int? CachedPGB3MovesBalance { get; private set; }

    public int? CachedPGBArrowVolleyBalance { get; private set; }

    public int? CachedIGBArrowBalance { get; private set; }

    public int? CachedIGBSuperCharmStarBalance { get; private set; }

    public int? CachedIGBCharmBombBalance { get; private set; }

    public int? CachedIGBSuperVolleyBalance { get; private set; }

    public int? CachedScrollBalance { get; private set; }

    /// <summary>
    /// Set in Setup to true when the last played level's win count is above 1.
    /// </summary>
    public bool PreviousCompletionStatus;

    /// <summary>
    /// Filled by GetExtraPoints and keyed by tournament special id; a repeated id keeps the last
    /// value written.
    /// </summary>
    public Dictionary<int, int> TournamentExtraPointsEarned = new Dictionary<int, int>();

    public LevelEndOfferEventMonitor()
        : base()
    {
    }

    public override int GetEventId => EventId;

    /// <summary>
    /// Turns the flag into 1 or 0 for the payload, so despite the nullable type it never returns
    /// null.
    /// </summary>
    public int? PreviousCompletionStatusCode => PreviousCompletionStatus ? (int?)1 : (int?)0;

    /// <summary>
    /// Null when no tournament points were collected; otherwise the dictionary encoded as JSON by
    /// MiniJson.
    /// </summary>
    public string TournamentExtraPointsEarnedFormatted => TournamentExtraPointsEarned.Count > 0 ? MiniJson.JsonEncode(TournamentExtraPointsEarned) : null;

    protected override void Setup(params object[] pars)
    {
        EventName = "level_end_offer";
        base.Setup(pars);

        // The gold and cherry keys are added only when the args carry a value, so a null change
        // leaves that key out of the event.
        if (EventArgs.GoldChange.HasValue)
        {
            GoldChange = EventArgs.GoldChange;
            Add(EventKey_GoldChange, EventArgs.GoldChange.Value);
        }

        if (EventArgs.CherryChange.HasValue)
        {
            CherryChange = EventArgs.CherryChange;
            Add(EventKey_CherriesChange, EventArgs.CherryChange.Value);
        }

        AddRewardData(EventArgs.Rewards);

        ActionType = EventArgs.EventActionType;
        Add(EventKey_ActionType, (int)ActionType);

        AddCommonLevelData();
        // For example, a win count of 2 or more gives true and a status code of 1, while a count
        // of 0 or 1 gives false and 0.
        PreviousCompletionStatus = MonoSingleton<ApiManager>.Instance.GetLevelWinCount(MonoSingleton<ApiManager>.Instance.UserData.LastLevelPlayedId, MonoSingleton<ApiManager>.Instance.UserData.LastLevelPlayedEventType) > 1;

        // Balances are read here in Setup, so for a Buy they are captured before the
        // reward-granted message arrives.
        CacheContextBalances();

        if (EventArgs.EventActionType == EventActionType.Buy)
        {
            // Dispatch is deferred for purchases, and OnOfferBannerRewardGranted finishes and
            // sends the event.
            Messenger.AddListener<IEnumerable<RewardData>>("RewardOfferBanner.OfferBannerRewardGranted", new System.Action<IEnumerable<RewardData>>(OnOfferBannerRewardGranted));
        }
        else
        {
            _analyticsAssistant.DispatchMonitor(this);
        }
    }

    private void OnOfferBannerRewardGranted(IEnumerable<RewardData> rewardData)
    {
        // Unsubscribes first so the monitor handles a single grant. A new delegate for the same
        // instance method compares equal, so this removes the one added in Setup.
        Messenger.RemoveListener<IEnumerable<RewardData>>("RewardOfferBanner.OfferBannerRewardGranted", new System.Action<IEnumerable<RewardData>>(OnOfferBannerRewardGranted));

        int totalDelta = 0;

        foreach (var r in rewardData)
        {
            // Only these two reward types contribute. For example, buff deltas of 3 and 5 give a
            // total of 8, which is then added to the scroll change.
            if (r.Type == RewardType.scrolls_multiplier_instant || r.Type == RewardType.crowns_multiplier_duration)
            {
                totalDelta += (int)MonoService<TalesManager>.Instance.GetLastBuffDelta(r.Type);
            }
        }

        // A total of zero or less leaves the scroll change untouched.
        if (totalDelta > 0)
        {
            IncrementField_ScrollChange(totalDelta);
        }

        // For video-paid offers, the last ad network shown is stored on the args before dispatch.
        if (EventArgs.CostType == LevelPassOfferDisplayClient.OfferData.CostType.video)
        {
            EventArgs.AdNetwork = (int)MonoSingleton<AdService>.Instance.LastAdNetworkShown;
        }

        // Extra points and badge fields must be set before DispatchMonitor, or they would be
        // missing from the sent event.
        GetExtraPoints();
        _analyticsAssistant.DispatchMonitor(this);
    }

    private void GetExtraPoints()
    {
        var currentEvents = MonoService<LimitedTimeEventAssistant>.Instance.GetCurrentActiveEvents();
        // The type checks are separate ifs, so an event matching several branches updates each of
        // their fields. A later matching event also overwrites BadgeEventType.
        foreach (LimitedTimeEventAssistant.EventBase limitedTimeEvent in currentEvents)
        {
            TournamentBaseEvent tournament = limitedTimeEvent as TournamentBaseEvent;
            if (tournament != null)
            {
                if (tournament.TryGetDataExtraPointsEarned(out var specialId, out var extraPointsEarned))
                {
                    TournamentExtraPointsEarned[specialId] = extraPointsEarned;
                }

                // The tournament's extra points are reset even when TryGetDataExtraPointsEarned
                // returns false.
                tournament.ResetExtraPointsEarned();
            }

            BadgeCollectionTournament badgeCollectionTournament = limitedTimeEvent as BadgeCollectionTournament;
            if (badgeCollectionTournament != null)
            {
                EventArgs.BadgeEventType = 1;
            }

            TravelingTraderEvent travelingTraderEvent = limitedTimeEvent as TravelingTraderEvent;
            if (travelingTraderEvent != null)
            {
                EventArgs.BadgeEventType = 2;
                // Traveling trader points are read and then reset, so the next offer event reports
                // only points earned after this reset.
                EventArgs.TravelingTraderCurrencyChange = travelingTraderEvent.GetExtraPointsEarned();
                travelingTraderEvent.ResetExtraPointsEarned();
            }
        }
    }

    private void CacheContextBalances()
    {
        // Each balance is kept only when the trait value is a long, which is then cast to int. Any
        // other value, such as null, leaves that cached balance null.
        CachedGoldBalance = SyleRex.TG.TGTraits.Economy.GoldBalance is long goldBalance ? (int?)(int)goldBalance : null;
        CachedLifeBalance = SyleRex.TG.TGTraits.Economy.LifeBalance is long lifeBalance ? (int?)(int)lifeBalance : null;
        CachedCherryBalance = SyleRex.TG.TGTraits.Economy.CherryBalance is long cherryBalance ? (int?)(int)cherryBalance : null;
        CachedPGBMagicWandBalance = SyleRex.TG.TGTraits.Economy.PGBMagicWandBalance is long pgbMagicWandBalance ? (int?)(int)pgbMagicWandBalance : null;
        CachedPGB3MovesBalance = SyleRex.TG.TGTraits.Economy.PGB3MovesBalance is long pgb3MovesBalance ? (int?)(int)pgb3MovesBalance : null;
        CachedPGBArrowVolleyBalance = SyleRex.TG.TGTraits.Economy.PGBArrowVolleyBalance is long pgbArrowVolleyBalance ? (int?)(int)pgbArrowVolleyBalance : null;
        CachedIGBArrowBalance = SyleRex.TG.TGTraits.Economy.IGBArrowBalance is long igbArrowBalance ? (int?)(int)igbArrowBalance : null;
        CachedIGBSuperCharmStarBalance = SyleRex.TG.TGTraits.Economy.IGBSuperCharmStarBalance is long igbSuperCharmStarBalance ? (int?)(int)igbSuperCharmStarBalance : null;
        CachedIGBCharmBombBalance = SyleRex.TG.TGTraits.Economy.IGBCharmBombBalance is long igbCharmBombBalance ? (int?)(int)igbCharmBombBalance : null;
        CachedIGBSuperVolleyBalance = SyleRex.TG.TGTraits.Economy.IGBSuperVolleyBalance is long igbSuperVolleyBalance ? (int?)(int)igbSuperVolleyBalance : null;
        CachedScrollBalance = SyleRex.TG.TGTraits.Economy.ScrollBalance is long scrollBalance ? (int?)(int)scrollBalance : null;
    }

    public class LevelEndOfferEventArgs : AnalyticsEventArgs
    {
        /// <summary>
        /// Unlike the properties below, these fields stay writable and are filled in by the monitor
        /// after Create.
        /// </summary>
        public int? AdNetwork;

        public int? TravelingTraderCurrencyChange;

        public int? BadgeEventType;

        private LevelEndOfferEventArgs() { }

        public EventActionType EventActionType { get; private set; }

        public IEnumerable<RewardData> Rewards { get; private set; }

        public int? MaxOfferCount { get; private set; }

        public int? OfferId { get; private set; }

        public int? OfferNumber { get; private set; }

        public string OfferInfo { get; private set; }

        public int? OnCorePath { get; private set; }

        public int? GoldChange { get; private set; }

        public int? CherryChange { get; private set; }

        public LevelPassOfferDisplayClient.OfferData.CostType CostType { get; private set; }

        /// <summary>
        /// The constructor is private, so this is the only way to build the args. The offerPosition
        /// argument is stored as OfferNumber. costType defaults to unknown, which never triggers
        /// the ad network lookup.
        /// </summary>
        public static LevelEndOfferEventArgs Create(EventActionType eventActionType, IEnumerable<RewardData> rewards, string JSONofferInfo, int? maxOfferCount, int? offerId, int? offerPosition, int? onCorePath, int? goldChange, int? cherryChange, LevelPassOfferDisplayClient.OfferData.CostType costType = LevelPassOfferDisplayClient.OfferData.CostType.unknown)
        {
            return new LevelEndOfferEventArgs()
            {
                EventActionType = eventActionType,
                Rewards = rewards,
                MaxOfferCount = maxOfferCount,
                OfferId = offerId,
                OfferNumber = offerPosition,
                OfferInfo = JSONofferInfo,
                OnCorePath = onCorePath,
                GoldChange = goldChange,
                CherryChange = cherryChange,
                CostType = costType
            };
        }
    }
}
