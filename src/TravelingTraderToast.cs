/*
 * Shows the level-end trader progress bar. On enable it reads the balance recorded at level start,
 * the current balance and the current chest's cost; StartAnimating then plays a sound and moves
 * the bar and label from the start value to the balance over BarFillDuration seconds.
 */
using System.Collections;
using SharedCore;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TravelingTraderToast : MonoBehaviour
{
    public TMP_Text label;
    public Scrollbar ProgressBar;
    public float BarFillDuration = 1f;

    private int _barFillFrom;
    private int _barFillTo;
    private int _chestCost;

    private void OnEnable()
    {
        _barFillTo = 0;
        _chestCost = 0;
        var traveling_trader_event = MonoService<LimitedTimeEventAssistant>.Instance.GetFirstActiveEvent(LimitedTimeEventAssistant.EventType.TravelingTrader) as TravelingTraderEvent; 
        if (traveling_trader_event != null)
        {
            _barFillFrom = traveling_trader_event.LevelStartCachedCollectedBadges;
            _barFillTo = traveling_trader_event.CurrentProgressData.CollectedBadges;
            TravelingTraderEvent.ChestData chest = traveling_trader_event.GetCurrentChestData();
            if (chest != null) _chestCost = chest.Cost;
            // Bar size is balance divided by cost, e.g. 40 against 100 gives 0.4 and the label
            // "40/100".
            ProgressBar.size = (float)_barFillFrom / _chestCost;
            label.text = _barFillFrom + "/" + _chestCost;
        }
    }

    public void StartAnimating()
    {
        AudioAssistant.main.ShotDelay("tte_sfx_end_toast", 0);
        StartCoroutine(AnimateProgressBar());
    }

    public IEnumerator AnimateProgressBar()
    {
        float time = 0.0f;
        while (time < BarFillDuration)
        {
            yield return null;
            time += Time.smoothDeltaTime;
            
            // Clamping makes the last step land exactly on percent 1.
            if(time > BarFillDuration)
            {
                time = BarFillDuration;
            }

            float percent = time / BarFillDuration;
            float progress = MathExtensions.Mix(_barFillFrom, _barFillTo, percent);
            ProgressBar.size = progress / _chestCost;
            label.text = Mathf.RoundToInt(progress) + "/" + _chestCost;

            label.SetAllDirty();
        }
        // The final values are set again after the loop, so the bar ends exactly on the balance.
        ProgressBar.size = (float)_barFillTo / _chestCost;
        label.text = _barFillTo + "/" + _chestCost;
    }
}
