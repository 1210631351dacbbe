/*
 * Records rewarded-video analytics. One of two factories fills an immutable args object; Setup
 * then adds each value as a keyed field, plus level data and the reward list, and dispatches the
 * event through _analyticsAssistant. Create serves single-reward cases and carries streak,
 * game-event and pending-reward data. CreateListOfRewards takes a reward list, marks the ad as
 * accepted and fills in display and placement details. Fields a factory doesn't set keep their
 * defaults of false, 0 or null.
 */
using System;
using System.Collections.Generic;
using SharedCore;

/// <summary>
/// Analytics event of a rewarded video: offered and watched or declined (Start), its reward
/// collected (Collect).
/// </summary>
public class AdActionEventMonitor : CharmKingEventMonitor<AdActionEventMonitor.AdActionEventArgs>
{
    public const int EventId = 109;

    public override int GetEventId => EventId;

    /// <summary>
    /// The analytics source of a placement; placements without their own source report
    /// default_placement.
    /// </summary>
    public static AdSourceVortex MapGameAdSourceToVortex(AdSource source)
    {
        AdSourceVortex vortex;
        // Matches by member name, so a placement whose name has no AdSourceVortex member reports
        // default_placement. Renaming a member on either enum moves that placement to
        // default_placement without any error.
        return Enum.TryParse(source.ToString(), out vortex) ? vortex : AdSourceVortex.default_placement;
    }

    protected override void Setup(params object[] pars)
    {
        EventName = "AdAction";
        base.Setup(pars);

        ActionType = EventArgs.ActionType;
        Add(EventKey_ActionType, (int)ActionType);
        Add("ad_source", (int)EventArgs.Source);
        Add("ad_accepted", EventArgs.AdAccepted);
        Add("ad_reward_delayed", EventArgs.RewardDelayed);
        Add("ad_streak", EventArgs.AdStreak);
        Add("purchase_surface", EventArgs.PurchaseSurface);
        Add("game_event_id", EventArgs.GameEventId);
        Add("ad_display_id", EventArgs.AdDisplayId);
        Add("external_placement_id", EventArgs.ExternalPlacementId);
        Add("ad_inventory_size", EventArgs.AdInventorySize);
        Add("ignore_location_name", EventArgs.IgnoreLocationName);
        Add("is_supplemental", EventArgs.IsSupplemental);
        // reward_type is added only when a pending reward exists. CreateListOfRewards never sets
        // one, so its events lack this key.
        if (EventArgs.PendingReward != null)
        {
            Add("reward_type", (int)EventArgs.PendingReward.Type);
        }
        AddCommonLevelData();
        // Rewards is never null from either factory, because both put an empty array in place of a
        // missing reward.
        AddRewardData(EventArgs.Rewards);

        _analyticsAssistant.DispatchMonitor(this);
    }

    public class AdActionEventArgs : AnalyticsEventArgs
    {
        private AdActionEventArgs()
        {
        }

        public EventActionType ActionType { get; private set; }
        public AdSourceVortex Source { get; private set; }
        /// <summary>
        /// The rewards given: none for Start, the collected ones for Collect.
        /// </summary>
        public IEnumerable<RewardData> Rewards { get; private set; }
        public bool AdAccepted { get; private set; }
        public bool RewardDelayed { get; private set; }
        public int AdStreak { get; private set; }
        public int? GameEventId { get; private set; }
        /// <summary>
        /// The reward the video offers.
        /// </summary>
        public RewardData PendingReward { get; private set; }
        public int PurchaseSurface { get; private set; }
        public string AdDisplayId { get; private set; }
        public string ExternalPlacementId { get; private set; }
        public int? AdInventorySize { get; private set; }
        public bool IgnoreLocationName { get; private set; }
        public bool IsSupplemental { get; private set; }

        public static AdActionEventArgs Create(EventActionType actionType, AdSourceVortex source, RewardData reward, bool adAccepted, bool rewardDelayed,
            int adStreak, LimitedTimeEventAssistant.EventBase gameEvent, RewardData pendingReward, int purchaseSurface = 0)
        {
            return new AdActionEventArgs
            {
                ActionType = actionType,
                Source = source,
                Rewards = reward == null ? new RewardData[0] : new[] { reward },
                AdAccepted = adAccepted,
                RewardDelayed = rewardDelayed,
                AdStreak = adStreak,
                GameEventId = gameEvent != null ? gameEvent.Id : (int?)null,
                PendingReward = pendingReward,
                PurchaseSurface = purchaseSurface
            };
        }

        public static AdActionEventArgs CreateListOfRewards(EventActionType actionType, AdSourceVortex source, string adDisplayID, bool ignoreLocationName, bool isSupplemental,
            int purchaseSurface, string externalPlacementID, int? adInventorySize, IEnumerable<RewardData> rewards)
        {
            // AdAccepted is fixed to true here, and a null list becomes an empty array.
            // RewardDelayed, AdStreak, GameEventId and PendingReward keep their defaults.
            return new AdActionEventArgs
            {
                ActionType = actionType,
                Source = source,
                Rewards = rewards ?? new RewardData[0],
                AdAccepted = true,
                AdDisplayId = adDisplayID,
                IgnoreLocationName = ignoreLocationName,
                IsSupplemental = isSupplemental,
                PurchaseSurface = purchaseSurface,
                ExternalPlacementId = externalPlacementID,
                AdInventorySize = adInventorySize
            };
        }
    }
}
