using System.Collections;
using UnityEngine;

namespace SharedCore.FiniteStateMachine
{
    /// <summary>
    /// A state whose steps are coroutines run on its owner, so that stopping the owner's
    /// coroutines stops them too. A reentry runs the exit and then the entry, from this state.
    /// </summary>
    public abstract class CoroutineConcreteState : State
    {
        protected abstract MonoBehaviour _coroutineOwner { get; }

        protected virtual IEnumerator EnterStateCoroutine(State from)
        {
            yield break;
        }

        protected virtual IEnumerator ExitStateCoroutine(State to)
        {
            yield break;
        }

        protected virtual IEnumerator ReenterCoroutine()
        {
            yield return ExitStateCoroutine(this);
            yield return EnterStateCoroutine(this);
        }

        internal override Coroutine StartEnter(State from)
        {
            return _coroutineOwner.StartCoroutine(EnterStateCoroutine(from));
        }

        internal override Coroutine StartExit(State to)
        {
            return _coroutineOwner.StartCoroutine(ExitStateCoroutine(to));
        }

        internal override Coroutine StartReenter()
        {
            return _coroutineOwner.StartCoroutine(ReenterCoroutine());
        }
    }
}
