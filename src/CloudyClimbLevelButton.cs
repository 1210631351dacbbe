/*
 * One level dot on the event map: it labels itself with its level number, sets animator flags for
 * unlocked and completed from the player's current level, and starts that event level when
 * clicked.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CloudyClimbLevelButton : MonoBehaviour
{
	public int _eventId;

	public int level;

	public List<TextMeshProUGUI> levelLabels;

	private Animator animator;

	/// <summary>
	/// Last current level passed in; at -1 a refresh on enable before setup shows every level from
	/// 0 up as locked and not completed.
	/// </summary>
	private int previousLevelCompleted = -1;

	private void Awake()
	{
		animator = GetComponent<Animator>();
		Button component = GetComponent<Button>();
		if (component.onClick == null)
		{
			component.onClick.AddListener(delegate
			{
				OnClick();
			});
		}
	}

	private void Start()
	{
		int i = 0;
		for (int count = levelLabels.Count; i < count; i++)
		{
			levelLabels[i].text = level.ToString();
		}
	}

	private void OnEnable()
	{
		Refresh(previousLevelCompleted);
	}

	public void SetLevelButton(int eventId, int levelId, int currentLevel = -1)
	{
		previousLevelCompleted = currentLevel;
		_eventId = eventId;
		level = levelId;
	}

	public void Refresh(int currentLevel)
	{
		previousLevelCompleted = currentLevel;
		if (animator)
		{
			// With current level 3, levels 1 and 2 are completed and unlocked, level 3 is unlocked
			// only, and level 4 and above stay locked.
			bool completed = currentLevel > level;
			bool unlocked = currentLevel >= level;
			animator.SetBool("LevelCompleted", completed);
			animator.SetBool("LevelUnlocked", unlocked);
		}
	}

	public void PlayAwardedAnim()
	{
		// Stored as level + 1 so a later OnEnable refresh keeps this level shown as completed.
		previousLevelCompleted = level + 1;
		animator.SetBool("LevelCompleted", true);
		AudioAssistant.Shot("MapStarEarned3");
	}

	public void PlayUnlockingAnim()
	{
		// Stored as the level itself, so a later refresh shows it unlocked but not completed.
		previousLevelCompleted = level;
		animator.SetBool("LevelUnlocked", true);
		MonoService<AudioAssistant>.Instance.ShotDelay("MapLevelDotActivate", 0.5f);
	}

	public void OnClick()
	{
		// Clicks are ignored while any UI animation is counted as running.
		if (UIAssistant.animationCount <= 0)
		{
			animator.SetTrigger("ButtonPressed");
			AudioAssistant.Shot("UIButton");
			Level.LoadAndStartEventLevel(level, LimitedTimeEventAssistant.EventType.CloudyClimb, keepLtlMapOpened: false);
		}
	}
}
