/*
 * TimePrecision lists four time granularities, from Hour to Month, and TimePrecisionHelpers maps
 * each one to and from its exact member name.
 */
using System;
using Newtonsoft.Json;

namespace Net.Sylerex.Services.Crawler
{
    public enum TimePrecision
    {
        Hour,
        Day,
        Week,
        Month,
    }

    public static class TimePrecisionHelpers
    {
        public static TimePrecision From(string value)
        {
            switch (value)
            {
                case "Hour": return TimePrecision.Hour;
                case "Day": return TimePrecision.Day;
                case "Week": return TimePrecision.Week;
                case "Month": return TimePrecision.Month;
                // Comparison is exact and case-sensitive, so "day" or "Year" throws.
                default: throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// A call written as p.ToString() binds to Enum's instance method instead of this
        /// extension. This one runs when called as TimePrecisionHelpers.ToString(p); both give
        /// names such as "Week".
        /// </summary>
        public static string ToString(this TimePrecision e)
        {
            return Enum.GetName(typeof(TimePrecision), e);
        }
    }
}
