/*
 * One numbered level node on the event map. It drives an Animator through an integer State
 * parameter (0 locked, 1 current, 2 completed, in the order of the State enum) and several
 * triggers, reads earned stars for its event and level from UserData, and plays star sounds. A
 * click loads and starts its level as a KingsChallenge event level unless UI animations are
 * running.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class LTLELevelButton : MonoBehaviour
{
	public int _eventId;
	public int level;
	public List<TextMeshProUGUI> levelLabels;
	public SELevelStars stars;

	public enum State
	{
		Locked,
		Active,
		Unlocked,
	}

	private Animator animator;

	private void Awake()
	{
		animator = this.GetComponent<Animator>();
		Button button = this.GetComponent<Button>();
		if (button.onClick == null)
		{
			button.onClick.AddListener(() => { OnClick(); });
		}
	}

	private void Start()
	{
		foreach (TextMeshProUGUI levelLabel in levelLabels)
		{
			// Runs in Start, after the map's Awake has already called SetLevelButton on the new
			// instance, so the labels show the assigned level.
			levelLabel.text = level.ToString();
		}
	}

	public void SetLevelButton(int eventId, int levelId)
	{
		_eventId = eventId;
		level = levelId;
	}

	public void Refresh(int currentLevel)
	{
		Refresh(currentLevel, GetStarCount());
	}

	public void Refresh(int currentLevel, int starCount)
	{
		// Example: with currentLevel 3, level 2 gets State 2 with its stars, level 3 gets State 1
		// and level 4 gets State 0.
		if (currentLevel < level)
		{
			animator.SetInteger("State", 0);
		}
		else if (currentLevel == level)
		{
			animator.SetInteger("State", 1);
		}
		else if (currentLevel > level)
		{
			animator.SetInteger("State", 2);
			// Stars are shown only for completed levels; passing starCount lets the map show the
			// count from before a newly earned star.
			UpdateStarCount(false, starCount);
		}

		animator.SetTrigger("Initialize");
	}

	public void PlayAwardedAnim()
	{
		UpdateStarCount(true);
		animator.SetTrigger("Awarded");
		PlayAwardedAudio(GetStarCount());
	}

	public void PlayAwardedAudio(int numStars)
	{
		string sound = String.Empty;
		// Counts outside 1 to 3 leave sound empty, so nothing plays.
		switch (numStars)
		{
			case 1:
				sound = "MapStarEarned1";
				break;
			case 2:
				sound = "MapStarEarned2";
				break;
			case 3:
				sound = "MapStarEarned3";
				break;
		}

		if (!string.IsNullOrEmpty(sound))
		{
			AudioAssistant.Shot(sound);
		}
	}

	public void PlayUnlockingAnim()
	{
		animator.SetTrigger("Unlock");
		MonoService<AudioAssistant>.Instance.ShotDelay("MapLevelDotActivate", 0.5f);
	}

	public void UpdateStarCount(bool playAwardedAnim)
	{
		UpdateStarCount(playAwardedAnim, GetStarCount());
	}

	public void UpdateStarCount(bool playAwardedAnim, int starCount)
	{
		// Only a three-star count touches is3Star and the Awarded trigger; with fewer stars the
		// animator bool keeps whatever value it had.
		if (starCount == 3)
		{
			animator.SetBool("is3Star", starCount == 3);
			if (playAwardedAnim)
			{
				animator.SetTrigger("Awarded");
			}
		}

		this.stars.starCount = starCount;
		this.stars.Refresh(playAwardedAnim);
	}

	private int GetStarCount()
	{
		int count = UserData.GetStarsForEventLevel(_eventId, level);
		return count;
	}

	public void OnClick()
	{
		// Ignores the click while any UI animation is counted as running.
		if (UIAssistant.animationCount > 0)
		{
			return;
		}

		AudioAssistant.Shot("UIButton");

		Level.LoadAndStartEventLevel(level, LimitedTimeEventAssistant.EventType.KingsChallenge, false);
	}
}
