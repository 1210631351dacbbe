/*
 * Keeps the provider's shared challenge list in step with the timed-challenge config and the
 * cached per-challenge data, then fills free slots with randomly chosen challenges. A refresh
 * starts on entering the main map or on the RefreshTimedChallenges message. It runs the same five
 * steps in order: retire finished challenges, drop finished cached data, reconcile config entries
 * with existing instances, rebuild closed and coming-soon entries from the cache, then activate
 * new ones. Activation runs last so its slot count sees the closed and counting-down entries added
 * just before it. All steps read and change ChallengeProvider.challenges and
 * ChallengeProvider.dataController.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using SyleRex.TG;
using SharedCore;
using UnityEngine;

namespace ChallengeSystem {
    public class TimedChallengeProvider : FlowChallengeProvider<TimedChallenge> {
        /// <summary>
        /// Base config path; MaxTimedChallenges reads its max_timed_challenges key, and the
        /// challenge entries sit under its challenges child.
        /// </summary>
        public static string TimedChallengesVaraiblesConfigPath = "features.challenges.timed_challenges";
        static string TimedChalengesChallengeConfigPath = "features.challenges.timed_challenges.challenges";

        public GameObject ComingSoonChallengeTilePrefab;

        /// <summary>
        /// Message name for a forced refresh; unlike the map-entry handler, this route skips the
        /// enabled, unlocked and tutorial-lockout checks.
        /// </summary>
        public static string RefreshTimedChallenges = "RefreshTimedChallenges";

        ITimedChallengeSelector _challengeSelector;

        protected override string CurrentChallengePath => TimedChalengesChallengeConfigPath;

        protected override string ProviderName => "TimedChallengeProvider";

        /// <summary>
        /// Read from config on every access, with 1 passed as the fallback, so a config change
        /// takes effect on the next refresh.
        /// </summary>
        protected int MaxTimedChallenges {
            get {
                TGConfig.TryGetInt(TimedChallengesVaraiblesConfigPath + ".max_timed_challenges", out var val, 1);
                return val;
            }
        }

        /// <summary>
        /// Sort order given to a coming-soon entry when no current challenge with its id exists to
        /// copy one from.
        /// </summary>
        const int timedChallengeDefaultSortOrder = 20000;

        protected override void Awake() {
            base.Awake();
            // Created here, so refreshes depend on Awake having run first.
            _challengeSelector = new TimedChallengeSelectorRngCd();
        }

        protected override void AddListeners() {
            Messenger.AddListener(SessionAssistantEvents.OnGoToMainMap, HandleEnteringMap);
            Messenger.AddListener(RefreshTimedChallenges, HandleRefreshChallenges);
        }

        private void HandleEnteringMap() {
            if (!ChallengeAssistant.Instance.IsEnabledAndUnlocked || ChallengeAssistant.InTutorialLockoutStep) {
                return;
            }

            HandleRefreshChallenges();
        }

        private void HandleRefreshChallenges() {
            DeactivateFinishedChallenges();
            ChallengeProvider.dataController.RemoveFinishedCachedData();
            ParseConfigForChallenges();
            AddOrUpdateClosedChallenges();
            CheckForAndActivateNewChallenges();
        }

        /// <summary>
        /// Coming-soon placeholders are dropped once their countdown ends, and any other active
        /// challenge whose countdown has ended is deactivated through the completion handler. Ids
        /// to drop are collected first and removed after the loop, because changing the list inside
        /// the foreach would throw.
        /// </summary>
        void DeactivateFinishedChallenges() {
            List<string> challengeIdsToRemove = new List<string>();
            foreach (var chal in ChallengeProvider.challenges) {
                if (chal is ComingSoonTimedChallenge) {
                    if (!chal.IsCountingDown) {
                        challengeIdsToRemove.Add(chal.Id);
                    }
                    continue;
                }

                if (chal.IsActive && !chal.IsCountingDown) {
                    HandleTimedChallengeCompleted(chal);
                }
            }

            // Removes every entry with a collected id, not only the placeholder itself.
            ChallengeProvider.challenges.RemoveAll(chal => {
                return challengeIdsToRemove.Contains(chal.Id);
            });
        }

        /// <summary>
        /// Walks each child of the challenges config node and skips, with a warning, any that
        /// parses to an empty id. For each parsed id a non-closed instance is preferred and a
        /// closed one is the fallback; with neither, a fresh available challenge is created.
        /// </summary>
        protected override void ParseConfigForChallenges() {
            var challengeConfigPath = CurrentChallengePath;
            if (!TGConfig.TryGetNode(challengeConfigPath, out var challengesNode)) {
                LogMessage($"Could not find challenge node for path: {CurrentChallengePath}");
                return;
            }

            foreach (var challengeVar in challengesNode) {
                string challengePath = $"{challengeConfigPath}.{challengeVar.Name}";
                var parsedData = ParseChallengeConfig(challengePath);

                if (String.IsNullOrEmpty(parsedData.Id)) {
                    Log.Warning($"[TimedChallengeProvider] Could not parse challenge at {challengePath}");
                    continue;
                }

                // Lazily evaluated, so each FirstOrDefault below rescans the current list.
                var relatedChallenges = ChallengeProvider.challenges.Where(x => x.Id == parsedData.Id);
                var existingChallenge = relatedChallenges.FirstOrDefault(ch => !ch.IsClosed);

                if (existingChallenge == null) {
                    existingChallenge = relatedChallenges.FirstOrDefault(ch => ch.IsClosed);
                }

                if (existingChallenge == null) {
                    // we couldn't find an existing challenge with our id! Create one and continue
                    CreateAvaialableChallenge(parsedData);
                    continue;
                }

                // A closed instance is replaced only once it can be activated again and its
                // countdown has ended; otherwise the closed tile stays as it is.
                if (existingChallenge.IsClosed) {
                    // if this challenge is closed, we need to start a new one -- 
                    // that doesn't mean we should activate it right away tho
                    if (!existingChallenge.CanBeActivated || existingChallenge.IsCountingDown)
                        continue;

                    ChallengeProvider.challenges.Remove(existingChallenge);
                    CreateAvaialableChallenge(parsedData);
                    continue;
                }

                // Check if the Flow has changed, if it has, we need to create a new challenge
                if (existingChallenge.Flow != parsedData.Flow) {

                    // A changed flow means the existing instance can't be reused: it is
                    // deactivated before removal, and a fresh available one replaces it, which may
                    // be activated later in this same refresh.
                    existingChallenge.Deactivate();
                    ChallengeProvider.challenges.Remove(existingChallenge);
                    CreateAvaialableChallenge(parsedData);
                } else {
                    // Config has updated, we still have an instance of this challenge, but we need to update the config
                    // Active challenges shouldn't update their challenge tiles, but they do need to update the challenge id -> challenge template/type mapping in case 
                    // the challenge template has changed
                    existingChallenge.SetConfigParsedData(parsedData);
                }
            }
        }

        /// <summary>
        /// For each cached record whose challenge is not currently active there are three outcomes.
        /// Still counting down with nothing left to claim gives a coming-soon placeholder. Still
        /// counting down with rewards left gives a closed challenge, and so does being on cooldown.
        /// Records matching none of these are ignored. Whenever a new entry is added, the first
        /// existing entry with that id is removed.
        /// </summary>
        void AddOrUpdateClosedChallenges() {
            foreach (var cachedData in ChallengeProvider.dataController.GetCachedChallengeDatas()) {
                var activeChal = ChallengeProvider.challenges.FirstOrDefault(ch => ch.Id == cachedData.ChallengeId);
                if (activeChal != null && activeChal.IsActive) {
                    // Game client can ignore this, cached data is for a challenge that is active again with a new
                    // active token
                    continue;
                }

                if (ChallengeProvider.dataController.IsChallengeStillCountingDown(cachedData)) {
                    if (ChallengeProvider.dataController.HasNothingLeftToClaim(cachedData)) {
                        // A placeholder needs only id, sort order and tile prefab; keeping the
                        // replaced entry's sort order leaves its tile in the same position.
                        var ccData = new ChallengeParsedData() {
                            Enabled = true,
                            Id = cachedData.ChallengeId,
                            SortOrder = (activeChal != null ? activeChal.SortOrder : timedChallengeDefaultSortOrder),
                            ChallengeTilePrefab = ComingSoonChallengeTilePrefab
                        };

                        ChallengeProvider.challenges.Add(new ComingSoonTimedChallenge(ccData, cachedData.ActivationTimeUtc, ClaimChallengeReward));
                        if (activeChal != null) {
                            ChallengeProvider.challenges.Remove(activeChal);
                        }
                        continue;
                    } else {
                        // Closed cached challenge, never claimed

                        var closedChallengeData = ParseChallengeConfig(cachedData.ChallengeId);

                        var closedChallenge = TimedChallenge.CreateClosed(ChallengeTilePrefab, closedChallengeData,
                            cachedData, ClaimChallengeReward);

                        ChallengeProvider.challenges.Add(closedChallenge);
                        if (activeChal != null) {
                            ChallengeProvider.challenges.Remove(activeChal);
                        }
                    }
                } else if (ChallengeProvider.dataController.IsChallengeOnCooldown(cachedData)) {
                    // Closed cached challenge, claimed, or not claimed and waiting
                    var closedChallengeData = ParseChallengeConfig(cachedData.ChallengeId);

                    var closedChallenge = TimedChallenge.CreateClosed(ChallengeTilePrefab, closedChallengeData, 
                        cachedData, ClaimChallengeReward);

                    ChallengeProvider.challenges.Add(closedChallenge);
                    if (activeChal != null) {
                        ChallengeProvider.challenges.Remove(activeChal);
                    }
                }
            }
        }

        /// <summary>
        /// Free slots are the configured maximum minus closed challenges still counting down and
        /// active non-placeholder challenges. Listed coming-soon placeholders are closed and
        /// counting down, so they are counted once, in countDown. Example: maximum 3, one
        /// counting-down closed challenge and one active challenge give 3 - 1 - 1 = 1 id to select;
        /// a negative result selects nothing.
        /// </summary>
        void CheckForAndActivateNewChallenges() {
            var countDownChallenges = ChallengeProvider.challenges.Where(chal =>
                chal.IsClosed && chal.IsCountingDown);
            var countDown = countDownChallenges.Count();
            var activeChallengesCount = ChallengeProvider.challenges.Where(x => x.IsActive && !(x is ComingSoonTimedChallenge)).Count();

            var readyTimedChallengeIds = _challengeSelector.SelectChallenges(ChallengeProvider.challenges, 
                MaxTimedChallenges - countDown - activeChallengesCount);
            
            if (!readyTimedChallengeIds.Any())
                return;

            foreach (var readyTimedChallengeId in readyTimedChallengeIds)
            {
                // Only a non-closed instance is activated; a selected id that has only closed
                // instances is skipped.
                var timedChallengeToActivate = ChallengeProvider.challenges
                    .FirstOrDefault(challenge => challenge.Id == readyTimedChallengeId && !challenge.IsClosed);

                if (timedChallengeToActivate != null)
                    ActivateChallenge(timedChallengeToActivate);
            }

        }

        /// <summary>
        /// Builds new closed challenge objects for cached records that are closed but still have
        /// rewards to claim; they are returned to the caller and not added to the provider's list.
        /// </summary>
        override public IEnumerable<Challenge> GetClaimableInactiveChallenges()
        {
            var claimableInactiveChallenges = ChallengeProvider.dataController.GetCachedChallengeDatas()
                .Where(cachedChallenge =>
                    cachedChallenge.Closed && !ChallengeProvider.dataController.HasNothingLeftToClaim(cachedChallenge));
            var retList = new List<Challenge>();

            foreach (var cachedChallenge in claimableInactiveChallenges) {
                var closedChallengeData = ParseChallengeConfig(cachedChallenge.ChallengeId);
                var challenge = TimedChallenge.CreateClosed(ChallengeTilePrefab, closedChallengeData, cachedChallenge,
                    ClaimChallengeReward);

                retList.Add(challenge);
            }

            return retList;
        }

        /// <summary>
        /// Sets the activation status before adding, and subscribes the completion handler, which
        /// deactivates the challenge and unsubscribes itself when the event is raised.
        /// </summary>
        protected override void CreateAvaialableChallenge(ChallengeParsedData challengeParsedData) {

            var challengeTile = TimedChallenge.CreateAvailable(challengeParsedData, ClaimChallengeReward);
            ChallengeProvider.SetChallengeActivationStatus(challengeTile);
            challengeTile.OnTimedChallengeCompleted += HandleTimedChallengeCompleted;
            ChallengeProvider.challenges.Add(challengeTile);
        }

        /// <summary>
        /// Unsubscribes after deactivating so each instance is handled once by the event; when
        /// reached from DeactivateFinishedChallenges instead, removing a handler that isn't
        /// attached does nothing.
        /// </summary>
        void HandleTimedChallengeCompleted(TimedChallenge timedChallenge) {
            DeactivateChallenge(timedChallenge);

            timedChallenge.OnTimedChallengeCompleted -= HandleTimedChallengeCompleted;
        }
    }
}
