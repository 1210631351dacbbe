/*
 * Base class for UI tied to a limited-time event. On enable, it waits until the event services
 * exist and the event's display dependencies are met, then picks the event. While the event has
 * not expired, it calls OnTimerUpdate every half second. On expiry it calls OnFinished, broadcasts
 * the event's finish and hides the UI. Subclasses react through OnTimerUpdate, OnFinished and
 * SetVisible, and SetEventType restarts the whole sequence.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;


public class EventDependUI : MonoBehaviour {
    /// <summary>
    /// Chooses what SetVisible toggles: nothing, this GameObject, or only its direct children.
    /// </summary>
    public enum EnableDisableObjects {
        None,
        Self,
        Children
    }

    /// <summary>
    /// Kept in a field so the timer loop reuses one wait object instead of allocating a new one on
    /// each pass.
    /// </summary>
    WaitForSeconds _halfSeconds = new WaitForSeconds(0.5f);
    public bool AutoDetectEventType;
    public LimitedTimeEventAssistant.EventType EventType;
    LimitedTimeEventAssistant.EventBase _currentEvent;
    public EnableDisableObjects EnableDisable;
    Coroutine _currentAction;

    public bool IsShowTimeForLockedEvents;
    public const string REFRESH_EVENT_TIMER = "REFRESH_EVENT_TIMER";

    protected void OnEnable() {
        // Stops any earlier run so two loops never drive the same UI.
        if (_currentAction != null) {
            StopCoroutine(_currentAction);
        }

        _currentAction = StartCoroutine(InitializeTimerWhenReady());
    }

    IEnumerator InitializeTimerWhenReady() {
        // Polls every frame until both services are registered. If the event is null, the
        // dependency wait is skipped.
        while (!MonoService<ChallengeEventAssistant>.HasInstance() || !MonoService<LimitedTimeEventAssistant>.HasInstance() ||
               MonoService<LimitedTimeEventAssistant>.Instance == null) {
            yield return null;
        }

        LimitedTimeEventAssistant.EventBase evt = MonoService<LimitedTimeEventAssistant>.Instance.GetEvent(EventType);
        if (evt != null) {
            while (!evt.CheckDisplayDependencies()) {
                yield return null;
            }
        }

        // One extra frame passes before DoInit runs.
        yield return null;
        DoInit();
    }

    public void UpdateUIVisibility() {
        InitCurrentEvent();

        if (NeedToDisplay()) {
            SetVisible(true);
        }
    }

    protected virtual bool NeedToDisplay() {
        return _currentEvent != null && UpdateTimer();
    }

    void InitCurrentEvent() {
        // With auto-detect on, the assistant's current event type overrides the serialized one.
        if (AutoDetectEventType) {
            EventType = LimitedTimeEventAssistant.CurrentEventType;
        }

        // For locked events, the event is fetched whether or not it is active. Otherwise only the
        // first active event of the type is used, which may be null and then hides the UI.
        if (IsShowTimeForLockedEvents) {
            _currentEvent = MonoService<LimitedTimeEventAssistant>.Instance.GetEvent(EventType);
        } else {
            _currentEvent = MonoService<LimitedTimeEventAssistant>.Instance.GetFirstActiveEvent(EventType);
        }
    }

    protected void DoInit() {
        InitCurrentEvent();

        if (NeedToDisplay()) {
            _currentAction = StartCoroutine(UpdateTimerUntilFinished());
        } else {
            SetVisible(false);
        }
    }

    protected IEnumerator UpdateTimerUntilFinished() {
        SetVisible(true);
        // Each pass calls UpdateTimer. The first pass that finds the event expired ends the loop
        // without waiting.
        while (_currentEvent != null) {
            if (UpdateTimer()) {
                yield return _halfSeconds;
            } else {
                _currentEvent = null;
            }
        }

        OnFinished();

        // The finish is broadcast on the event fetched again by type, because the tracked one was
        // cleared above.
        LimitedTimeEventAssistant.EventBase activeEvent = MonoService<LimitedTimeEventAssistant>.Instance.GetEvent(EventType);
        if (activeEvent != null) {
            activeEvent.BroadcastEventFinish();
        }

        SetVisible(false);
        _currentAction = null;
    }

    bool UpdateTimer() {
        TimeSpan timeRemaining = _currentEvent.EndDate - DateTime.Now;
        OnTimerUpdate(timeRemaining);
        return !_currentEvent.HasExpired;
    }

    protected virtual void OnTimerUpdate(TimeSpan timeRemaining) {
    }

    protected virtual void OnFinished() {
    }

    protected virtual void SetVisible(bool state) {
        if (EnableDisable == EnableDisableObjects.Self) {
            gameObject.SetActive(state);
        } else if (EnableDisable == EnableDisableObjects.Children) {
            foreach (Transform child in gameObject.transform) {
                child.gameObject.SetActive(state);
            }
        }
    }

    public void SetEventType(LimitedTimeEventAssistant.EventType newEventType) {
        EventType = newEventType;
        if (isActiveAndEnabled) {
            if (_currentAction != null) {
                StopCoroutine(_currentAction);
            }

            _currentAction = StartCoroutine(InitializeTimerWhenReady());
        }
    }
}
