/*
 * Keeps the charm bracelet map button's icon and label in step with the charm bracelet event,
 * refreshing when enabled and whenever either charm bracelet message fires. The icon is found by
 * matching the event's current charm key against the CharmIcons list. The label shows either the
 * session's temporary charm count or the progress inside the current interval, measured from that
 * interval's lower threshold.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CharmBraceletButton : ChallengeEventMapButton
{
    [System.Serializable]
    public class CharmIcon
    {
        /// <summary>
        /// Compared exactly with the event's CurrentCharmKey; a key with no matching entry yields
        /// no sprite.
        /// </summary>
        public string target;
        public Sprite icon;
    }

    /// <summary>
    /// Show celebration + while adjust animation(mouse up).
    /// </summary>
    public bool ShowAdded = false;

    public Image charmIcon;

    public TextMeshProUGUI label;

    /// <summary>
    /// These defaults carry no sprite, so each icon has to be assigned in the Inspector or the
    /// lookup returns null.
    /// </summary>
    public List<CharmIcon> CharmIcons = new List<CharmIcon>()
    {
        new CharmIcon() { target = "piece_bean" },
        new CharmIcon() { target = "piece_butterfly" },
        new CharmIcon() { target = "piece_cloud" },
        new CharmIcon() { target = "piece_crystal" },
        new CharmIcon() { target = "piece_honey" },
        new CharmIcon() { target = "piece_feather" },
        new CharmIcon() { target = "piece_mushroom" }
    };

    public void OnEnable()
    {
        // Refreshes right away so the button is correct before any message arrives.
        UpdateIconAndText();
        SharedCore.Messenger.AddListener("CharmBracelet.Updated", UpdateIconAndText);
        SharedCore.Messenger.AddListener("CharmBraceletStarted", UpdateIconAndText);
    }

    public void OnDisable()
    {
        // Unsubscribes in step with OnEnable so a disabled button stops reacting to event updates.
        SharedCore.Messenger.RemoveListener("CharmBracelet.Updated", UpdateIconAndText);
        SharedCore.Messenger.RemoveListener("CharmBraceletStarted", UpdateIconAndText);
    }

    /// <summary>
    /// List.Find returns the first entry whose target matches, so duplicate targets resolve to the
    /// earlier one; a missing event or missing match returns null.
    /// </summary>
    public static Sprite GetIconForCurrentInterval(List<CharmIcon> CharmIcons)
    {
        var ce = MonoService<LimitedTimeEventAssistant>.Instance.GetEvent(LimitedTimeEventAssistant.EventType.CharmBracelet) as CharmBraceletEvent;

        if (ce == null)
        {
            Debug.LogError("activeEvent == null");
            return null;
        }

        var selectedIcon = ce.CurrentCharmKey;

        var target = CharmIcons.Find(i => i.target == selectedIcon);

        if (target != null)
        {
            return target.icon;
        }
        return null;
    }

    public void UpdateIconAndText()
    {
        var ce = MonoService<LimitedTimeEventAssistant>.Instance.GetEvent(EventType) as ChallengeEvent;

        if (ce == null)
        {
            Debug.LogError("activeEvent == null");
            return;
        }

        int currentId = ce.GetCurrentIntervalID();

        //Case I - Show current available charm, even only added/adusted and not collected, from session
        if (charmIcon)
        {
            var icon = GetIconForCurrentInterval(CharmIcons);

            if (icon == null)
            {
                Debug.LogError("Sprite for current interval is null");
                // Returning here also skips the label update below.
                return;
            }
            charmIcon.sprite = icon;
        }
        else
        {
            Debug.LogError("charmIcon == null");
        }


        if (label)
        {
            // Case I - Show

            if (ShowAdded)
            {
                // Added mode shows the running session count, for example "x3".
                label.text = "x" + SessionAssistant.TemporaryCharmCollectionCount.ToString();
            }
            else
            {
                List<int> thresholds = ce.GetIntervalThresholds();
                // Interval 0 starts at 0, and later intervals start at the previous threshold;
                // with thresholds [10, 25, 45], currentId 2, 30 collected and Intervals[2].Value
                // of 20, the label reads "5/20".
                int current = currentId > 0 ? thresholds[currentId - 1] : 0;
                int end = ce.Intervals[currentId].Value;
                int collectedLabelOffset = ce.GetCollected() - current;
                label.text = collectedLabelOffset + "/" + end;
            }
        }
    }

    public override void SetButton()
    {
        // The object is deactivated first, so it stays hidden unless base.SetButton turns it back
        // on.
        gameObject.SetActive(false);
        base.SetButton();
    }
}
