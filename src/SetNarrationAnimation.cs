/*
 * Narration version of the dialog animation behaviour. On state enter, or once a positive Delay
 * has elapsed during state updates, it broadcasts the trigger name for the selected narration
 * animation under one narration message.
 */
using UnityEngine;

public class SetNarrationAnimation : StateMachineBehaviour {
	public enum NarrationAnimations {
		Offscreen,
		Entrance,
		Idle,
		Exit,
		TextChange
	}
	public NarrationAnimations NarrationAnimation;
	public float Delay;
	private bool _delayed;
	private float _stateEnterTimestamp = -1;

	public override void OnStateEnter (Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		if (Delay <= 0) {
			BroadcastTextDetails();
		} else {
			_stateEnterTimestamp = Time.time;
			_delayed = true;
		}
	}

	public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		// _delayed is cleared before broadcasting, so the message goes out only once per state
		// entry.
		if (_delayed && Time.time >= (_stateEnterTimestamp + Delay)) {
			_delayed = false;
			BroadcastTextDetails();
		}
	}
	
	/// <summary>
	/// Maps each of the five narration states to its trigger name; any other value gives an empty
	/// string.
	/// </summary>
	public static string GetMessageForAnimation(NarrationAnimations anim) {
		switch (anim) {
			case NarrationAnimations.Offscreen:
				return "TalesUI.Trigger_Narration_Offscreen";
			case NarrationAnimations.Entrance:
				return "TalesUI.Trigger_Narration_Entrance";
			case NarrationAnimations.Idle:
				return "TalesUI.Trigger_Narration_Idle";
			case NarrationAnimations.Exit:
				return "TalesUI.Trigger_Narration_Exit";
			case NarrationAnimations.TextChange:
				return "TalesUI.Trigger_Narration_TextChange";
			default:
				return string.Empty;
		}
	}

	public void BroadcastTextDetails() {
		SharedCore.Messenger.Broadcast("TalesUI.SetNarrationAnimationMessage", GetMessageForAnimation(NarrationAnimation));
	}
}
