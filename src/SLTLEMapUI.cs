/*
 * Event map screen for a skinnable limited-time level event. ShowScreen stores the event in static
 * CurrentEvent, and Setup builds one SLTLELevelButton per holder and starts the skin's music.
 * OnEnable then runs Init, which switches SFX to the map group, applies the gameplay backdrop,
 * starts UpdatePathwayAndButtons and marks already claimed reward nodes idle. That coroutine locks
 * map input and refreshes the buttons and pathway. It then plays a level-completion sequence with
 * reward claims and auto-start of the next level, a star-earned sequence, or neither, chosen by
 * LTLEMapUI's static flags, and ends by unlocking input. Close stops the sequence and undoes its
 * locks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Messenger = SharedCore.Messenger;
using UnityEngine.UI;
using static LTLE;
using System;
using System.Linq;
using Sirenix.OdinInspector;

public class SLTLEMapUI : SkinnableDialogParams
{
	/// <summary>
	/// Set by Awake to the most recently awakened instance.
	/// </summary>
	public static SLTLEMapUI main;

	[Tooltip("the background image of this canvas ui, drag the obejct with image component here")]
	public Image background;

	[Tooltip("The jpeg.bytes converted image, for the GAMEPLAY backdrops")]
	public TextAsset jpegGameplayBackdrop;

	[Tooltip("(OPTIONAL) drag parent object of pathway here... if pathway has animator/animation built in for level button progression")]
	public GameObject pathway;

	[Tooltip("drag the event level button NODE prefab here (not the mapButton prefab)")]
	public GameObject prefabLevelButton;

	[Tooltip("drag all of the [empty] level object nodes here, order them properly please")]
	public List<Transform> levelButtonHolders;

	[Tooltip("drag all of the [empty] prize object nodes here, order them properly please")]
	public List<RewardUiNode> RewardNodeHolders;



	/// <summary>
	/// Init clears this flag. Close sets it only when no pathway sequence is pending and map input
	/// is unlocked.
	/// </summary>
	bool closing;
	/// <summary>
	/// Built on the first Setup that finds CurrentEvent set, and reused by later Setups.
	/// </summary>
	List<SLTLELevelButton> levelButtons;
	Animator animatorPathway;


	[Tooltip("drag any objects here that you'd like to be hidden during prize reward sequence")]
	public GameObject[] HideDuringRewardSequence;


	[Header("Signals")]
	[Tooltip("Assign instance of StringScriptableObjectSignal. Example file is: SaleTriggerSignal_ReturnToOpeMap")]
	[Required("Require instance of sriptable signal. Uses for triggering sale points")]
	public FlowSignalComponent SLTLESurfacingPointSignal;

	/// <summary>
	/// Non-null while the pathway sequence may still be running. The coroutine clears it when it
	/// finishes, and Close uses it to decide whether to restore hidden objects and unlock input.
	/// </summary>
	private IEnumerator _pathwayRoutine;

	/// <summary>
	/// Static, so the event set by ShowScreen is shared. Setup, the pathway coroutine and
	/// UpdateNodesToIdle each stop early when it is null.
	/// </summary>
	public static SkinnableLimitedTimeLevelEvent CurrentEvent;

	/// <summary>
	/// All timing values are in seconds.
	/// </summary>
	[Header("Timing variables")]
	public float WaitAfterPEF = 0.35F;
	public float WaitAfterLevelCompletion = 2f;
	public float WaitAfterSurfacingPoint = 0.35F;

	/// <summary>
	/// The backdrop listener is removed in OnDestroy, not OnDisable, so backdrop requests are still
	/// answered while the map is hidden.
	/// </summary>
	private void Awake()
	{
		main = this;
		Messenger.AddListener("FieldAssistant.RequestGameplayBackground", SetGameplayBackground);
	}


	void OnEnable()
	{
		// Setup must come before Init because the pathway coroutine iterates levelButtons, which
		// Setup creates.
		Setup();

		Init();
	}

	private void Init()
	{
		closing = false;

		// Removed again in OnDisable, so Close only reacts while the map is enabled.
		Messenger.AddListener("MessengerEvents.GameEventsOnEventMapHidden", Close);

		AudioAssistant.main.SubtractAudioSFXgroup(AudioAssistant.AudioGroup.gameplay);
		AudioAssistant.main.AddAudioSFXgroup(AudioAssistant.AudioGroup.map);

		SetGameplayBackground();
		_pathwayRoutine = UpdatePathwayAndButtons();
		StartCoroutine(_pathwayRoutine);

		UpdateNodesToIdle();
	}

	void OnDisable()
	{
		Messenger.RemoveListener("MessengerEvents.GameEventsOnEventMapHidden", Close);
	}

	void OnDestroy()
	{
		Messenger.RemoveListener("FieldAssistant.RequestGameplayBackground", SetGameplayBackground);
	}

	/// <summary>
	/// Polled every frame, so the map closes as soon as the shown event stops being active.
	/// </summary>
	void Update()
	{
		if (SLTLEMapUI.CurrentEvent != null &&
			!SLTLEMapUI.CurrentEvent.IsActive)
		{
			Close();
		}
	}

	/// <summary>
	/// Applies only when a backdrop asset is assigned and the current progression type is this
	/// event.
	/// </summary>
	private void SetGameplayBackground()
	{
		if (jpegGameplayBackdrop &&
			Level.CurrentProgressionType == ProgressionType.SkinnableLimitedTimeLevelEvent)
		{
			FieldAssistant.main.SetPreloadedBackdrop(jpegGameplayBackdrop);
		}
	}

	public void Setup()
	{
		if (CurrentEvent == null)
		{
			Log.Error("SLTLE CurrentEvent is null, check Show() function params, or calling too early ? ");
			return;
		}

		if (levelButtons == null)
		{
			levelButtons = new List<SLTLELevelButton>();

			for (int i = 0; i < levelButtonHolders.Count; i++)
			{
				var holder = levelButtonHolders[i];

				// Passing false keeps the prefab's local transform under the holder instead of its
				// world position.
				GameObject go = Instantiate( prefabLevelButton, holder, false) as GameObject;
				SLTLELevelButton button = go.GetComponent<SLTLELevelButton>();
				button.SetLevelButton(CurrentEvent.Id, i + 1);
				go.SetActive(true);
				levelButtons.Add(button);

			}

			if (pathway != null)
			{
				animatorPathway = pathway.GetComponent<Animator>();
			}
			else
			{
				Log.Warning("missing pathway = null, but may be intentional. depending on skinned event");
			}
		}

		// Runs on every Setup, even when the buttons already exist.
		PlayMusicRoutine();



	}

	/// <summary>
	/// Disables the parent and re-enables it a frame later, which runs OnDisable and then OnEnable
	/// again, including Setup and Init.
	/// </summary>
	IEnumerator RefreshDebugRoutine()
	{
		transform.parent.gameObject.SetActive(false);
		yield return null;
		transform.parent.gameObject.SetActive(true);
	}

	/// <summary>
	/// StopAllCoroutines can halt the pathway sequence midway. In that case the hidden objects are
	/// restored and input is unlocked here, because the coroutine's own cleanup will not run.
	/// </summary>
	public void Close(){

		Log.Message("SLTLEMapUI  Close()");

		StopAllCoroutines();

		if (_pathwayRoutine != null)
		{
			SetActiveForRewardSequence(true);
			Messenger.Broadcast("MessengerEvents.ControlAssistantUnlockMapButtonInput");
			_pathwayRoutine = null;
		}

		if (!closing &&
		    _pathwayRoutine == null &&
		    !ControlAssistant.IsMapButtonInputLocked)
		{
			closing = true;
		}
	}


	IEnumerator UpdatePathwayAndButtons()
	{
		if (CurrentEvent == null)
		{
			Debug.LogError("CurrentEvent == null Can't UpdatePathwayAndButtons");
			yield break;
		}

		Messenger.Broadcast("MessengerEvents.ControlAssistantLockMapButtonInput");

		// Example: the API reports 5 with PlayProgress set, so currentLevel becomes 4. Refresh
		// then leaves button 4 unlocked but not completed (4 > 4 is false), and PlayAwardedAnim
		// animates its completion below.
		var currentLevel = MonoSingleton<ApiManager>.Instance.GetLTLECurrentLevel(CurrentEvent.Id);

		//IF last time we were PEFing, then we should subtract 1 from isComplete calc
		// bc we are doing the first-star for the first time
		if (LTLEMapUI.PlayProgress)
		{
			currentLevel--;
		}

		Debug.LogFormat("<color=green>" + currentLevel + "</color>");


		for (int i = 0; i < levelButtons.Count; i++)
		{
			var button = levelButtons[i];

			// Only the button whose star was just earned receives the previous star count.
			if (LTLEMapUI.PlayStarEarned && button.level == LTLEMapUI.StarEarnedLevel)
			{
				button.Refresh(currentLevel, LTLEMapUI.StarEarnedPreviousCount);
			}
			else
			{
				button.Refresh(currentLevel);
			}

		}


		// Pathway states are addressed by name, for example "Level 4 Resting". When all levels are
		// done, "Completed" plays unless progress is being replayed; in that case the pathway
		// rests on the completed level so it can animate forward.
		if (CurrentEvent.IsAllLevelsCompleted())
		{
			if (animatorPathway)
			{
				animatorPathway.Play(LTLEMapUI.PlayProgress ? "Level " + currentLevel + " Resting" : "Completed");
			}
		}
		else
		{
			if (animatorPathway)
			{
				animatorPathway.Play("Level " + currentLevel + " Resting");
			}
		}


		// The 1.5-second pause happens only before an animated sequence.
		if (LTLEMapUI.PlayProgress || LTLEMapUI.PlayStarEarned)
		{
			yield return new WaitForSeconds(1.5F);
		}


		if (LTLEMapUI.PlayProgress)
		{
			AudioAssistant.main.TurnMusicDown();
			SLTLELevelButton completedLevelButton = GetLevelButton(currentLevel);
			completedLevelButton.PlayAwardedAnim();

			yield return new WaitForSeconds(2F);


			SkinnableLimitedTimeLevelEvent.RewardPackUnlock claimableReward = CurrentEvent.NextClaimableReward;

			//if the claimable reward here is NOT null... we have a claim to make.
			if (claimableReward != null)
			{

				//This is a situation where all levels are completed, we can mass claim everything out of the event
				bool allComplete = claimableReward.ReachedLevelIndex < 0 || CurrentEvent.IsAllLevelsCompleted();


				// Starts at bronze_chest and is raised to the largest Visual among the nodes being
				// claimed, so this relies on the enum's order. The one value is used for every
				// reward in the loop below.
				RewardVisual visual = RewardVisual.bronze_chest;

				for (int i = 0; i < RewardNodeHolders.Count; i++)
				{

					// Example: with ReachedLevelIndex 4 and nodes at 2, 4 and 6, the first two are
					// set to claim. A node at -1 is matched only when allComplete is true.
					if (allComplete ||
						(
						RewardNodeHolders[i].UnlockAtReachedLevelIndex > -1 &&
						RewardNodeHolders[i].UnlockAtReachedLevelIndex <= claimableReward.ReachedLevelIndex))
					{
						RewardNodeHolders[i].SetToClaim();

						if (RewardNodeHolders[i].Visual > visual)
						{
							visual = RewardNodeHolders[i].Visual;
						}
					}
				}

				yield return new WaitForSeconds(2F);

				// Rewards are claimed one at a time. Each pass logs analytics with
				// ClaimedRewardCount + 1, hides the listed objects, runs the chest flow and waits
				// for its callback, and then reads the next claimable reward after the current one
				// was marked AWARDED.
				while (claimableReward != null)
				{
					var RewardFlowFinished = new SharedCore.ObservableValue<bool>(false);

					MonoService<AnalyticsAssistant>.Instance.RegisterEventMonitor<GameEventActionEventMonitor>(
						GameEventActionEventMonitor.GameEventActionEventArgs.Create(
							claimableReward.Rewards, CurrentEvent, CurrentEvent.ClaimedRewardCount + 1,
							GameEventActionEventMonitor.RewardSource.Earned
						)
					);
					SetActiveForRewardSequence(false);

					MonoService<RewardAssistant>.Instance.RunChestRewardFlow(visual, claimableReward.Rewards,
						RewardAssistant.RewardMoment.RewardOnButtonClick,
						true,
						() =>
						{
							RewardFlowFinished.Value = true;
							CurrentEvent.SetRewardClaimedStatus(claimableReward.Index, LTLERewardState.AWARDED);
							// The key is built by string concatenation, for example Id 12 and
							// Index 3 give "123".
							MonoService<RewardAssistant>.Instance.UnscheduleRewardRestore(CurrentEvent.Id + claimableReward.Index.ToString());
							if (CurrentEvent.IsAllLevelsCompleted())
							{
								Log.Message("sltle_finished, broadcasting message 'ltle_rewards_finished'");
								Messenger.Broadcast("ltle_rewards_finished");
							}
						});

					// WaitUntil checks the flag each frame until the chest flow's callback sets
					// it.
					yield return new WaitUntil(() => RewardFlowFinished.Value);
					SetActiveForRewardSequence(true);

					claimableReward = CurrentEvent.NextClaimableReward;

					yield return new WaitForSeconds(WaitAfterPEF);
					yield return StartCoroutine(SignalAndWait());
					yield return new WaitForSeconds(WaitAfterSurfacingPoint);

				}
			}


			// Example: currentLevel 4 plays "Level 5", animates button 5 (list index 4) unlocking,
			// waits, signals, and then starts level 5 directly.
			if (!CurrentEvent.IsAllLevelsCompleted())
			{

				if (animatorPathway)
				{
					animatorPathway.Play("Level " + (currentLevel + 1));
				}

				SLTLELevelButton unlockedLevelButton = GetLevelButton(currentLevel + 1);
				unlockedLevelButton.PlayUnlockingAnim();

				yield return new WaitForSeconds(WaitAfterLevelCompletion);
				yield return StartCoroutine(SignalAndWait());
				yield return new WaitForSeconds(WaitAfterSurfacingPoint);

				//this call is a bit too overarching, prob should move further inward... but we need to set mapbutton here too
				Level.LoadAndStartEventLevel(currentLevel + 1, LimitedTimeEventAssistant.EventType.SkinnableLimitedTimeLevelEvent, true);
			}

			AudioAssistant.main.TurnMusicUp();
			// Cleared so reopening the map does not replay the completion.
			LTLEMapUI.PlayProgress = false;
		}
		//Do star earned?
		else if (LTLEMapUI.PlayStarEarned)
		{
			AudioAssistant.main.TurnMusicDown();
			SLTLELevelButton lb = GetLevelButton(LTLEMapUI.StarEarnedLevel);
			lb.PlayAwardedAudio(lb.stars.starCount);

			yield return new WaitForSeconds(1F);
			LTLEMapUI.PlayStarEarned = false;
			// The star flags are reset to their defaults so the sequence plays only once.
			LTLEMapUI.StarEarnedLevel = 1;
			LTLEMapUI.StarEarnedPreviousCount = 1;

			yield return new WaitForSeconds(WaitAfterPEF);
			yield return StartCoroutine(SignalAndWait());
			yield return new WaitForSeconds(WaitAfterSurfacingPoint);


			AudioAssistant.main.TurnMusicUp();
		}
		else
		{
			// Plain visit: a short pause, then only the surfacing-point signal.
			yield return new WaitForSeconds(0.5F);
			yield return StartCoroutine(SignalAndWait());
		}

		
		// Clearing the routine here makes a later Close skip the restore-and-unlock branch and
		// only set closing.
		Messenger.Broadcast("MessengerEvents.ControlAssistantUnlockMapButtonInput");
		_pathwayRoutine = null;

	}

	/// <summary>
	/// Levels are 1-based, so level 1 maps to index 0. A level of 0 or above the button count makes
	/// the list indexer throw ArgumentOutOfRangeException.
	/// </summary>
	private SLTLELevelButton GetLevelButton(int level)
	{
		var index = level - 1;
		return levelButtons[index];
	}

	public void SetActiveForRewardSequence(bool isActive)
	{
		for (int i = 0; i < HideDuringRewardSequence.Length; i++)
		{
			HideDuringRewardSequence[i].SetActive(isActive);
		}
	}


	/// <summary>
	/// Uses the first music track's clip name, or "Menu" when the track list is null or empty. The
	/// same name becomes both the map and the gameplay music override.
	/// </summary>
	void PlayMusicRoutine()
	{
        string gameMusicName =
            CurrentEvent.SkinnedData.SoundBank.MusicTracks != null &&
            CurrentEvent.SkinnedData.SoundBank.MusicTracks.Any() ?
            CurrentEvent.SkinnedData.SoundBank.MusicTracks[0].ClipName : "Menu";

        AudioAssistant.main.SetMapMusicOverride(gameMusicName);
        AudioAssistant.main.SetGamePlayMusicOverride(gameMusicName);
        AudioAssistant.main.PlayMusic(gameMusicName, false, true);
        AudioAssistant.FadeMusicInOut(1f,1f,false);


    }

	/// <summary>
	/// input[0] is expected to be the event. A wrong type logs an error, and the Setup call then
	/// stops early because CurrentEvent is null.
	/// </summary>
	public override void ShowScreen(params object[] input)
	{
		if (input.Length > 0)
		{
			CurrentEvent = input[0] as SkinnableLimitedTimeLevelEvent;
			if (CurrentEvent == null)
			{
				Debug.LogError("Can't cast input parameter into SkinnableLimitedTimeLevelEvent");
			}
		}
		else
		{
			Debug.LogError("ShowScreen called with null input");
		}

		     
		Setup();
	}

	/// <summary>
	/// Example: currentLevel 3 sets every node whose UnlockAtReachedLevelIndex is between 0 and 4
	/// to claim.
	/// </summary>
	public void UpdateNodesToClaim(int currentLevel)
	{

		if (CurrentEvent == null)
		{
			return;
		}

		for (int i = 0; i < RewardNodeHolders.Count; i++)
		{
			if (RewardNodeHolders[i].UnlockAtReachedLevelIndex > -1 &&
					RewardNodeHolders[i].UnlockAtReachedLevelIndex <= (currentLevel+1))
			{
				RewardNodeHolders[i].SetToClaim();
			}
		}
	}

	/// <summary>
	/// Finds the highest RewardsReachedLevelUnlocks value among rewards already AWARDED, and shows
	/// every node at or below it as claimed idle. Example: rewards unlocking at 2 and 5 with only
	/// the first awarded give 2, so nodes 0–2 go idle. With none awarded the value stays -1 and no
	/// node changes.
	/// </summary>
	private void UpdateNodesToIdle()
	{
		if (CurrentEvent == null)
		{
			Debug.LogError("Can't updateNodesToIdle CurrentEvent == null");
			return;
		}

		var lastClaimedReward = -1;

		for (int i = 0; i < CurrentEvent.Rewards.Count; i++)
		{
			if (CurrentEvent.GetRewardClaimedStatus(i) == LTLERewardState.AWARDED &&
			    lastClaimedReward < CurrentEvent.RewardsReachedLevelUnlocks[i])
			{
				lastClaimedReward = CurrentEvent.RewardsReachedLevelUnlocks[i];
			}
		}

		for (int i = 0; i < RewardNodeHolders.Count; i++)
		{
			if (RewardNodeHolders[i].UnlockAtReachedLevelIndex > -1 &&
			    RewardNodeHolders[i].UnlockAtReachedLevelIndex <= lastClaimedReward)
			{
				RewardNodeHolders[i].SetToClaimedIdle();
			}
		}
	}

	/// <summary>
	/// Fire-and-forget form: marks the purchase surface point as SPECIAL_EVENT, then signals
	/// without waiting.
	/// </summary>
	private void SignalSurfacingPoint()
	{
		if (SLTLESurfacingPointSignal == null)
		{
			Debug.LogError("Please assign SLTLESurfacingPointSignal in editor and update the bundle");
			return;
		}

        SharedCore.Messenger.Broadcast(InAppPurchaseEventMonitor.SetPurchaseSurfacePoint,
            (int) InAppPurchaseEventMonitor.PurchaseSurfacePoint.SPECIAL_EVENT);

        SLTLESurfacingPointSignal.Signal();
	}
	/// <summary>
	/// Same broadcast as SignalSurfacingPoint, but the caller waits on the signal's own coroutine.
	/// A missing signal only logs, so the sequence continues at once.
	/// </summary>
	private IEnumerator SignalAndWait()
	{
		if (SLTLESurfacingPointSignal == null)
		{
			Debug.LogError("Please assign SLTLESurfacingPointSignal in editor and update the bundle");
			yield break;
		}

        SharedCore.Messenger.Broadcast(InAppPurchaseEventMonitor.SetPurchaseSurfacePoint,
            (int)InAppPurchaseEventMonitor.PurchaseSurfacePoint.SPECIAL_EVENT);

        yield return StartCoroutine(SLTLESurfacingPointSignal.SignalAndWait());
	}


}
