/*
 * Drives one map level marker. It hides every event icon, then shows the charm or treasure hunt
 * icons when the active challenge event applies to the given level, and it sets the marker's
 * number text. Subclasses may override the enable hook, the avatar sequence and state handling;
 * the base only stores the state.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
public class LevelDotHelper : MonoBehaviour
{
	public GameObject[] TreasureHuntIcons;
	public LevelDotHelper()
	{
	}
	public virtual void OnEnable()
	{
	}
	/// <summary>
	/// The charm bracelet event is looked up before the treasure hunt, and the event is returned
	/// only if its icons were shown, otherwise null.
	/// </summary>
	public ChallengeEvent AssignChallengeEventIcon(int level)
	{
		var success = false;
		foreach (var icon in charmIcons)
			icon.gameObject.SetActive(false);
		if (TreasureHuntIcons != null)
			foreach (var icon in TreasureHuntIcons)
				icon.SetActive(false);
		var _event = MonoService<ChallengeEventAssistant>.Instance.GetEvent(LimitedTimeEventAssistant.EventType.CharmBracelet);
		if (_event == null) _event = MonoService<ChallengeEventAssistant>.Instance.GetEvent(LimitedTimeEventAssistant.EventType.TreasureHunt);
		if (_event != null && _event.AppliesToLevel(Level.GetLevel(level)))
		{
			if (_event.GetEventType() == LimitedTimeEventAssistant.EventType.CharmBracelet)
			{
				var activeCharm = MonoService<ChallengeEventAssistant>.Instance.ActiveCharmForLevel(level);
				var preview = Data.charmPreviews.Find(cp => cp.target == activeCharm);
				foreach (var icon in charmIcons)
				{
					// Because preview does not change inside the loop, success equals preview !=
					// null. If charmIcons is empty, null is returned even when a preview exists.
					success = success || preview != null;
					icon.gameObject.SetActive(success);
					if (preview != null)
						icon.sprite = preview.image;
				}
			}
			else if (_event.GetEventType() == LimitedTimeEventAssistant.EventType.TreasureHunt)
			{
				if (TreasureHuntIcons != null)
					foreach (var icon in TreasureHuntIcons)
						icon.SetActive(true);
				success = true;
			}
		}
		return success ? _event : null;
	}
	public List<SpriteRenderer> charmIcons = new List<SpriteRenderer>();
	private MapLevelButton.State _state;
    public TMP_Text LevelNodeNumber;
    public LevelDotHelperData Data;
	public virtual void SetLevelNodeText(string level)
	{
		if (LevelNodeNumber == null)
		{
			// Passing true also searches inactive children, and the result is cached for later
			// calls.
			LevelNodeNumber = GetComponentInChildren<TextMeshPro>(true);
		}
		if (LevelNodeNumber)
		{
			LevelNodeNumber.text = level;
		}
	}
	public virtual bool AvatarMovedOnSequenceImplemented
	{
		get
		{
			// The base sequence only waits one frame, so it reports false.
			return false;
		}
	}
	public virtual IEnumerator AvatarMovedOnSequence()
	{
		yield return null;
	}
	public virtual void SetState(MapLevelButton.State state, MapLevelButton button)
	{
		_state = state;
	}
}
