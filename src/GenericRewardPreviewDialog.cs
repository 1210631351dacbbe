/*
 * Previews a reward set. ShowScreen takes the set from the first input argument, and UpdateDialog
 * fills the title, a gold block showing an approximate amount range, and a count of additional
 * rewards under a localized heading. The update steps are virtual, so subclasses can replace any
 * block.
 */
using I2.Loc;
using UnityEngine;
using TMPro;

public class GenericRewardPreviewDialog : DialogPanel
{
	[Header("Leaderboard Reward Preview")]
	[Space]
	[Header("Title")]
	public string DialogName;
	public TMP_Text DialogTitle;

	[Header("Gold block")]
	[Space]
	public GameObject GoldBlock;
	public TMP_Text GoldCounter;
	
	[Header("Additional Rewards")]
	[Space]
	public GameObject AdditionalRewardBlock;
	public TMP_Text AdditionalRewardTitle;
	public string AdditionalRewardsAndGoldLocalizatioKey = string.Empty;
	public string AdditionalRewardsWihoutGoldLocalizatioKey = string.Empty;
	public string TemplatePattern = "{0}";
	private string _titleTextLocalizedTemp;

	protected RewardData.RewardSet _rewards;

	public override void ShowScreen(params object[] input)
	{
		if (input == null)
			return;

		if (input.Length > 0)
		{
            // If the cast fails, the exception is logged and _rewards keeps whatever it held
            // before, which UpdateDialog then still uses.
            try
            {
                _rewards = (RewardData.RewardSet) input[0];
            }
            catch (System.Exception e)
            {
                Debug.LogException(e);
            }
		}
		else
		{
			Debug.LogError("GenericRewardPreviewDialog missing input parameters for ShowScreen");
		}
		
		UpdateDialog(_rewards);
	}

	public virtual void UpdateDialog(RewardData.RewardSet reward)
	{
		UpdateTitle(reward);
		UpdateGoldBlock(reward);
		UpdateBoostBlock(reward);
	}

	public virtual void UpdateTitle(RewardData.RewardSet reward)
	{
		DialogTitle.text = reward.LocalizedName;
	}

	public virtual void UpdateGoldBlock(RewardData.RewardSet rewardList)
	{
		var goldAmount = 0;
		var haveGold = false;
		// When several gold rewards are present, only the last one's amount is shown.
		foreach (var reward in rewardList.Rewards)
		{
			if (reward.Type == RewardType.gold)
			{
				haveGold = true;
				goldAmount = reward.Amount;
			}
		}

		GoldBlock.SetActive(haveGold);

		if (haveGold)
		{
			GoldCounter.text = GetGoldRewardRangeText(goldAmount);
		}
	}

	public virtual void UpdateBoostBlock(RewardData.RewardSet rewardList)
	{
		var boostsCount = 0;
		var haveGold = false;
		var haveBoosts = false;
		
		foreach (var reward in rewardList.Rewards)
		{
			if (reward.Type == RewardType.gold)
			{
				haveGold = true;
			}
			else if (RewardData.IsTimeBasedReward(reward.Type))
			{
				 //singleTime boosts: hot streak, bronc peppers...
                 boostsCount+=1;
            }
			else
            {
                // Example: gold, two time-based rewards and one reward with Amount 3 give a count
                // of 5; gold itself is never counted.
                boostsCount += reward.Amount;
            }
        }

	    haveBoosts = boostsCount > 0;

		if(AdditionalRewardBlock)
			AdditionalRewardBlock.SetActive(haveBoosts);

		// The heading key depends on whether gold is present; a null lookup leaves the previous
		// heading text in place.
		var key = haveGold ? AdditionalRewardsAndGoldLocalizatioKey : AdditionalRewardsWihoutGoldLocalizatioKey;
		_titleTextLocalizedTemp = I2.Loc.ScriptLocalization.Get(key);
		if (_titleTextLocalizedTemp != null)
		{
			AdditionalRewardTitle.text = _titleTextLocalizedTemp.Replace(TemplatePattern, boostsCount.ToString());
		}
	}

	public string GetGoldRewardRangeText(int amount)
	{
		// Examples: 100 shows 95-105; 3 gives a lower bound of -2, which is raised to 1, so the
		// text is 1-8.
		var a = amount-5;
		var b = amount+5;

		if (a <= 0)
			a = 1;

		return a + "-" + b;
	}

	public void OnCloseButtonClick()
	{
		// ShownAsPopup decides which UIAssistant hide call receives DialogName.
		if (ShownAsPopup)
		{
			UIAssistant.Instance.HidePopup(DialogName);
		}
		else
		{
			UIAssistant.Instance.HideDialog(DialogName, false, true);
		}
	}
}
