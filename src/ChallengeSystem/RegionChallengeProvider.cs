/*
 * Supplies the challenges for the map region the player is viewing, read from the config under
 * that region's node. Each time the main map opens, it detects a region change. It then prunes
 * saved data from other regions, deactivates and clears the old challenges, parses the new
 * region's config and activates what it finds. Completed challenges are deactivated and removed.
 * Closed ones with unclaimed rewards are rebuilt from saved data for claiming. When the region has
 * no challenges, a placeholder tile is shown instead.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using SyleRex.TG;
using SharedCore;
using UnityEngine;
namespace ChallengeSystem
{
	public sealed class RegionChallengeProvider : FlowChallengeProvider
	{
		private const string regionsPath = "levels.core_path";
		private const string regionPrefix = "region_";
		private const string challengeNodeName = "challenges";
		/// <summary>
		/// -1 means no region is chosen yet, and config parsing does nothing until
		/// HandleEnteringMap sets a real id.
		/// </summary>
		private int currentActiveRegionId = -1;
		public GameObject ComingSoonChallengeTilePrefab;
		/// <summary>
		/// For region 3 this yields "levels.core_path.region_3.challenges".
		/// </summary>
		private string CurrentRegionChallengePath { get => $"{regionsPath}.{regionPrefix}{currentActiveRegionId}.{challengeNodeName}"; }
		protected override string ProviderName => "RegionChallengeProvider";
		void Start()
		{
			StartCoroutine(ParseConfigAndAddListener());
		}
		public IEnumerator ParseConfigAndAddListener()
		{
			// The first parse returns early while the region id is still -1. Challenges appear
			// once the map-entry message sets the region.
			yield return new WaitUntil(() => TGApi.IsInit);
			ParseConfigForCurrentRegion();
			Messenger.AddListener(SessionAssistantEvents.OnGoToMainMap, HandleEnteringMap);
		}
		public override void UpdateChallenges()
		{
			ParseConfigForCurrentRegion();
		}
		void HandleEnteringMap()
		{
			if (!MonoSingleton<ChallengeAssistant>.Instance.IsEnabledAndUnlocked)
				return;
			var viewingRegionId = MonoSingleton<ApiManager>.Instance.UserData.CachedRegionIdForDisplay;
			// A displayed region id above -1 takes priority. Otherwise the region manager's
			// current main-map region is used.
			var currentRegion = (viewingRegionId > -1) ? viewingRegionId : RegionManager.Instance.GetCurrentRegionForMainMap();
			var noCurrentRegion = currentRegion == -1;
			if (noCurrentRegion)
				return;

			// If we're already in the correct region, we can bail early
			var existingChallengesAreForDisplayedRegion = (currentActiveRegionId == currentRegion);
			if (existingChallengesAreForDisplayedRegion)
			{
				var displayedRegionDef = RegionManager.Instance.GetRegionDefinition(viewingRegionId);
				var isPreviouslyCompletedRegion = false;
				if (displayedRegionDef != null)
				{
					// A region counts as already finished when its highest level id is below the
					// player's current level.
					isPreviouslyCompletedRegion = displayedRegionDef.LevelIdMax < MonoSingleton<ApiManager>.Instance.UserData.current_level;
				}
				// If we're viewing a previously completed region we need to make all ongoing region challenges complete and return 
				if (isPreviouslyCompletedRegion)
				{
					CompleteCurrentChallenges();
				}
				return;
			}

			// The id is set before pruning and parsing because both read currentActiveRegionId.
			currentActiveRegionId = currentRegion;
			// The order matters: saved data is pruned, live challenges are deactivated, the list
			// is cleared, then config is parsed and the result activated. Clearing before parsing
			// makes every challenge be recreated rather than refreshed.
			RemoveOldRegionChallengesIfUnclaimable();

			// Remove any existing challenges
			DeactivateCurrentChallenges();

			// Clear the saved challenges list
			ChallengeProvider.challenges.Clear();

			// Parse the config for the current region
			ParseConfigForCurrentRegion();

			// Activate any new challenges we've found
			ActivateCurrentChallenges();
		}
		private void DeactivateCurrentChallenges()
		{
			foreach (var c in ChallengeProvider.challenges)
			{
				// The placeholder is never activated, so it is skipped here.
				if (c is ComingSoonRegionChallenge)
					continue;
				DeactivateChallenge(c);
			}
		}
		private void ActivateCurrentChallenges()
		{
			foreach (var c in ChallengeProvider.challenges)
			{
				ActivateChallenge(c);
			}
		}
		private void CompleteCurrentChallenges()
		{
			// Walks backwards because HandleChallengeCompleted removes each entry from the list
			// being walked.
			for (int index = ChallengeProvider.challenges.Count - 1; index >= 0; index--)
			{
				HandleChallengeCompleted(ChallengeProvider.challenges[index]);
			}
		}
		private void ParseConfigForCurrentRegion()
		{
			var isNotConfiguredForCurrentRegion = currentActiveRegionId == -1;
			if (!MonoSingleton<ChallengeAssistant>.Instance.IsEnabledAndUnlocked || isNotConfiguredForCurrentRegion)
				return;

			var challengePath = CurrentRegionChallengePath;
			if (!TGConfig.TryGetNode(challengePath, out var node))
			{
				LogMessage("Could not find challenge node for path: " + CurrentRegionChallengePath);
				return;
			}

			foreach (var n in node)
			{
				var challengePathForChild = $"{challengePath}.{n.Name}";
				var parsedData = ParseChallengeConfig(challengePathForChild);
				// Children whose parsed id is null or empty are skipped.
				if (string.IsNullOrEmpty(parsedData.Id))
					continue;

				var existingChallenge = ChallengeProvider.challenges.FirstOrDefault(x => x.Id == parsedData.Id);
				if (existingChallenge != null)
				{
					// A challenge whose flow changed cannot be updated in place. It is torn down
					// and recreated from the new config, while any other change is applied to the
					// existing object.
					if (existingChallenge is FlowChallenge flowChallenge && flowChallenge.Flow != parsedData.Flow)
					{
						existingChallenge.Deactivate();
						ChallengeProvider.challenges.Remove(existingChallenge);
						CreateActiveRegionChallenge(parsedData);
						continue;
					}
					else
					{
						existingChallenge.SetConfigParsedData(parsedData);
					}
				}
				else
				{
					// A challenge already closed in saved data is not recreated, so finished
					// challenges do not come back as active.
					var existingCachedChallengeData = ChallengeProvider.dataController.GetCachedChallengeDatas()
						.FirstOrDefault(cachedData => (cachedData.Closed && cachedData.ChallengeId == parsedData.Id));
					if (existingCachedChallengeData == null)
						CreateActiveRegionChallenge(parsedData);
				}
			}
		}
		public override IEnumerable<Challenge> GetActiveChallenges()
		{
			if (ChallengeAssistant.InTutorialLockoutStep)
				return new List<Challenge>();

			// A fresh placeholder is built on each call while the list is empty.
			if (!ChallengeProvider.challenges.Any())
				return new List<Challenge>() { GetComingSoonRegionChallenge() };

			return base.GetActiveChallenges();
		}
		private void CreateActiveRegionChallenge(ChallengeParsedData challengeParsedData)
		{
			var challenge = RegionChallenge.CreateActive(challengeParsedData, currentActiveRegionId, ClaimChallengeReward);
			challenge.OnChallengeCompleted += HandleChallengeCompleted;
			ChallengeProvider.challenges.Add(challenge);
		}
		public override IEnumerable<Challenge> GetClaimableInactiveChallenges()
		{
			// Only closed entries with at least one claimable, unclaimed reward are rebuilt.
			var challengesWithClaimableUnclaimedChallengeData = ChallengeProvider.dataController.GetCachedChallengeDatas().Where(cachedChallenge => cachedChallenge.Closed && cachedChallenge.ClaimData.Any(cd => cd.Claimable && !cd.Claimed));
			var challengeList = new List<Challenge>();
			foreach (var cachedChallenge in challengesWithClaimableUnclaimedChallengeData)
			{
				// The cached challenge id is passed as the config path to parse.
				var parsedData = ParseChallengeConfig(cachedChallenge.ChallengeId);
				var regionId = GetRegionNumberFromChallengeId(cachedChallenge.ChallengeId);
				var challenge = RegionChallenge.CreateClosed(ChallengeTilePrefab, parsedData, regionId, cachedChallenge, ClaimChallengeReward);
				challengeList.Add(challenge);
			}
			return challengeList;
		}
		private static int GetRegionNumberFromChallengeId(string challengeId)
		{
			// For "levels.core_path.region_12.challenges" the captured group is "12", giving 12.
			// With no match, or digits too large for an int, the result stays -1.
			var regexMatch = @"(?:region_)(\d+)";
			var match = Regex.Match(challengeId, regexMatch);
			var regionNumber = -1;
			if (match.Groups.Count > 1)
			{
				var regionDigits = match.Groups[1].Value;
				if (!int.TryParse(regionDigits, out regionNumber))
				{
					regionNumber = -1;
				}
			}
			return regionNumber;
		}
		private void HandleChallengeCompleted(Challenge completedChallenge)
		{
			DeactivateChallenge(completedChallenge);
			if (completedChallenge is FlowChallenge flowChallenge)
			{
				// Only flow challenges are unsubscribed here.
				flowChallenge.OnChallengeCompleted -= HandleChallengeCompleted;
			}
			if (ChallengeProvider.challenges.Contains(completedChallenge))
			{
				ChallengeProvider.challenges.Remove(completedChallenge);
			}
		}
		private ComingSoonRegionChallenge GetComingSoonRegionChallenge()
		{
			var challengeData = new ChallengeParsedData()
			{
				Enabled = true,
				Id = "ComingSoonRegionChallenge",
				SortOrder = 0,
				ChallengeTilePrefab = ComingSoonChallengeTilePrefab,
			};
			return new ComingSoonRegionChallenge(challengeData, ClaimChallengeReward);
		}
		private void RemoveOldRegionChallengesIfUnclaimable()
		{
			var allCachedData = ChallengeProvider.dataController.GetCachedChallengeDatas().ToList();
			// Works on a copied list, so removals in the data controller do not disturb the loop.
			// Ids with no region number give -1 and so also count as another region.
			for (int index = allCachedData.Count - 1; index != -1; index--)
			{
				var cachedData = allCachedData[index];
				var regionId = GetRegionNumberFromChallengeId(cachedData.ChallengeId);
				if (regionId != currentActiveRegionId)
					ChallengeProvider.dataController.RemoveCachedChallengeIfUnclaimable(cachedData);
			}
		}
	}
}
