/*
 * Returns the local time zone's UTC offset at noon on a fixed June day and on a fixed January day,
 * so a daylight-saving shift shows up as a difference.
 */
using System;
using UnityEngine;

namespace SyleRex.TG.Tools
{
	public static class DateTimeUtils
	{
		public static TimeSpan GetSummerUTCOffset()
		{
			return TimeZone.CurrentTimeZone.GetUtcOffset(new DateTime(2017, 6, 1, 12, 0, 0));
		}
		public static TimeSpan GetWinterUTCOffset()
		{
			return TimeZone.CurrentTimeZone.GetUtcOffset(new DateTime(2017, 1, 1, 12, 0, 0));
		}
	}
}
