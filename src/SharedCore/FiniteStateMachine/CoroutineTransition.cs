using System.Collections;
using UnityEngine;

namespace SharedCore.FiniteStateMachine
{
    /// <summary>
    /// What plays around a change of state: Begin before the old state exits, End after the new
    /// one has entered. Both are coroutines run on the owner.
    /// </summary>
    public abstract class CoroutineTransition : ScriptableObject
    {
        protected abstract MonoBehaviour _coroutineOwner { get; }

        protected abstract IEnumerator BeginCoroutine(State to, State from);

        protected abstract IEnumerator EndCoroutine(State to, State from);

        internal Coroutine StartBegin(State to, State from)
        {
            return _coroutineOwner.StartCoroutine(BeginCoroutine(to, from));
        }

        internal Coroutine StartEnd(State to, State from)
        {
            return _coroutineOwner.StartCoroutine(EndCoroutine(to, from));
        }
    }
}
