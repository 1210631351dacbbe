/*
 * Offers a rewarded video before the player replays their highest unlocked main-path level after
 * losing it. Once config is parsed, and again on config updates, it reads the enable flag, unlock
 * level, watch-another limit and a list of reward pools, then picks one random reward from each
 * pool into _randomizedRewards, indexed by video tier. After the first video it grants the tier-0
 * reward. If the limits allow, a dialog offers another video for the next tier; otherwise a claim
 * dialog leads back to the level. Ending a level or returning to it resets the tier and re-rolls
 * the rewards.
 */
using System.Collections;
using System.Collections.Generic;
using SyleRex.TG;
using UnityEngine;
using SharedCore;
using SRF;
using Sirenix.OdinInspector;

public class StartLevelRewardedVideoAssistant : MonoService<StartLevelRewardedVideoAssistant>
{
	private const string TAG = "[RV LevelReplay]";
	/// <summary>
	/// Set only when a main-path level that is the current max level is lost. Cleared when a level
	/// ends in a win and when the main map opens.
	/// </summary>
	public bool _loseMaxCompletedLevel = false;
	private List<List<RewardData>> _configRewards = new List<List<RewardData>>();
	private List<RewardData> _randomizedRewards = new List<RewardData>();
	private int _currentVideoTier = 0;
	private bool _enabled = true;
	private int _levelUnlock = 14;
	/// <summary>
	/// Highest tier from which another video can be offered; at 0, a rewatch is never offered.
	/// </summary>
	private int _watchAnotherLimit = 0;
	private bool _isRewatch = false;
	private string _configRootPath = "features.rewarded_video.placements.level_start";
	private string _rewardPath = "features.rewarded_video.placements.level_start.rewards.";
	private AdSource placementName = AdSource.level_start;
	private int _maxParse = 100;
	public int VideoWatchedRecordCount = 0;
	/// <summary>
	/// Three flags treated as a ring; WatchVideo sets one but does not change
	/// VideoWatchedRecordCount.
	/// </summary>
	public bool[] VideoWatchedRecord = new bool[3];
	private float waitTime = 1.0f;
	protected override void Awake()
	{
		base.Awake();

		Messenger.AddListener<bool>("SessionAssistant.LevelEndedEvent", OnLevelEnded);
		Messenger.AddListener(SessionAssistantEvents.OnGoToMainMap,()=>_loseMaxCompletedLevel=false);
		Messenger.AddListener("ApiManager.OnConfigUpdated", ParseConfig);
		Messenger.AddListener("ApiManager.OnConfigMutationsUpdated", ParseConfig);
	}

	protected IEnumerator Start()
	{
		// Parsing waits until the shared config reports it has been parsed.
		yield return new WaitWhile(() => !JALDATIX.Config.IsConfigParsed);
		ParseConfig();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		Messenger.RemoveListener<bool>("SessionAssistant.LevelEndedEvent", OnLevelEnded);
		Messenger.RemoveListener(SessionAssistantEvents.OnGoToMainMap,()=>_loseMaxCompletedLevel=false);
		Messenger.RemoveListener("ApiManager.OnConfigUpdated", ParseConfig);
		Messenger.RemoveListener("ApiManager.OnConfigMutationsUpdated", ParseConfig);
	}

	private void ParseConfig()
	{
		// The pools are cleared first, so every parse rebuilds them from scratch.
		_configRewards.Clear();

        if (!TGConfig.TryGetBool(_configRootPath + ".enabled", out _enabled, false))
        {
            Debug.LogError(TAG + "Missing " + _configRootPath + ".enabled ");
        }

        if (!TGConfig.TryGetInt(_configRootPath + ".level_unlock", out _levelUnlock, 0))
        {
            Debug.LogError(TAG + "Missing " + _configRootPath + ".level_unlock");
        }

        if (!TGConfig.TryGetInt(_configRootPath + ".watch_another_limit", out _watchAnotherLimit, 0))
        {
            Debug.LogError(TAG + "Missing " + _configRootPath + ".watch_another_limit");
        }

        RewardData.TryGetRewardsListFromConfig(_rewardPath, ref _configRewards, _maxParse);
        RandomizeRewards();
	}

