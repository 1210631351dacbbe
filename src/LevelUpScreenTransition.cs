using System.Collections;
using SharedCore.FiniteStateMachine;
using UnityEngine;

public class LevelUpScreenTransition : CoroutineTransition
{
    protected override MonoBehaviour _coroutineOwner
    {
        get { return MonoSingleton<CharmKing>.Instance; }
    }

    /// <summary>
    /// No transition effect; both phases just wait one frame.
    /// </summary>
    protected override IEnumerator BeginCoroutine(State to, State from)
    {
        yield return null;
    }

    protected override IEnumerator EndCoroutine(State to, State from)
    {
        yield return null;
    }
}
