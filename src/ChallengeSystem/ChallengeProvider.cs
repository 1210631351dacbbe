/*
 * Reads challenge definitions from TG config, serves the challenge list, and passes activation,
 * closing and reward claims to a ChallengeUserDataController that keeps saved claim records per
 * provider name. ParseChallengeConfig builds a ChallengeParsedData from the nodes under one
 * challenge path, using ParseRewardVisuals and ParseLocKeys, and may also load a data asset from a
 * platform bundle. ActivateChallenge gives a challenge its claim record. DeactivateChallenge
 * copies the challenge's state into that record, so ClaimChallengeReward can still pay out after
 * the challenge is inactive. Deactivation and claims also register analytics events.
 */
using SyleRex.TG;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using AssetBundles;

namespace ChallengeSystem
{
	public class ChallengeProvider : IChallengeProvider
	{
		/// <summary>
		/// Every call below goes through this controller, and its records are keyed by
		/// ProviderName. Two providers with the same name read and write the same record list.
		/// </summary>
		public ChallengeUserDataController dataController;
		const string relativeRewardsPath = ".reward_sets";
		const string visualPath = ".visual";
		const string dataAssetPath = "data_asset";
		const string dataAssetName = "ChallengeDataAsset";

		public string ProviderName { get; private set; }

		public List<Challenge> challenges = new List<Challenge>();

		public ChallengeProvider(string providerName)
		{
			ProviderName = providerName;
			dataController = new ChallengeUserDataController(ProviderName);
		}

		public IEnumerable<Challenge> GetActiveChallenges()
		{
			// While the tutorial lockout step is on, no challenge is returned, whatever its own
			// IsActive says.
			if (ChallengeAssistant.InTutorialLockoutStep)
				return new List<Challenge>();
			return challenges.Where(x => x.IsActive).ToList();
		}

		public IEnumerable<Challenge> GetClaimableInactiveChallenges()
		{
			return Enumerable.Empty<Challenge>();
		}

		public Challenge GetChallengeById(string id)
		{
			return challenges.FirstOrDefault(x => x.Id == id);
		}

		public bool HasChallenge(Challenge challenge)
		{
			return challenges.Contains(challenge);
		}

		public bool HasChallenge(string challengeId)
		{
			return challenges.Any(ch => ch.Id == challengeId);
		}

