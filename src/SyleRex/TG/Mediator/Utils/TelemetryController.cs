/*
 * Counts the player's sessions and active days, and keeps the sessions of the last fourteen days
 * in saved state. The constructor loads that state and starts a session. The current session's
 * length and the last activity time are refreshed about every ten seconds of update time and on
 * pause. A resume after thirty minutes or more starts a new session. Each session start writes the
 * totals to traits and sends a session-start event. The public setters overwrite state and save at
 * once.
 */
using System;
using System.Collections.Generic;
using SyleRex.TG.Core;
using SyleRex.TG.Core.Utils;
using SyleRex.TG.General.Traits;
using SyleRex.TG.Mediator.Analytics;
using SyleRex.TG.Mediator.Controller;
using SyleRex.TG.Tools;

namespace SyleRex.TG.Mediator.Utils
{
    /// <summary>
    /// Sessions holds only the last DAYS_KEPT days, while SessionsCount and ActiveDaysCount are
    /// lifetime totals.
    /// </summary>
    public class TelemetryState : BaseControllerState
    {
        public List<TGSessionInfo> Sessions = new List<TGSessionInfo>();
        public int SessionsCount;
        public int ActiveDaysCount;
        public DateTime FirstSessionDate;
        /// <summary>
        /// Null before the first session; its UTC date decides whether a new session counts a new
        /// active day.
        /// </summary>
        public DateTime? LastActivity;
    }

    /// <summary>
    /// The player's sessions on this device. A session starts with the SDK and after a pause of
    /// half an hour; its length grows while the game runs. The counts are kept as traits too.
    /// </summary>
    public class TelemetryController : ControllerWithSaveCoroutine<TelemetryState>
    {
        private const int DAYS_KEPT = 14;
        private static readonly TimeSpan NewSessionAfterPause = TimeSpan.FromMinutes(30);

        private readonly TraitsController traits;
        private readonly SystemAnalyticsController systemAnalytics;
        private TGSessionInfo current;
        private DateTime pausedAt;
        /// <summary>
        /// Seconds of update time since the last Touch.
        /// </summary>
        private float sinceSave;

        public TelemetryController(TraitsController traits, SystemAnalyticsController systemAnalytics) : base(TGFilesPaths.User.Telemetry, true)
        {
            new ClassDependency(typeof(TGTelemetry)).Inject(this);
            this.traits = traits;
            this.systemAnalytics = systemAnalytics;
            Load(new TelemetryState(), true);
            StartSession();
            MonoBehaviourCallbacks.ApplicationUpdate += OnUpdate;
            MonoBehaviourCallbacks.ApplicationPaused += OnPaused;
        }

        public int SessionsCount => State.SessionsCount;

        public int ActiveDaysCount => State.ActiveDaysCount;

        public DateTime? LastActivity => State.LastActivity;

        public List<TGSessionInfo> SessionList => State.Sessions;

        /// <summary>
        /// For example, 10 sessions over 4 active days gives 2.5; with no active days it gives 0
        /// instead of dividing by zero.
        /// </summary>
        public float SessionsPerDay => State.ActiveDaysCount == 0 ? 0 : (float)State.SessionsCount / State.ActiveDaysCount;

        /// <summary>
        /// Sessions started on each of the last 14 days, today first.
        /// </summary>
        public int[] DayBuckets
        {
            get
            {
                var buckets = new int[DAYS_KEPT];
                var today = IndependentClock.ReliableUtcNow.Date;
                foreach (var session in State.Sessions)
                {
                    // The index counts whole UTC calendar days back, so a session started late
                    // yesterday goes to bucket 1. Sessions dated in the future or 14 or more days
                    // ago are skipped.
                    var day = (int)(today - session.SessionStartAt.Date).TotalDays;
                    if (day >= 0 && day < DAYS_KEPT) buckets[day]++;
                }
                return buckets;
            }
        }

        public int DaysPlayedLast7Days => DaysPlayed(7);

        public int DaysPlayedLast14Days => DaysPlayed(14);

        public int SessionsPlayedLast7Days => SessionsPlayed(7);

        public int SessionsPlayedLast14Days => SessionsPlayed(14);

        public void SetSessionsCount(int count) => Change(() => State.SessionsCount = count);

        public void SetActiveDaysCount(int count) => Change(() => State.ActiveDaysCount = count);

        public void SetFirstSessionDate(DateTime date) => Change(() => State.FirstSessionDate = date);

        public void SetSessions(List<TGSessionInfo> sessions) => Change(() => State.Sessions = sessions);

        private int DaysPlayed(int days)
        {
            var played = 0;
            // Takes the first `days` buckets, today backwards, so days must not exceed DAYS_KEPT.
            // For example, buckets 2,0,1,0,… give DaysPlayed(7)=2 and SessionsPlayed(7)=3.
            foreach (var count in DayBuckets.AsSpan(0, days)) if (count > 0) played++;
            return played;
        }

        private int SessionsPlayed(int days)
        {
            var played = 0;
            foreach (var count in DayBuckets.AsSpan(0, days)) played += count;
            return played;
        }

        private void StartSession()
        {
            var now = IndependentClock.ReliableUtcNow;
            if (State.SessionsCount == 0) State.FirstSessionDate = now;
            // An active day is counted once per UTC date. Because Touch keeps LastActivity
            // current, a second session on the same date adds nothing.
            if (State.LastActivity == null || State.LastActivity.Value.Date != now.Date) State.ActiveDaysCount++;
            State.SessionsCount++;
            current = new TGSessionInfo { SessionStartAt = now };
            State.Sessions.Add(current);
            // Pruning runs after the add, so the new session, at age zero, always survives.
            State.Sessions.RemoveAll(session => (now - session.SessionStartAt).TotalDays >= DAYS_KEPT);
            State.LastActivity = now;
            Save();
            traits.SetIntTrait("$Engagement.TotalSessions", State.SessionsCount, UpdateTraitType.CreateOrOverride);
            traits.SetIntTrait("$Engagement.TotalDaysPlayed", State.ActiveDaysCount, UpdateTraitType.CreateOrOverride);
            traits.SetDateTimeTrait("$Engagement.LastActiveAt", now, UpdateTraitType.CreateOrOverride);
            systemAnalytics.SendSessionStart();
        }

        private void OnUpdate(float deltaTime)
        {
            sinceSave += deltaTime;
            // Touch, and with it a save, runs at most once per 10 seconds of summed deltaTime.
            if (sinceSave < 10f) return;
            sinceSave = 0;
            Touch();
        }

        private void OnPaused(bool paused)
        {
            if (paused)
            {
                Touch();
                pausedAt = IndependentClock.ReliableUtcNow;
            }
            else if (IndependentClock.ReliableUtcNow - pausedAt >= NewSessionAfterPause)
            {
                StartSession();
            }
        }

        private void Touch()
        {
            var now = IndependentClock.ReliableUtcNow;
            // Measured from the start, so time spent paused within a session counts toward its
            // length.
            current.SessionLength = now - current.SessionStartAt;
            State.LastActivity = now;
            Save();
        }

        private void Change(Action change)
        {
            change();
            Save();
        }
    }
}
