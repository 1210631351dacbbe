/*
 * Drives the start-level popup for the level held in LevelProfile.Main. On enable it locks the
 * close and play buttons, shows the tales hint when the tales feature is enabled and
 * IsOneLevelBeforeUnlock reports true, and fills the streak label. OpeningRoutine then waits for
 * UI animations to settle, unlocks the buttons, and runs two tutorial passes one after the other:
 * boost reward dialogs first, then the pre-game tutorial steps. The static isTutorialPlaying flag
 * is true only while those steps are on screen, and OnXPressed locks the buttons again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TMPro;
using SyleRex.TG.Core;

public class StartLevelDialog : MonoBehaviour {
	
	/// <summary>
	/// Boost types checked in list order by TryShowBoostRewardTutorial; a type that
	/// GetBoostRewardDialogName does not handle throws when its dialog name is requested.
	/// </summary>
	public List<Boost.Type> rewardDialogueBoosts;
	
	public Button ButtonX;
	public Button ButtonPlay;
	
	public GameObject TalesFTUE;
	public TextMeshProUGUI StreakDescripText;
	/// <summary>
	/// Localization term for the streak count; its translation, or this key itself when the
	/// translation is empty, should contain numberPattern, which CheckStreakText replaces with the
	/// collected count.
	/// </summary>
	public string TextKeyStreakCount = "i2 Key, Streak Count {0}";
	public string numberPattern = "{0}";
	public string TextKeyStreakGoOn = "i2 Key, Pass this level to start a streak!";
	
	/// <summary>
	/// Static, so it is shared by every instance; it stays true from the first pre-game tutorial
	/// step until the last step has faded out.
	/// </summary>
	public static bool isTutorialPlaying = false;

	private int popupLevelID = -1;
	
	/// <summary>
	/// Both buttons start locked so nothing can be pressed while the popup animates in; only
	/// OpeningRoutine unlocks them.
	/// </summary>
	private void OnEnable() {
		if (ButtonX != null) {
			ButtonX.interactable = false;
		}
		
		if (ButtonPlay != null) {
			ButtonPlay.interactable = false;
		}

		popupLevelID = LevelProfile.Main.level;
		
		StartCoroutine(OpeningRoutine());
		
		if (TalesFTUE != null) {
		    TalesFTUE.SetActive(MonoService<TalesManager>.Instance.FeatureEnabled && MonoService<TalesManager>.Instance.IsOneLevelBeforeUnlock());
		} 
		
		CheckStreakText();
	}

	/// <summary>
	/// Runs the two tutorial coroutines on the CharmKing singleton, so they belong to that object
	/// and keep running if this dialog is disabled; yielding each returned Coroutine makes the
	/// second start only after the first ends.
	/// </summary>
	private IEnumerator OpeningRoutine() {

		// wait 1 frame for layout to update
		yield return null;

		// UIAssistant.animationCount is a global count, so this waits for every running UI
		// animation, not just this dialog's.
		while(UIAssistant.animationCount > 0) {
			yield return null;
		}
		
		yield return null;
		yield return null;

		if (ButtonX != null) {
			ButtonX.interactable = true;
		}
		
		if (ButtonPlay != null) {
			ButtonPlay.interactable = true;
		}

		// display dialogue when at least one new reward is available and boost tutorial has not been displayed.
		yield return MonoSingleton<CharmKing>.Instance.StartCoroutine(TryShowBoostRewardTutorial());
		yield return MonoSingleton<CharmKing>.Instance.StartCoroutine(TryShowTutorialOnDialog());
	}

	/// <summary>
	/// Does nothing unless a SunshineStreak event is active. Zero collected shows the go-on term;
	/// otherwise the count term with the placeholder replaced, e.g. collected 3 and "Streak Count
	/// {0}" gives "Streak Count 3". When a term has no translation, the raw key is shown.
	/// </summary>
	private void CheckStreakText()
	{
		var streakEvent = MonoService<LimitedTimeEventAssistant>.Instance.GetFirstActiveEvent(LimitedTimeEventAssistant.EventType.SunshineStreak) as SunshineStreakEvent;
		if (streakEvent != null)
		{
			int collected = streakEvent.GetCollectedVisual();
			string text = string.Empty;
			if (collected == 0)
			{
				text = I2.Loc.LocalizationManager.GetTermTranslation(TextKeyStreakGoOn);
				if (string.IsNullOrEmpty(text))
				{
					text = TextKeyStreakGoOn;
				}
			}
			else
			{
				text = I2.Loc.LocalizationManager.GetTermTranslation(TextKeyStreakCount);
				if (string.IsNullOrEmpty(text))
				{
					text = TextKeyStreakCount;
				}
				text = text?.Replace(numberPattern, collected.ToString());
			}
			// An empty result or an unassigned label leaves whatever text the label already had.
			if (!string.IsNullOrEmpty(text) && StreakDescripText)
			{
				StreakDescripText.text = text;
				StreakDescripText.SetAllDirty();
			}
		}
	}
	
	/// <summary>
	/// Main map only. Each boost that unlocked below the player's level and at or below this
	/// popup's level is flagged as displayed; if it was not flagged before, its reward dialog opens
	/// (below the cutoff level only) and a local save follows. A boost unlocking exactly at the
	/// player's level is flagged with a different third argument and the pass pauses.
	/// </summary>
	private IEnumerator TryShowBoostRewardTutorial() {
		if (Level.CurrentProgressionType != ProgressionType.MainMap) {
			yield break;
		}

		LevelProfile profile = LevelProfile.Main;
		var playerLevel = MonoSingleton<ApiManager>.Instance.CurrentLevel;
		var doSave = false;
		foreach (Boost.Type boostType in rewardDialogueBoosts) {
			var unlockLevel = MonoSingleton<JALDATIX.Config>.Instance.GetBoostUnlockLevel(boostType);
			var tutorialDisplayed = Game3Utility.GetIsBoostTutorialDisplayed(boostType);
			
			// Example: unlock level 5, player level 8, popup level 6 takes this branch; popup
			// level 4 skips both branches, because this test fails and the player level is not 5.
			if (unlockLevel < playerLevel && unlockLevel <= profile.level){
				if (!tutorialDisplayed) {
					if (playerLevel < MonoSingleton<JALDATIX.Config>.Instance.cutoffBoostTutorialLevel)
					{
						var dialogName = GetBoostRewardDialogName(boostType);

						if (!string.IsNullOrEmpty(dialogName)) {
							UIAssistant.main.ShowDialog(dialogName);
						}
					}

					// The save is needed even above the cutoff, where no dialog opens but the
					// displayed flag below still changes.
					doSave = true;
				}

				Game3Utility.SetIsBoostTutorialDisplayed(boostType, true, false);
			} else if (playerLevel == unlockLevel && profile.IsBoostAvailable(boostType) && !tutorialDisplayed) {
				Game3Utility.SetIsBoostTutorialDisplayed(boostType, true, true);
				// Holds the pass until no UI animation runs and StartLevelDialog is the current
				// dialog again, so later boosts and the pre-game tutorial never start on top of
				// another dialog.
				while (UIAssistant.animationCount > 0 || UIAssistant.main.CurrentDialogName != "StartLevelDialog") {
					yield return null;
				}
			}
		}

		// Runs at or past the cutoff whether or not any dialog was shown in this pass.
		if (playerLevel >= MonoSingleton<JALDATIX.Config>.Instance.cutoffBoostTutorialLevel)
		{
			MonoSingleton<TM>.Instance.RemoveDisplayedTutorials();
		}

		if (doSave) {
			MonoSingleton<ApiManager>.Instance.SaveLocal();
		}
	}


	/// <summary>
	/// Handles all tutorial popups following the Start level dialog
	/// </summary>
	private IEnumerator TryShowTutorialOnDialog() {
		// The tutorial for the popup level plays only when that level is the player's current
		// level, so replaying an older level skips it. UI input stays off for the whole sequence
		// except while a step waits for the player.
		if (Level.CurrentProgressionType != ProgressionType.MainMap) {
			yield break;
		}
		
		TM.Desc desc = MonoSingleton<TM>.Instance.GetPreGameTutorialDesc(LevelProfile.Main.level);
		if (desc != null && desc.level == MonoSingleton<ApiManager>.Instance.CurrentLevel) {
			isTutorialPlaying = true;
			ControlAssistant.main.EnableUIInput(false);
			Game3Utility.UpdatePGBTutorialDisplayedState(desc.level);
			
			// Each step prefab is parented under the object tagged UITutorial and needs a
			// CanvasGroup plus a first child of its first child that has an Animator playing
			// "Tip".
			foreach (TM.Step step in desc.steps) {
				var stepVisual = Instantiate(step.prefab);
				stepVisual.transform.SetParent(GameObject.FindGameObjectWithTag("UITutorial").transform, false);
				var canvasGroup = stepVisual.GetComponent<CanvasGroup>();
				canvasGroup.alpha = 0;

				AudioAssistant.Shot("Dialog");
				float t = 0;
				var fadeDuration = 0.2f;
				// Fades over 0.2 seconds of frame time; with deltaTime 0.05 the alpha goes 0.25,
				// 0.5, 0.75, 1, since Mathf.Lerp clamps anything past 1.
				while (t < fadeDuration) {
					t += Time.deltaTime;
					canvasGroup.alpha = Mathf.Lerp(0,1,t / fadeDuration);
					yield return null;
				}

				var content = stepVisual.transform.GetChild(0).GetChild(0).gameObject;
				content.GetComponentInChildren<Animator>().Play("Tip");
				yield return null;

				// UIButton waits for a click on the StarLevelButton found among this dialog's
				// children; SelectBoost waits until PreGameBoostButton.bag holds an entry. Any
				// other interaction goes straight to the fade-out.
				switch (step.interaction) {
					case TM.Interaction.UIButton:
						ControlAssistant.main.EnableUIInput(true);
						var btn = GetComponentInChildren<StarLevelButton>();
						var wait = true;
						// The lambda captures the local wait flag, so the click only ends this
						// step's loop.
						btn.transform.GetComponent<Button>().onClick.AddListener(() => {
							wait = false;
						});
						while (wait) {
							yield return null;
						}

						ControlAssistant.main.EnableUIInput(false);
						break;
					case TM.Interaction.SelectBoost:
						ControlAssistant.main.EnableUIInput(true);
						while (PreGameBoostButton.bag.Count == 0) {
							yield return null;
						}

						ControlAssistant.main.EnableUIInput(false);
						break;
				}

				t = 0;
				while (t < fadeDuration) {
					t += Time.deltaTime;
					canvasGroup.alpha = Mathf.Lerp(1,0,t / fadeDuration);
					yield return null;
				}
				
				Destroy(stepVisual);
			}

			isTutorialPlaying = false;
			ControlAssistant.main.EnableUIInput(true);
		}
	}
	
	/// <summary>
	/// IGBArrow maps to an empty name, so no dialog opens, yet its displayed flag is still set; any
	/// type not listed throws ArgumentOutOfRangeException.
	/// </summary>
	private string GetBoostRewardDialogName(Boost.Type boostType)
	{
		switch (boostType)
		{
			case Boost.Type.IGBArrow:
				return string.Empty;
			case Boost.Type.IGBCharmBomb:
				return "BoostRewardDialog_CharmBomb";
			case Boost.Type.IGBSuperVolley:
				return "BoostRewardDialog_SuperArrowVolley";
			case Boost.Type.IGBSuperCharmStar:
				return "BoostRewardDialog_SuperCharmStar";
			case Boost.Type.PGB3Moves:
				return "BoostRewardDialog_3Moves";
			case Boost.Type.PGBMagicWand:
				return "BoostRewardDialog_MagicWand";
			case Boost.Type.PGBArrowVolley:
				return "BoostRewardDialog_ArrowVolley";
			default:
				throw new System.ArgumentOutOfRangeException();
		}
	}
	
	/// <summary>
	/// The buttons stay locked until the dialog is enabled again and OpeningRoutine unlocks them.
	/// </summary>
	public void OnXPressed() {
		if (ButtonPlay != null) {
			ButtonPlay.interactable = false;
		}
		
		if (ButtonX != null) {
			ButtonX.interactable = false;
		}
	}
}
