/*
 * Previews the reward pack for a leaderboard rank: a title with the rank, a gold range, a count of
 * the other rewards and a chest picture matching the pack's visual. ShowScreen takes the pack and
 * the rank as its first two inputs. UpdateDialog then refreshes the title, gold block,
 * other-rewards block and chest image in that order. Each title is a localized text whose
 * TemplatePattern is replaced by a number.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class LeaderboardRewardPreviewDialog : DialogPanel
{
    [Header("Leaderboard Reward Preview")]
    [Space]

    [Header("Title")]
    public string    DialogName;
    public TMP_Text  DialogTitle;
    private string   _dialogTitleTempText;

    [Header("Chest Image")]
    public RawImage  ChestImage;


    [Header("Chest Image Bundles")]
    public Texture2D ChestBronze;
    public Texture2D ChestSilver;
    public Texture2D ChestGold;

    [Header("Gold block")]
    [Space]
    public GameObject GoldBlock;
    public TMP_Text   GoldCounter;

    [Header("Additional Rewards")]
    [Space]
    public GameObject AdditionalRewardBlock;
    public  TMP_Text  AdditionalRewardTitle;
    private string    _titleTextLocalizedTemp;

    public string DialogTitleLocalizationkey                    = string.Empty;
    public string AdditionalRewardsAndGoldLocalizatioKey        = string.Empty;
    public string AdditionalRewardsWihoutGoldLocalizatioKey     = string.Empty;
    public string TemplatePattern = "{0}";

    protected RewardPack         _currentReward;
    protected RewardVisual?      _currentChestImageCached;
    private   int                _rank;

    public override void ShowScreen(params object[] input)
    {
        if (input == null)
        {
            return;
        }

        // With fewer than two inputs, the pack and rank from the previous call stay and are drawn
        // again.
        if (input.Length > 1)
        {
            try
            {
                // A non-RewardPack gives null, which UpdateDialog reports and skips.
                _currentReward = input[0] as RewardPack;
                // A null or non-int rank throws here and is logged; the pack has already been
                // replaced, while the rank keeps its old value.
                _rank          = (int)input[1];
            }
            catch (System.Exception e)
            {
                Debug.LogException(e);
            }  
        }
        else
        {
            Debug.LogError("LeaderboardRewardPreviewDialog missing input parameters for ShowScreen");
        }

        UpdateDialog(_currentReward, _rank);
    }

    public virtual void UpdateDialog(RewardPack reward, int rank)
    {
        if (reward == null)
        {
             Debug.LogError("LeaderboardRewardPreviewDialog no reward to display");
             return;
        }

        var rewardList = reward.Rewards;

        UpdateTitle();
        UpdateGoldBlock(rewardList);
        UpdateBoostBlock(rewardList);
        UpdateChestImage(reward);
    }

    public virtual void UpdateTitle()
    {
        DialogTitle.text = GetTitleText();
    }

    protected virtual string GetTitleText()
    {
        // When the lookup gives null the title is empty.
        _dialogTitleTempText = ScriptLocalization.Get(DialogTitleLocalizationkey);

        if(_dialogTitleTempText != null)
        {
            // With pattern "{0}" and rank 3, a text "Top {0}" becomes "Top 3".
            return _dialogTitleTempText.Replace(TemplatePattern, _rank.ToString());
        }

        return string.Empty;
    }

    public virtual void UpdateGoldBlock(System.Collections.Generic.List<RewardData> rewardList)
    {
        int	goldAmout    = 0;
        bool goldIsGiven = false;

        // With several gold entries the last one's amount is used; amounts are not summed.
        for (int rewardIndex = 0; rewardIndex < rewardList.Count; rewardIndex++)
        {
            if(rewardList[rewardIndex].Type == RewardType.gold)
            {
                goldIsGiven = true;
                goldAmout   = rewardList[rewardIndex].Amount;
            }
        }
        
        GoldBlock.SetActive(goldIsGiven);

        if (goldIsGiven)
        {
            GoldCounter.text = GetGoldRewardRangeText(goldAmout);
        }
    }

    public virtual void UpdateBoostBlock(System.Collections.Generic.List<RewardData> rewardList)
    {
        int  otherRewardsCount = 0;
        bool hasGold           = false;
        bool hasOtherRewards   = false;

        // Time-based rewards add 1 each whatever their Amount, and other non-gold rewards add
        // their Amount: two entries of amount 3 plus one time-based entry give 7.
        for (int rewardIndex = 0; rewardIndex < rewardList.Count; rewardIndex++)
        {
            if(rewardList[rewardIndex].Type == RewardType.gold)
            {
                hasGold = true;
            }
            else if (RewardData.IsTimeBasedReward(rewardList[rewardIndex].Type))
            {
                otherRewardsCount++;
            }
            else
            {
                otherRewardsCount     += rewardList[rewardIndex].Amount;
            }
        }

        hasOtherRewards = otherRewardsCount > 0;

        if (AdditionalRewardBlock)
        {
            AdditionalRewardBlock.SetActive(hasOtherRewards);
        }

        // The key depends on whether gold is present, but the number put into it never includes
        // gold.
        var terms = hasGold ? this.AdditionalRewardsAndGoldLocalizatioKey : 
                              this.AdditionalRewardsWihoutGoldLocalizatioKey;
        
        _titleTextLocalizedTemp = ScriptLocalization.Get(terms);

        if(_titleTextLocalizedTemp != null)
        {
            AdditionalRewardTitle.text = _titleTextLocalizedTemp.Replace(TemplatePattern, otherRewardsCount.ToString());
        }
    }

    public void UpdateChestImage(RewardPack reward)
    {
        // Skips the work when the same visual is already shown and a texture is set.
        if (_currentChestImageCached.HasValue               && 
            _currentChestImageCached.Value == reward.Visual &&
            ChestImage.texture             != null)
        {
            return;
        }

        Texture2D chestTexture = null;

        switch (reward.Visual)
        {
            case RewardVisual.bronze_chest:
                chestTexture = ChestBronze;
                break;
            case RewardVisual.silver_chest:
                chestTexture = ChestSilver;
                break;
            case RewardVisual.gold_chest:
                chestTexture = ChestGold;
                break;
            default:
                Debug.LogError("No presentation for reward: " + reward.Visual);
                break;
        }

        if (chestTexture == null)
        {
            Debug.LogError("chestTexture == null");
        }

        // An unknown visual or an unassigned chest field leaves a null texture, which also makes
        // the cache check above fail next time, so the lookup repeats.
        ChestImage.texture          = chestTexture;
        _currentChestImageCached    = reward.Visual;
    }

    public string GetGoldRewardRangeText(int amount)
    {
        // Shows the amount plus or minus 5, with the low end clamped to 1: 20 gives "15-25", 3
        // gives "1-8".
        int minRange = amount - 5;
        int maxRange = amount + 5;

        if (minRange <= 0)
        {
            minRange = 1;
        }

        return minRange + "-" + maxRange;
    }

    public void OnCloseButtonClick()
    {
        UIAssistant.Instance.HideDialog(DialogName, false, true);
    }
}