		public ChallengeParsedData ParseChallengeConfig(string challengeNodePath)
		{
			// Parse the initial challenge data
			if (!TGConfig.TryGetBool(challengeNodePath + ".enabled", out bool enabled))
			{
				Log.Error("Unable to get \".enabled\" from " + challengeNodePath);
				// Both enabled and sort_order are required. If either is missing, the result is a
				// new ChallengeParsedData with none of the later fields set, and none of the later
				// steps run.
				return new ChallengeParsedData();
			}
			if (!TGConfig.TryGetInt(challengeNodePath + ".sort_order", out int sortOrder))
			{
				Log.Error("Unable to get \".sort_order\" from " + challengeNodePath);
				return new ChallengeParsedData();
			}

			string rewardNodePath = challengeNodePath + relativeRewardsPath;
			var rewards = new List<List<RewardData>>();
			RewardData.TryGetRewardsListFromConfig(rewardNodePath + ".", ref rewards, int.MaxValue);

			// ParseRewardVisuals returns null, not an empty list, when the reward_sets node is
			// missing, so RewardVisuals is then null.
			var visuals = ParseRewardVisuals(rewardNodePath);

			var locKeys = ParseLocKeys(challengeNodePath);

			if (!TGConfig.TryGetString(challengeNodePath + ".target_type", out string type))
				type = null; 

			var parsedData = new ChallengeParsedData()
			{
				Id = challengeNodePath,
				SortOrder = sortOrder,
				Enabled = enabled,
				RewardData = rewards,
				RewardVisuals = visuals,
				LocKeys = locKeys,
				Type = type
			};

			// The path is the challenge path plus the lower-cased platform name. For example,
			// "challenges.a" on a platform named "Android" gives "challenges.a.android".
			string platformBundleFlowPath = challengeNodePath + "." + AssetBundles.Utility.GetPlatformName().ToLower();
			TGConfigNode assetBundleInfoNode = null;
			TGBinaryInfo assetBundleInfo;

			// The bundle is fetched only when the platform node exists and holds binary info under
			// data_asset. The data asset, tile prefab and sprite are written inside the download
			// callback, so they are set only once that callback runs.
			if (TGConfig.TryGetNode(platformBundleFlowPath, out assetBundleInfoNode) && assetBundleInfoNode.TryGetBinaryInfo(dataAssetPath, out assetBundleInfo))
			{
				//Download the challenge data asset from TG
				ContentAssistant.main.LoadAndDownloadAssetBundleFromTg(assetBundleInfoNode, dataAssetPath, 
				(AssetBundle bundle) => 
				{
					//Load the challenge data asset from the downloaded bundle
					parsedData.DataAsset = ContentAssistant.main.LoadResource<ChallengeDataAsset>(bundle.name, dataAssetName, () =>
					{
						Log.Message("Unable to load challenge data resource at path " + dataAssetPath);
					});

					//Set fields to those files data asset
					if (parsedData.DataAsset)
					{
						if (parsedData.DataAsset.ChallengeTilePrefab)
							parsedData.ChallengeTilePrefab = parsedData.DataAsset.ChallengeTilePrefab;
						if (parsedData.DataAsset.AreYouSureSprite)
							parsedData.AreYouSureSprite = parsedData.DataAsset.AreYouSureSprite;
					}
				}, 
				() =>
				{
					Log.Message("Unable to load challenge data asset at path " + dataAssetPath);
				});
			}
			 
			return parsedData;
		}

		public void ActivateChallenge(Challenge challenge)
		{
			var cachedData = dataController.GetOrAddChallengeClaimTracking(challenge);
			challenge.Activate(cachedData);
		}

		public void DeactivateChallenge(Challenge challenge)
		{
			var cachedData = dataController.SetChallengeClosed(challenge);
			challenge.Deactivate();
			// maxGoal is the highest cached goal, so ClaimData must not be empty, because Max
			// throws on an empty sequence. With goals 10, 20, 30 and progress 25, the event
			// reports not completed, 2 of 3 goals reached, progress 25 and max 30.
			var maxGoal = cachedData.ClaimData.Select(g => g.Goal).Max();
			MonoService<AnalyticsAssistant>.Instance.RegisterEventMonitor<ChallengeActionEventMonitor>(
				ChallengeActionEventMonitor.ChallengeActionEventArgs.Create(null,
				CharmKingEventMonitor.EventActionType.End,
				cachedData.Progress >= maxGoal, // if the progress is greater or equal to the max goal, assume the player is successful in completing the challenge.
				challenge.GetGoals().Where(goal => goal <= challenge.GetProgress()).Count(),
				challenge.GetGoals().Count,
				cachedData.Progress,
				maxGoal,
				challenge.CustomAnalyticsId));
		}

		public IEnumerable<RewardData> ClaimChallengeReward(Challenge challenge, int claimIndex = -1)
		{
			IEnumerable<RewardData> data = null;

			if (challenge.IsActive)
			{
				// Update the cached challenge data
				int? claimedIndex = dataController.SetChallengeClaimStatus(challenge, claimIndex);
				// A null index means the slot was out of range or nothing was left to claim. An
				// empty list is returned and no analytics event is sent.
				if (!claimedIndex.HasValue)
				{
					return new List<RewardData>();
				}
				// A claimIndex of -1 is replaced by the slot actually claimed. For example, if
				// slot 1 is the first unclaimed one, RewardData[1] is returned and the event
				// reports tier 2.
				claimIndex = claimedIndex.Value;

				data = challenge.RewardData[claimIndex];
			}
			else
			{
				// An inactive challenge pays from the reward snapshot stored by
				// SetChallengeClosed. This path keeps claimIndex as passed in, can return null,
				// and still sends the analytics event.
				data = dataController.SetChallengeClaimStatusAndGetCachedReward(challenge, claimIndex);
			}

			// Track challenge claim action event
			MonoService<AnalyticsAssistant>.Instance.RegisterEventMonitor<ChallengeActionEventMonitor>(
				ChallengeActionEventMonitor.ChallengeActionEventArgs.Create(data,
				CharmKingEventMonitor.EventActionType.Collect,
				null, claimIndex + 1,
				challenge.GetGoals().Count,
				challenge.GetProgress(),
				challenge.GetGoals().Max(),
				challenge.CustomAnalyticsId));

			return data;
		}

