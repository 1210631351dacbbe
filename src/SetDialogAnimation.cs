/*
 * On entering its state, announces a chosen dialog animation by broadcasting that animation's
 * trigger name over the shared messenger. With no positive delay the broadcast happens at once on
 * enter. Otherwise the enter time is stored, and OnStateUpdate sends the broadcast once the delay
 * has passed. GetMessageForAnimation maps each enum value to its trigger string, and
 * BroadcastTextDetails sends that string as the payload of a single fixed message.
 */
using UnityEngine;

public class SetDialogAnimation : StateMachineBehaviour {
	public enum DialogAnimations {
		Offscreen,
		EntranceLeft,
		Idle,
		ExitLeft,
		EntranceRight,
		ExitRight,
		TextChange,
		FadeOutForTasks,
		TextChange_Rant,
		Rant_ExitLeft,
		TextChange_RantOver,
		Rant_Idle,
		EntranceLeft_Rant,
		TextChange_RantToRant,
		Rant_FadeOutForTasks,
		Rant_FadeOutForTasks_Longer
	}
	public DialogAnimations DialogAnimation;
	/// <summary>
	/// Seconds to wait after state enter before broadcasting; zero or negative means the broadcast
	/// happens immediately in OnStateEnter.
	/// </summary>
	public float Delay;
	private bool _delayed;
	/// <summary>
	/// Time.time captured at state enter; it is read only while _delayed is true.
	/// </summary>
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
		// Fires once per entry because _delayed is cleared first. For example, a state entered at
		// time 3.0 with Delay 0.5 broadcasts on the first update at or after 3.5.
		if (_delayed && Time.time >= (_stateEnterTimestamp + Delay)) {
			_delayed = false;
			BroadcastTextDetails();
		}
	}

	/// <summary>
	/// Maps every enum value to its trigger message name; the listener receives this name as the
	/// payload.
	/// </summary>
	public static string GetMessageForAnimation(DialogAnimations anim) {
		switch (anim) {
			case DialogAnimations.EntranceLeft:
				return "TalesUI.Trigger_Dialog_EntranceLeft";
			case DialogAnimations.EntranceRight:
				return "TalesUI.Trigger_Dialog_EntranceRight";
			case DialogAnimations.ExitLeft:
				return "TalesUI.Trigger_Dialog_ExitLeft";
			case DialogAnimations.ExitRight:
				return "TalesUI.Trigger_Dialog_ExitRight";
			case DialogAnimations.FadeOutForTasks:
				return "TalesUI.Trigger_Dialog_FadeOutForTasks";
			case DialogAnimations.Idle:
				return "TalesUI.Trigger_Dialog_Idle";
			case DialogAnimations.Offscreen:
				return "TalesUI.Trigger_Dialog_Offscreen";
			case DialogAnimations.TextChange:
				return "TalesUI.Trigger_Dialog_TextChange";
			case DialogAnimations.Rant_ExitLeft:
				return "TalesUI.Trigger_Dialog_Rant_ExitLeft";
			case DialogAnimations.TextChange_Rant:
				return "TalesUI.Trigger_Dialog_TextChange_Rant";
			case DialogAnimations.TextChange_RantOver:
				return "TalesUI.Trigger_Dialog_TextChange_RantOver";
			case DialogAnimations.Rant_Idle:
				return "TalesUI.Trigger_Dialog_Rant_Idle";
			case DialogAnimations.EntranceLeft_Rant:
				return "TalesUI.Trigger_Dialog_EntranceLeft_Rant";
			case DialogAnimations.TextChange_RantToRant:
				return "TalesUI.Trigger_Dialog_TextChange_RantToRant";
			case DialogAnimations.Rant_FadeOutForTasks:
				return "TalesUI.Trigger_Dialog_Rant_FadeOutForTasks";
			case DialogAnimations.Rant_FadeOutForTasks_Longer:
				return "TalesUI.Trigger_Dialog_Rant_FadeOutForTasks_Longer";
			// A value outside the enum yields an empty string, and BroadcastTextDetails sends that
			// string unchanged.
			default:
				return string.Empty;
		}
	}

	public void BroadcastTextDetails() {
		SharedCore.Messenger.Broadcast("TalesUI.SetDialogAnimationMessage", GetMessageForAnimation(DialogAnimation));
	}
}
