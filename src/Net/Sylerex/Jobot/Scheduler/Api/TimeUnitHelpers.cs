/*
 * Converts time units to and from their exact names.
 */
using System;
using Newtonsoft.Json;

namespace Net.Sylerex.Jobot.Scheduler.Api
{
    public static class TimeUnitHelpers
    {
        /// <summary>
        /// Names are matched as written, such as "Second" and not "Seconds" or "SECOND"; anything
        /// else throws ArgumentOutOfRangeException.
        /// </summary>
        public static TimeUnit From(string value)
        {
            switch (value)
            {
                case "Millis": return TimeUnit.Millis;
                case "Second": return TimeUnit.Second;
                case "Hour": return TimeUnit.Hour;
                case "Day": return TimeUnit.Day;
                default: throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Enum.GetName yields the name, or null if the value is undefined.
        /// </summary>
        public static string ToString(this TimeUnit e)
        {
            return Enum.GetName(typeof(TimeUnit), e);
        }
    }
}