		Dictionary<string, string> ParseLocKeys(string challengeNodePath)
		{
			Dictionary<string, string> locKeys = new Dictionary<string, string>();
			if (!TGConfig.TryGetNode(challengeNodePath + ".loc_keys", out TGConfigNode locNode))
			{
				return locKeys;
			}
			foreach (TGConfigVariable loc in locNode)
			{
				// Only text variables with a non-empty value are kept, keyed by variable name. A
				// missing loc_keys node gives an empty dictionary.
				if (loc is TGConfigText locValue && !string.IsNullOrEmpty(locValue.Value))
				{
					locKeys.Add(loc.Name, locValue.Value);
				}
			}
			return locKeys;
		}

		List<RewardVisual> ParseRewardVisuals(string rewardSetPath)
		{
			if (!TGConfig.TryGetNode(rewardSetPath, out TGConfigNode rewards))
			{
				Log.Error("Unable to get reward_sets node at " + rewardSetPath);
				return null;
			}

			var rewardVisuals = new List<RewardVisual>();
			foreach (TGConfigVariable rewardNodeName in rewards)
			{
				var reward_set_visual_path = rewardSetPath + "." + rewardNodeName.Name + visualPath;
				if (!TGConfig.TryGetString(reward_set_visual_path, out var visual, string.Empty))
				{
					Log.Message("Unable to get visual at " + rewardNodeName.Name + visualPath);
				}
				// Each child of reward_sets adds one entry. A missing or empty visual falls back
				// to bronze_chest.
				RewardVisual currentVisual = RewardVisual.bronze_chest;
				if (!string.IsNullOrEmpty(visual))
					currentVisual = RewardData.ParseRewardVisual(visual);
				rewardVisuals.Add(currentVisual);
			}
			return rewardVisuals;
		}

		public IEnumerable<bool> GetClaimedStatus(Challenge challenge)
		{
			// These three getters find the saved record by challenge Id and return an empty list
			// when none exists. Otherwise they return a lazy projection, one value per claim slot,
			// in slot order.
			ChallengeUserDataController.CachedChallengeData cachedData = dataController.GetCachedChallengeDatas().FirstOrDefault(data => data.ChallengeId == challenge.Id);
			if (cachedData == null)
				return new List<bool>();
			return cachedData.ClaimData.Select(cd => cd.Claimed);
		}

		public IEnumerable<int> GetCachedChallengeGoals(Challenge challenge)
		{
			ChallengeUserDataController.CachedChallengeData cachedData = dataController.GetCachedChallengeDatas().FirstOrDefault(data => data.ChallengeId == challenge.Id);
			if (cachedData == null)
				return new List<int>();
			return cachedData.ClaimData.Select(cd => cd.Goal);
		}

		public IEnumerable<bool> GetCachedRewardUnlockStatuses(Challenge challenge)
		{
			ChallengeUserDataController.CachedChallengeData cachedData = dataController.GetCachedChallengeDatas().FirstOrDefault(data => data.ChallengeId == challenge.Id);
			if (cachedData == null)
				return new List<bool>();
			return cachedData.ClaimData.Select(cd => cd.Claimable);
		}
	}
}
