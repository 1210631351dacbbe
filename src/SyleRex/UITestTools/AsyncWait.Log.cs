using System.Text.RegularExpressions;
using UnityEngine;

namespace SyleRex.UITestTools
{
    public static partial class AsyncWait
    {
        /// <summary>
        /// Passes once a log line equal to message (with isRegExp, matching it as a whole) has
        /// been written after the call.
        /// </summary>
        public static AbstractAsyncWaiter StartWaitingForLog(string message, bool isRegExp, float timeout = 20f)
        {
            var logged = false;
            Application.LogCallback handler = null;
            handler = (condition, stackTrace, type) =>
            {
                if (Wait.TextMatches(condition, message, isRegExp))
                {
                    logged = true;
                    Application.logMessageReceived -= handler;
                }
            };
            Application.logMessageReceived += handler;
            return new Waiter(() => logged, "log line was not written: " + message, timeout);
        }
    }
}
