/*
 * Map button that shows the first started event of its EventType and opens that event type's
 * announcement on click. Awake wires the FrameGatedButton click to OnButtonClick. SetButton
 * activates the object according to IsVisible, which hides the button when there is no event,
 * follows ShowButtonForCompletedEvents for completed events and otherwise follows the event's
 * active flag. IsClickable refuses while map input is locked or an ad plays, and shows the
 * level-not-reached dialog when the event is still locked.
 */
using JetBrains.Annotations;
using SharedCore;
using UnityEngine;

[RequireComponent(typeof(FrameGatedButton))]
[RequireComponent(typeof(DialogButton))]
public class GameEventButtonMapUI : GameEventButtonBase
{
    public const string EventLevelNotReachedDialogName = "EventLevelNotReachedDialog";
    protected FrameGatedButton _button;
    public bool ShowButtonForCompletedEvents = false;

    protected override void Awake()
    {
        _button = GetComponent<FrameGatedButton>();
        if (_button)
        {
            _button.onClick.AddListener(OnButtonClick);
        }
        else
        {
            Debug.LogError(name + " event button, miss FrameGatedButton components");
        }
    }

    public override LimitedTimeEventAssistant.EventBase Event
    {
        // Looked up on every access, so each check in IsVisible and IsClickable queries the
        // assistant again.
        get { return MonoService<LimitedTimeEventAssistant>.Instance.GetFirstStarted(EventType); }
    }

    public override void SetButton()
    {
        gameObject.SetActive(IsVisible());
    }

    [UsedImplicitly]
    public override void OnButtonClick()
    {
        if (!IsClickable()) return;
        EventAnnouncementsManager.ShowEventAnnouncement(EventType, null);
    }

    public override bool IsVisible()
    {
        if (Event == null)
        {
            return false;
        }
        if (Event.IsEventCompleted())
        {
            return ShowButtonForCompletedEvents;
        }

        return Event.IsActive;
    }

    public override bool IsClickable()
    {
        if (ControlAssistant.IsMapButtonInputLocked)
        {
            Log.Warning("GameEventButtonMapUI () IsClickable=FALSE, IsMapButtonInputLocked");
            return false;
        }

        if (AdService.watchingAdNow)
        {
            Log.Warning("GameEventButtonMapUI () IsClickable=FALSE, watchingAdNow");
            return false;
        }

        if (!MonoService<ChallengeEventAssistant>.Instance.IsUnlocked(Event))
        {
            Log.Warning("GameEventButtonMapUI () IsClickable=FALSE, feature locked");

            // A click on a locked event opens this dialog as a side effect, passing the event type
            // and the event's unlock level.
            UIAssistant.Instance.ShowDialog(EventLevelNotReachedDialogName, EventType, Event.UnlockLevel);

            return false;
        }


        return true;
    }
}
