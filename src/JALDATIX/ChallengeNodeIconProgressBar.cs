/*
 * Drives a challenge event progress bar that measures progress from the start of the current
 * interval. It refreshes with animation when its event type's message fires: the charm bracelet
 * update or the star challenge reward grant. GetStart returns the collected count remembered from
 * the previous refresh and then stores the new count, so each refresh animates from the old value
 * to the current one.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace JALDATIX
{
    public class ChallengeNodeIconProgressBar : EventNodeIconProgressBar
    {
        /// <summary>
        /// A value of -1 means no refresh has run yet; the first GetStart seeds it with the current
        /// count, so the first bar starts already at its end value.
        /// </summary>
        private int _cachedCollectedValue = -1;

        protected void Awake()
        {
            base.Awake();

            // The message to listen for depends on EventType; any other event type gets no
            // listener and refreshes only through the base class.
            if (this.EventType == LimitedTimeEventAssistant.EventType.CharmBracelet)
            {
                // CharmBracelet.Updated notification is boardcast,with no any parameters(dealy more time to fix this,directly use in this).
                SharedCore.Messenger.AddListener("CharmBracelet.Updated", OnChallengeUpdated);
            }
            else if (this.EventType == LimitedTimeEventAssistant.EventType.StarChallenge)
            {
                SharedCore.Messenger.AddListener(ChallengeEventEvents.OnRewardGranted, OnChallengeUpdated);
            }
        }

        protected void OnDestroy()
        {
            base.OnDestroy();
            // Mirrors the branching in Awake so the same handler is removed.
            if (this.EventType == LimitedTimeEventAssistant.EventType.CharmBracelet)
            {
                SharedCore.Messenger.RemoveListener("CharmBracelet.Updated", OnChallengeUpdated);
            }
            else if (this.EventType == LimitedTimeEventAssistant.EventType.StarChallenge)
            {
                SharedCore.Messenger.RemoveListener(ChallengeEventEvents.OnRewardGranted, OnChallengeUpdated);
            }
        }

        private void OnChallengeUpdated()
        {
            Refresh(true);
        }

        protected override int GetStart(LimitedTimeEventAssistant.EventBase evt)
        {

            var ce = evt as ChallengeEvent;

            // if we are to start witht these proigress bars from the end and move down
            if (_cachedCollectedValue < 0)
            {
                _cachedCollectedValue = ce.GetCollected();
            }

            // For example, with 30 cached, 40 collected now and an interval threshold of 25, start
            // is 5 and end is 15.
            int start = _cachedCollectedValue - GetCurrentThreshold(ce);

            // Updated after computing start so the next refresh animates from this count.
            _cachedCollectedValue = ce.GetCollected();

            return start;
        }

        protected override int GetEnd(LimitedTimeEventAssistant.EventBase evt)
        {
            var ce = evt as ChallengeEvent;
            int end = ce.GetCollected() - GetCurrentThreshold(ce);
            return end;
        }

        protected override int GetMax(LimitedTimeEventAssistant.EventBase evt)
        {
            var ce = evt as ChallengeEvent;
            int currentId = ce.GetCurrentIntervalID();
            // The bar's maximum is the current interval's own size, not a cumulative total.
            int max = ce.Intervals[currentId].Value;

            return max;
        }

        /// <summary>
        /// Returns the lower bound of the current interval: 0 for interval 0, otherwise the
        /// previous interval's threshold.
        /// </summary>
        private int GetCurrentThreshold(ChallengeEvent ce)
        {
            int currentId = ce.GetCurrentIntervalID();
            List<int> thresholds = ce.GetIntervalThresholds();
            int current = 0;
            if (currentId > 0)
            {
                current = thresholds[currentId - 1];
            }

            return current;
        }
    }
}
