/*
 * Counts a label up from zero to the badge collection event's cached points over BarFillDuration
 * seconds. One second after the count ends, it destroys its own object, which releases the waiting
 * level-end task.
 */
using System.Collections;
using SharedCore;
using TMPro;
using UnityEngine;

public class BadgeCollectionLevelEndToast : MonoBehaviour
{
    public TMP_Text label;

    /// <summary>
    /// Never assigned here, so the count always starts at 0.
    /// </summary>
    private int _barFillFrom;
    private int _barFillTo;
    public float BarFillDuration = 1;

    private void OnEnable()
    {
        _barFillTo = 0;

        var evt = BadgeCollectionTournament.GetEvent();
        if (evt != null)
        {
            _barFillTo = evt.CurrentPointsCached;
        }
    }

    public void StartToastSound()
    {
        AudioAssistant.main.ShotDelay("piratesPlunder_toast", 0,1,1);
    }

    public void StartAnimating()
    {
        StartCoroutine(AnimateProgressBar());
    }



    public IEnumerator AnimateProgressBar()
    {
        float time = 0;
        // time is clamped to BarFillDuration, so the last pass uses percent 1; e.g. a duration of
        // 1 with 0.4 s frames gives 0.4, 0.8, then 1.0.
        while (time < BarFillDuration)
        {
            yield return null;
            time += Time.smoothDeltaTime;
            if (time > BarFillDuration)
                time = BarFillDuration;
            float percent = time / BarFillDuration;
            float currentVisual = MathExtensions.Mix(_barFillFrom, _barFillTo, percent);
            label.text = Mathf.RoundToInt(currentVisual).ToString();

            label.SetAllDirty();
        }

        label.text = _barFillTo.ToString();

        Destroy(gameObject, 1);
    }
}
