/*
 * Wraps a list of challenges of one type with the config parsing, activation, deactivation and
 * reward-claim logic around them, and keeps per-user state in a ChallengeUserDataController
 * created from the provider name. ParseChallengeConfig reads a challenge's config node into a
 * ChallengeParsedData: the enabled flag, sort order, reward sets and their visuals, loc keys,
 * target type and an optional platform-specific data asset bundle. Activation finds or creates
 * cached user data and hands it to the challenge, deactivation closes that data and reports an End
 * analytics event, and claiming marks a reward claimed and reports a Collect event. The remaining
 * getters read cached claim data back as goals, claimed flags and claimable flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyleRex.TG;
using UnityEngine;
using Event = SyleRex.TG.Event;
using ChallengeSystem;

using ContentAssistant = SyleRex.ContentSystem.ContentAssistant;

namespace ChallengeSystem
{
//Handles getting interacting with certain challenges and handling getting certain aspects for them given their provider
public class ChallengeProvider<T> where T : Challenge
{
	/// <summary>
	/// Holds the per-user cached data for this provider's challenges; every activation, close and
	/// claim below goes through it.
	/// </summary>
	public ChallengeUserDataController dataController;
	/// <summary>
	/// Live challenge instances; every lookup in this class matches them by Id.
	/// </summary>
	public List<T> challenges = new List<T>();
	public string ProviderName { get; private set; }
	/// <summary>
	/// Suffixes appended to a challenge node path, e.g. path "x" gives "x.reward_sets", and a set
	/// named "s" gives "x.reward_sets.s.visual".
	/// </summary>
	private const string relativeRewardsPath = ".reward_sets";
	private const string visualPath = ".visual";
	/// <summary>
	/// The binary key inside the platform block, and the resource name loaded from the bundle it
	/// points to.
	/// </summary>
	private const string dataAssetPath = "data_asset";
	private const string dataAssetName = "ChallengeDataAsset";

	public ChallengeProvider(string providerName)
	{
		ProviderName = providerName;
		dataController = new ChallengeUserDataController(ProviderName);
	}

	public IEnumerable<T> GetActiveChallenges()
	{
		// During the tutorial lockout step no challenge is reported active, whatever its own
		// IsActive says.
		if(ChallengeAssistant.InTutorialLockoutStep)
		{
			return new List<T>();
		}
		// Where is lazy, so the result reflects the list and each IsActive at enumeration time,
		// not at call time.
		return challenges.Where(x => x.IsActive);
	}

	public T GetChallengeById(string id)
	{
		// Yields null when no challenge has the id; if ids repeat, the first one in list order
		// wins.
		T challenge = challenges.FirstOrDefault(x => x.Id == id);
		return challenge;
	}

	public bool HasChallenge(T challenge)
	{
		// Compares by the challenge type's equality, while the overload below compares ids.
		return challenges.Contains(challenge);
	}
	public bool HasChallenge(string challengeId)
	{
		return challenges.Any(ch => ch.Id == challengeId);
	}

	public ChallengeParsedData ParseChallengeConfig(string challengeNodePath)
	{
		bool enabled;
		// A missing enabled or sort_order value aborts the parse with an empty
		// ChallengeParsedData, which FlowChallengeProvider detects by its empty Id.
		if (!TGConfig.TryGetBool(string.Concat(challengeNodePath, ".enabled"), out enabled, false))
		{
			Log.Error("Unable to get \".enabled\" from " + challengeNodePath);
			return new ChallengeParsedData();
		}

		int sortOrder;
		if (!TGConfig.TryGetInt(string.Concat(challengeNodePath, ".sort_order"), out sortOrder, 0))
		{
			Log.Error(string.Concat(new object[] { "Unable to get \".sort_order\" from ", challengeNodePath }));
			return new ChallengeParsedData();
		}

		var rewardSetPath = challengeNodePath + relativeRewardsPath;

		List<List<RewardData>> rewardDatas = new List<List<RewardData>>();
		// Reward lists are read from the keys under "<path>.reward_sets." with no cap on their
		// number; the bool result is not checked, so parsing continues whatever it reports.
		RewardData.TryGetRewardsListFromConfig(rewardSetPath + ".", ref rewardDatas, int.MaxValue);

		// ParseRewardVisuals returns null when the reward_sets node is missing, so RewardVisuals
		// can be null here.
		List<RewardVisual> rewardVisuals = ParseRewardVisuals(rewardSetPath);
		Dictionary<string, string> locKeys = ParseLocKeys(challengeNodePath);

		string challengeTargetType;
		if(!TGConfig.TryGetString(challengeNodePath + ".target_type", out challengeTargetType, string.Empty))
		{
			//Return null instead of an empty string if there's no target type, as this is a valid value.
			challengeTargetType = null;
		}

		// Id is the full config path, so a challenge is identified by where it sits in config.
		var parsedData = new ChallengeParsedData()
		{
			Id = challengeNodePath,
			SortOrder = sortOrder,
			Enabled = enabled,
			RewardData = rewardDatas,
			RewardVisuals = rewardVisuals,
			LocKeys = locKeys,
			Type = challengeTargetType
		};

        // The optional data asset sits under a per-platform child whose name is the lowercased
        // platform name appended to the challenge path.
        string challengeAssetBlock = challengeNodePath + "." + AssetBundles.Utility.GetPlatformName().ToLower();
        TGConfigNode challengeAssetBlockNode = null;
        TGBinaryInfo challengeDataAssetBundleBinary;
        // The bundle is requested only when that block exists and holds a data_asset binary;
        // otherwise DataAsset and the prefab and sprite overrides stay unset.
        if (TGConfig.TryGetNode(challengeAssetBlock, out challengeAssetBlockNode) &&
            challengeAssetBlockNode.TryGetBinaryInfo(dataAssetPath, out challengeDataAssetBundleBinary))
        {
            ContentAssistant.main.LoadAndDownloadAssetBundleFromTg(
                challengeAssetBlockNode,
                dataAssetPath,
                delegate (AssetBundle bundle) {
                    // The tile prefab and are-you-sure sprite from the loaded asset, when present,
                    // take precedence over the defaults FlowChallengeProvider assigns only to
                    // empty slots.
                    parsedData.DataAsset =
                        ContentAssistant.main.LoadResource<ChallengeDataAsset>(bundle.name, dataAssetName, delegate() {
                            Log.Message("Unable to load challenge data resource at path " + dataAssetPath);
                        });
                    if ( parsedData.DataAsset ) {
                        if( parsedData.DataAsset.ChallengeTilePrefab ) {
                            parsedData.ChallengeTilePrefab = parsedData.DataAsset.ChallengeTilePrefab;
                        }

                        if( parsedData.DataAsset.AreYouSureSprite ) {
                            parsedData.AreYouSureSprite = parsedData.DataAsset.AreYouSureSprite;
                        }
                    }
                },
                delegate () {
                    Log.Message("Unable to load challenge data asset at path " + dataAssetPath);
                });
        }

        // Returned straight after the load request, so whether DataAsset is filled by now depends
        // on when the loader runs its callback.
        return parsedData;
	}

	/// <summary>
	/// Activates only when an open cached record exists for the id; without one the challenge is
	/// left as it is.
	/// </summary>
	public void SetChallengeActivationStatus(T challenge)
	{
		ChallengeUserDataController.CachedChallengeData challengeData = GetOpenCachedDataByChallengeId(challenge.Id);
		if(challengeData != null)
		{
			challenge.Activate(challengeData);
		}
	}

	public void ActivateNewChallenge(T challenge)
	{
		// Unlike SetChallengeActivationStatus, this creates the tracking data when none exists
		// before activating.
		var challengeData = dataController.GetOrAddChallengeClaimTracking(challenge);
		challenge.Activate(challengeData);
	}

	public void DeactivateChallenge(T challenge)
	{
		// Closes the cached record and returns it; its progress and claim goals feed the End event
		// below.
		ChallengeUserDataController.CachedChallengeData cachedData = dataController.SetChallengeClosed(challenge);
		challenge.Deactivate();

		// The highest cached goal marks full completion, e.g. goals 5, 10 and 20 with progress 12
		// give completed false, and segmentProgress 2 if the challenge's own goals are the same.
		int maxGoal = cachedData.ClaimData.Select(g => g.Goal).Max();
		MonoService<AnalyticsAssistant>.Instance.RegisterEventMonitor<ChallengeActionEventMonitor>(ChallengeActionEventMonitor.ChallengeActionEventArgs.Create(
			rewards: null,
			eventAction: CharmKingEventMonitor.EventActionType.End,
			completed: cachedData.Progress >= maxGoal,
			segmentProgress: challenge.GetGoals().Count(goal => goal <= cachedData.Progress),
			segmentGoal: challenge.GetGoals().Count,
			progress: cachedData.Progress,
			goal: maxGoal,
			analyticsId: challenge.CustomAnalyticsId
		));
	}

	/// <summary>
	/// Active challenges claim from their live RewardData, while inactive ones get the reward
	/// stored in the cached data.
	/// </summary>
	public IEnumerable<RewardData> ClaimChallengeReward(Challenge challenge, int claimIndex = -1)
	{
		IEnumerable<RewardData> claimedReward = null;
		if(challenge.IsActive)
		{
			// A null goal returns an empty list before the analytics event is registered.
			int? goal = dataController.SetChallengeClaimStatus(challenge, claimIndex);
			if(!goal.HasValue)
			{
				//no need to register analytics event if the currency is already claimed
				return new List<RewardData>();
			}

			claimedReward = challenge.RewardData[claimIndex];
		}
		else
		{
			claimedReward = dataController.SetChallengeClaimStatusAndGetCachedReward(challenge, claimIndex);
		}

		// segmentProgress is the one-based claim slot, e.g. claimIndex 1 reports segment 2.
		MonoService<AnalyticsAssistant>.Instance.RegisterEventMonitor<ChallengeActionEventMonitor>(ChallengeActionEventMonitor.ChallengeActionEventArgs.Create(
			rewards: claimedReward,
			eventAction: CharmKingEventMonitor.EventActionType.Collect,
			completed: null,
			segmentProgress: claimIndex + 1,
			segmentGoal: challenge.GetGoals().Count,
			progress: challenge.GetProgress(),
			goal: challenge.GetGoals().Max(),
			analyticsId: challenge.CustomAnalyticsId
		));
		return claimedReward;
	}

	/// <summary>
	/// Collects the non-empty text entries under "&lt;path&gt;.loc_keys" by their names; other
	/// entries are skipped, and a missing node yields an empty dictionary.
	/// </summary>
	private Dictionary<string, string> ParseLocKeys(string challengeNodePath)
	{
		var locKeyDictionary = new Dictionary<string, string>();

		TGConfigNode ingredientKeys;
		if(!TGConfig.TryGetNode(challengeNodePath + ".loc_keys", out ingredientKeys))
		{
			return locKeyDictionary;
		}

		foreach(TGConfigVariable variable in ingredientKeys)
		{
			var textVariable = variable as TGConfigText;
			if(textVariable != null && !string.IsNullOrEmpty(textVariable.Value))
			{
				locKeyDictionary.Add(textVariable.Name, textVariable.Value);
			}
		}
		return locKeyDictionary;
	}

	/// <summary>
	/// Yields one visual per child of the reward_sets node in node order; a missing or empty visual
	/// string falls back to bronze_chest.
	/// </summary>
	private List<RewardVisual> ParseRewardVisuals(string rewardSetPath)
	{
		//parse reward visual here
		TGConfigNode rewardSetNode;
		if (!TGConfig.TryGetNode(rewardSetPath, out rewardSetNode))
		{
			Log.Error("Unable to get reward_sets node at " + rewardSetPath);
			return null;
		}

		var rewards = new List<RewardVisual>();

		foreach (TGConfigVariable rewardSetVariable in rewardSetNode)
		{
			string visualConfigPath = rewardSetPath + "." + rewardSetVariable.Name + visualPath;

			string visualString;
			if (!TGConfig.TryGetString(visualConfigPath, out visualString, string.Empty))
			{
				Log.Message("Unable to get visual at " + rewardSetVariable.Name + visualPath);
			}

			RewardVisual rewardVisual = RewardVisual.bronze_chest;
			if (!string.IsNullOrEmpty(visualString))
			{
				rewardVisual = RewardData.ParseRewardVisual(visualString);
			}

			rewards.Add(rewardVisual);
		}
		return rewards;
	}

	/// <summary>
	/// Matches only records that are not closed, so a closed record with the same id is ignored.
	/// </summary>
	public ChallengeUserDataController.CachedChallengeData GetOpenCachedDataByChallengeId(string id)
	{
		return dataController.GetCachedChallengeDatas().FirstOrDefault(challenge => {
			return challenge.Closed == false && challenge.ChallengeId == id;
		});
	}

	/// <summary>
	/// This and the next two getters take the first cached record for the id, open or closed, and
	/// return an empty sequence when there is none.
	/// </summary>
	public IEnumerable<bool> GetClaimedStatus(T challenge)
	{
		var cachedChallenge = dataController.GetCachedChallengeDatas().FirstOrDefault(data => data.ChallengeId == challenge.Id);
		if (cachedChallenge == null)
		{
			return new List<bool>();
		}

		return cachedChallenge.ClaimData.Select(cd => cd.Claimed);
	}

	public IEnumerable<int> GetCachedChallengeGoals(T challenge)
	{
		var cachedChallenge = dataController.GetCachedChallengeDatas().FirstOrDefault(data => data.ChallengeId == challenge.Id);
		if (cachedChallenge == null)
		{
			return new List<int>();
		}

		return cachedChallenge.ClaimData.Select(cd => cd.Goal);
	}

	public IEnumerable<bool> GetCachedRewardUnlockStatuses(T challenge)
	{
		var cachedChallenge = dataController.GetCachedChallengeDatas().FirstOrDefault(data => data.ChallengeId == challenge.Id);
		if (cachedChallenge == null)
		{
			return new List<bool>();
		}

		return cachedChallenge.ClaimData.Select(cd => cd.Claimable);
	}
	
};
}
