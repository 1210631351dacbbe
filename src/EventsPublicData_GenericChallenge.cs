/*
 * Display data with one fixed sprite; priority, type and sprite come from serialized fields,
 * whatever event is passed.
 */
using UnityEngine;

public class EventsPublicData_GenericChallenge : EventsPublicData {
    [SerializeField] Sprite _sprite;
    
    public override int Priority(LimitedTimeEventAssistant.EventBase eventBase) {return _priority;}
    public override Sprite Sprite(LimitedTimeEventAssistant.EventBase eventBase) { return _sprite; }
    public override LimitedTimeEventAssistant.EventType EventType => _eventType;
}
