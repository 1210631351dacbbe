/*
 * Exposes play-session statistics held by a TelemetryController through static members. Every
 * member first calls SdkStateChecker.CheckInitComplete with an action label and null. When that
 * returns false, getters return null, zero or an empty list and setters return without effect, so
 * a read before initialization looks like a device with no history. TGSessionInfo is the
 * serializable record of one session, and it is copied on the way out.
 */
using System;
using System.Collections.Generic;
using SyleRex.TG.Mediator;
using SyleRex.TG.Mediator.Utils;

namespace SyleRex.TG
{
    [Serializable]
    public class TGSessionInfo : IComparable<TGSessionInfo>
    {
        public DateTime SessionStartAt;
        public TimeSpan SessionLength;

        public TGSessionInfo()
        {
        }

        /// <summary>
        /// Copies both fields; DateTime and TimeSpan are value types, so the copy shares no state
        /// with its source.
        /// </summary>
        public TGSessionInfo(TGSessionInfo session)
        {
            SessionStartAt = session.SessionStartAt;
            SessionLength = session.SessionLength;
        }

        /// <summary>
        /// Ordering uses only SessionStartAt, so sorting gives chronological order, and two
        /// sessions that start at the same instant compare equal whatever their lengths.
        /// </summary>
        public int CompareTo(TGSessionInfo other)
        {
            return SessionStartAt.CompareTo(other.SessionStartAt);
        }
    }

    public static class TGTelemetry
    {
        /// <summary>
        /// Every member below reaches this controller only after the init check passes.
        /// </summary>
        private static TelemetryController controller;

        public static int[] DayBuckets
        {
            get
            {
                // Null here means the init check failed, which a caller can tell apart from a real
                // array.
                if(!SdkStateChecker.CheckInitComplete("get day buckets", null))
                    return null;
                return controller.DayBuckets;
            }
        }

        public static float SessionsPerDay
        {
            get
            {
                // Zero also means not initialized, so a caller cannot tell it from a real rate of
                // zero; the int counters below behave the same way.
                if(!SdkStateChecker.CheckInitComplete("get sessions per day", null))
                    return 0;
                return controller.SessionsPerDay;
            }
        }

        public static int  TotalSessionsPlayed
        {
            get
            {
                if(!SdkStateChecker.CheckInitComplete("get total sessions played", null))
                    return 0;
                return controller.SessionsCount;
            }
        }

        public static int TotalDaysPlayedDevice
        {
            get
            {
                if(!SdkStateChecker.CheckInitComplete("get total days played device", null))
                    return 0;
                return controller.ActiveDaysCount;
            }
        }

        public static int DaysPlayedLast7Days
        {
            get
            {
                if(!SdkStateChecker.CheckInitComplete("get days played last 7 days", null))
                    return 0;
                return controller.DaysPlayedLast7Days;
            }
        }

        public static int DaysPlayedLast14Days
        {
            get
            {
                if(!SdkStateChecker.CheckInitComplete("get days played last 14 days", null))
                    return 0;
                return controller.DaysPlayedLast14Days;
            }
        }

        public static int SessionsPlayedLast7Days
        {
            get
            {
                if(!SdkStateChecker.CheckInitComplete("get sessions played last 7 days", null))
                    return 0;
                return controller.SessionsPlayedLast7Days;
            }
        }

        public static int SessionsPlayedLast14Days
        {
            get
            {
                if(!SdkStateChecker.CheckInitComplete("get sessions played last 14 days", null))
                    return 0;
                return controller.SessionsPlayedLast14Days;
            }
        }

        public static DateTime? LastActiveAt
        {
            get
            {
                if(!SdkStateChecker.CheckInitComplete("get last active at", null))
                    return null;
                // Null covers a failed init check; otherwise the controller's value is passed
                // through.
                return controller.LastActivity;
            }
        }

        public static List<TGSessionInfo> SessionList
        {
            get
            {
                // The list is created before the check, so an uninitialized SDK yields an empty
                // list, never null.
                var sessions = new List<TGSessionInfo>();
                if(!SdkStateChecker.CheckInitComplete("get sessions list", null))
                    return sessions;
                // Each entry goes through the copy constructor, so editing a returned item leaves
                // the controller's sessions untouched.
                foreach (TGSessionInfo sessionInfo in controller.SessionList)
                    sessions.Add(new TGSessionInfo(sessionInfo));
                return sessions;
            }
        }

        public static void SetSessionsCount(int i)
        {
            // Before initialization the value is dropped at once; nothing is kept for a later
            // retry.
            if(!SdkStateChecker.CheckInitComplete("set sessions count", null))
                return;
            controller.SetSessionsCount(i);
        }

        public static void SetActiveDaysCount(int i)
        {
            if(!SdkStateChecker.CheckInitComplete("set active days count", null))
                return;
            controller.SetActiveDaysCount(i);
        }

        public static void SetFirstSessionDate(DateTime date)
        {
            if(!SdkStateChecker.CheckInitComplete("set first session date", null))
                return;
            controller.SetFirstSessionDate(date);
        }

        public static void SetSessions(List<TGSessionInfo> session)
        {
            if(!SdkStateChecker.CheckInitComplete("set sessions", null))
                return;
            // The caller's list is passed on directly, unlike SessionList, which copies on the way
            // out.
            controller.SetSessions(session);
        }
    }
}
