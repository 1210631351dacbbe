/*
 * Estimates server-aligned UTC by adding the device time elapsed since the last SetServerTime to
 * the server time received at that moment.
 */
using System;

namespace TGClient.Core.Utils
{
    /// <summary>
    /// Clock synced with server time that flags device time tampering
    /// </summary>
    public class IndependentClock
    {
        private DateTime unreliableInitialTime;
        private DateTime reliableTimestamp;

        private double CheatingThreshold = TimeSpan.FromMinutes(25).TotalMilliseconds;

        public bool IsCheater {get; private set;}
        public DateTime ReliableUtcNow
        {
            get
            {
                return reliableTimestamp.Add(DateTime.UtcNow.Subtract(unreliableInitialTime));
            }
        }

        public IndependentClock()
        {
            SetServerTime(DateTime.UtcNow);
        }

        public void SetServerTime(DateTime reliableTime)
        {
            unreliableInitialTime = DateTime.UtcNow;
            reliableTimestamp = reliableTime.ToUniversalTime();
            // A sticky flag: once any sync differs from the device clock by 25 minutes or more,
            // for example a server 30 minutes behind, it stays true. The constructor's self-sync
            // differs by almost nothing.
            IsCheater |= Math.Abs(unreliableInitialTime.Subtract(reliableTimestamp).TotalMilliseconds) >= CheatingThreshold;
        }
    }
}
