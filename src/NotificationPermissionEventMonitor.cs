/// <summary>
/// Records whether push notifications are enabled as the "push_notification" analytics event (id
/// 111). Setup asks PushNotificationManager to check first, then adds the flag, logs it and
/// dispatches inside that callback, so nothing is sent until the callback runs.
/// </summary>
public class NotificationPermissionEventMonitor : CharmKingEventMonitor
{
    public const string EventKey_NotificationPermissionGranted = "permission_granted";

    public const int EventId = 111;
    public override int GetEventId
    {
        get { return EventId; }
    }

    public bool PushNotificationsEnabled { get; private set; }
    public int PushNotificationsEnabledCode
    {
        // 1 when enabled, 0 otherwise.
        get { return PushNotificationsEnabled ? 1 : 0; }
    }

    protected override void Setup(params object[] pars)
    {
        EventName = "push_notification";
        base.Setup(pars);

        PushNotificationManager.CheckPushNotificationsEverEnabled(() =>
        {
            PushNotificationsEnabled = SyleRexNativeServices.GetPushNotificationsEnabled();
            Add(EventKey_NotificationPermissionGranted, PushNotificationsEnabled);
            ActionType = EventActionType.Start;
            Log.Message("NotificationPermissionEvent notification status detection result: " + SyleRexNativeServices.GetPushNotificationsEnabled());
            _analyticsAssistant.DispatchMonitor(this);
        });
    }
}
