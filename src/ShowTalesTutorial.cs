/*
 * Requests a tales tutorial by broadcasting TutorialId on state enter, or once from state updates
 * after Delay seconds when Delay is positive. Both fields default to -1, so an instance left unset
 * sends -1 immediately.
 */
using UnityEngine;

public class ShowTalesTutorial : StateMachineBehaviour {
	private bool _delayed;
    public float Delay = -1;
    private float _stateEnterTimestamp = -1;
	public int TutorialId = -1;

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		if (Delay <= 0) {
			SharedCore.Messenger.Broadcast("TalesManager.RequestTalesTutorialEvent", TutorialId);
		} else {
			_stateEnterTimestamp = Time.time;
			_delayed = true;
		}
	}

	public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		if (_delayed && Time.time >= (_stateEnterTimestamp + Delay)) {
			_delayed = false;
            SharedCore.Messenger.Broadcast("TalesManager.RequestTalesTutorialEvent", TutorialId);
		}
	}
}
