/*
 * Serialized asset with an event's display data: priority, event type and name localization key.
 * Priority and Sprite take the event, so subclasses can vary them per event; the base sprite is
 * null.
 */
using UnityEngine;

public class EventsPublicData : ScriptableObject {
    [SerializeField]protected int _priority;
    [SerializeField]protected LimitedTimeEventAssistant.EventType _eventType;
    [SerializeField]protected string _eventNameLocalizationKey;

    public virtual int Priority(LimitedTimeEventAssistant.EventBase eventBase) {return _priority;}
    public virtual Sprite Sprite(LimitedTimeEventAssistant.EventBase eventBase) { return null; }
    public virtual LimitedTimeEventAssistant.EventType EventType => _eventType;
    public string EventNameLocalizationKey { get { return _eventNameLocalizationKey;}}
}
