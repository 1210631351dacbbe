/*
 * Keeps the saved claim records for one provider name in ApiManager's user data, creating that
 * provider's list on demand before each lookup. A record is created on first use with one empty
 * slot per reward entry. A claim marks a slot Claimed, picking the first unclaimed slot when the
 * index is negative. Closing copies the challenge's live state into the record. The cached-reward
 * claim and the close both drop a region challenge's record once nothing remains to claim and the
 * player is in another region, and both save.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ChallengeSystem
{
	public class ChallengeUserDataController
	{
		string _challengeProvider;

		public ChallengeUserDataController(string challengeProvider)
		{
			_challengeProvider = challengeProvider;
		}

		public CachedChallengeData GetOrAddChallengeClaimTracking(Challenge challenge)
		{
			ValidateUserDataChallengeProviderEntry();

			CachedChallengeData challengeData = GetCachedChallengeData(challenge);

			if (challengeData == null)
			{
				challengeData = new CachedChallengeData()
				{
					ChallengeId = challenge.Id,
					ClaimData = new List<CachedChallengeData.RewardClaimData>()
				};

				// Goal, Reward and the other slot fields stay at their defaults until
				// SetChallengeClosed fills them.
				for (int i = 0; i < challenge.RewardData.Count; i++)
				{
					challengeData.ClaimData.Add(new CachedChallengeData.RewardClaimData());
				}

				MonoSingleton<ApiManager>.Instance.UserData.cachedChallengeData[_challengeProvider].Add(challengeData);
				MonoSingleton<ApiManager>.Instance.SaveLocal();
			}

			return challengeData;
		}

		public List<RewardData> SetChallengeClaimStatusAndGetCachedReward(Challenge challenge, int claimIdx = -1)
		{
			CachedChallengeData newData = GetOrAddChallengeClaimTracking(challenge);

			// Only the upper bound is checked, because a negative index means "next unclaimed" in
			// SetClaimStatusAtIndex.
			if (claimIdx >= newData.ClaimData.Count)
			{
				Log.Error("Cannot set claim status. Argument out of bounds for challenge " + challenge.Id);
				return null;
			}

			int? claimedIdx = SetClaimStatusAtIndex(newData, claimIdx);
			if (claimedIdx == null)
			{
				return null;
			}
			// Removal needs two conditions. Every slot must be claimed or every unclaimed slot
			// locked, and the challenge must be a RegionChallenge from another region. For
			// example, slots [claimed, locked] in another region remove the record.
			claimIdx = claimedIdx.Value;

			// Remove the cached data once all rewards have been claimed.
			if ((newData.ClaimData.All(ch => ch.Claimed)
				|| newData.ClaimData.Where(ch => !ch.Claimed).All(ch => !ch.Claimable))
				&& ((challenge as RegionChallenge) != null
					&& (challenge as RegionChallenge).RegionId != MonoService<RegionManager>.Instance.CurrentRegion.Id))
				RemoveCachedChallengeFromTracking(challenge);

			MonoSingleton<ApiManager>.Instance.SaveLocal();
			// newData is still referenced after removal, so the snapshot reward is returned either
			// way.
			return newData.ClaimData[claimIdx].Reward;
		}

		public int? SetChallengeClaimStatus(Challenge challenge, int claimIdx = -1)
		{
			CachedChallengeData challengeData = GetOrAddChallengeClaimTracking(challenge);
			if (claimIdx >= challengeData.ClaimData.Count)
			{
				Log.Error("Cannot set claim status. Argument out of bounds for challenge " + challenge.Id);
				return null;
			}
			// Unlike the cached-reward path, this neither saves nor removes the record.
			return SetClaimStatusAtIndex(challengeData, claimIdx);
		}

		int? SetClaimStatusAtIndex(CachedChallengeData cachedChallenge, int claimIdx = -1)
		{
			// Any negative index triggers a search for the first unclaimed slot. For example, with
			// slots [claimed, unclaimed, unclaimed], -1 becomes 1. If every slot is claimed, the
			// index stays negative and null is returned.
			if (claimIdx < 0)
			{
				for (int i = 0; i < cachedChallenge.ClaimData.Count; i++)
				{
					if (!cachedChallenge.ClaimData[i].Claimed)
					{
						claimIdx = i;
						break;
					}
				}
				if (claimIdx < 0)
				{
					Log.Error("Failed attempt to set next claim status. No unclaimed rewards left for challenge " + cachedChallenge.ChallengeId);
					return null;
				}
			}
			cachedChallenge.ClaimData[claimIdx].Claimed = true;
			return claimIdx;
		}

		public CachedChallengeData SetChallengeClosed(Challenge challenge)
		{
			ValidateUserDataChallengeProviderEntry();
			CachedChallengeData newData = GetOrAddChallengeClaimTracking(challenge);
			newData.Closed = true;
			newData.Progress = challenge.GetProgress();
			List<bool> unlockStatuses = challenge.GetRewardUnlockedStatuses();
			List<bool> claimStatuses = challenge.GetRewardClaimedStatuses().ToList();
			List<int> goals = challenge.GetGoals();
			List<RewardVisual> visuals = challenge.RewardVisuals;
			// Copying stops at the shortest of the six lists, and later slots keep their old
			// values. For example, 3 rewards but 2 goals updates only slots 0 and 1.
			for (int i = 0; i < Mathf.Min(challenge.RewardData.Count, newData.ClaimData.Count, unlockStatuses.Count, goals.Count, claimStatuses.Count, visuals.Count); i++)
			{
				newData.ClaimData[i].Claimable = unlockStatuses[i];
				newData.ClaimData[i].Claimed = claimStatuses[i];
				newData.ClaimData[i].Reward = challenge.RewardData[i];
				newData.ClaimData[i].Goal = goals[i];
				newData.ClaimData[i].RewardVisual = visuals[i];
			}

			if (!newData.ClaimData.Any(cd => cd.Claimable && !cd.Claimed)
				&& ((challenge as RegionChallenge) != null
					&& (challenge as RegionChallenge).RegionId != MonoService<RegionManager>.Instance.CurrentRegion.Id))
				RemoveCachedChallengeFromTracking(challenge);

			MonoSingleton<ApiManager>.Instance.SaveLocal();
			return newData;
		}

		void RemoveCachedChallengeFromTracking(Challenge challenge)
		{
			CachedChallengeData challengeData = GetCachedChallengeData(challenge);

			if (challengeData != null)
			{
				MonoSingleton<ApiManager>.Instance.UserData.cachedChallengeData[_challengeProvider].Remove(challengeData);
			}
		}

		public void RemoveCachedChallengeIfUnclaimable(CachedChallengeData cachedChallengeData)
		{
			// Removes on the unclaimable test alone, with no region check, and does not call
			// SaveLocal.
			if (!cachedChallengeData.ClaimData.Any(cd => cd.Claimable && !cd.Claimed))
			{
				MonoSingleton<ApiManager>.Instance.UserData.cachedChallengeData[_challengeProvider].Remove(cachedChallengeData);
			}
		}

		public IEnumerable<CachedChallengeData> GetCachedChallengeDatas()
		{
			ValidateUserDataChallengeProviderEntry();

			return MonoSingleton<ApiManager>.Instance.UserData.cachedChallengeData[_challengeProvider];
		}

		CachedChallengeData GetCachedChallengeData(Challenge challenge)
		{
			ValidateUserDataChallengeProviderEntry();

			return MonoSingleton<ApiManager>.Instance.UserData.cachedChallengeData[_challengeProvider]
				.FirstOrDefault(chall => chall.ChallengeId == challenge.Id);
		}

		void ValidateUserDataChallengeProviderEntry()
		{
			// Runs before each lookup by provider name, so that provider's list exists.
			if (!MonoSingleton<ApiManager>.Instance.UserData.cachedChallengeData.ContainsKey(_challengeProvider))
			{
				MonoSingleton<ApiManager>.Instance.UserData.cachedChallengeData.Add(_challengeProvider, new List<CachedChallengeData>());
			}
		}

		/// <summary>
		/// Stored with the user data. ClaimData holds one slot per reward entry in order, and
		/// SetChallengeClosed sets Closed and Progress.
		/// </summary>
		[System.Serializable]
		public class CachedChallengeData
		{
			public string ChallengeId = string.Empty;

			[System.Serializable]
			public class RewardClaimData
			{
				public bool Claimable;
				public bool Claimed;
				public List<RewardData> Reward;
				public int Goal;
				public RewardVisual RewardVisual;
			}

			public List<RewardClaimData> ClaimData = new List<RewardClaimData>();
			public bool Closed;
			public int Progress;
		}
	}
}
