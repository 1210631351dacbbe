using System;
using System.Collections.Generic;
using System.Linq;
using ChallengeSystem;
using SyleRex.TG;
using SyleRex.TG.Bundles.Flow;
using UnityEngine;

namespace ChallengeSystem
{
    /// <summary>
    /// Challenge implementation that has TG flow as a base
    /// </summary>
    public class FlowChallenge : Challenge
    {
        // Flow variable constants used for parsing flow data
        private const string flowChallengeGoalPrefix = "Challenge_Goal";
        private const string flowChallengeRewardPrefix = "Challenge_Reward_Status";
        private const string flowChallengeProgressString = "Challenge_Progress";
        private const string flowChallengeCompletedString = "Challenge_Completed";
        private const string flowChallengePotentialProgressString = "Challenge_PotentialProgress";

        private bool isActive;
        
        /// <summary>
        /// Creates an instance of a FlowChallenge using the flow of the given challenge data as base
        /// </summary>
        /// <param name="challengeData">parsed challenge data holding the flow the challenge is based on</param>
        /// <param name="claimChallengeRewardDelegate">delegate used to claim a challenge reward</param>
        /// <param name="customAnalyticsId">id used for analytics</param>
        public FlowChallenge(ChallengeParsedData challengeData,
            Func<Challenge, int, IEnumerable<RewardData>> claimChallengeRewardDelegate, string customAnalyticsId)
            : base(challengeData, claimChallengeRewardDelegate, customAnalyticsId)
        {
            Flow = challengeData.Flow;
        }
        
        /// <summary>
        /// The TG flow used as the basis for this class
        /// </summary>
        public TGFlow Flow { get; private set; }

        /// <summary>
        /// Whether or not the challenge is currently real and active
        /// </summary>
        public override bool IsActive { get { return this.isActive; } }

        /// <summary>
        /// Returns true if the challenge is complete
        /// </summary>
        public override bool GetCompleteStatus()
        {
            // An inactive challenge always reports not complete, without reading the flow or the
            // cached data.
            if (!isActive) { return false; }

            return ParseCompleteStatus();
        }

        public override int CurrentPotentialProgress
        {
            get
            {
                // Uses the flow value only when the variable exists and holds a value. Otherwise
                // it falls back to the base class.
                if(Flow.Variables.ContainsKey(flowChallengePotentialProgressString))
                {
                    var potentialProgressVariable = Flow.Variables[flowChallengePotentialProgressString] as TGInt64Variable;
                    if(potentialProgressVariable.Value.HasValue)
                    {
                        return (int)potentialProgressVariable.Value.Value;
                    }
                }
                return base.CurrentPotentialProgress;
            }
        }

        /// <summary>
        /// Returns challenge complete variable in flow
        /// </summary>
        private bool ParseCompleteStatus()
        {
            if (!Flow.Variables.ContainsKey(flowChallengeCompletedString))
            {
                LogError("Unable to find Challenge_Completedin flow: " + Flow.Name);
                return false;
            }

            var complete = Flow.Variables[flowChallengeCompletedString] as TGBoolVariable;
            if (complete == null || !complete.Value.HasValue)
            {
                LogError("Challenge_Completed in flow: " + Flow.Name + "is not of type bool or contains no value");
                return false;
            }

            return complete.Value.Value;
        }

        /// <summary>
        /// Returns a list of integers representing the challenge goal
        /// </summary>
        public override List<int> GetGoals()
        {
            // Closed challenges take their goals from the saved claim data, one per claim in
            // stored order.
            if (!isActive) {
                // for closed challenges read from cached data for it's goals
                if (cachedData == null) {
                    LogError("Challenge is no longer active but has no cached data");
                    return new List<int> ();
                }
                return cachedData.ClaimData.Select (ch => ch.Goal).ToList ();
            }
            return ParseGoals();
        }

        /// <summary>
        /// Returns a list of integers representing the challenge goals
        /// </summary>
        private List<int> ParseGoals()
        {
            // Reads Challenge_Goal1, Challenge_Goal2, ... in order and stops at the first missing
            // index, so Goal1, Goal2 and Goal4 yield two goals. If any found goal is not an int or
            // has no value, the whole list is dropped and an empty list returned.
            List<int> goals = new List<int>();
            var flowVariables = Flow.Variables;
            int count = 1;
            string currentGoalKey = flowChallengeGoalPrefix + count;

            // goals are in format of Challenge_Goal1 ... Challenge_Goal2 ... Challenge_Goal3, etc
            while (flowVariables.ContainsKey(currentGoalKey))
            {
                TGAbstractVariable currentGoalVariable = flowVariables[currentGoalKey];
                count++;
                currentGoalKey = flowChallengeGoalPrefix + count;
                var currentGoalInt = currentGoalVariable as TGInt64Variable;
                if (currentGoalInt == null || !currentGoalInt.Value.HasValue)
                {
                    LogError("Missing goal value for " + currentGoalKey);
                    return new List<int>();
                }
                // The cast to int keeps only the low 32 bits of values outside the int range.
                goals.Add((int)currentGoalInt.Value.Value);
            }
            return goals;
        }

        /// <summary>
        /// Returns the type of progress that each goal corresponds to
        /// Ex: for the goals {1, 5, 10}, each goal is mapped to a type of progress that unlocks the next reward
        /// </summary>
        public override List<ChallengeProgressType> GetGoalTypes()
        {
            // Inactive challenges report no goal types.
            if (!IsActive) { return new List<ChallengeProgressType>(); }
            return ParseGoalTypes();
        }

