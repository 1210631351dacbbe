/*
 * Shows the player's level, their progress toward the next level in owned styles, and a meter, and
 * switches between a regular view and a level-up view. Redraw is the single entry point. It runs
 * on enable and on each of three Messenger events, and it recomputes the labels, the view toggle
 * and the meter, in that order, from LevelUpManager and StylesAssistant. The level-up button hands
 * control to the game flow by requesting the state stored in ClaudeLevelUpStateData.
 */
using System;
using SharedCore;
using SharedCore.FiniteStateMachine;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CollectionClaudeLevelUpBlock : MonoBehaviour
{
    private const string _logPrefix = "[CollectionClaudeLevelUpBlock]";

    public TMP_Text ClaudeLevel;
    public TMP_Text ClaudeStyleProgressLabel;
    public TMP_Text ClaudeDisplayLevel;

    [Header("Meter")]
    public Scrollbar StyleMeter;

    [Header("View states")]
    public GameObject RegularView;
    public GameObject LevelUpView;

    [Header("States")]
    public StateData ClaudeLevelUpStateData;

    [Header("Labels")]
    public string ClaudeLevelI2Template = "{0}";
    public string ClaudeLevelI2 = "## Level {0} ##";

    /// <summary>
    /// Subscriptions follow enable, so a hidden block does no redraws. The immediate Redraw brings
    /// the block up to date with anything that changed while it was disabled.
    /// </summary>
    private void OnEnable()
    {
        Messenger.AddListener("NewStyleEquipped", Redraw);
        Messenger.AddListener("NewStyleRewarded", Redraw);
        Messenger.AddListener("MessengerEvents.LevelUpManager.OnUpgradeReceived", Redraw);

        Redraw();
    }

    /// <summary>
    /// Removes exactly the three handlers added in OnEnable. The event names must stay in step with
    /// those, or stale callbacks stay registered.
    /// </summary>
    private void OnDisable()
    {
        Messenger.RemoveListener("NewStyleEquipped", Redraw);
        Messenger.RemoveListener("NewStyleRewarded", Redraw);
        Messenger.RemoveListener("MessengerEvents.LevelUpManager.OnUpgradeReceived", Redraw);
    }

    public void Redraw()
    {
        UpdateLabels();
        UpdateBlockViews();
        UpdateMeterFillValue();
    }

    private void UpdateLabels()
    {
        string receivedDataLabel = MonoService<LevelUpManager>.Instance.ReceivedUpgradesForUI.ToString();
        int currentNumberOfOwnedStyles = MonoService<StylesAssistant>.Instance.GetNumOwnedStyles();

        int currentThreshold = MonoService<LevelUpManager>.Instance.GetCurrentThreshold();
        // When the current threshold is not positive, the owned count stands in for it. Example:
        // owned 7 and previous 5 reads "2/2"; with a current threshold of 10 the same numbers read
        // "2/5".
        if (currentThreshold <= 0)
        {
            currentThreshold = currentNumberOfOwnedStyles;
        }
        int prevousThreshold = MonoService<LevelUpManager>.Instance.GetPreviousThreshold();

        int currentStylesProgress = currentNumberOfOwnedStyles - prevousThreshold;
        int totalStylesForLevel = currentThreshold - prevousThreshold;

        string progressLabelValue = string.Format("{0}/{1}", currentStylesProgress, totalStylesForLevel);
        ClaudeStyleProgressLabel.text = progressLabelValue;

        // The term name doubles as the fallback text, so with no translation the label shows
        // ClaudeLevelI2 itself, with ClaudeLevelI2Template replaced by the received-upgrade count.
        // Both level labels get the same string.
        string levelFromI2 = I2.Loc.LocalizationManager.GetTermTranslation(ClaudeLevelI2, ClaudeLevelI2);
        string claudeLevelValue = levelFromI2.Replace(ClaudeLevelI2Template, receivedDataLabel);
        ClaudeLevel.text = claudeLevelValue;
        ClaudeDisplayLevel.text = claudeLevelValue;
    }

    private void UpdateBlockViews()
    {
        if (!RegularView)
        {
            Log.Error(_logPrefix, "Please assign RegularView in inspector");
            return;
        }
        if (!LevelUpView)
        {
            Log.Error(_logPrefix, "Please assign LevelUpView in inspector");
            return;
        }

        // Exactly one of the two views is active at a time.
        bool isUpgradeClaimable = MonoService<LevelUpManager>.Instance.IsUpgradeClaimable();
        RegularView.SetActive(!isUpgradeClaimable);
        LevelUpView.SetActive(isUpgradeClaimable);
    }

    private void UpdateMeterFillValue()
    {
        if (!StyleMeter)
        {
            Log.Error(_logPrefix, "Please assign StyleMeter in inspector");
            return;
        }

        // The numerator is floored at 0 and the span at 1, so the ratio never divides by zero.
        // Unlike the label, a non-positive current threshold is not replaced by the owned count
        // here. Example: owned 7, previous 5, current 10 gives 2/5 = 0.4; current 0 gives span
        // max(1, -5) = 1, and 2/1 is clamped to 1.
        float valueToDisplay = Mathf.Max(0, MonoService<StylesAssistant>.Instance.GetNumOwnedStyles() - MonoService<LevelUpManager>.Instance.GetPreviousThreshold());
        float totalLevelCount = Mathf.Max(1, MonoService<LevelUpManager>.Instance.GetCurrentThreshold() - MonoService<LevelUpManager>.Instance.GetPreviousThreshold());

        float finalFillValue = Mathf.Clamp01(valueToDisplay / totalLevelCount);
        // The scrollbar's size serves as the meter's fill amount.
        StyleMeter.size = finalFillValue;
    }

    public void OnButtonClick_LevelUp()
    {
        if (ClaudeLevelUpStateData == null)
        {
            Log.Error(_logPrefix, "_claudeLevelUpState is null. can't show claude level up screen");
            return;
        }
        GameFlowAssistant.RequestStateChange(ClaudeLevelUpStateData.UniqueId);
    }
}
