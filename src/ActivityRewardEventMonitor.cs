/*
 * Builds the analytics event for a reward earned through an activity. The static Create factory
 * packs the values into an immutable args object. Setup then copies them onto the event as keyed
 * fields and dispatches it through _analyticsAssistant.
 */
using System;

/// <summary>
/// Analytics event of a reward earned by activity, such as a drip sale's delivery claimed.
/// </summary>
public class ActivityRewardEventMonitor : CharmKingEventMonitor<ActivityRewardEventMonitor.ActivityRewardEventActionEventArgs>
{
    public const int EventId = 121;

    public enum ActivityBasedRewardSource
    {
        DripSale = 1
    }

    public override int GetEventId => EventId;

    protected override void Setup(params object[] pars)
    {
        EventName = "ActivityReward";
        base.Setup(pars);

        // ActionType is stored on the monitor itself and is also added as an int field.
        ActionType = EventArgs.ActionType;
        Add(EventKey_ActionType, (int)ActionType);
        Add("reward_source", (int)EventArgs.RewardSource);
        Add("sale_id", EventArgs.SaleId);
        Add("sale_tier_id", EventArgs.SaleTierId);
        // The package Guid is sent in its string form, while the nullable tier id is passed as it
        // is. The nullable gold amount goes to GoldChange instead of a keyed field.
        Add("package_id", EventArgs.PackageId.ToString());
        GoldChange = EventArgs.GoldAmount;

        _analyticsAssistant.DispatchMonitor(this);
    }

    public class ActivityRewardEventActionEventArgs : AnalyticsEventArgs
    {
        /// <summary>
        /// The private constructor leaves Create as the only way to build the args, so each
        /// property is set once and is read-only afterwards.
        /// </summary>
        private ActivityRewardEventActionEventArgs()
        {
        }

        public EventActionType ActionType { get; private set; }
        public ActivityBasedRewardSource RewardSource { get; private set; }
        public int SaleId { get; private set; }
        public int? SaleTierId { get; private set; }
        public Guid PackageId { get; private set; }
        public int? GoldAmount { get; private set; }

        public static ActivityRewardEventActionEventArgs Create(EventActionType actionType, ActivityBasedRewardSource rewardSource, int saleId, int? saleTierId, Guid packageId, int? goldAmount)
        {
            return new ActivityRewardEventActionEventArgs
            {
                ActionType = actionType,
                RewardSource = rewardSource,
                SaleId = saleId,
                SaleTierId = saleTierId,
                PackageId = packageId,
                GoldAmount = goldAmount
            };
        }
    }
}
