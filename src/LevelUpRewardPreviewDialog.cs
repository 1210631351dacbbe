/*
 * Shows a preview of a level-up chest reward. ShowScreen takes the chest type, the level to reach
 * and an optional close callback, then fills the localized label and picks the chest sprite. The
 * Let's Go button hides the dialog by name.
 */
using System;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class LevelUpRewardPreviewDialog : DialogPanel
{
    public TMPro.TextMeshProUGUI ReachLevelLabel;
    public Image ChestPlaceholder;
    public Sprite BronzeSprite;
    public Sprite SilverSprite;
    public Sprite GoldSprite;
    public string LevelPattern = "{0}";
    public string Targeti2Keys = "LUC_RewardPreview_Description";
    private int _levelToComplete;
    private PrizeBoxType _prizeBoxType;

    public override void ShowScreen(params object[] input)
    {
        // Chest type and level are read only when both are present; with a single item, nothing is
        // updated.
        if (input.Length > 1)
        {
            _prizeBoxType = (PrizeBoxType)input[0];
            _levelToComplete = (int)input[1];
            UpdateTargetText();
            LoadPlaceholderImage(_prizeBoxType);
        }
        if (input.Length > 2)
        {
            Action action = input[2] as Action;
            // A third item that is not an Action is ignored, and the existing onClosed is kept.
            if (action != null)
            {
                onClosed = action;
            }
        }
    }

    public void UpdateTargetText()
    {
        string template = LocalizationManager.GetTermTranslation(Targeti2Keys);
        if (template != null)
        {
            // LevelPattern is replaced literally. For example, "Reach level {0}" with level 12
            // becomes "Reach level 12".
            ReachLevelLabel.text = template.Replace(LevelPattern, _levelToComplete.ToString());
        }
    }

    private void LoadPlaceholderImage( PrizeBoxType chestType )
    {
        switch(chestType)
        {
            case PrizeBoxType.PrizeBoxChestBronze:
            {
                ChestPlaceholder.overrideSprite = BronzeSprite;
            } break;
            case PrizeBoxType.PrizeBoxChestSilver:
            {
                ChestPlaceholder.overrideSprite = SilverSprite;
            } break;
            case PrizeBoxType.PrizeBoxChestGold:
            {
                ChestPlaceholder.overrideSprite = GoldSprite;
            } break;
            default:
            {
                // An unknown type leaves the previous sprite in place.
                Debug.LogError("Can't show chest of type: " + chestType);
            }
            break;
        }
    }

    public void OnLetsGoClicked()
    {
        UIAssistant.Instance.HideDialog("LevelUpChallengeRewardPreview");
    }
}
