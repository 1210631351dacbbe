/*
 * Returns the local system time zone's offset from UTC at the given moment.
 */
using System;

namespace SyleRex.TG.Extensions
{
	public static class DateTimeExtensions
	{
		public static TimeSpan GetUtcOffset(this DateTime dateTime)
		{
			return TimeZone.CurrentTimeZone.GetUtcOffset(dateTime);
		}
	}
}
