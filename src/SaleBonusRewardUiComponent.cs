/*
 * Shows the bonus reward of a multi-product sale and grants it once every product is bought. On
 * start it binds to the parent sale carousel and either shows a single reward's icon and text or
 * enables a preview button for several rewards; it can also grow the parent's height. While
 * enabled, it answers the sale's animation-queue message by adding its operation provider's
 * operation to that queue. CheckBonusReward and OnPefDone both end in the shared AnimFinished
 * broadcast that SaleCompleteOperation waits for.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using I2.Loc;
using SharedCore;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SaleBonusRewardUiComponent : MonoBehaviour
{
    public SkinnableSaleMultipleProductsCarousel SaleUi;
    public BaseOperationProviderComponent OperationProvider;
    public Button ChestPreviewButton;
    public Image RewardImage;
    public TMPro.TextMeshProUGUI RewardText;
    public Animator anim;
    public int ExpandParentUiHeight = 0;

    public string LocStringPreviewTitle = "Sale_Incentive_Bonus_Reward";

    public bool IsMultiProdSale()
    {
        // True only with more than one bonus reward; a single reward counts as not multi.
        bool ret =SaleUi && SaleUi.HasBonusReward && SaleUi.HasBonusReward && SaleUi.BonusReward.Count > 1;

        return ret;
    }

    void Start()
    {
        if (SaleUi == null)
        {
            SaleUi=GetComponentInParent<SkinnableSaleMultipleProductsCarousel>();
        }

        if (anim == null)
        {
            anim = GetComponent<Animator>();
        }

        // Picks the layout: several rewards get the preview button, while one reward has its icon
        // and description shown directly.
        bool eqoreqtw = IsMultiProdSale();

        if (ChestPreviewButton)
            ChestPreviewButton.enabled = eqoreqtw;

        if (RewardImage && !eqoreqtw && SaleUi != null)
        {
            // The icon is looked up by the name of the reward type.
            RewardImage.sprite = ContentAssistant.main.GetRewardIcon(SaleUi.BonusReward[0].Type.ToString());

            int amt = SaleUi.BonusReward[0].Amount;

            if (RewardText != null)
                RewardText.text = MonoService<RewardAssistant>.Instance.GetItemDescriptionForReward(SaleUi.BonusReward[0].Type, amt);
        }
        else if (RewardText != null)
        {
            RewardText.text = string.Empty;
        }

        StartCoroutine(ExpandCheck());
    }

    IEnumerator ExpandCheck()
    {
        // Waits one frame before resizing.
        yield return null;

        if (ExpandParentUiHeight > 0 && SaleUi != null)
        {
            RectTransform rect = (RectTransform)SaleUi.gameObject.transform;

            var qsize = rect.sizeDelta;

            // For example, a 600x400 parent with ExpandParentUiHeight 120 becomes 600x520. A value
            // of zero or less skips the resize.
            qsize.y += ExpandParentUiHeight;

            rect.sizeDelta = qsize;

            // A frame passes before the store is told, so it sees the new size.
            yield return null;

            var shop = GetComponentInParent<StoreIAP>();

            if (shop != null)
            {
                shop.OnExpandRectTransform();
            }
        }
    }

    private void Reset()
    {
        // Unity calls Reset in the editor when the component is added or reset, which prefills
        // SaleUi from the parents.
        SaleUi = GetComponentInParent<SkinnableSaleMultipleProductsCarousel>();
    }

    void OnEnable()
    {
        // Must match the RemoveListener in OnDisable exactly, type arguments included, or the
        // handler stays registered.
        Messenger.AddListener<SkinnableSaleAssistant.ISkinnableSale, FlowQueueBaseComponent>("SaleUi.OnMultiSaleImageUpdateAnimationsQueue", ReactToOnSalePurchaseSuccessAnimationsQueue);
    }

    private void OnDisable()
    {
        Messenger.RemoveListener<SkinnableSaleAssistant.ISkinnableSale, FlowQueueBaseComponent>("SaleUi.OnMultiSaleImageUpdateAnimationsQueue", ReactToOnSalePurchaseSuccessAnimationsQueue);
    }

    private void ReactToOnSalePurchaseSuccessAnimationsQueue(SkinnableSaleAssistant.ISkinnableSale sale, FlowQueueBaseComponent queueHandler)
    {
        if (OperationProvider)
        {
            // Nothing is queued when no provider is assigned.
            queueHandler.AddOperation(OperationProvider.GetOperation);
        }
    }



    public void OnAnimSetCollected(int numCollected)
    {
        if (anim == null)
        {
            anim = GetComponent<Animator>();
        }

        if (anim != null)
        {
            // Drives the animator's integer parameter "Count".
            anim.SetInteger("Count", numCollected);
        }
    }

    public void OnAnimationTrigger(string trigger)
    {
        if (!string.IsNullOrEmpty(trigger) && anim != null)
        {
            anim.SetTrigger(trigger);
        }
    }


    public void ShowRewardPreview()
    {
        string locTitle = string.Empty;

        if (!string.IsNullOrEmpty(LocStringPreviewTitle))
        {
            locTitle = LocalizationManager.GetTermTranslation(LocStringPreviewTitle);
        }
            
        if (string.IsNullOrEmpty(locTitle))
        {
            locTitle = "Reward Preview";
        }

        // The popup shows the full BonusReward list under the localized title, or under "Reward
        // Preview" when the term is missing or empty.
        UIAssistant.Instance.ShowPopup("GenericRewardPreviewPopup", new RewardData.RewardSet { LocalizedName = locTitle, Rewards = SaleUi.BonusReward });



        MonoService<AnalyticsAssistant>.Instance.RegisterEventMonitor<RewardPreviewEventMonitor>(new object[] { RewardPreviewEventMonitor.RewardPreviewEventMonitorEventArgs.Create(SaleUi.GetSaleId(), RewardPreviewEventMonitor.RewardSource.MultiSaleOfferIncentive) });
    }


    private void GrantRewardViaPEF()
    {
        List<RewardData> Rewards = SaleUi.BonusReward;
        // Both branches show the same reward screen and differ only in what they log. An empty
        // list shows nothing, so OnPefDone never fires.
        if (Rewards.Count == 1)
        {
            Log.Message("Got Single Reward" + Rewards[0].Type.ToString() + ":" + Rewards[0].Amount);

            MonoService<RewardAssistant>.Instance.DoShowRewardScreen(Rewards, RewardAssistant.RewardMoment.DontReward, OnPefDone);
        }

        else if (Rewards.Count > 1)
        {
            foreach (var v in Rewards)
            {
                Log.Message("Got Multi Reward" + v.Type.ToString() + ":" + v.Amount);
            }

            MonoService<RewardAssistant>.Instance.DoShowRewardScreen(Rewards, RewardAssistant.RewardMoment.DontReward, OnPefDone);
        }
    }

    public bool CheckBonusReward()
    {
        int purchasedSoFar = SaleUi.GetPurchasedCount();
        int maxPurchases = SaleUi.GetMaxPurchases();

        // For example, with a maximum of 3 purchases the bonus is granted on the third. A sale
        // with a maximum of 1 never grants here.
        if (maxPurchases > 1 && purchasedSoFar == maxPurchases) //MSS is complete
        {
            GrantRewardViaPEF();
            return true;
        }

        // With no bonus to grant, AnimFinished is broadcast at once, so a waiting
        // SaleCompleteOperation moves on.
        Messenger.Broadcast(EndAnimStateBroadcastBehavior.OnExitAnimStateBroadcastString);
       
        return false;
    }

    public void UpdateBonusPurchasedCount()
    {
        SaleUi.UpdateBonusPurchasedCount();
    }

    void OnPefDone()
    {
        Log.Message("Rewards granted, Ui PEF Animation done OK.");

        // Tells a waiting SaleCompleteOperation that the reward screen has closed.
        Messenger.Broadcast(EndAnimStateBroadcastBehavior.OnExitAnimStateBroadcastString);
    }
}
