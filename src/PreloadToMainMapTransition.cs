/*
 * State-machine transition into the main map that runs its coroutines on the CharmKing instance.
 */
using System.Collections;
using SharedCore.FiniteStateMachine;
using SharedCore;

public class PreloadToMainMapTransition : CoroutineTransition
{
    public ProgressionType MainMapProgression;

    protected override UnityEngine.MonoBehaviour _coroutineOwner
    {
        get { return CharmKing.Instance; }
    }

    protected override IEnumerator BeginCoroutine(State to, State from)
    {
        yield return null;
    }

    /// <summary>
    /// On finishing, sets the current progression type from the serialized field, then broadcasts
    /// the two app-launch map messages in that order.
    /// </summary>
    protected override IEnumerator EndCoroutine(State to, State from)
    {
        Level.CurrentProgressionType = MainMapProgression;

        Messenger.Broadcast("MessengerEvents.MainMapStateSceduleDialogsForAppLaunch");
        Messenger.Broadcast("MessengerEvents.MainMapStateOnFirstLoadToMainMapState");

        yield return null;
    }

}
