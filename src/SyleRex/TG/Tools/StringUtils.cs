/*
 * StringUtils forwards to StringTool, except that Join and JoinParams call string.Join directly.
 * TimeUtils reads the local UTC offset and parses and formats times in UTC with the invariant
 * culture.
 */
using System.Collections.Generic;

namespace SyleRex.TG.Tools
{
    /// <summary>
    /// The string helpers the SDK calls; the work is done by StringTool.
    /// </summary>
    public static class StringUtils
    {
        public static string CombinePath(params object[] parts) => StringTool.CombinePath(parts);

        public static string CombineUrl(params string[] parts) => StringTool.CombineUrl(parts);

        public static string Concat(params object[] parts) => StringTool.Concat(parts);

        public static string Format(string format, params object[] args) => StringTool.Format(format, args);

        /// <summary>
        /// Each item is turned into text with ToString, and null items become empty strings.
        /// </summary>
        public static string Join<T>(string separator, IEnumerable<T> items) => string.Join(separator, items);

        /// <summary>
        /// Joins the non-empty parts only: JoinParams(".", "", "a") gives "a".
        /// </summary>
        public static string JoinParams(string separator, params string[] parts)
        {
            var kept = new List<string>();
            foreach (var part in parts)
            {
                // Null and empty parts are dropped but whitespace is kept: JoinParams(".", "a", "
                // ") gives "a. ". With no kept parts the result is "".
                if (!string.IsNullOrEmpty(part)) kept.Add(part);
            }
            return string.Join(separator, kept);
        }
    }

    public static class TimeUtils
    {
        /// <summary>
        /// Taken for the current moment, so it follows daylight-saving changes; at UTC+5:30 this
        /// gives 330, and the seconds variant 19800.
        /// </summary>
        public static int UtcOffsetMinutes => (int)System.TimeZoneInfo.Local.GetUtcOffset(System.DateTime.Now).TotalMinutes;

        public static int UtcOffsetSeconds => (int)System.TimeZoneInfo.Local.GetUtcOffset(System.DateTime.Now).TotalSeconds;

        /// <summary>
        /// Reads an ISO 8601 time as UTC.
        /// </summary>
        public static System.DateTime ParseIso(string time) =>
            System.DateTime.Parse(time, System.Globalization.CultureInfo.InvariantCulture,
                System.Globalization.DateTimeStyles.AdjustToUniversal | System.Globalization.DateTimeStyles.AssumeUniversal);

        /// <summary>
        /// A value of Unspecified kind is treated as local by ToUniversalTime before formatting.
        /// </summary>
        public static string TsToString(System.DateTime time, string format) =>
            time.ToUniversalTime().ToString(format, System.Globalization.CultureInfo.InvariantCulture);
    }
}
