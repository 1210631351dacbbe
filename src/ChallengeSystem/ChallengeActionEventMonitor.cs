/*
 * Challenge analytics event. The args object carries every field, with the optional ones as
 * nullables, and Setup copies them into named event keys plus the reward data before dispatching.
 * Callers build args through one of the two Create factories. The tutorial form maps its tile and
 * progress numbers onto the general form's segment and goal fields.
 */
using System.Collections.Generic;

namespace ChallengeSystem
{
    /// <summary>
    /// Analytics event of a Claude challenge: viewed (with the ids of the challenges seen),
    /// a reward tier collected, or the challenge ended.
    /// </summary>
    public class ChallengeActionEventMonitor : CharmKingEventMonitor<ChallengeActionEventMonitor.ChallengeActionEventArgs>
    {
        public const int EventId = 110;

        public override int GetEventId => EventId;

        protected override void Setup(params object[] pars)
        {
            EventName = "ChallengeAction";
            // The base setup runs before any EventArgs value is read, and dispatch comes last,
            // after every key has been added.
            base.Setup(pars);

            ActionType = EventArgs.EventAction;
            // The action type is kept on the monitor and is also added as its integer value under
            // the common action-type key.
            Add(EventKey_ActionType, (int)ActionType);
            Add("challenge_id", EventArgs.AnalyticsId);
            // Nullable values are passed to Add as they are, so an event without completion or
            // progress data hands null for those keys.
            Add("challenge_completed", EventArgs.Completed);
            Add("segment_progress", EventArgs.SegmentProgress);
            Add("segment_goal", EventArgs.SegmentGoal);
            Add("progress", EventArgs.Progress);
            Add("goal", EventArgs.Goal);
            Add("challenges_viewed", EventArgs.ViewedIds);
            AddRewardData(EventArgs.Rewards);

            _analyticsAssistant.DispatchMonitor(this);
        }

        public class ChallengeActionEventArgs : AnalyticsEventArgs
        {
            /// <summary>
            /// Private, so args are made only through the Create factories.
            /// </summary>
            private ChallengeActionEventArgs()
            {
            }

            public IEnumerable<RewardData> Rewards { get; private set; }
            public EventActionType EventAction { get; private set; }
            public bool? Completed { get; private set; }
            /// <summary>
            /// The reward tiers reached and their count.
            /// </summary>
            public int? SegmentProgress { get; private set; }
            public int? SegmentGoal { get; private set; }
            public int? Progress { get; private set; }
            public int? Goal { get; private set; }
            public string AnalyticsId { get; private set; }
            /// <summary>
            /// JSON list of the analytics ids of the challenges viewed.
            /// </summary>
            public string ViewedIds { get; private set; }

            public static ChallengeActionEventArgs Create(IEnumerable<RewardData> rewards, EventActionType eventAction, bool? completed = null, int? segmentProgress = null,
                int? segmentGoal = null, int? progress = null, int? goal = null, string analyticsId = null, string viewedIds = null)
            {
                return new ChallengeActionEventArgs
                {
                    Rewards = rewards,
                    EventAction = eventAction,
                    Completed = completed,
                    SegmentProgress = segmentProgress,
                    SegmentGoal = segmentGoal,
                    Progress = progress,
                    Goal = goal,
                    AnalyticsId = analyticsId,
                    ViewedIds = viewedIds
                };
            }

            /// <summary>
            /// The form the tutorial challenge uses: tiles for reward tiers, maxProgress for the goal.
            /// </summary>
            public static ChallengeActionEventArgs Create(IEnumerable<RewardData> rewards, EventActionType eventAction, int tileNumber, int tileCount, int progress,
                int maxProgress, string customAnalyticsId)
            {
                // Example: tile 2 of 5 with progress 40 of 100 yields segment progress 2, segment
                // goal 5, progress 40 and goal 100, while completed and the viewed ids stay null.
                return Create(rewards, eventAction, null, tileNumber, tileCount, progress, maxProgress, customAnalyticsId);
            }
        }
    }
}
