/*
 * Shows an event countdown on a text label, built on EventDependUI's timer loop. A remaining time
 * of up to HoursForDayCountText hours is written as hours:minutes:seconds. Longer spans use a
 * localized days term with the day count inserted, and that text is cached until the count
 * changes. A REFRESH_EVENT_TIMER message carrying this timer's event type re-runs the event
 * lookup.
 */
using System;
using UnityEngine;

public class EventTimer : EventDependUI {
    public TMPro.TMP_Text timerLabel;

    int _daysLeftTemp;
    string _currentDaysCachedText;
    string _singleDayTranslationCached;
    public int HoursForDayCountText = 48;

    int _currentDaysLeftCached = -1;
    public string SingleDayLocalizationString = "LTLE_TIMER_36HOUR";
    public string MultipleDaysLocalizationString = "LTLE_TIMER_MORE";


    const string _hoursTimerFormat = "{0}:{1}:{2}";
    const string _leadingZerosFormat = "00.##";
    static string _zeroTimerString = "00:00:00";

    public bool DisableTimer;

    public bool IsSetGameObjectActive = true;

    /// <summary>
    /// This method hides the base one rather than overriding it, so base.OnEnable must be called
    /// here to start the wait-and-init coroutine.
    /// </summary>
    protected void OnEnable() {
        base.OnEnable();
        SharedCore.Messenger.AddListener<LimitedTimeEventAssistant.EventType>(REFRESH_EVENT_TIMER, OnRefresh);
    }

    protected void OnDisable() {
        SharedCore.Messenger.RemoveListener<LimitedTimeEventAssistant.EventType>(REFRESH_EVENT_TIMER, OnRefresh);
    }

    private void OnRefresh(LimitedTimeEventAssistant.EventType et) {
        if (et == EventType) {
            DoInit();
        }
    }

    /// <summary>
    /// Limits the search for a child named Timer to one attempt per component, even when it fails.
    /// </summary>
    bool tryFindOnce = false;

    void UpdateTimerLabel(string time) {
        if (DisableTimer) {
            return;
        }
        if (timerLabel == null && !tryFindOnce) {
            tryFindOnce = true;
            var tr = transform.FindDeep("Timer");
            if (tr) {
                timerLabel = tr.GetComponent<TMPro.TMP_Text>();
            }
        }
        if (timerLabel != null)
            timerLabel.text = time;
    }

    protected override void OnTimerUpdate(TimeSpan timeRemaining) {
        UpdateTimerLabel(ToTimerString(timeRemaining, SingleDayLocalizationString, MultipleDaysLocalizationString));
    }

    protected override void OnFinished() {
        UpdateTimerLabel(_zeroTimerString);
    }

    public void ManualInitTimerTime(TimeSpan timeRemaining) {
        string time = ToTimerString(timeRemaining, "LTLE_TIMER_36HOUR", "LTLE_TIMER_MORE");
        UpdateTimerLabel(time);
    }

    string ToTimerString(TimeSpan timeRemaining, string singleDayLocalizationString = "LTLE_TIMER_36HOUR", string multipleDaysLocalizationString = "LTLE_TIMER_MORE") {
        if (timeRemaining.TotalSeconds <= 0) {
            return _zeroTimerString;
        }

        if (timeRemaining.TotalHours <= HoursForDayCountText) {
            // Hours include whole days and are not zero-padded, while minutes and seconds are
            // padded to two digits. Example: 1 day 3 h 5 min 9 s gives "27:05:09", and 2 h 5 min 9
            // s gives "2:05:09".
            return string.Format(
                _hoursTimerFormat,
                (timeRemaining.Days * 24) + timeRemaining.Hours,
                timeRemaining.Minutes.ToString(_leadingZerosFormat),
                timeRemaining.Seconds.ToString(_leadingZerosFormat)
            );
        }
        // Partial days round up. Example: 50 hours is about 2.08 days and shows 3.
        _daysLeftTemp = (int)Mathf.Ceil((float)timeRemaining.TotalDays);
        // The translation lookup and placeholder replacement run only when the rounded day count
        // differs from the cached one.
        if (_currentDaysLeftCached != _daysLeftTemp) {
            _currentDaysLeftCached = _daysLeftTemp;
            _currentDaysCachedText = I2.Loc.LocalizationManager.GetTermTranslation(multipleDaysLocalizationString).Replace("{[DAY_COUNT]}", _currentDaysLeftCached.ToString());
        }

        return _currentDaysCachedText;
    }

    protected override void SetVisible(bool state) {
        // With IsSetGameObjectActive off, the base loop never changes visibility.
        if (IsSetGameObjectActive) {
            base.SetVisible(state);
        }
    }
}
