/*
 * Lists the reset periods from None to Yearly and maps exact, case-sensitive names to them. From
 * throws ArgumentOutOfRangeException for any other string, null included.
 */
using System;
using Newtonsoft.Json;

namespace Net.Sylerex.Services.Clerk
{
    public enum ResetPeriod
    {
        None,
        Daily,
        Weekly,
        Monthly,
        Yearly,
    }

    public static class ResetPeriodHelpers
    {
        public static ResetPeriod From(string value)
        {
            switch (value)
            {
                case "None": return ResetPeriod.None;
                case "Daily": return ResetPeriod.Daily;
                case "Weekly": return ResetPeriod.Weekly;
                case "Monthly": return ResetPeriod.Monthly;
                case "Yearly": return ResetPeriod.Yearly;
                default: throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Written as e.ToString(), a call binds to the enum's own instance method instead; this
        /// method runs only via ResetPeriodHelpers.ToString(e), and returns null for an undefined
        /// value.
        /// </summary>
        public static string ToString(this ResetPeriod e)
        {
            return Enum.GetName(typeof(ResetPeriod), e);
        }
    }
}
