/*
 * Holds references to one offer button's Button, cost label and cost icon.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using I2.Loc;

public class RewardOfferBannerButton : MonoBehaviour {
    public Button OfferButton;
    public TextMeshProUGUI CostLabel;
    public Image CostIcon;
}
