/*
 * Adds to the sale view a gold total across the sale's deliveries, written as "x" followed by the
 * sum after the base view updates. Per-reward gold is formatted as "x" followed by the amount, or
 * "x0" for a null reward.
 */
using UnityEngine;

public class DeliverySalePurchasableComponent : SalePurchasableComponent {

    [Header("Delivery data")]
    [Space]
    [SerializeField]
    protected TMPro.TextMeshProUGUI _deliveryGoldAmount;

    protected override void UpdateView() {
        base.UpdateView();

        SetDeliveryGoldAmountLabel();
    }

    void SetDeliveryGoldAmountLabel() {
        if (_deliveryGoldAmount == null) {
            UnityEngine.Debug.LogError("Please assing _deliveryGoldAmount property on DeliverySalePurchasableComponent, for sale: " + sale.SaleId);
            return;
        }

        int sumOfDeliveriesPerType = SkinnableSaleAssistant.GetSumOfDeliveriesPerType(sale, RewardType.gold);
        _deliveryGoldAmount.text = "x" + sumOfDeliveriesPerType;
    }

    protected override string GetGoldAmountFormatLabel(RewardData reward) {
        if (reward == null) {
            return "x0";
        }

        return "x" + reward.Amount.ToString();
    }
}
