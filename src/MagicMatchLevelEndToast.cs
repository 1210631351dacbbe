/*
 * Counts a label up from zero to the Magic Match event's cached points over BarFillDuration
 * seconds. It plays the end-toast sound as the count starts and finishes on the exact point total.
 */
using System.Collections;
using SharedCore;
using TMPro;
using UnityEngine;

public class MagicMatchLevelEndToast : MonoBehaviour
{
    public TMP_Text label;

    /// <summary>
    /// Left at its default of 0, so the count starts from zero.
    /// </summary>
    private int _barFillFrom;
    private int _barFillTo;
    public float BarFillDuration = 1;

    private void OnEnable()
    {
        _barFillTo = 0;

        var evt = MagicMatchTournament.GetEvent();
        if (evt != null)
        {
            _barFillTo = evt.CurrentPointsCached;
        }
    }

    public void StartAnimating()
    {
        AudioAssistant.main.ShotDelay("sfx_end_toast", 0,1,1);
        StartCoroutine(AnimateProgressBar());
    }



    public IEnumerator AnimateProgressBar()
    {
        float time = 0;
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

        // Writes the exact total once the loop is done, overriding the last rounded frame value.
        label.text = _barFillTo.ToString();
    }
}
