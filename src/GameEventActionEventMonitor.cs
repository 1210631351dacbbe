/*
 * Records a collection from a limited-time game event. Setup stores the typed arguments through
 * the base class and adds the rewards, the Collect action type, the reward variant and the event's
 * type. It then appends common level data and dispatches at once. The argument class also carries
 * a reward source, a currency change and league changes, which Create fills from optional
 * parameters.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameEventActionEventMonitor : CharmKingEventMonitor<GameEventActionEventMonitor.GameEventActionEventArgs>
{
    #region Constants
    public const int EventId = 107;
    public const string EventKey_EventRewardVariant = "reward_variant";
    public const string EventKey_EventType = "event_type";
    #endregion

    public override int GetEventId { get { return EventId; } }


    protected override void Setup(params object[] pars)
    {
        EventName = "game_event";
        base.Setup(pars);
        AddRewardData(EventArgs.Rewards);

        ActionType = EventActionType.Collect;

        Add(EventKey_ActionType, (int) ActionType);
        
        Add(EventKey_EventRewardVariant, EventArgs.RewardVariant);
        // EventData must not be null, since its Type is read here.
        Add(EventKey_EventType, EventArgs.EventData.Type);

        AddCommonLevelData();


        _analyticsAssistant.DispatchMonitor(this);
    }

    /// <summary>
    /// RewardSource values start at 1 and are stored in the arguments as an int; RewardedVideo, for
    /// example, is stored as 2.
    /// </summary>
    public enum RewardSource
    {

        Earned = 1,
        RewardedVideo = 2,
    }
    public class GameEventActionEventArgs : CharmKingEventMonitor<GameEventActionEventArgs>.AnalyticsEventArgs
    {
        private GameEventActionEventArgs()
        {
        }


        public IEnumerable<RewardData> Rewards { get; private set; }
        public LimitedTimeEventAssistant.EventBase EventData { get; private set; }
        public int? RewardVariant { get; private set; }
        public int? RewardSource { get; private set; }
        public int? EventCurrencyChange { get; private set; }
        public int? LeagueChange { get; private set; }
        public int? PreviousLeague { get; private set; }


        /// <summary>
        /// rewardSource defaults to Earned; passing null stores a null RewardSource. The currency
        /// and league values default to null.
        /// </summary>
        public static GameEventActionEventArgs Create(
            IEnumerable<RewardData> rewards,
            LimitedTimeEventAssistant.EventBase eventData,
            int? rewardVariant,
            GameEventActionEventMonitor.RewardSource? rewardSource = GameEventActionEventMonitor.RewardSource.Earned,
            int? eventCurrencyChange = null,
            int? leagueChange = null,
            int? previousLeague = null)
        {
            return new GameEventActionEventArgs
            {
                Rewards = rewards,
                EventData = eventData,
                RewardVariant = rewardVariant,
                RewardSource = (int?)rewardSource,
                EventCurrencyChange = eventCurrencyChange,
                LeagueChange = leagueChange,
                PreviousLeague = previousLeague,
            };
        }
    }
}
