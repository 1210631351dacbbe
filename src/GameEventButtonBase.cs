/*
 * Abstract MonoBehaviour contract for map buttons tied to one event type; subclasses supply the
 * event, visibility, clickability, refresh and click handling.
 */
using UnityEngine;

public abstract class GameEventButtonBase : MonoBehaviour 
{
    public LimitedTimeEventAssistant.EventType EventType;
    public abstract LimitedTimeEventAssistant.EventBase Event { get; }
    public abstract void SetButton();
    public abstract bool IsClickable();
    public abstract bool IsVisible();
    public abstract void OnButtonClick();

    protected virtual void Awake()
    {
    }
}
