using System;
using JetBrains.Annotations;
using SyleRex.TG.Mediator;
using SyleRex.TG.Mediator.Utils;
using TGClient.Mediator;
using SyleRex.TG.Tools;

namespace SyleRex.TG {
    /// <summary>
    /// Before init, each getter returns a neutral default (false, DateTime.MinValue, TimeSpan.Zero)
    /// instead of throwing.
    /// </summary>
    public static class TGTime {
        private static TimeController controller;

        /// <summary>
        /// Immediately ask server about time in UTC time zone
        /// </summary>
        /// <param name="onSuccess">Callback runs if request completed successfully.</param>
        /// <param name="onFail">Callback runs if request failed.</param>
        public static void GetServerTime(int timeout, Action<DateTime> onSuccess, Action<Exception> onFail) {
            // onFail is handed to the checker as given. Only the controller receives the wrapped
            // callbacks.
            if (!SdkStateChecker.CheckInitComplete("get server time", onFail)) return;
            
            controller.GetServerTime(timeout, onSuccess.Wrap(), () => onFail.Call(new Exception("The server time could not be read.")));
        }

        /// <summary>
        /// Check if the user is cheater
        /// </summary>
        public static bool IsCheater {
            get {
                // Before init this reports false, so a check made that early never flags a
                // cheater.
                if (!SdkStateChecker.CheckInitComplete("check user is cheater")) return false;
                return controller.IsCheater;
            }
        }

        /// <summary>
        /// Reliable current time in UTC
        /// </summary>
        public static DateTime ReliableUtcNow {
            get {
                // DateTime.MinValue before init. Subtracting it from a real time gives a span of
                // thousands of years, so check for it before doing date math.
                if (!SdkStateChecker.CheckInitComplete("get reliable UTC time now")) return DateTime.MinValue;
                return controller.ReliableUtcNow;
            }
        }

        /// <summary>
        /// Difference between local time and UTC
        /// </summary>
        public static TimeSpan UtcOffset {
            get {
                // Zero before init, which cannot be told apart from a real UTC device.
                if (!SdkStateChecker.CheckInitComplete("get UTC offset")) return TimeSpan.Zero;
                return controller.UtcOffset;
            }
        }
    }
}
