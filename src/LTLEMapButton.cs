/*
 * Map button variant that, after the same clickability checks, looks up the first started event
 * itself and opens its announcement with OnAnnouncementClosed as the close callback, an empty hook
 * that subclasses can override.
 */
using UnityEngine;

public class LTLEMapButton : GameEventButtonMapUI
{
    public override void OnButtonClick()
    {
        if (!IsClickable())
            return;

        var curEvent = MonoService<LimitedTimeEventAssistant>.Instance.GetFirstStarted(EventType);
        if (curEvent == null)
        {
            Debug.LogError("Cant find event for type: " + EventType);
            return;
        }

        EventAnnouncementsManager.ShowEventAnnouncement(curEvent, OnAnnouncementClosed);
    }

    public virtual void OnAnnouncementClosed()
    { }
}
