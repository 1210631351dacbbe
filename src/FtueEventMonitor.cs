/*
 * Records an Ftue step as an analytics event named Ftue. Setup stores the typed arguments through
 * the base class, adds any rewards, takes the action type from the arguments and dispatches the
 * monitor at once.
 */
using System.Collections.Generic;

public class FtueEventMonitor : CharmKingEventMonitor<FtueEventMonitor.FtueEventArgs>
{
    #region Constants
    public const int EventId = 114;
    #endregion

    public override int GetEventId { get { return EventId; } }


    protected override void Setup(params object[] pars)
    {
        EventName = "Ftue";
        base.Setup(pars);

        AddRewardData(EventArgs.Rewards);
        ActionType = EventArgs.ActionType;


        _analyticsAssistant.DispatchMonitor(this);
    }

    public class FtueEventArgs : CharmKingEventMonitor<FtueEventArgs>.AnalyticsEventArgs
    {
        private FtueEventArgs()
        {}

        public string FeatureType;
        public EventActionType ActionType;
        public int FtueType;
        public int? Level;
        public IEnumerable<RewardData> Rewards;

        /// <summary>
        /// Only the feature type and action type are required; rewards default to null, the Ftue
        /// type to 1 and the level to null.
        /// </summary>
        public static FtueEventArgs Create(string featureType, EventActionType actionType, IEnumerable<RewardData> rewards = null, int ftueType = 1, int? level = null)
        {
            return new FtueEventArgs
                       {
                           FeatureType = featureType,
                           ActionType = actionType,
                           FtueType = ftueType,
                           Rewards = rewards,
                           Level = level,
                       };
        }
    }
}
