/*
 * Shows charm bracelet progress after a level. On enable it sets the icon for the current
 * interval, a "+N" callout for the charms gained this session, and the bar at its start value.
 * StartAnimating then moves the label and bar toward the target value over BarFillDuration
 * seconds.
 */
using System.Collections;
using System.Collections.Generic;
using SharedCore;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CharmBraceletToast : MonoBehaviour
{
    public Image icon;
    public Slider progressBar;
    public TextMeshProUGUI label;
    public TextMeshProUGUI calloutNumber;

    private ProgressDetails details;

    /// <summary>
    /// Charm targets passed to CharmBraceletButton.GetIconForCurrentInterval to choose the icon.
    /// </summary>
    public List<CharmBraceletButton.CharmIcon> CharmIcons = new List<CharmBraceletButton.CharmIcon>()
    {
        new CharmBraceletButton.CharmIcon{target = "piece_bean"},
        new CharmBraceletButton.CharmIcon{target = "piece_butterfly" },
        new CharmBraceletButton.CharmIcon{target = "piece_cloud" },
        new CharmBraceletButton.CharmIcon{target = "piece_crystal" },
        new CharmBraceletButton.CharmIcon{target = "piece_honey" },
        new CharmBraceletButton.CharmIcon{target = "piece_feather" },
        new CharmBraceletButton.CharmIcon{target = "piece_mushroom" },
    };

    public float BarFillDuration = 1;


    private void OnEnable()
    {
        icon.sprite = CharmBraceletButton.GetIconForCurrentInterval(CharmIcons);

        calloutNumber.text = "+" + SessionAssistant.TemporaryCharmCollectionCount;

        // Cached so that the animation uses the same start, target and max as the first frame
        // shown.
        details = CharmBraceletChallengeDialog.GetProgressDetails();
        SetCollectedLabelAndProgressBar(details.StartVisual, details.Max);
    }

    public void StartAnimating()
    {
        StartCoroutine(AnimateProgressBar());
    }



    public IEnumerator AnimateProgressBar()
    {
        float time = 0;
        // The loop ends after the pass in which time reaches BarFillDuration, so a zero or
        // negative duration leaves the start values in place.
        while (time < BarFillDuration)
        {
            yield return null;
            time += Time.smoothDeltaTime;
            if (time > BarFillDuration)
                time = BarFillDuration;
            float percent = time / BarFillDuration;
            float currentVisual = MathExtensions.Mix(details.StartVisual, details.TargetVisual, percent);

            SetCollectedLabelAndProgressBar(currentVisual, details.Max);
        }
    }

    public void SetCollectedLabelAndProgressBar(float current, int max)
    {
        // The label truncates and the bar does not: current 7.6 with max 20 shows "7/20" and a bar
        // value of 0.38.
        label.text = ((int)current).ToString() + "/" + max;
        progressBar.value = (current / max);
    }
}
