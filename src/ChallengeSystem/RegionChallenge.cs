/*
 * Ties a flow-based challenge to a region id, and builds it only through two factories because the
 * constructor is private. CreateActive wraps the parsed data as given. CreateClosed rebuilds the
 * data from the parsed config and the cached user data, then stores the cache so the FlowChallenge
 * getters read goals, unlock states and progress from it while inactive. Both factories read
 * Flow.Id, so the flow must be set.
 */
using System;
using ChallengeSystem;
using SyleRex.TG.Bundles.Flow;
using UnityEngine;
using System.Linq;

namespace ChallengeSystem
{
    /// <summary>
    /// Flow-associated challenge that appears on the region challenge interface
    /// </summary>
    public class RegionChallenge : FlowChallenge
    {
        public readonly int RegionId;

        private RegionChallenge(ChallengeParsedData challengeData, int regionId,
            Func<Challenge, int, System.Collections.Generic.IEnumerable<RewardData>> claimChallengeRewardDelegate, string customAnalyticsId)
            : base(challengeData, claimChallengeRewardDelegate, customAnalyticsId)
        {
            RegionId = regionId;
        }

        public static RegionChallenge CreateActive(ChallengeParsedData challengeData, int regionId,
            Func<Challenge, int, System.Collections.Generic.IEnumerable<RewardData>> claimChallengeRewardDelegate) {
            // The analytics id joins a fixed prefix, the flow id and the region; flow id "F7" in
            // region 3 gives "re_F7_3".
            return new RegionChallenge (challengeData, regionId, claimChallengeRewardDelegate, "re_" + challengeData.Flow.Id + "_" + regionId);
        }

        public static RegionChallenge CreateClosed(GameObject challengeTilePrefab, ChallengeParsedData challengeParsedData, int regionId,
            ChallengeUserDataController.CachedChallengeData cachedChallengeData,
            Func<Challenge, int, System.Collections.Generic.IEnumerable<RewardData>> claimChallengeRewardDelegate) {
            // The Id comes from the cached record rather than the parsed config, and Enabled is
            // forced true. Rewards and visuals come from the parsed config when it has any
            // entries, and otherwise from the cached claim data, one per claim entry.
            var data = new ChallengeParsedData () {
                Id = cachedChallengeData.ChallengeId,
                SortOrder = challengeParsedData.SortOrder,
                ChallengeTilePrefab = challengeTilePrefab,
                Enabled = true,
                Flow = challengeParsedData.Flow,
                RewardData = challengeParsedData.RewardData != null && challengeParsedData.RewardData.Any () ? challengeParsedData.RewardData : cachedChallengeData.ClaimData.Select(x=>x.Reward).ToList (),
                RewardVisuals = challengeParsedData.RewardVisuals != null && challengeParsedData.RewardVisuals.Any () ? challengeParsedData.RewardVisuals : cachedChallengeData.ClaimData.Select(x=>x.RewardVisual).ToList (),
                LocKeys = challengeParsedData.LocKeys,
                Type = challengeParsedData.Type,
            };
            var result = new RegionChallenge (data, regionId, claimChallengeRewardDelegate, "re_" + challengeParsedData.Flow.Id + "_" + regionId);

            // Set after construction because FlowChallenge reads cachedData whenever the challenge
            // is not active, and without it logs an error and returns empty results.
            result.cachedData = cachedChallengeData;
            return result;
        }


        /// <summary>
        /// Returns the type of progress that each goal corresponds to
        /// Ex: for the goals {1, 5, 10}, each goal is mapped to a type of progress that unlocks the next reward
        /// </summary>
        public override System.Collections.Generic.List<ChallengeProgressType> GetGoalTypes()
        {
            // Replaces the FlowChallenge version, whose active path throws; here each goal from
            // GetGoals, whether read from flow variables or from cached claims, maps to
            // PassLevelFirstTry.
            var challengeProgressTypes= new System.Collections.Generic.List<ChallengeProgressType>();

            foreach (var g in GetGoals()) {
                challengeProgressTypes.Add(ChallengeProgressType.PassLevelFirstTry);
            }

            return challengeProgressTypes;
        }
    }
}
