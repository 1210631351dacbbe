/*
 * Fills a reward icon prefab. It sets the amount label text from RewardAssistant and shows only
 * the child icon whose configured type matches the reward. An icon flagged for a custom amount
 * label can carry the amount inside its own text by replacing the {X} token, and then the shared
 * label is hidden. The single-icon subclass only writes the prefix and amount to the label.
 */
using TMPro;
using UnityEngine;

public class GenericRewardItem : MonoBehaviour {
	public TextMeshProUGUI AmountLabel;
	public RewardItemIcon[] Icons;
	private RewardType _type;
	private const string _customAmount = "{X}";
	/// <summary>
	/// Passed to RewardAssistant to choose the suffix of the description text.
	/// </summary>
	public string SuffixLocalizationKey;
	public string AmountPrefix = "x";
	
	public virtual void SetItem(RewardData reward)
	{
		this.SetItem(reward.Type, reward.Amount);
	}

	public virtual void SetItem(RewardType type, int amount)
	{
		this._type = type;
		if (this.AmountLabel)
		{
			this.AmountLabel.gameObject.SetActive(true);
			this.AmountLabel.text = MonoService<RewardAssistant>.Instance.GetItemDescriptionForReward(type, amount, this.SuffixLocalizationKey);
		}
		else
		{
			Debug.LogError("AmountLabel is null");
		}
		for (int i = 0; i < this.Icons.Length; i++)
		{
			if (this.Icons[i].RewardIcon != null)
			{
				RewardItemIcon rewardItemIcon = this.Icons[i];
				RewardType iconType = rewardItemIcon.Type;
				// Every icon is toggled, so icons of other types end up hidden.
				bool isRewardType = iconType == this._type;
				rewardItemIcon.RewardIcon.SetActive(isRewardType);
				if (isRewardType && rewardItemIcon.UseCustomAmountLabel)
				{
					TextMeshProUGUI textMeshProUGUI = rewardItemIcon.RewardIcon.GetComponent<TextMeshProUGUI>();
					if (textMeshProUGUI == null)
					{
						textMeshProUGUI = rewardItemIcon.RewardIcon.GetComponentInChildren<TextMeshProUGUI>();
					}
					// Example: text "Win {X}!" with amount 5 becomes "Win 5!", and the shared
					// label is hidden.
					if (textMeshProUGUI != null && textMeshProUGUI.text.ToUpper().Contains("{X}"))
					{
						textMeshProUGUI.text = textMeshProUGUI.text.Replace("{X}", amount.ToString());
						this.AmountLabel.gameObject.SetActive(false);
					}
				}
			}
			else
			{
				Debug.LogError("Icons[i].RewardIcon == null");
			}
		}
	}
}





public class GenericRewardItemSingleIcon : GenericRewardItem
{
	/// <summary>
	/// Writes only the label, with no icon toggling or RewardAssistant description, and does not
	/// record the type.
	/// </summary>
	public override void SetItem(global::RewardType type, int amount)
	{
		AmountLabel.text = AmountPrefix + amount;
	}
}
