using TMPro;
using UnityEngine;

/// <summary>
/// Title built from a localized format. The sale's total gold fills {0} and the delivery duration
/// in whole days fills {1}.
/// </summary>
public class DeliveryUIComponentSummaryDripTitle : ModularUIComponent {

    [Space]
    [Tooltip("50 gold PLUS a daily bonus for 30 days")]
    public TMP_Text LabelTitleDescriptionText;
    /// <summary>
    /// Term key. When the key has no translation, it is also used as the format itself, so it must
    /// keep valid placeholders.
    /// </summary>
    public string I2_LabelTitleDescriptionText = "## {0} gold PLUS a daily bonus for {1} days ##";

    SkinnableSaleAssistant.ISkinnableSale _sale;

    void Reset() {
        if (LabelTitleDescriptionText == null) {
            LabelTitleDescriptionText = GetComponent<TMP_Text>();
        }
    }

    public override void Set(object input) {
        // Input of any other type is ignored, and the previous sale is kept.
        if (input is SkinnableSaleAssistant.ISkinnableSale) {
            _sale = input as SkinnableSaleAssistant.ISkinnableSale;
            SetLabelTitleDescriptionText();
        }
    }

    public override void UpdateUI() {
        SetLabelTitleDescriptionText();
    }

    public void SetLabelTitleDescriptionText() {
        if (_sale == null) {
            Debug.LogError("_sale == null");
            return;
        }

        if (LabelTitleDescriptionText != null) {
            // Compose the text so we can add "PLUS a daily bonus for 30 days" as we would not want to
            // define a completely independent string because we built off the "Fool me *1" to append 
            // to the end of it a dynamically set wrap text of "PLUS a daily bonus for 30 days"

            string text = string.Empty;
            // A missing translation falls back to the key text. The default key still formats
            // correctly because it holds {0} and {1}.
            if (!I2.Loc.LocalizationManager.TryGetTermTranslation(I2_LabelTitleDescriptionText, out text)) {
                Debug.LogError("Missing translation for key: " + I2_LabelTitleDescriptionText + " SaleId: " + _sale.SaleId);
                text = I2_LabelTitleDescriptionText;
            }

            // Set the 50 gold amount portion of the string dynamically
            int totalGoldReward = SkinnableSaleAssistant.GetTotalRewardsOfType(_sale, RewardType.gold);

            // Set the 30 days dynamically
            SkinnableSaleAssistant.DeliveryDurationData data = SkinnableSaleAssistant.GetDeliveryDuration(_sale);
            if (LabelTitleDescriptionText == null) {
                Debug.LogError("LabelTitleDescriptionText == null");
                return;
            }

            // For example, 50 gold over 30 days gives "## 50 gold PLUS a daily bonus for 30 days
            // ##". Duration.Days drops partial days. Multiplier fills {2} when a translation uses
            // it. Any placeholder above {2} makes string.Format throw a FormatException.
            LabelTitleDescriptionText.text = string.Format(
                text,                 // "## {0} gold PLUS a daily bonus for {1} days ##";
                totalGoldReward,      // {0} -> "50",
                data.Duration.Days,   // {1} -> "30"
                data.Multiplier       // {2}
            );
        } else {
            Debug.LogError("LabelTitleDescriptionText == null. Please assing in editor. Event: " + _sale.SaleId);
        }
    }

}
