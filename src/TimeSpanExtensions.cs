using System;

public static class TimeSpanExtensions
{
    /// <summary>
    /// A countdown label: total hours:mm:ss up to hoursForDayCount hours, beyond that the
    /// multipleDaysTerm translation with {[DAY_COUNT]} set to the days left, rounded up; 00:00:00
    /// once the time is up. singleDayTerm names the term for the hours form, which needs no text.
    /// </summary>
    public static string ToSummaryString(this TimeSpan time, string singleDayTerm, string multipleDaysTerm, int hoursForDayCount)
    {
        if (time.TotalSeconds <= 0)
            return "00:00:00";
        if (time.TotalHours <= hoursForDayCount)
            return string.Format("{0}:{1:00}:{2:00}", time.Days * 24 + time.Hours, time.Minutes, time.Seconds);
        int days = (int)Math.Ceiling(time.TotalDays);
        return I2.Loc.LocalizationManager.GetTermTranslation(multipleDaysTerm).Replace("{[DAY_COUNT]}", days.ToString());
    }
}
