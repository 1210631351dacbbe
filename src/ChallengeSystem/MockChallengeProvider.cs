/*
 * Test provider that serves one hard-coded play-a-level challenge without saved data. Start waits
 * for the API to initialise, creates the challenge and subscribes to its completion. On completion
 * the challenge is marked closed in the user data controller and dropped from the active list.
 * Later, closed cached entries can be rebuilt as closed challenges for claiming. Most lookups
 * return empty or false while the challenge feature is not enabled and unlocked.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
namespace ChallengeSystem
{
	public class MockChallengeProvider : MonoBehaviour, IChallengeProvider
	{
		public event Action<Challenge> BeforeChallengeDeactivated = (_) => { };
		private List<Challenge> _challenges = new List<Challenge>();
		private static string _providerName = "MockChallengeProvider";
		/// <summary>
		/// Shares the static provider name, so saved data for this provider is keyed by that name.
		/// </summary>
		private ChallengeUserDataController _dataController = new ChallengeUserDataController(_providerName);
		public GameObject ChallengeTilePrefab;
		public void DeactivateChallenge(Challenge challenge)
		{
		}
		public IEnumerable<RewardData> ClaimChallengeReward(Challenge challenge, int claimIndex = -1)
		{
			// The claim index is forwarded unchanged, including the default of -1. When the
			// feature is off, nothing is recorded and an empty list comes back.
			return (MonoSingleton<ChallengeAssistant>.Instance.IsEnabledAndUnlocked) ? _dataController.SetChallengeClaimStatusAndGetCachedReward(challenge, claimIndex) : new List<RewardData>();
		}
		public bool HasChallenge(Challenge challenge) => (MonoSingleton<ChallengeAssistant>.Instance.IsEnabledAndUnlocked) ? _challenges.Contains(challenge) : false;
		public bool HasChallenge(string challengeId) => (MonoSingleton<ChallengeAssistant>.Instance.IsEnabledAndUnlocked) ? _challenges.Any(ch => ch.Id == challengeId) : false;
		public void ActivateChallenge(Challenge challenge)
		{
		}
		/// <summary>
		/// A coroutine Start so the challenge is created only after ApiManager reports it is
		/// initialised. If the feature is off at that moment, no challenge is ever created.
		/// </summary>
		IEnumerator Start()
		{
			while (!ApiManager.IsInit)
			{
				yield return null;
			}
			if (!MonoSingleton<ChallengeAssistant>.Instance.IsEnabledAndUnlocked)
				yield break;

			_challenges.Add(PlayALevelMockChallenge.CreateActive(ChallengeTilePrefab, "asdf", GetClaimedStatus, ClaimChallengeReward));
			foreach (var c in _challenges)
			{
				c.Activate(null); // Mocks don't need savedata
				// Completion is the only path that removes a challenge from _challenges.
				c.OnChallengeCompleted += ReactToChallengeClosed;
			}
		}
		public IEnumerable<Challenge> GetActiveChallenges()
		{
			return _challenges;
		}
		public IEnumerable<Challenge> GetClaimableInactiveChallenges()
		{
			var retVal = new List<Challenge>();
			if (!MonoSingleton<ChallengeAssistant>.Instance.IsEnabledAndUnlocked)
				return retVal;

			var closed = _dataController.GetCachedChallengeDatas().Where(chal => chal.Closed);
			foreach (var cachedChallenge in closed)
			{
				switch (cachedChallenge.ChallengeId)
				{
					// Only closed cached entries whose id starts with this name are rebuilt. Any
					// other closed id is skipped.
					case string id when id.StartsWith("PlayALevelMockChallenge", StringComparison.Ordinal):
						retVal.Add(PlayALevelMockChallenge.CreateClosed(ChallengeTilePrefab, "asdf", GetClaimedStatus, ClaimChallengeReward));
						break;
					default:
						break;
				}
			}
			return retVal;
		}
		public Challenge GetChallengeById(string id)
		{
			return (MonoSingleton<ChallengeAssistant>.Instance.IsEnabledAndUnlocked) ? _challenges.FirstOrDefault(x => x.Id == id) : null;
		}
		private void ReactToChallengeClosed(Challenge challenge)
		{
			// Listeners are told before the challenge is closed and removed, so they can still
			// read its live state.
			BeforeChallengeDeactivated(challenge);
			challenge.OnChallengeCompleted -= ReactToChallengeClosed;
			_dataController.SetChallengeClosed(challenge);
			_challenges.Remove(challenge);
		}
		private IEnumerable<bool> GetClaimedStatus(Challenge challenge)
		{
			// Requires a cached entry with the challenge's id. First throws when none matches.
			var cachedData = _dataController.GetCachedChallengeDatas().First(data => data.ChallengeId == challenge.Id);
			return cachedData.ClaimData.Select(cd => cd.Claimed);
		}
	}
}