	private void OnLevelEnded(bool completed)
	{
		// Only a loss on the current max main-path level sets the flag.
		_loseMaxCompletedLevel = !completed && SessionAssistant.IsUserPlayingCurrentMaxLevel() && Level.ProgressionIsMainPath();
		ResetCurrentTier();
	}

	private void ResetCurrentTier()
	{
		_currentVideoTier = 0;
		RandomizeRewards();
	}

	public RewardData GetCurrentReward()
	{		
		return GetRewardAtIndex(_currentVideoTier);
	}
	
	public RewardData GetNextReward()
	{
		return GetRewardAtIndex(_currentVideoTier + 1);
	}

	private void RandomizeRewards()
	{
		_randomizedRewards.Clear();
		// One pick per pool, so entry i is the reward for tier i.
		for (int i = 0; i < _configRewards.Count; i++)
		{
			var reward = _configRewards[i].RandomOrDefault();
			_randomizedRewards.Add(reward);
		}
	}

	public RewardData GetRewardAtIndex(int index)
	{
		// Past the end it returns null: with two pools, index 2 gives null.
		if (_randomizedRewards.Count <= index)
		{
			Debug.LogWarning("No reward for current video tier at index: " + index);
			return null;
		}

		return _randomizedRewards[index];
	}


	public static bool CanShowRewardedVideoIcon()
	{
		bool result = false;
		try
		{
			// The conditions short-circuit in order; any exception is logged and treated as false.
			result =
				HasInstance() &&

				//We have some level in replay
				Instance._enabled &&
				Instance._loseMaxCompletedLevel &&
				Level.ProgressionIsMainPath() &&

				//Player has at least one life
				ApiManager.Instance.UserData.lives > 0 &&

				//We are above unlock level
				Instance._levelUnlock < ApiManager.Instance.CurrentLevel &&

				//User is playing the lat unlocked level
				SessionAssistant.IsUserPlayingCurrentMaxLevel() &&

				//We have video to watch
				AdService.Instance.CanWatchRewardedVideoForPlacement(AdSource.level_start) &&

				//We don't have any extra pops for IGB/PGB
				!Level.HasIGBTutorial() &&
				!Level.HasPGBTutorial()
				;
		}
		catch (System.Exception e)
		{
			Debug.LogException(e);
			return false;
		}
		return result;
	}

	private bool CanWatchMoreVideos(bool isRewatch)
	{
		// Example: with limit 2 and four pools, tiers 0 and 1 can go on and tier 2 cannot. With
		// two pools, tier 1 stops because 1 + 1 >= 2.
		var reachedWatchAnotherLimit = _currentVideoTier >= _watchAnotherLimit || _currentVideoTier + 1 >= _configRewards.Count;
		var isAvailable = AdService.Instance.IsRewardedVideoAvailable(AdSource.level_start);
		var canWatchRewardedVideoForPlacement = AdService.Instance.CanWatchRewardedVideoForPlacement(placementName,isRewatch);
		var hasHitRewatchLimit = AdService.Instance.HasHitRewatchLimit(_currentVideoTier, placementName);
		return !reachedWatchAnotherLimit && isAvailable && canWatchRewardedVideoForPlacement  && !hasHitRewatchLimit;
	}

	public void WatchVideo(AdSource placementId)
	{
		if (AdService.HasInstance() && AdService.Instance.IsRewardedVideoAvailable(AdSource.level_start))
		{
			// Index traced: a count of 0 or 1 gives 0, 2 gives 1, and 4 gives 3 % 3 = 0.
			int index = Mathf.Max(VideoWatchedRecordCount - 1, 0) % VideoWatchedRecord.Length;
			VideoWatchedRecord[index] = true;
			AdService.WatchVideo(placementId, OnRewardSingleView);
			Log.Message(TAG + "WatchVideo");
		}
		else
		{
			UIAssistant.Instance.ShowDialog("AdsUnavailable");
		}
	}

