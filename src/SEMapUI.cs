/*
 * Shows the event's level map. Awake creates one level button per holder and caches the prize box
 * and pathway animators. Each enable starts the menu music and a coroutine that sets resting
 * animations from SEM's claimed and completed flags and ApiManager's current level. If the static
 * PlayProgress or PlayStarEarned flag was set before enabling, that coroutine then plays a timed
 * progress or star sequence and clears the flag.
 */
using UnityEngine.UI;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SEMapUI : MonoBehaviour 
{
	public static SEMapUI main;

	public Image background;
	public GameObject prizeBox;
	public GameObject prizeBox3Star;
	public GameObject pathway;
	public GameObject prefabLevelButton;
	public List<Transform> levelButtonHolders;

	public static bool PlayProgress;
	public static bool PlayStarEarned;
	public static int StarEarnedLevel;
	public static int StarEarnedPreviousCount;

	private List<SELevelButton> levelButtons;
	Animator animatorPrizeBox;
	Animator animatorPrizeBox3Star;
	Animator animatorPathway;

	void Awake()
	{
		main = this;

		levelButtons = new List<SELevelButton>();
		for (int i = 0; i < levelButtonHolders.Count; i++) 
		{
			Transform holder = levelButtonHolders [i];
			var button = Instantiate (prefabLevelButton, holder, false);
			var levelButton = button.GetComponent<SELevelButton> ();
			// Holder index i becomes level i + 1, and GetLevelButton depends on this 1-based
			// mapping.
			levelButton.level = i + 1;
			button.SetActive (true);
			levelButtons.Add (levelButton);
		}
		animatorPrizeBox = prizeBox.GetComponent<Animator>();
		animatorPrizeBox3Star = prizeBox3Star.GetComponent<Animator>();
		animatorPathway = pathway.GetComponent<Animator>();
	}

	public static void RefreshDebug()
	{
		// The routine runs on the SEM instance because deactivating this object would stop any
		// coroutine started on it.
		if (main != null && main.gameObject.activeInHierarchy)
			MonoSingleton<SEM>.Instance.StartCoroutine (main.RefreshDebugRoutine ());
	}

	IEnumerator RefreshDebugRoutine()
	{
		// Deactivating, waiting a frame and reactivating re-runs OnEnable, which rebuilds every
		// animation state.
		gameObject.SetActive (false);
		yield return null;
		gameObject.SetActive (true);
	}

	void OnEnable()
	{
		StartCoroutine (UpdatePathwayAndButtons ());
		StartCoroutine (PlayMusicRoutine());
	}

	public void Close()
	{
		LevelProfile.Main = null;
	}

	IEnumerator UpdatePathwayAndButtons()
	{
		if (MonoSingleton<SEM>.Instance.IsClaimed ()) 
		{
			animatorPrizeBox.Play ("Rewarded resting");
		}
		else 
		{
			animatorPrizeBox.Play ("Resting");
		}

		if (MonoSingleton<SEM>.Instance.Is3StarClaimed ()) 
		{
			animatorPrizeBox3Star.Play ("Rewarded resting 3 star");
		}
		else if (MonoSingleton<SEM>.Instance.IsCompleted ()) 
		{
			animatorPrizeBox3Star.Play ("Resting 3 star");
		}
		else 
		{
			animatorPrizeBox3Star.Play ("Locked Resting");
		}

		int currentLevel = MonoSingleton<ApiManager>.Instance.GetSECurrentLevel (MonoSingleton<SEM>.Instance.GetEventId ());
		if (PlayProgress) 
		{
			// Progress shows the level just completed first: if the API reports 4, buttons and
			// pathway rest at level 3, then 3 is awarded and 4 unlocks.
			currentLevel--;
		}

		foreach (var button in levelButtons) 
		{
			// Only the star-earned level gets its previous star count, so its later
			// UpdateStarCount can animate from that count.
			if (PlayStarEarned && button.level == StarEarnedLevel) 
				button.Refresh (currentLevel, StarEarnedPreviousCount);
			else 
				button.Refresh (currentLevel);
		}

		if (!PlayProgress && MonoSingleton<SEM>.Instance.Is3StarClaimed ()) 
		{
			// While the star sequence is pending, the pathway rests at "Completed" so
			// Play3StarCompleteSequence can then play the claim.
			animatorPathway.Play (PlayStarEarned ? "Completed" : "Completed 3 star prize");
		}
		else if (MonoSingleton<SEM>.Instance.IsCompleted ()) 
		{
			animatorPathway.Play (PlayProgress ? "Level "+currentLevel+" Resting" : "Completed");
		}
		else 
		{
			animatorPathway.Play ("Level " + currentLevel + " Resting");
		}

		yield return new WaitForSeconds (1.5f);

		if (PlayProgress) 
		{
			AudioAssistant.main.TurnMusicDown ();
			// currentLevel must lie between 1 and the button count, because GetLevelButton indexes
			// level - 1.
			var completedLevelButton = GetLevelButton (currentLevel);
			completedLevelButton.PlayAwardedAnim ();
			yield return new WaitForSeconds (2f);

			if (MonoSingleton<SEM>.Instance.IsCompleted ()) 
			{
				animatorPathway.Play ("Claim prize");
				yield return new WaitForSeconds (2f);
                animatorPrizeBox.Play ("Box rewarded");
				yield return new WaitForSeconds (2f);

				UIAssistant.main.ShowDialog ("SE_Dialog_Claim");
				if (MonoSingleton<SEM>.Instance.Is3StarAvailable ()) 
				{
					// Polls once a second until the claim dialog is gone and SEMap is the current
					// dialog again.
					while (UIAssistant.main.CurrentDialog.Name != "SEMap") 
					{
						yield return new WaitForSeconds (1f);
					}
					animatorPrizeBox3Star.Play ("Locked unlocking");
					yield return new WaitForSeconds (1.5f);
					// An already claimed three-star prize plays its claim sequence; otherwise the
					// challenge dialog opens.
					if (MonoSingleton<SEM>.Instance.Is3StarClaimed ())
					{
						yield return StartCoroutine (Play3StarCompleteSequence ());
					}
					else
					{
						UIAssistant.main.ShowDialog ("SE_Dialog_3starChallenge");
					}
				}
			}
			else 
			{
				// Moves the pathway to the next level and unlocks its button; currentLevel + 1
				// must still have a button.
				animatorPathway.Play ("Level "+ (currentLevel + 1));
				yield return new WaitForSeconds (1f);

				var unlockedLevelButton = GetLevelButton (currentLevel + 1);
				unlockedLevelButton.PlayUnlockingAnim ();
				yield return new WaitForSeconds (2f);			
			}

			AudioAssistant.main.TurnMusicUp ();
			// Clearing the flag makes the next enable show only the resting state.
			PlayProgress = false;
		}
		else if (PlayStarEarned) {
			AudioAssistant.main.TurnMusicDown ();

			var lb = GetLevelButton (StarEarnedLevel);
			lb.UpdateStarCount (true);
			yield return new WaitForSeconds (1f);

			yield return StartCoroutine (Play3StarCompleteSequence ());
			
			PlayStarEarned = false;
			// Star fields go back to 1 once the sequence has played.
			StarEarnedLevel = 1;
			StarEarnedPreviousCount = 1;

			AudioAssistant.main.TurnMusicUp ();
		}
	}

	IEnumerator Play3StarCompleteSequence()
	{
		animatorPathway.Play ("Claim 3 star prize");
		yield return new WaitForSeconds (1f);
		animatorPrizeBox3Star.Play ("Box rewarded 3 star");
		yield return new WaitForSeconds (2f);
		UIAssistant.main.ShowDialog ("SE_Dialog_Claim_3star");
	}

	SELevelButton GetLevelButton(int level)
	{
		return levelButtons [level - 1];
	}

    IEnumerator PlayMusicRoutine()
    {
        AudioAssistant.main.PlayMusic("Menu", false, true);
        AudioAssistant.FadeMusicInOut(1f, 1f, false);
        yield break;
    }
}
