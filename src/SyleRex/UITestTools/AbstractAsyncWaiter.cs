using System.Collections;
using UnityEngine;

namespace SyleRex.UITestTools
{
    /// <summary>
    /// A check started before the step that should cause it and yielded after it: from StartWait
    /// on it polls Check once a frame, so a state that comes and goes in between still counts.
    /// Yielding it waits until it has passed, and fails the test with errorMessage once timeout
    /// seconds of real time have gone by without a pass.
    /// </summary>
    public abstract class AbstractAsyncWaiter : CustomYieldInstruction
    {
        private float endTime;
        private bool passed;
        private Coroutine polling;

        protected abstract bool Check();

        protected abstract string errorMessage { get; }

        protected void StartWait(float timeout)
        {
            endTime = Time.realtimeSinceStartup + timeout;
            polling = CoroutineExecutor.Instance.StartCoroutine(Poll());
        }

        private IEnumerator Poll()
        {
            while (!passed && Time.realtimeSinceStartup < endTime)
            {
                passed = Check();
                yield return null;
            }
            polling = null;
        }

        public override bool keepWaiting
        {
            get
            {
                passed = passed || Check();
                if (!passed && Time.realtimeSinceStartup >= endTime)
                {
                    Assert.Fail(errorMessage);
                }
                return !passed;
            }
        }

        /// <summary>
        /// Ends the wait at once: fails the test with errorMessage unless the check has passed.
        /// </summary>
        public void StopAndCheck()
        {
            if (polling != null)
            {
                CoroutineExecutor.Instance.StopCoroutine(polling);
                polling = null;
            }
            if (!(passed || Check()))
            {
                Assert.Fail(errorMessage);
            }
        }
    }
}
