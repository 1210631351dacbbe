/*
 * When its animator state is exited, broadcasts one fixed event carrying a task group increment
 * and a task id increment, both defaulting to one.
 */
using UnityEngine;

public class SequenceAutoProgress : StateMachineBehaviour
{
    public int IncrementTaskGroup = 1;
    public int IncrementTaskId = 1;

    public static string SequenceAutoProgressEvent = "TalesManager.SequenceAutoProgress";

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        SharedCore.Messenger.Broadcast<int, int>(SequenceAutoProgressEvent, IncrementTaskGroup, IncrementTaskId);
    }
}
