/*
 * Each time it is enabled, chooses between the rewarded-video play button and the regular play
 * button. The video button appears only when StartLevelRewardedVideoAssistant allows it and
 * returns a pending reward, whose icon is set on the button. Every allowed enable also writes
 * false into the assistant's VideoWatchedRecord ring and advances its index. A click on either
 * button registers ad analytics: watching resets the persisted replay-ad counter, and a regular
 * play increments it.
 */
using System.Linq;
using static SyleRex.TG.TGTraits;
using SyleRex.TG.Core;
using SharedCore;
using UnityEngine;

#nullable enable
public class StartLevelRewardedVideoComponent : MonoBehaviour
{
	[Header("Buttons")]
	public ButtonWithRewardIcon? WatchVideosButton;
	public StarLevelButton? StarLevelButton;
	
	[Header("Roots")]
	public GameObject? RegularPlayButtonRoot;
	public GameObject? RewardedVideoButtonRoot;
	
	private bool _showWatchVideoButton;
	private static int _levelReplayAdOpportunity = 0;
	private AdSource _placementName = AdSource.level_start;

	public RewardData? PendingReward { get; private set; }
	
	/// <summary>
	/// Reads and writes GameEngagement.LevelReplayAdOpportunity, treating a null value as 0.
	/// </summary>
	private long LevelReplayAdOpportunity
	{
		get => GameEngagement.LevelReplayAdOpportunity ?? 0;
		set => GameEngagement.LevelReplayAdOpportunity = value;
	}

	public void OnEnable() {
		_showWatchVideoButton = StartLevelRewardedVideoAssistant.CanShowRewardedVideoIcon();
		
		if (_showWatchVideoButton)
		{
			PendingReward = MonoService<StartLevelRewardedVideoAssistant>.Instance.GetCurrentReward();
			if (PendingReward == null)
			{
				Debug.LogError($"Pending reward == null");
				_showWatchVideoButton = false;
			}
			else if(WatchVideosButton)
			{
				WatchVideosButton.SetIcon(PendingReward);
			}
			else
			{
				Debug.LogError($"WatchVideosButton == null");
			}

			var service = MonoService<StartLevelRewardedVideoAssistant>.Instance;
			
			// Checked before this enable overwrites its slot, so a preload is asked for when any
			// earlier recorded slot is true.
			if (service.VideoWatchedRecord.Contains(true))
			{
				MonoSingleton<SharedCore.AdService>.Instance.RequestAdPreload(SharedCore.AdSource.level_start);
			}
			
			// Ring buffer step: with length 5 and index 4, slot 4 becomes false and the index
			// wraps to 0.
			service.VideoWatchedRecord[service.VideoWatchedRecordCount] = false;
			service.VideoWatchedRecordCount = (service.VideoWatchedRecordCount + 1) % service.VideoWatchedRecord.Length;
		}
		
		if (RewardedVideoButtonRoot)
		{
			RewardedVideoButtonRoot.gameObject.SetActive(_showWatchVideoButton);
		}

		if (RegularPlayButtonRoot)
		{
			RegularPlayButtonRoot.gameObject.SetActive(!_showWatchVideoButton);
		}
		
		Debug.Log($"StartLevelRewardedVideoComponent.OnEnable canShowButton: {_showWatchVideoButton}");
	}
	
	public void OnWatchButtonClicked()
	{
		InitializeAnalyticsWatchVideo();
		MonoService<StartLevelRewardedVideoAssistant>.Instance.WatchVideo(_placementName);
		LevelReplayAdOpportunity = 0;
	}

	/// <summary>
	/// Registers a Start monitor with no collected reward and a Collect monitor carrying
	/// PendingReward; the fourth argument is true here and false in OnPlayClicked.
	/// </summary>
	private void InitializeAnalyticsWatchVideo()
	{
		var eventSource = AdActionEventMonitor.MapGameAdSourceToVortex(_placementName);

		var startEventArgs = AdActionEventMonitor.AdActionEventArgs.Create(CharmKingEventMonitor.EventActionType.Start, eventSource, null, true, false, 1, null, PendingReward);
		var collectEventArgs = AdActionEventMonitor.AdActionEventArgs.Create(CharmKingEventMonitor.EventActionType.Collect, eventSource, PendingReward, true, false, 1, null, PendingReward);
		
		MonoService<AnalyticsAssistant>.Instance.RegisterEventMonitor<AdActionEventMonitor>(startEventArgs);
		MonoService<AnalyticsAssistant>.Instance.RegisterEventMonitor<AdActionEventMonitor>(collectEventArgs);
	}

	/// <summary>
	/// StarLevelButton.OnClick runs before the analytics are registered, and then the replay-ad
	/// counter goes up by one.
	/// </summary>
	public void OnPlayClicked()
	{
		StarLevelButton.OnClick();
		
		var eventSource = AdActionEventMonitor.MapGameAdSourceToVortex(_placementName);
		var startEventArgs = AdActionEventMonitor.AdActionEventArgs.Create(CharmKingEventMonitor.EventActionType.Start, eventSource, null, false, false, 1, null, PendingReward);
		MonoService<AnalyticsAssistant>.Instance.RegisterEventMonitor<AdActionEventMonitor>(startEventArgs);
		
		LevelReplayAdOpportunity++;
	}
}
