using System;
using UnityEngine;

namespace SyleRex.UITestTools
{
    /// <summary>
    /// Waiters to start before a step and yield after it (see AbstractAsyncWaiter).
    /// </summary>
    public static partial class AsyncWait
    {
        private class Waiter : AbstractAsyncWaiter
        {
            private readonly Func<bool> condition;
            private readonly string message;

            public Waiter(Func<bool> condition, string message, float timeout)
            {
                this.condition = condition;
                this.message = message;
                StartWait(timeout);
            }

            protected override bool Check()
            {
                return condition();
            }

            protected override string errorMessage => message;
        }

        /// <summary>
        /// Passes once the animator at path has been in the state.
        /// </summary>
        public static AbstractAsyncWaiter StartWaitingForUnityAnimation(string path, string stateName, float timeout = 20f)
        {
            return new Waiter(() => Check.IsInAnimatorState(path, stateName), "animator at " + path + " did not enter state " + stateName, timeout);
        }

        /// <summary>
        /// Passes once the board has been busy: a swap, a fall or an effect has started.
        /// </summary>
        public static AbstractAsyncWaiter StartWaitingForGameFieldAnimationStarted(float timeout = 20f)
        {
            return new Waiter(() => !Wait.GameFieldIsAtRest(), "game field animation did not start", timeout);
        }
    }
}
