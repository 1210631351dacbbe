/*
 * Drives the out-of-moves rewarded video placement from remote config, where a placement node
 * supplies the enabled flag, unlock level, reward list and an optional flow whose variables gate
 * eligibility and choose the reward. Initialize wires everything up: it parses the flow when the
 * SDK is already initialized, re-parses it on each config or config-mutation update message, and
 * preloads an ad at each level start. WatchAdForReward shows the video only when every gate
 * passes, and its completion callback grants the reward, resumes play, saves and preloads the next
 * ad. The parsed flow is the shared state read by eligibility, reward choice and reset.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using SyleRex.TG;
using SyleRex.TG.Bundles.Flow;
using SharedCore;

public static class OutOfMovesRvAssistant
{
    /// <summary>
    /// A missing enabled entry is logged and treated as disabled, so an incomplete config hides the
    /// placement.
    /// </summary>
    public static bool IsEnabled
    {
        get
        {
            bool value;
            //check to see if the placement is enabled in the config
            // _configPath is the path to the out of moves placement node
            if (!TGConfig.TryGetBool(_configPath + ".enabled", out value))
            {
                Log.Warning("Missing enabled entry in " + _configPath);
                value = false;
            }
            return value;
        }
    }

    public static bool IsUnlocked
    {
        get
        {
            int levelUnlock;
            if (!TGConfig.TryGetInt(_configPath + ".level_unlock", out levelUnlock))
            {
                Log.Warning("Missing level_unlock entry in " + _configPath);
                return false;
            }
            // Inclusive: with level_unlock 10 the placement unlocks at level 10; a missing entry
            // keeps it locked.
            return MonoSingleton<ApiManager>.main.CurrentLevel >= levelUnlock;
        }
    }

    public static bool CanShowRv
    {
        get
        {
            // Eligibility defaults to true, and only an active flow holding a non-null bool
            // isRVEligible of false turns it off. No flow, an inactive flow, or a missing or
            // differently typed variable all leave it true.
            bool rvEligible = true;
            if (_flow != null && _flow.State == FlowStateEnum.Active)
            {
                if (_flow.Variables.ContainsKey(_flowIsRvEligibleString))
                {
                    TGBoolVariable isRvEligibleVar = _flow.Variables[_flowIsRvEligibleString] as TGBoolVariable;
                    if (isRvEligibleVar != null)
                    {
                        if (isRvEligibleVar.Value != null)
                        {
                            rvEligible = (bool)isRvEligibleVar.Value;
                        }
                    }
                }
            }
            return rvEligible;
        }
    }

    public static bool IsEnabledAndUnlocked { get { return IsEnabled && IsUnlocked; } }

    private static TGFlow _flow;

    static readonly string _configPath = "features.rewarded_video.placements.out_of_moves";
    static readonly string _flowIsRvEligibleString = "isRVEligible";
    static readonly string _flowRewardsNodeString = "RewardsNode";

    /// <summary>
    /// Retrieves the primary reward from the rewards array defined in config
    /// </summary>
    public static RewardData GetReward()
    {
        string rewardsPath = _configPath + ".rewards";
        List<RewardData> rewardsList = new List<RewardData>();
        RewardData.TryGetRewardsListFromConfig(rewardsPath + ".", ref rewardsList, int.MaxValue);
        if (!rewardsList.Any())
        {
            Log.Error("Unable to find reward data for OOM RV at " + rewardsPath);
            // An empty RewardData is returned rather than null when config holds no rewards.
            return new RewardData { };
        }

        //see if flow affects which reward node can be used, otherwise use the first reward
        RewardData reward = GetRewardFromFlow(rewardsList);
        // A flow-chosen reward wins; otherwise the first config reward is used. For example,
        // RewardsNode 1 with three rewards gives the second, while RewardsNode 5 falls back to the
        // first.
        if (reward == null && rewardsList[0] != null)
        {
            reward = rewardsList[0];
        }

        return reward;
    }

    /// <summary>
    /// Returns the reward at the index held in the active flow's RewardsNode Int64 variable. It
    /// returns null when there is no active flow, the variable is missing, mistyped or null, or the
    /// index is not below the list count.
    /// </summary>
    private static RewardData GetRewardFromFlow(List<RewardData> rewardData)
    {
        if (_flow != null && _flow.State == FlowStateEnum.Active &&
            _flow.Variables.ContainsKey(_flowRewardsNodeString))
        {
            TGInt64Variable rewardsNodeVar = _flow.Variables[_flowRewardsNodeString] as TGInt64Variable;
            if (rewardsNodeVar != null)
            {
                if (rewardsNodeVar.Value != null)
                {
                    int rewardsNode = (int)rewardsNodeVar.Value;
                    if (rewardsNode < rewardData.Count)
                    {
                        return rewardData[rewardsNode];
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Called by the Boot_Script when we're ready to set things up with SyleRex.
    /// </summary>
    public static void Initialize()
    {
		// Before the SDK is initialized no flow is parsed here; the config update messages below
		// supply it later.
		if( TGApi.IsInit )
		        {
		            ParseFlow();
		        }
				SharedCore.Messenger.AddListener("ApiManager.OnConfigUpdated", () => HandleConfigUpdated());
		        SharedCore.Messenger.AddListener("ApiManager.OnConfigMutationsUpdated", () => HandleConfigUpdated());

		        // Each level start tries to preload so an ad is ready if the player runs out of
		        // moves.
		        SharedCore.Messenger.AddListener( SessionAssistantEvents.OnLevelStarted, () => HandleLevelStarted() );
    }

    static void HandleLevelStarted()
    {
        TryPreloadAd();
    }

    static bool TryPreloadAd()
    {
        // These are the same gates as IsAdAvailable, minus the rewarded-video availability check.
        var canPreloadAndShow = MonoSingleton<AdService>.Instance.IsFeatureEnabled() &&
            IsEnabledAndUnlocked &&
            CanShowRv;

        if (canPreloadAndShow)
            MonoSingleton<AdService>.Instance.RequestAdPreload(AdSource.out_of_moves);

        return canPreloadAndShow;
    }

    static void HandleConfigUpdated()
    {
        ParseFlow();
    }

    private static void ParseFlow()
    {
        TGFlow flow;
        if (!TGConfig.TryGetFlow(_configPath + ".flow", out flow))
        {
            Log.Message("Unable to get flow from \".flow\" at " + _configPath);
            // Clearing the flow makes CanShowRv return true and GetReward fall back to the first
            // config reward.
            _flow = null;
            return;
        }

        _flow = flow;
        // A parsed flow is activated if it is not already, since eligibility and reward choice
        // read its variables only while it is Active.
        if (_flow.State != FlowStateEnum.Active)
        {
            _flow.Activate(true);
        }
    }

    public static void WatchAdForReward()
    {
        if (IsAdAvailable())
        {
            // Analytics for both Start and Collect are registered before the video is shown, using
            // the reward resolved at this moment.
            AddAnalyticsForRv();
            AdService.WatchVideo(AdSource.out_of_moves, OnVideoWatchFinished);
        }
        else
        {
            Log.Message("OOM, Unable to Show rewarded video");
            // When any gate fails, the player sees the AdsUnavailable dialog instead.
            UIAssistant.Instance.ShowDialog("AdsUnavailable");
        }
    }

    private static bool IsAdAvailable()
    {
        // All four gates must pass: the ad feature, config enabled and unlocked, flow eligibility,
        // and a loaded rewarded video for this source.
        return MonoSingleton<AdService>.Instance.IsFeatureEnabled() &&
               IsEnabledAndUnlocked &&
               CanShowRv &&
               MonoSingleton<AdService>.Instance.IsRewardedVideoAvailable(SharedCore.AdSource.out_of_moves);
    }

    private static void AddAnalyticsForRv()
    {
        RewardData reward = GetReward();
        AdActionEventMonitor.AdActionEventArgs analyticsEventStartPars = AdActionEventMonitor.AdActionEventArgs.Create( CharmKingEventMonitor.EventActionType.Start,
                                                                                                                       SharedCore.AdSourceVortex.out_of_moves,
                                                                                                                       null,
                                                                                                                       true,
                                                                                                                       false,
                                                                                                                       1,
                                                                                                                       null,
                                                                                                                       reward,
                                                                                                                       0);
        AdActionEventMonitor.AdActionEventArgs analyticsEventStartCollect = AdActionEventMonitor.AdActionEventArgs.Create( CharmKingEventMonitor.EventActionType.Collect,
                                                                                                                           SharedCore.AdSourceVortex.out_of_moves,
                                                                                                                           reward,
                                                                                                                           true,
                                                                                                                           false,
                                                                                                                           1,
                                                                                                                           null,
                                                                                                                           reward,
                                                                                                                           0);
        MonoService<AnalyticsAssistant>.Instance.RegisterEventMonitor<AdActionEventMonitor>(analyticsEventStartPars);
        MonoService<AnalyticsAssistant>.Instance.RegisterEventMonitor<AdActionEventMonitor>(analyticsEventStartCollect);
    }
    
    //after a successful rv watch, do a reward and close the RV
    private static void OnVideoWatchFinished()
    {
        // The reward is resolved again here, so the flow's state at completion decides what is
        // granted.
        var reward = OutOfMovesRvAssistant.GetReward();

        //If this is a reward from additive moves and it provides those later in the chain, update globals here:
        if (reward.Type == RewardType.moves_additive_instant)
        {
            //save in gameplay data global; don't want to modify any existing savegame state
            GameplayData.Instance.ExtraMovesFromAd += reward.Amount;
        }

        // The grant comes after the extra-moves bookkeeping above and before the session is
        // unpaused and saved.
        MonoService<RewardAssistant>.Instance.GrantReward(reward, true);

        // Unpausing happens only after the reward is granted, so play resumes with the reward in
        // place.
        SessionAssistant.main.ApplyPostGameInstantBuffsAndUnpause();

        // Saving after the grant and unpause persists the new reward state locally.
        MonoSingleton<ApiManager>.Instance.SaveLocal(false, 0f);

        // A new ad is preloaded so a later out-of-moves prompt in the same session can show one.
        TryPreloadAd();
    }

    /// <summary>
    /// Resets the flow. Can be used before the fail dialog to make sure that it is ready to be shown to the player if they want to watch the video.
    /// </summary>
    public static void ResetElgibilityFlow()
    {
        // This does nothing when no flow was parsed.
        if (_flow != null)
        {
            // Call Reactivate for resetting variables
            _flow.Reactivate(true);
        }
    }
}
