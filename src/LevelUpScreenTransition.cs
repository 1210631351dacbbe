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
    /// No transition effect; both phases just wait one frame. Back from the level-up screen, the
    /// end lets the collections screen show once the level-up screen's animations are done (its
    /// state waits for that message).
    /// </summary>
    protected override IEnumerator BeginCoroutine(State to, State from)
    {
        yield return null;
    }

    protected override IEnumerator EndCoroutine(State to, State from)
    {
        yield return null;
        if (from is LevelUpScreenState)
        {
            yield return UIAssistant.WaitWhileAnyTweenOrAnimations(false);
            SharedCore.Messenger.Broadcast("CollectionsScreenState.ShowDialog");
        }
    }
}
