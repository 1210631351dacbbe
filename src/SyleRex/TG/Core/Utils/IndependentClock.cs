using System;

namespace SyleRex.TG.Core.Utils
{
    /// <summary>
    /// Time that the device clock cannot move: the server time last received plus the time the
    /// process has run since. The SDK reads it through the static members; the instance given to
    /// the credential manager takes the server times.
    /// </summary>
    public class IndependentClock
    {
        private static readonly System.Diagnostics.Stopwatch sinceServerTime = System.Diagnostics.Stopwatch.StartNew();
        private static DateTime serverTime = DateTime.UtcNow;
        private static readonly TimeSpan cheatingThreshold = TimeSpan.FromMinutes(25);

        /// <summary>
        /// Raised after each server time is taken.
        /// </summary>
        public static event Action ServerTimeUpdated;

        public static DateTime ReliableUtcNow
        {
            get { lock (sinceServerTime) return serverTime + sinceServerTime.Elapsed; }
        }

        /// <summary>
        /// Set once a server time differs from the device clock by 25 minutes or more.
        /// </summary>
        public static bool IsCheater { get; private set; }

        public static DateTime ReliableNow => ReliableUtcNow;

        public static DateTime ReliableUtcTime => ReliableUtcNow;

        public static DateTime ReliableLocalTime => ReliableUtcNow.ToLocalTime();

        public void SetServerTime(DateTime time)
        {
            lock (sinceServerTime)
            {
                serverTime = time.ToUniversalTime();
                IsCheater |= (DateTime.UtcNow - serverTime).Duration() >= cheatingThreshold;
                sinceServerTime.Restart();
            }
            ServerTimeUpdated?.Invoke();
        }
    }
}
