using UnityEngine;

public class RandomizeAnimatorParam : StateMachineBehaviour
{
    public int minValue;
    public string intParamName = "idle_flavor";
    public int maxValue = 1;

    // OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Integer Random.Range excludes its upper bound, so the +1 makes maxValue reachable: 0 and
        // 1 yield 0 or 1.
        var newValue = Random.Range(minValue, maxValue + 1);
        animator.SetInteger(intParamName, newValue);
    }
}
