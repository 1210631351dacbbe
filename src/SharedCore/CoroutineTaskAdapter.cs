/*
 * Starts the wrapped routine on the owner when the task starts, and through Update reports it done
 * once that routine has finished. Cancelling the task stops it.
 */
using System.Collections;
using UnityEngine;

namespace SharedCore
{
    /// <summary>
    /// Runs a coroutine on its owner as the work of a Task: done when the coroutine ends.
    /// </summary>
    public class CoroutineTaskAdapter : ActionBase
    {
        private readonly MonoBehaviour _owner;
        private readonly IEnumerator _routine;
        private Coroutine _coroutine;
        private bool _done;

        public CoroutineTaskAdapter(MonoBehaviour owner, IEnumerator routine)
        {
            _owner = owner;
            _routine = routine;
        }

        public override void OnStart(Task t)
        {
            _coroutine = _owner.StartCoroutine(Run());
        }

        public override bool Update(Task t, double dt)
        {
            return _done;
        }

        public override void OnCancel(Task t)
        {
            if (_coroutine != null && _owner != null)
                _owner.StopCoroutine(_coroutine);
        }

        /// <summary>
        /// Yielding the routine makes Unity run it as a nested coroutine and resume here only after
        /// it ends. A coroutine that was stopped never gets here.
        /// </summary>
        private IEnumerator Run()
        {
            yield return _routine;
            _done = true;
        }
    }
}
