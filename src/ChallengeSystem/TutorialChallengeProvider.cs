/*
 * Serves the one-off challenge that introduces the challenge system as a claimable tile, never as
 * an active one. The tile is built lazily from the unlock-tutorial config on the first request
 * while that tutorial is unfinished and flagged active. Claiming it marks the tutorial done in
 * user data, so it is granted once and then no longer offered. Per-tutorial progress lives in a
 * dictionary on the user data, where 0 means pending and 1 means done.
 */
using SyleRex.TG;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ChallengeSystem
{
	public class TutorialChallengeProvider : MonoBehaviour, IChallengeProvider
	{
		private const string _unlockTutorialChallengeKey = "TutorialChallengeProvider.ChallengeSystenUnlockTutorial";
		private const string _challengeTutorialConfigPath = "features.challenges.tutorials";
		private const string _unlockTutorialConfigPath = "features.challenges.tutorials.unlock_tutorial";
		private ChallengeProvider ChallengeProvider;
		public GameObject UnlockChallengeTutorialPrefab;
		protected virtual string ProviderName => "TutorialChallengeProvider";
		void Awake()
		{
			// Created in Awake because every lookup below goes through it.
			ChallengeProvider = new ChallengeProvider(ProviderName);
		}
		public IEnumerable<Challenge> GetActiveChallenges()
		{
			return Enumerable.Empty<Challenge>();
		}
		public IEnumerable<Challenge> GetClaimableInactiveChallenges()
		{
			// TutorialState returns -1 before the API initialises, which also passes the "< 1"
			// test.
			if (TutorialState(_unlockTutorialChallengeKey) < 1 && ChallengeAssistant.isChallengeTutorialActive)
			{
				if (!ChallengeProvider.challenges.Any(ch => ch.Id == _unlockTutorialChallengeKey))
				{
					TGConfigNode node = null;
					if (TGConfig.TryGetNode(_unlockTutorialConfigPath, out node))
					{
						var parsedData = ChallengeProvider.ParseChallengeConfig(_unlockTutorialConfigPath);
						if (parsedData.Enabled)
						{
							// Unity's object-to-bool check falls back to the inspector prefab when
							// the config prefab is null or destroyed.
							parsedData.ChallengeTilePrefab = (parsedData.ChallengeTilePrefab) ? parsedData.ChallengeTilePrefab : UnlockChallengeTutorialPrefab;
							// The id is forced to the progress key, so later lookups and the claim
							// check use that same key.
							parsedData.Id = _unlockTutorialChallengeKey;

							var challenge = new TutorialChallenge(parsedData, ClaimChallengeReward);
							ChallengeProvider.challenges.Add(challenge);
						}
					}
				}
				// Returns the whole internal list, not a copy.
				return ChallengeProvider.challenges;
			}
			else
				return Enumerable.Empty<Challenge>();
		}
		public Challenge GetChallengeById(string id)
		{
			return ChallengeProvider.GetChallengeById(id);
		}
		public bool HasChallenge(Challenge challenge)
		{
			return ChallengeProvider.HasChallenge(challenge);
		}
		public bool HasChallenge(string challengeId)
		{
			return ChallengeProvider.HasChallenge(challengeId);
		}
		public void ActivateChallenge(Challenge challenge)
		{
		}
		public void DeactivateChallenge(Challenge challenge)
		{
		}
		private int TutorialState(string tutorialId)
		{
			if (!ApiManager.IsInit)
				return -1;

			if (!MonoSingleton<ApiManager>.Instance.UserData.challengeTutorialProgress.ContainsKey(tutorialId))
			{
				// Reading a state has a side effect: unseen ids are stored as 0.
				MonoSingleton<ApiManager>.Instance.UserData.challengeTutorialProgress.Add(tutorialId, 0);
			}
			return MonoSingleton<ApiManager>.Instance.UserData.challengeTutorialProgress[tutorialId];
		}
		public IEnumerable<RewardData> ClaimChallengeReward(Challenge challenge, int claimIndex = -1)
		{
			if (challenge.Id == _unlockTutorialChallengeKey && TutorialState(challenge.Id) < 1)
			{
				// Set before building the reward, so a second claim returns nothing.
				MonoSingleton<ApiManager>.Instance.UserData.challengeTutorialProgress[challenge.Id] = 1;
				var rewards = challenge.RewardData[0];
				// For goals [5,10] and progress 7, this reports tileNumber 1, tileCount 2,
				// progress 7 and maxProgress 10.
				MonoService<AnalyticsAssistant>.Instance.RegisterEventMonitor<ChallengeActionEventMonitor>(
					ChallengeActionEventMonitor.ChallengeActionEventArgs.Create(rewards, CharmKingEventMonitor.EventActionType.Collect,
						tileNumber: challenge.GetGoals().Where(goal => goal <= challenge.GetProgress()).Count(),
						tileCount: challenge.GetGoals().Count,
						progress: challenge.GetProgress(),
						maxProgress: challenge.GetGoals().Max(),
						customAnalyticsId: challenge.CustomAnalyticsId));

				return rewards;
			}
			return Enumerable.Empty<RewardData>();
		}
		public static void ResetAllTutorialStatuses()
		{
			// Replaces the whole progress dictionary and saves it locally straight away.
			MonoSingleton<ApiManager>.Instance.UserData.challengeTutorialProgress = new Dictionary<string, int>();
			MonoSingleton<ApiManager>.Instance.SaveLocal();
		}
	}
}
