/*
 * Records a cherry tree harvest as a Collect analytics event. Setup stores the typed arguments
 * through the base class, then adds the action type and rewards, raises the cherry change field by
 * one and dispatches the monitor at once.
 */
using System.Collections.Generic;

public class CherryTreeEventMonitor : CharmKingEventMonitor<CherryTreeEventMonitor.CherryTreeEventArgs>
{
    #region  Constants
    public const string EventKey_CherryHarvestCount = "harvest_count";
    public const int EventId = 105;
    #endregion

    public override int GetEventId { get { return EventId; } }


    protected override void Setup(params object[] pars)
    {
        EventName = "cherry_tree";
        base.Setup(pars);

        ActionType = CharmKingEventMonitor.EventActionType.Collect;
        Add(EventKey_ActionType, (int)ActionType);
        AddRewardData(EventArgs.Rewards);

        // The cherry change is always one per event, whatever HarvestCount holds.
        IncrementField_CherryChange(1);


        _analyticsAssistant.DispatchMonitor(this);
    }


    public class CherryTreeEventArgs : CharmKingEventMonitor<CherryTreeEventArgs>.AnalyticsEventArgs
    {
        private CherryTreeEventArgs()
        {
        }

        public int HarvestCount;
        public IEnumerable<RewardData> Rewards;


        /// <summary>
        /// Create is the only way to build these arguments, because the constructor is private.
        /// </summary>
        public static CherryTreeEventArgs Create(int harvestCount, IEnumerable<RewardData> rewards)
        {
            return new CherryTreeEventArgs
                       {
                           HarvestCount = harvestCount,
                           Rewards = rewards,
            };
        }
    }
}
