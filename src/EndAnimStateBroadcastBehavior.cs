/*
 * Broadcasts the shared "AnimFinished" message whenever the animator leaves a state carrying this
 * behaviour, so waiting coroutines can resume.
 */
using SharedCore;
using UnityEngine;

public class EndAnimStateBroadcastBehavior : StateMachineBehaviour
{
    public static string OnExitAnimStateBroadcastString = "AnimFinished";


    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        Messenger.Broadcast(OnExitAnimStateBroadcastString);
    }
}
