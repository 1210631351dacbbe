/*
 * On entering its animator state, broadcasts the show-tasks-UI event. It does this immediately,
 * or, when Delay is positive, once on the first state update after Delay seconds; the default of
 * -1 means immediate.
 */
using UnityEngine;

public class ShowTalesTaskUi : StateMachineBehaviour {
	private bool _delayed;
	public float Delay = -1;
	private float _stateEnterTimestamp = -1;

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		if (Delay <= 0) {
			SharedCore.Messenger.Broadcast(TalesManager.Events.OnShowTasksUI);
		} else {
			_stateEnterTimestamp = Time.time;
			_delayed = true;
		}
	}

	public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		if (_delayed && Time.time >= (_stateEnterTimestamp + Delay)) {
			_delayed = false;
			SharedCore.Messenger.Broadcast(TalesManager.Events.OnShowTasksUI);
		}
	}
}
