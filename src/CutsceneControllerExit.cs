using UnityEngine;

public class CutsceneControllerExit : StateMachineBehaviour
{
    /// <summary>
    /// Fires on entering the state, which the ForceSequenceExit trigger leads to past the last sequence.
    /// </summary>
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        SharedCore.Messenger.Broadcast("CutsceneControllerExit.CutsceneControllerExitState");
    }
}
