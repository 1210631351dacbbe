using System;
using I2.Loc;
using TMPro;
using UnityEngine;

/// <summary>
/// Label showing the most gold a sale can give: all delivery gold plus the sale's own gold.
/// </summary>
public class DeliveryUIComponentUpToNReward : ModularUIComponent {

    [Space]
    [Tooltip("Up to 415 gold!")]
    public TMP_Text LabelUpToTotalAmount;

    /// <summary>
    /// Term key. When it has no translation, the key text itself becomes the template.
    /// </summary>
    public string I2_LabelUpToTotalAmount;

    SkinnableSaleAssistant.ISkinnableSale _sale;

    void Reset() {
        if (LabelUpToTotalAmount == null) {
            LabelUpToTotalAmount = GetComponent<TMP_Text>();
        }
    }

    public override void Set(object input) {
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

        if (LabelUpToTotalAmount != null) {
            // Compose the text so we can add "Up to 415 gold!" as we would not want to
            // define a completely independent string because we built off an existing
            // string in Localization with "Up to *1 gold" and according to the
            // requirement that the last character be added to the end of the string,
            // it would lead to duplicate translation work and a cumbersome mapping
            // combination that could be confusing for translators.

            string text = string.Empty;
            if (!LocalizationManager.TryGetTermTranslation(I2_LabelUpToTotalAmount, out text)) {
                Debug.LogError("Missing translation for key: " + I2_LabelUpToTotalAmount + " SaleId: " + _sale.SaleId);
                text = I2_LabelUpToTotalAmount;
            }

            // Add all the gold amounts from all the deliveries and the base reward gold and pass
            // it back to be added into the string
            int totalGoldAmount = SkinnableSaleAssistant.GetAccumulativeDeliveryRewardsAmount(_sale) + SkinnableSaleAssistant.GetTotalRewardsOfType(_sale, RewardType.gold);

            // Replace is used instead of string.Format. Only {0} is filled, and any other braces
            // stay literal without throwing.
            text = text.Replace("{0}", totalGoldAmount.ToString());

            LabelUpToTotalAmount.text = text;
        } else {
            Debug.LogError("LabelUpToTotalAmount == null. Please assign in editor. Event: " + _sale.SaleId);
        }
    }

}