        /// <summary>
        /// To be implemented
        /// </summary>
        private List<ChallengeProgressType> ParseGoalTypes()
        {
            // We have yet to determine a set convention for challenge goal types
            throw new NotImplementedException("We do not know the conventions for parsing goal types from the config currently");
        }

        /// <summary>
        /// Returns the unlock status of the rewards attached to the challenge
        /// (Not to be confused with if the challenge has already been claimed)
        /// </summary>
        public override List<bool> GetRewardUnlockedStatuses()
        {
            if (!IsActive) {
                // for closed challenges read from cached data
                if (cachedData == null) {
                    LogError("Challenge is no longer active but has no cached data");
                    return new List<bool> ();
                }
                return cachedData.ClaimData.Select (ch => ch.Claimable).ToList ();
            }
            return ParseRewardStatuses();
        }

        /// <summary>
        /// Returns a list of bools representing the reward unlocked status of the challenge
        /// </summary>
        private List<bool> ParseRewardStatuses()
        {
            List<bool> unlocks = new List<bool>();
            var flowVariables = Flow.Variables;
            int count = 1;
            string currentRewardStatusKey = flowChallengeRewardPrefix + count;

            // Same scan as the goals, over Challenge_Reward_Status1, 2, ...: it stops at the first
            // gap, and one non-int or empty entry empties the whole result.
            while (flowVariables.ContainsKey(currentRewardStatusKey))
            {
                TGAbstractVariable currentRewardVariable = flowVariables[currentRewardStatusKey];
                count++;
                currentRewardStatusKey = flowChallengeRewardPrefix + count;
                var currentRewardInt = currentRewardVariable as TGInt64Variable;
                if (currentRewardInt == null || !currentRewardInt.Value.HasValue)
                {
                    LogError("Missing reward status value for " + currentRewardStatusKey);
                    return new List<bool>();
                }
                // 1 => true, anything else => false
                bool unlocked = currentRewardInt.Value.Value == 1;
                unlocks.Add(unlocked);
            }
            return unlocks;
        }

        /// <summary>
        /// Returns the current challenge progress
        /// </summary>
        public override int GetProgress()
        {
            if (!IsActive) {
                // for closed challenges read from cached data
                if (cachedData == null) {
                    LogError("Challenge is no longer active but has no cached data");
                    return 0;
                }
                return cachedData.Progress;
            }
            // A missing or non-int Challenge_Progress makes the parser return -1, so active
            // progress reads as -1 rather than 0.
            return (int)ParseFlowProgressVariable();
        }

        /// <summary>
        /// Returns the flow variable used to determine flow progress
        /// </summary>
        private long ParseFlowProgressVariable()
        {
            if (!Flow.Variables.ContainsKey(flowChallengeProgressString))
            {
                LogError("Unable to find Challenge_Progress in flow: " + Flow.Name);
                return -1;
            }

            var progress = Flow.Variables[flowChallengeProgressString] as TGInt64Variable;
            if (progress == null || !progress.Value.HasValue)
            {
                LogError("Challenge_Progress in flow: " + Flow.Name + "is not of type int or contains no value");
                return -1;
            }

            return progress.Value.Value;
        }
        

        /// <summary>
        /// Activates the flow underlying this challenge if the challenge is in the correct state for it
        /// </summary>
        /// <returns>True if the flow was started, false otherwise (including if it had already been started)</returns>
        public override bool Activate(ChallengeUserDataController.CachedChallengeData cachedChallengeData)
        {
            // The base runs before the already-active check, so the cached data reaches the base
            // on every call.
            base.Activate (cachedChallengeData);
            // A second call returns false and does not subscribe again, so HandleVariableChanged
            // is never attached twice.
            if (IsActive) { return false; }

            // A flow that is already running counts as activated without being started again.
            if (Flow.State == FlowStateEnum.Active)
            {
                isActive = true;
            }
            else
            {
                var flowActivationResult = Flow.Activate(true);
                isActive = flowActivationResult == FlowActivationResult.Success;
            }

            // Listeners are attached only when activation succeeded, so a failed start leaves
            // nothing subscribed.
            if(isActive) {
                SetUpEventListeners ();
            }

            return isActive;
        }

        /// <summary>
        /// Deactivates the flow underlying this challenge, disabling any behavior associated with this challenge
        /// </summary>
        public override void Deactivate()
        {
            // Unsubscribing first stops variable changes raised while the flow shuts down from
            // reaching the handler. Removing a handler that was never added is a no-op for C#
            // events.
            ClearEventListeners ();
            isActive = false;
            Flow.Deactivate();
        }

        private void SetUpEventListeners() {
            Flow.OnVariableChanged += HandleVariableChanged;
        }

        private void ClearEventListeners() {
            Flow.OnVariableChanged -= HandleVariableChanged;
        }

        private void HandleVariableChanged(string variableName) {
            // Ignores events that arrive once the challenge is no longer active.
            if (!isActive) return;

            switch (variableName) {
                // Any change to Challenge_Completed raises completion without reading its new
                // value. Changes to progress, goals or rewards raise nothing.
                case flowChallengeCompletedString:
                    InvokeOnChallengeCompleted();
                    break;
            }
        }
    }
}
