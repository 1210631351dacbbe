/*
 * Counts down to a delivery's AvailableAt time on a text label. Set stores the target time and
 * marks the timer live. Update calls UpdateUI every frame, which redraws at most about once a
 * second; when the time is reached, it broadcasts OnTimerFinished and stops through TimerFinished.
 */
using System;
using TMPro;
using UnityEngine;

public class DeliveryTimer : ModularUIComponent {
    public static string OnTimerFinished = "OnTimerFinished";

    [SerializeField] TMP_Text _timer;
    [SerializeField] bool DisableExpired;

    DateTime _nextDelivery = DateTime.MaxValue;

    bool _isSet;

    /// <summary>
    /// Unity calls Reset when the component is added or reset in the editor, so the label defaults
    /// to a text component on the same object.
    /// </summary>
    void Reset() {
        if (_timer == null) {
            _timer = GetComponent<TMP_Text>();
        }
    }

    void Update() {
        UpdateUI();
    }

    public override void Set(object input) {
        _isSet = true;
        var delivery = input as BookkeeperDeliveryHelper.DeliveryInfo;
        if (delivery != null) {
            _nextDelivery = delivery.AvailableAt;
            UnityEngine.Debug.Log("[DeliveryTimer] Set timer AvailableAt " + delivery.AvailableAt + " delivery: " + delivery.PackageId);
            // The object is activated only for a future time. A past time leaves its active state
            // unchanged, but the timer still counts as set.
            if ((_nextDelivery - DateTime.UtcNow).TotalSeconds > 0) {
                gameObject.SetActive(true);
                UpdateUI();
            }
        }
    }

    float _lastTimerUpdateTimestamp;
    public override void UpdateUI() {
        if (!_isSet) {
            return;
        }

        if ((Time.realtimeSinceStartup - _lastTimerUpdateTimestamp) > 1.0f) {
            // An unset or default date skips the countdown and finishes at the next redraw.
            if (_nextDelivery != DateTime.MinValue && _nextDelivery != default(DateTime)) {
                _timer.gameObject.SetActive(true);
                var difference = _nextDelivery - DateTime.UtcNow;
                _timer.text = difference.ToSummaryString("LTLE_TIMER_36HOUR", "LTLE_TIMER_MORE", 48);
                if (difference.TotalSeconds <= 0) {
                    SharedCore.Messenger.Broadcast(OnTimerFinished);
                    TimerFinished();
                }
            } else {
                TimerFinished();
            }
            _lastTimerUpdateTimestamp = Time.realtimeSinceStartup;
        }
    }

    void TimerFinished() {
        if (DisableExpired) {
            _timer.gameObject.SetActive(false);
        } else {
            _timer.text = TimeSpan.Zero.ToString();
        }
        // Clearing _isSet makes UpdateUI return early until Set is called again, so the finish
        // broadcast fires once per Set.
        _isSet = false;
    }
}
