/*
 * Reports content download performance for one placement. Setup dispatches at once unless the
 * second parameter asks it to wait. When waiting, it listens for the end-wait message and
 * dispatches only when that message names the same placement. Before dispatching, it fills
 * WaitSeconds with the time elapsed since the start time passed as the third parameter.
 */
using System;
using SharedCore;
using UnityEngine;

public class ContentDownloadMonitor : CharmKingEventMonitor<ContentDownloadMonitor.ContentEventArgs>
{
    public const int EventId = 118;
    public const string EndWaitTime = "ContentDownloadMonitor.RecordWaitTime";
    DateTime? startTime = null;
    public override int GetEventId { get { return EventId; } }

    protected override void Setup(params object[] pars)
    {
        EventName = "ContentDownloadPerformance";
        base.Setup(pars);
        bool waitTime = false;
        // With more than one parameter, pars[1] must be a bool and pars[2] a DateTime, or the
        // casts throw.
        if (pars.Length > 1)
        {
            waitTime = (bool) pars[1];
            startTime = (DateTime) pars[2];
        }
        if (waitTime == false)
        {
            _analyticsAssistant.DispatchMonitor(this);
        }
        else
        {
            Messenger.AddListener<AdSource>(EndWaitTime, RecordWaitTime);
        }
    }

    private void RecordWaitTime(AdSource placement)
    {
        // Messages for other placements are ignored and the listener stays registered, so each
        // monitor waits for its own placement only.
        if ((int)placement != EventArgs.ContentPlacement)
            return;

        Messenger.RemoveListener<AdSource>(EndWaitTime, RecordWaitTime);
        if (startTime != null)
        {
            // Elapsed time is measured against UtcNow, so the start time should be in UTC; a start
            // 2.5 seconds earlier gives WaitSeconds 2.5.
            TimeSpan span = (DateTime.UtcNow - startTime.GetValueOrDefault());
            EventArgs.WaitSeconds = (float)span.TotalSeconds;
            Debug.Log("ContentDownloadMonitor for placement " + (AdSource)EventArgs.ContentPlacement + " wait sec: " + EventArgs.WaitSeconds);
        }
        _analyticsAssistant.DispatchMonitor(this);
    }
    public class ContentEventArgs : CharmKingEventMonitor<ContentEventArgs>.AnalyticsEventArgs
    {
        private ContentEventArgs()
        {
        }

        public int ContentType;
        public int ContentPlacement;
        public float? DownloadSeconds;
        public float? WaitSeconds;

        public static ContentEventArgs Create(int contentType, int contentPlacement, float? downloadSeconds, float? waitSeconds = null)
        {
            return new ContentEventArgs
                       {
                           ContentType = contentType,
                           ContentPlacement = contentPlacement,
                           DownloadSeconds = downloadSeconds,
                           WaitSeconds = waitSeconds,
                       };
        }
    }
}