	private void OnRewardSingleView()
	{
		// The coroutine runs on CharmKing.Instance rather than on this component.
		CharmKing.Instance.StartCoroutine(DoOnRewardSingleView());
	}

	private  IEnumerator DoOnRewardSingleView()
	{
		// Input stays off through the wait and the dialog opening, then comes back a quarter
		// second later.
		ControlAssistant.main.DisableUIInput();

		bool limitReached = _currentVideoTier >= _watchAnotherLimit || _currentVideoTier + 1 >= _configRewards.Count;
		
		if (!limitReached)
		{
			//wait up to 1s for the next video to become available
			var timeout = Time.time + waitTime;
			// Waits at most waitTime seconds, one frame at a time, and leaves early once a video
			// is ready, so the availability check below can pass.
			while (timeout > Time.time)
			{
				yield return null;
				if (AdService.Instance.IsRewardedVideoAvailable(AdSource.level_start))
				{
					break;
				}
			}
		}

		// The tier is forced to 0 so the first video always grants the tier-0 reward.
		_currentVideoTier = 0;
		var currentReward = GetCurrentReward();
		var nextReward = GetNextReward();
		MonoService<RewardAssistant>.Instance.GrantReward(currentReward);
		Log.Message(TAG + "OnRewardSingleView reward <color=green>reward: " + currentReward + "</color>");
		
		if (CanWatchMoreVideos(true))
		{
			// Tier 1 is set before the dialog, which shows the current reward and the next one.
			_currentVideoTier = 1;
			Log.Message(TAG + "CanWatchMoreVideos isRewatch true");
			AdService.Instance.RequestAdPreload(AdSource.level_start);
			RewardedVideoWatchDialog.Show(true, true, placementName, OnWatchMoreCallback, currentReward, nextReward);

		}
		else
		{
			// Declining or closing the claim dialog calls GoBackToLevel through the passed action.
			UIAssistant.main.ShowDialog("RewardedVideoClaimDialog", currentReward, new System.Action(GoBackToLevel), false);
		}
		yield return _enableInputQuaterSecondWait;
		ControlAssistant.main.EnableUIInput();
	}

	private void OnWatchMoreCallback(bool accepted)
	{
		if (accepted)
		{
			Log.Message(TAG + "OnWatchMoreDialogCallback accepted true");
			// Both rewards are read before the tier increments, so the dialog shows tiers n and
			// n+1 while the index moves to n+1.
			var currentReward = GetCurrentReward();
			var nextReward = GetNextReward();
			if (CanWatchMoreVideos(true))
			{	
				Log.Message(TAG + "CanWatchMoreVideos isRewatch true");
				_currentVideoTier++;
				RewardedVideoWatchDialog.Show(true, true, placementName, OnWatchMoreCallback, currentReward, nextReward);
			}
			else
			{
				Log.Message(TAG + "Can't watch more videos. GoBackToLevel");
				GoBackToLevel();
			}

		}
		else
		{
			GoBackToLevel();
			Log.Message(TAG + "GoBackToLevel");
		}
	}

	private void GoBackToLevel()
	{
		//we replay level, hence we need to do a level reload here
		Messenger.Broadcast(MessengerEvents.GameFlow.OnLevelLoadRequest);
		// Resets after the reload request, so the next replay starts at tier 0 with fresh rewards.
		ResetCurrentTier();
	}

	/// <summary>
	/// A single cached wait object, reused on every run of the coroutine.
	/// </summary>
	private readonly WaitForSeconds _enableInputQuaterSecondWait = new WaitForSeconds(0.25f);
}
