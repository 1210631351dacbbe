/*
 * Map level dot that shows a chest and, when the avatar reaches it, plays the opening animation
 * and grants the Level Up Challenge reward. SetState stores the map button and SetChest records
 * the limited-time event that owns the chest. AvatarMovedOnSequence runs the reward flow: trigger
 * the animation, wait, revert the node, show a prize box, then stay suspended until the prize
 * dialog's callback fires.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelDotChest : LevelDotHelper
{
	public Animator MyAnimator;

	public string DefaultTriggerName = "PrizeEarnedFlowBegin";

	public EventTimer EventTimer;

	private bool _isSet;

	private MapLevelButton _button;

	public LimitedTimeEventAssistant.EventBase _currentEvent;

	/// <summary>
	/// When re-enabled after SetChest, removes the chest from the button unless the recorded event
	/// is still active; a null event also removes it. _isSet is cleared only when a button is
	/// known, so a missing button logs an error and the removal is retried on the next enable.
	/// </summary>
	public override void OnEnable()
	{
		base.OnEnable();
		if (!_isSet || (_currentEvent != null && _currentEvent.IsActive))
		{
			return;
		}
		if (_button == null)
		{
			Debug.LogError("Can't find button sript for MapChest");
		}
		else
		{
			_button.RemoveChest();
			_isSet = false;
		}
	}

	public virtual bool IsChest(MapLevelButton.State state)
	{
		return MapLevelButton.ChestStates.Contains(state);
	}

	public void SetChest(LimitedTimeEventAssistant.EventBase currentEvent)
	{
		_currentEvent = currentEvent;
		_isSet = true;
	}

	public void SendAnimtrigger(string triggerName)
	{
		if (MyAnimator && !string.IsNullOrEmpty(triggerName))
		{
			MyAnimator.SetTrigger(triggerName);
		}
	}

	public override void SetLevelNodeText(string level)
	{
	}

	public override bool AvatarMovedOnSequenceImplemented
	{
		get
		{
			return true;
		}
	}

	/// <summary>
	/// Ends at once when the button is not a chest or no Level Up Challenge event is active. The
	/// 2.4 s wait lets the opening animation play; the node reverts 1.5 s later in
	/// SetChestToRegularNode.
	/// </summary>
	public override System.Collections.IEnumerator AvatarMovedOnSequence()
	{
		if (_button == null)
		{
			Debug.LogError("Can't find button sript for MapChest");
			yield break;
		}
		if (_button.isChest)
		{
			// Read before the waits and before ChestPrizeDone runs, because this state picks the
			// prize box type.
			MapLevelButton.State state = _button.ButtonState;
			LevelUpChallengeEvent eventLuc = MonoService<LimitedTimeEventAssistant>.Instance.GetFirstActiveEvent(LimitedTimeEventAssistant.EventType.LevelUpChallenge) as LevelUpChallengeEvent;
			if (eventLuc != null)
			{
				int rewardId = _button.ChestId;
				SendAnimtrigger(DefaultTriggerName);
				yield return new WaitForSeconds(2.4f);
				StartCoroutine(SetChestToRegularNode(_button));
				List<RewardData> prize = eventLuc.GetReward(rewardId);
				PrizeBoxType prizeBoxName = PrizeBoxDialog.MapStateToRewardDialog[state];
				bool waitUntilClosed = true;
				ControlAssistant.main.EnableAllInput(value: true);
				// The reward id is saved as granted only from this callback, and the WaitWhile
				// below holds the sequence until it runs.
				eventLuc.GrantRewardPrizeBox(rewardId.ToString(), prizeBoxName, prize, delegate
				{
					eventLuc.SaveRewardGrantedStatus(eventLuc.Id, rewardId.ToString());
					waitUntilClosed = false;
				});
				yield return new WaitWhile(() => waitUntilClosed);
			}
		}
	}

	private System.Collections.IEnumerator SetChestToRegularNode(MapLevelButton endLevelButton)
	{
		yield return new WaitForSeconds(1.5f);
		endLevelButton.ChestPrizeDone();
	}

	/// <summary>
	/// The button kept here is what OnEnable and AvatarMovedOnSequence use; both log an error while
	/// it is null.
	/// </summary>
	public override void SetState(MapLevelButton.State state, MapLevelButton button)
	{
		base.SetState(state, button);
		_button = button;
	}
}
