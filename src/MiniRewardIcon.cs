/*
 * Displays one compact reward entry, a sprite plus an amount string already formatted by the
 * caller, and keeps the raw type and amount in private fields.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MiniRewardIcon : MonoBehaviour
{
	public Image imageSprite;

	public TextMeshProUGUI AmountLabel;

	[HideInInspector]
	public int sortPriority;

	private RewardType typeReward;

	private int rewardAmount;
	
	public void SetItemPlusIcon(RewardType type, int amount, string formattedAmount, Sprite icon)
	{
		typeReward = type;
		rewardAmount = amount;
		imageSprite.sprite = icon;
		AmountLabel.text = formattedAmount;
	}
}
