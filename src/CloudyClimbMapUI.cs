/*
 * Builds the event map's level buttons, one per holder numbered from 1, for CurrentEvent, which
 * must be set before Awake runs. Each enable starts a progress coroutine: when
 * LTLEMapUI.PlayProgress is false it only refreshes the buttons, and if
 * SessionAssistant.CurrentCloudyClimbLevel is above 1 it resets that to 0 and shows a reset dialog
 * after a delay. When true it locks map input, plays the award on the just-completed level, then
 * runs the gold chest reward flow if every level is done or unlocks and loads the next level, and
 * finally unlocks input. _pathwayRoutine stays set while this runs, which makes Close refuse.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SharedCore;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[Obsolete("Obsolete event")]
public class CloudyClimbMapUI : MonoBehaviour
{
	public const ProgressionType MapProgressionType = ProgressionType.CloudyClimb;

	/// <summary>
	/// Points at the instance that ran Awake most recently.
	/// </summary>
	public static CloudyClimbMapUI main;

	public Image background;

	public GameObject prefabLevelButton;

	public List<Transform> levelButtonHolders;

	private List<CloudyClimbLevelButton> levelButtons;

	/// <summary>
	/// Read by Awake, Refresh, Update and the progress routine; it has to be assigned from outside
	/// before the map wakes.
	/// </summary>
	public static LimitedTimeLevelEvent CurrentEvent;

	private bool closing;

	public GameObject[] HideDuringRewardSequence;

	/// <summary>
	/// Holds the running progress coroutine; each branch of it sets this back to null when it
	/// finishes.
	/// </summary>
	private IEnumerator _pathwayRoutine;

	[Header("Timing")]
	[Space]
	public float WaitBeforeShowCloudyClimbProgressResetDialog = 0.5f;

	public void Refresh()
	{
		int currentLevel = MonoSingleton<ApiManager>.Instance.GetLTLECurrentLevel(CurrentEvent.IdInt);
		int i = 0;
		for (int count = levelButtons.Count; i < count; i++)
		{
			levelButtons[i].Refresh(currentLevel);
		}
	}

	public void Awake()
	{
		main = this;

		int currentLevel = MonoSingleton<ApiManager>.Instance.GetLTLECurrentLevel(CurrentEvent.IdInt);
		levelButtons = new List<CloudyClimbLevelButton>();
		for (int i = 0; i < levelButtonHolders.Count; i++)
		{
			Transform holder = levelButtonHolders[i];
			// Clears the holder first so repeated setup does not stack buttons.
			UnityExtension.KillChildren(holder);
			GameObject levelButtonObj = Instantiate(prefabLevelButton, holder, false);
			CloudyClimbLevelButton levelButton = levelButtonObj.GetComponent<CloudyClimbLevelButton>();
			// Holder index 0 becomes level 1, index 1 level 2, and so on.
			levelButton.SetLevelButton(CurrentEvent.IdInt, i + 1, currentLevel);
			levelButtonObj.SetActive(true);
			levelButtons.Add(levelButton);
		}
	}

	private void OnEnable()
	{
		closing = false;
		AudioAssistant.main.SubtractAudioSFXgroup(AudioAssistant.AudioGroup.gameplay);
		AudioAssistant.main.AddAudioSFXgroup(AudioAssistant.AudioGroup.map);

		Level.CurrentProgressionType = ProgressionType.CloudyClimb;

		_pathwayRoutine = UpdatePathwayAndButtons();
		StartCoroutine(_pathwayRoutine);
		StartCoroutine(PlayMusicRoutine());
	}

	public void Close()
	{
		// Refused while already closing, while the progress routine runs, or while map input is
		// locked; when accepted it only sets the flag.
		if (!closing && _pathwayRoutine == null && !ControlAssistant.IsMapButtonInputLocked)
		{
			closing = true;
		}
	}

	private IEnumerator ShowResetProgressDialog()
	{
		yield return new WaitForSeconds(WaitBeforeShowCloudyClimbProgressResetDialog);
		UIAssistant.Instance.ShowDialog("CloudyClimbProgressResetDialog");
	}

	private IEnumerator UpdatePathwayAndButtons()
	{
		if (!LTLEMapUI.PlayProgress)
		{
			if (SessionAssistant.CurrentCloudyClimbLevel > 1)
			{
				SessionAssistant.CurrentCloudyClimbLevel = 0;
				StartCoroutine(ShowResetProgressDialog());
			}
			Refresh();
			// Cleared here because this branch exits with yield break and never reaches the
			// clearing line at the end.
			_pathwayRoutine = null;
			LTLEMapUI.PlayProgress = false;
			yield break;
		}
		SessionAssistant.CurrentCloudyClimbLevel = 0;
		// Locks map input for the whole sequence; the matching unlock broadcast comes at the end
		// of the routine.
		SharedCore.Messenger.Broadcast("MessengerEvents.ControlAssistantLockMapButtonInput");
		int currentLevel = MonoSingleton<ApiManager>.Instance.GetLTLECurrentLevel(CurrentEvent.IdInt);
		Debug.LogFormat("<color=green>" + currentLevel + "</color>");
		LTLEMapUI.PlayStarEarned = false;
		yield return new WaitForSeconds(1f);
		AudioAssistant.main.TurnMusicDown();
		// The API's current level is the next one to play, so with current level 4 the award plays
		// on the level 3 button.
		CloudyClimbLevelButton completedLevelButton = GetLevelButton(currentLevel - 1);
		completedLevelButton.PlayAwardedAnim();
		yield return new WaitForSeconds(2f);
		if (CurrentEvent.IsAllLevelsCompleted())
		{
			// The reward callback sets this flag, letting the coroutine wait below until the chest
			// flow finishes.
			ObservableValue<bool> RewardFlowFinished = new ObservableValue<bool>(false);
			List<RewardData> reward = CurrentEvent.GetRewards(0);
			MonoService<AnalyticsAssistant>.Instance.RegisterEventMonitor<GameEventActionEventMonitor>(GameEventActionEventMonitor.GameEventActionEventArgs.Create(reward, CurrentEvent, 1, GameEventActionEventMonitor.RewardSource.Earned, null, null, null));
			SetActiveForRewardSequence(isActive: false);
			MonoService<RewardAssistant>.Instance.RunChestRewardFlow(PrizeBoxType.PrizeBoxChestGold, reward, RewardAssistant.RewardMoment.RewardOnButtonClick, true, delegate
			{
				RewardFlowFinished.Value = true;
				CurrentEvent.SetRewardClaimedStatus(0, LTLE.LTLERewardState.AWARDED);
				// The restore key is the event id followed by the reward index 0.
				MonoService<RewardAssistant>.Instance.UnscheduleRewardRestore(CurrentEvent.Id + "0");
			});

			yield return new WaitUntil(() => RewardFlowFinished.Value);
			SetActiveForRewardSequence(isActive: true);
		}
		else
		{
			// With current level 4 this unlocks the level 4 button and, after two seconds, loads
			// level 4 with the map kept open.
			CloudyClimbLevelButton unlockedLevelButton = GetLevelButton(currentLevel);
			unlockedLevelButton.PlayUnlockingAnim();
			yield return new WaitForSeconds(2f);
			Level.LoadAndStartEventLevel(currentLevel, LimitedTimeEventAssistant.EventType.CloudyClimb, keepLtlMapOpened: true);
		}
		AudioAssistant.main.TurnMusicUp();
		LTLEMapUI.PlayProgress = false;
		SharedCore.Messenger.Broadcast("MessengerEvents.ControlAssistantUnlockMapButtonInput");
		_pathwayRoutine = null;
	}

	private CloudyClimbLevelButton GetLevelButton(int level)
	{
		// Level numbers start at 1, so level n sits at index n - 1; level 0 or a level past the
		// button count throws.
		return levelButtons[level - 1];
	}

	public void SetActiveForRewardSequence(bool isActive)
	{
		for (int i = 0; i < HideDuringRewardSequence.Length; i++)
		{
			HideDuringRewardSequence[i].SetActive(isActive);
		}
	}

	private IEnumerator PlayMusicRoutine()
	{
		AudioAssistant.main.PlayMusic("Menu", false, true);
		AudioAssistant.FadeMusicInOut();
		yield break;
	}

	private void Update()
	{
		// Asks to close once the shown event is no longer active; Close may refuse while the
		// sequence runs.
		if (CurrentEvent != null && !CurrentEvent.IsActive)
		{
			Close();
		}
	}
}
