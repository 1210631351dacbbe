#region Header

using System.Collections.Generic;
using TMPro;
using UnityEngine.UI;
using UnityEngine;


#endregion

/// <summary>
/// Map node for one level of a skinnable cloudy-climb event. It drives the animator's
/// LevelCompleted and LevelUnlocked flags from the player's current level, and loads the level when
/// clicked. The last level value is kept so the state is set again on enable.
/// </summary>
public class SCCLevelButton : MonoBehaviour
{
	public int _eventId;
	public int level;

	public List<TextMeshProUGUI> levelLabels;

	private Animator animator;

	/// <summary>
	/// -1 means no progress has been set, so Refresh marks the button neither unlocked nor
	/// completed.
	/// </summary>
	int previousLevelCompleted = -1;

	private void Awake()
	{
		animator = GetComponent<Animator>();
		var button = GetComponent<Button>();
		if (button && button.onClick == null)
		{
			button.onClick.AddListener(() => OnClick());
		}

		var gatedBtn = GetComponent<FrameGatedButton>();
		if (gatedBtn && gatedBtn.onClick == null)
		{
			gatedBtn.onClick.AddListener(() => OnClick());
		}
	}

	void Start()
	{
		foreach (var levelLabel in levelLabels)
		{
			levelLabel.text = level.ToString();
		}
	}

	void OnEnable()
	{
		// Sets the animator state again from the last known progress each time the button is
		// shown.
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
			// For level 3, a current level of 3 gives unlocked only, and 4 gives both flags.
			var isComplete = (currentLevel > level);
			var isUnlocked = (currentLevel >= level);

			animator.SetBool("LevelCompleted", isComplete);
			animator.SetBool("LevelUnlocked", isUnlocked);
		}
	}

	public void PlayAwardedAnim()
	{
		// Stored as level + 1 so a later Refresh still shows the level as completed.
		previousLevelCompleted = level + 1;
		animator.SetBool("LevelCompleted", true);
		AudioAssistant.Shot("MapStarEarned1");
	}

	public void PlayUnlockingAnim()
	{
		// Stored as level so a later Refresh shows it unlocked but not completed.
		previousLevelCompleted = level;
		animator.SetBool("LevelUnlocked", true);
		AudioAssistant.Instance.ShotDelay("MapLevelDotActivate", 0.5f);
	}

	public void OnClick()
	{
		Log.Message("OnClick() for SCCLevelButton level=" + level + "    evt_id=" + _eventId);
		// Clicks are ignored while any UI animation is running.
		if (UIAssistant.animationCount > 0) return;
		if (animator != null)
		{
			animator.SetTrigger("ButtonPressed");
		}

		AudioAssistant.Shot("UIButton");
		Level.LoadAndStartEventLevel(level, LimitedTimeEventAssistant.EventType.SkinnableCloudyClimb);
	}
}
