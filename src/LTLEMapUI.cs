/*
 * Builds and animates the event map. Awake creates one level button per holder, numbered from 1,
 * for the static CurrentEvent, which must be set before the object wakes. Each enable moves audio
 * to the map group, sets the progression type and starts UpdatePathwayAndButtons. That routine
 * locks map input, sets the prize box, button and pathway animator states, then plays either a
 * level-completed sequence (PlayProgress) or a star-earned sequence (PlayStarEarned), including
 * chest reward flows, before unlocking input. The static flags and star fields choose the sequence
 * and are reset when it ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SharedCore;
using UnityEngine;
using UnityEngine.UI;

[Obsolete("LTLE obsolete event type")]
public class LTLEMapUI : MonoBehaviour
{
	/// <summary>
	/// Last instance to wake, used by RefreshDebug.
	/// </summary>
	public static LTLEMapUI main;
	public Image background;
	public GameObject prizeBox;
	public GameObject prizeBox3Star;
	public GameObject pathway;
	public GameObject prefabLevelButton;
	public List<Transform> levelButtonHolders;

	/// <summary>
	/// When true, the level reported by the API is treated as one past the level just completed,
	/// and the completion sequence plays.
	/// </summary>
	public static bool PlayProgress = false;
	public static bool PlayStarEarned = false;
	/// <summary>
	/// Level whose button first shows StarEarnedPreviousCount and then animates up to the stored
	/// star count.
	/// </summary>
	public static int StarEarnedLevel;
	public static int StarEarnedPreviousCount;

	private List<LTLELevelButton> levelButtons;

	private Animator animatorPrizeBox;
	private Animator animatorPrizeBox3Star;

	private Animator animatorPathway;
	public static LimitedTimeLevelEvent CurrentEvent;

	public GameObject[] HideDuringRewardSequence;

	public const ProgressionType MapProgressionType = ProgressionType.LimitedTimeEvent;

	private void Awake()
	{
		
		main = this;

		levelButtons = new List<LTLELevelButton>();

		// Holder i gets level i + 1, which is why GetLevelButton indexes with level - 1.
		for (int i = 0; i < levelButtonHolders.Count; i++)
		{
			Transform holder = levelButtonHolders[i];
			GameObject instance = Instantiate(prefabLevelButton, holder, false);
			LTLELevelButton lb = instance.GetComponent<LTLELevelButton>();
			lb.SetLevelButton(CurrentEvent.IdInt, i + 1);
			instance.SetActive(true);
			levelButtons.Add(lb);
		}

		animatorPrizeBox = prizeBox.GetComponent<Animator>();
		animatorPrizeBox3Star = prizeBox3Star.GetComponent<Animator>();
		animatorPathway = pathway.GetComponent<Animator>();
	}


    public static void RefreshDebug()
    {
        if (main != null && main.gameObject.activeInHierarchy) 
        {
            // Started on the LTLE instance, so the coroutine keeps running while this object's
            // parent is inactive; turning the parent off and on runs OnEnable again and with it
            // the whole pathway refresh.
            LTLE.Instance.StartCoroutine(main.RefreshDebugRoutine());
        }
    }

    private IEnumerator RefreshDebugRoutine()
    {
        transform.parent.gameObject.SetActive(false);
        yield return null;
        transform.parent.gameObject.SetActive(true);
    }


    private void OnEnable()
    {
        // Moves SFX from the gameplay group to the map group each time the map is shown.
        AudioAssistant.main.SubtractAudioSFXgroup(AudioAssistant.AudioGroup.gameplay);
        AudioAssistant.main.AddAudioSFXgroup(AudioAssistant.AudioGroup.map);
        Level.CurrentProgressionType = ProgressionType.LimitedTimeEvent;
        // Kept while the sequence runs; UpdatePathwayAndButtons sets it back to null at its end.
        _pathwayRoutine = UpdatePathwayAndButtons();
		StartCoroutine(_pathwayRoutine);
		StartCoroutine(PlayMusicRoutine());
	}

    IEnumerator _pathwayRoutine;
	public void Close()
	{
		if (_pathwayRoutine == null && !ControlAssistant.IsMapButtonInputLocked)
		{
		}
	}

    private IEnumerator UpdatePathwayAndButtons()
	{
        // Map buttons stay locked for the whole routine; the matching unlock is broadcast only at
        // its very end.
        Messenger.Broadcast("MessengerEvents.ControlAssistantLockMapButtonInput");

		if (CurrentEvent.IsClaimed())
		{
			animatorPrizeBox.Play("Rewarded resting");
		}
		else
		{
			animatorPrizeBox.Play("Resting");
		}

		if (CurrentEvent.Is3StarClaimed())
		{
			animatorPrizeBox3Star.Play("Rewarded resting 3 star");
		}
		else
		{
			animatorPrizeBox3Star.Play("Locked Resting");
		}

		int currentLevel = ApiManager.Instance.GetLTLECurrentLevel(CurrentEvent.IdInt);

		if (PlayProgress)
		{
			// Example: finishing level 3 leaves the API at 4; stepping back to 3 draws the map as
			// before, with level 3 as current until its award animation plays.
			currentLevel--;
		}

		Debug.LogFormat("<color=green>" + currentLevel + "</color>");
		
		foreach (LTLELevelButton lb1 in levelButtons)
		{
			if (PlayStarEarned && lb1.level == StarEarnedLevel)
			{
				lb1.Refresh(currentLevel, StarEarnedPreviousCount);
			}
			else
			{
				lb1.Refresh(currentLevel);
			}
		}

		// Skipped during PlayProgress, so the 3-star prize comes only after the regular prize
		// sequence below.
		if (CurrentEvent.Is3StarCompleted() && !PlayProgress)
		{
			animatorPathway.Play(PlayStarEarned ? "Completed" : "Completed 3 star prize");
		}
		else if (CurrentEvent.IsAllLevelsCompleted())
		{
			// Example: with all levels done and PlayProgress on, the path rests on the last level
			// until Claim prize plays.
			animatorPathway.Play(PlayProgress ? "Level " + currentLevel + " Resting" : "Completed");
		}
		else
		{
			animatorPathway.Play("Level " + currentLevel + " Resting");
		}

		if (PlayProgress || PlayStarEarned)
		{
			yield return new WaitForSeconds(1.5f);
		}

		if (PlayProgress)
		{
			AudioAssistant.main.TurnMusicDown();

			LTLELevelButton completedLevelButton = GetLevelButton(currentLevel);
			completedLevelButton.PlayAwardedAnim();
			yield return new WaitForSeconds(2f);

			if (CurrentEvent.IsAllLevelsCompleted())
			{
				animatorPathway.Play("Claim prize");
				yield return new WaitForSeconds(2f);

				AudioAssistant.Shot("MapLevelDotActivate");
				animatorPrizeBox.Play("Box rewarded");
				yield return new WaitForSeconds(2f);
				// Set by the reward flow callback; WaitUntil below polls it every frame.
				ObservableValue<bool> RewardFlowFinished = new ObservableValue<bool>(false);
				// Reward index 0 is the regular prize and index 1 is the 3-star prize in
				// Do3StarPrizeFlow; the same index is appended to the event id when the reward
				// restore is unscheduled.
				var reward = CurrentEvent.GetRewards(0);
				MonoService<AnalyticsAssistant>.Instance.RegisterEventMonitor<GameEventActionEventMonitor>(
					GameEventActionEventMonitor.GameEventActionEventArgs.Create(reward, CurrentEvent, 1,
						GameEventActionEventMonitor.RewardSource.Earned, null, null, null));

				// The HideDuringRewardSequence objects stay hidden while the chest flow runs and
				// are shown again after its callback.
				SetActiveForRewardSequence(false);
				MonoService<RewardAssistant>.Instance.RunChestRewardFlow(
					PrizeBoxType.PrizeBoxChestBronze, reward,
					RewardAssistant.RewardMoment.RewardOnButtonClick, true,
					delegate
					{
						RewardFlowFinished.Value = true;
						CurrentEvent.SetRewardClaimedStatus(0, LTLE.LTLERewardState.AWARDED);
                        MonoService<RewardAssistant>.Instance.UnscheduleRewardRestore(CurrentEvent.Id + "0");
					});
				yield return new WaitUntil(() => RewardFlowFinished.Value);
				SetActiveForRewardSequence(true);

				if (CurrentEvent.Is3StarAvailable())
				{
					yield return new WaitForSeconds(1f);

					AudioAssistant.Shot("MapLevelDotActivate");
					animatorPrizeBox3Star.Play("Locked unlocking");
					yield return new WaitForSeconds(1.5f);

					if (CurrentEvent.Is3StarCompleted())
					{
						yield return StartCoroutine(Play3StarCompleteSequence());
					}
					else
					{
                        // The 3-star prize is available but not yet earned, so the event
                        // announcement opens instead.
                        KingsChallengeAnnouncementDialog.ShowEventAnnouncement(CurrentEvent, null);
					}
				}
			}
			else
			{
				// Not all levels are done: the path animates to the next level, its unlock plays,
				// and that level is then loaded and started directly.
				animatorPathway.Play("Level " + (currentLevel + 1));
				yield return new WaitForSeconds(1f);

				LTLELevelButton unlockedLevelButton = GetLevelButton(currentLevel + 1);
				unlockedLevelButton.PlayUnlockingAnim();

				yield return new WaitForSeconds(2f);
				Level.LoadAndStartEventLevel(currentLevel + 1, LimitedTimeEventAssistant.EventType.KingsChallenge, true);
			}

			AudioAssistant.main.TurnMusicUp();
			// Cleared so that a later enable draws the map without replaying the sequence.
			PlayProgress = false;
		}
		else if (PlayStarEarned)
		{
			AudioAssistant.main.TurnMusicDown();

			// Unlike Refresh, UpdateStarCount(true) reads the stored count, so the button animates
			// from StarEarnedPreviousCount up to the earned stars.
			LTLELevelButton lb = GetLevelButton(StarEarnedLevel);
			lb.UpdateStarCount(true);
			lb.PlayAwardedAudio(lb.stars.starCount);

			yield return new WaitForSeconds(1f);

			if (CurrentEvent.Is3StarCompleted())
			{
				yield return StartCoroutine(Play3StarCompleteSequence());
			}

			PlayStarEarned = false;
			StarEarnedLevel = 1;
			StarEarnedPreviousCount = 1;
			AudioAssistant.main.TurnMusicUp();
		}

        Messenger.Broadcast("MessengerEvents.ControlAssistantUnlockMapButtonInput");

		// Marks the sequence as finished.
		_pathwayRoutine = null;
	}

	private IEnumerator Play3StarCompleteSequence()
	{
		animatorPathway.Play("Claim 3 star prize");
		yield return new WaitForSeconds(1f);

		AudioAssistant.Shot("MapLevelDotActivate");
		animatorPrizeBox3Star.Play("Box rewarded 3 star");
		yield return new WaitForSeconds(2f);

		// With the wait above, four seconds pass after the box animation starts before the prize
		// flow.
		yield return new WaitForSeconds(2f);
		yield return StartCoroutine(Do3StarPrizeFlow());
	}

	private IEnumerator Do3StarPrizeFlow()
	{
		ObservableValue<bool> RewardFlowFinished = new ObservableValue<bool>(false);

		var reward = CurrentEvent.GetRewards(1);
		MonoService<AnalyticsAssistant>.Instance.RegisterEventMonitor<GameEventActionEventMonitor>(
			GameEventActionEventMonitor.GameEventActionEventArgs.Create(reward, CurrentEvent, 2,
				GameEventActionEventMonitor.RewardSource.Earned, null, null, null));

		SetActiveForRewardSequence(false);
		MonoService<RewardAssistant>.Instance.RunChestRewardFlow(
			PrizeBoxType.PrizeBoxChestSilver, reward,
			RewardAssistant.RewardMoment.RewardOnButtonClick, true,
			delegate
			{
				RewardFlowFinished.Value = true;
				CurrentEvent.SetRewardClaimedStatus(1, LTLE.LTLERewardState.AWARDED);
                MonoService<RewardAssistant>.Instance.UnscheduleRewardRestore(CurrentEvent.Id + "1");
			});
		yield return new WaitUntil(() => RewardFlowFinished.Value);
		SetActiveForRewardSequence(true);
	}

	private LTLELevelButton GetLevelButton(int level)
	{
		// level must lie between 1 and the holder count; 0 or anything larger makes the list
		// indexer throw ArgumentOutOfRangeException.
		LTLELevelButton lb = levelButtons[level - 1];
		return lb;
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
		AudioAssistant.FadeMusicInOut(1, 1);
		yield break;
	}
}
