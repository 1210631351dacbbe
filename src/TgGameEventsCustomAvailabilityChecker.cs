/*
 * Decides whether a TG game event may be enrolled, based on the event's event_type string.
 * Registered predicates for that type are ANDed, and types listed in the inspector are blocked
 * unless they have predicates that all pass. The check takes a TGGameEvent and returns a bool,
 * matching TGGameEvents.CustomAvailabilityChecking.
 */
using SyleRex.TG;
using System;
using System.Collections.Generic;

public class TgGameEventsCustomAvailabilityChecker : RuntimeScriptableObject
{
    [UnityEngine.SerializeField]
    [UnityEngine.Tooltip("Event Types which will use the custom check predicate to determine enrollment")]
    List<LimitedTimeEventAssistant.EventType> _expectedEventTypes = new List<LimitedTimeEventAssistant.EventType>();
    readonly Dictionary<LimitedTimeEventAssistant.EventType, List<Func<TGGameEvent, bool>>> _eventCustomAvailabilityChecks = new Dictionary<LimitedTimeEventAssistant.EventType, List<Func<TGGameEvent, bool>>>();

    public void RegisterEventCustomAvailabilityCheck(LimitedTimeEventAssistant.EventType eventType, Func<TGGameEvent, bool> check)
    {
        // Lists are created lazily per type, and registering the same delegate twice keeps one
        // copy.
        if (!_eventCustomAvailabilityChecks.ContainsKey(eventType))
        {
            _eventCustomAvailabilityChecks[eventType] = new List<Func<TGGameEvent, bool>>();
        }

        List<Func<TGGameEvent, bool>> typeChecks = _eventCustomAvailabilityChecks[eventType];

        if (!typeChecks.Contains(check))
        {
            typeChecks.Add(check);
        }
    }

    public bool CustomAvailabilityCheck(TGGameEvent tgEvent)
    {
        bool result = true;
        string eventTypeString;

        if (!tgEvent.TryGetString("event_type", out eventTypeString, string.Empty))
        {
            // Return true if we cannot parse an event type, just avoiding null reference and letting the deeper code do the parsing and type checking.
            return result;
        }

        LimitedTimeEventAssistant.EventType eventType = LimitedTimeEventAssistant.EventBase.Parse<LimitedTimeEventAssistant.EventType>(eventTypeString);

        // Listed types start as unavailable, so a listed type with no registered predicates is
        // rejected.
        if (_expectedEventTypes.Contains(eventType))
        {
            // AND everything only in this block
            result = false;
        }

        // Unlisted types with no predicates stay available. For example, listed type A with
        // predicates returning true and false ends false, while an unlisted, unregistered type B
        // yields true.
        if (_eventCustomAvailabilityChecks.Count > 0)
        {
            if (!_eventCustomAvailabilityChecks.ContainsKey(eventType))
            {
                return result;
            }

            List<Func<TGGameEvent, bool>> typeChecks = _eventCustomAvailabilityChecks[eventType];

            if (typeChecks.Count > 0)
            {
                result = true;
                foreach (Func<TGGameEvent, bool> check in typeChecks)
                {
                    if (check == null)
                    {
                        Log.Error(string.Format("Null game event enrollment predicate for event type: {0}", eventType));
                        return false;
                    }

                    // &= does not short-circuit, so every predicate runs even after one has
                    // failed; a null predicate ends the check with false at once.
                    result &= check.Invoke(tgEvent);
                }
            }
        }

        return result;
    }
}
