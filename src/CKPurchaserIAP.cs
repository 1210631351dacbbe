/*
 * Shows and buys one real-money package in the gold shop. Refresh runs on every enable. It looks
 * the package up by PackageId in BerryStoreAssistant, fills in the store price, shows or hides the
 * gold section by goodCount, and rebuilds the reward grid from the package's goods. Those goods
 * are sorted by RewardAssistant priority when that service exists. A click first tells the parent
 * StoreIAP, then a coroutine shows a progress dialog and hands the purchase to
 * BerryStoreAssistant. Its callback updates the UI, counts the purchase and can broadcast removal
 * of this item once maxPurchases is reached. Unity does not serialize Guid, so PackageId
 * round-trips through packageIdString.
 */
using SyleRex.TG;
using SharedCore;
using I2.Loc;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// IAP purchaser.
/// </summary>
public class CKPurchaserIAP : MonoBehaviour,ISerializationCallbackReceiver
{
    public TextMeshProUGUI price;
    public TextMeshProUGUI amount;
    public TextMeshProUGUI optionalPercentBetterText;
    public Button purchaseButton;
    public Transform GoldParent;
    public Transform IconContainer;
    public GameObject NonGoldItemPrefab;
    public Transform NonGoldGridParent;

    [HideInInspector]
    public bool goldOnly = true;

    /// <summary>
    /// Unity does not store this field itself; it is saved and restored through packageIdString by
    /// the serialization callbacks at the end.
    /// </summary>
    public Guid PackageId;
    
    [SerializeField, HideInInspector]
    private string packageIdString;
    
    public int goodCount;
    public int percentBetter;
    
    /// <summary>
    /// Compared with ApiManager's stored purchase count after each success; with 1, the first
    /// successful purchase broadcasts the removal event.
    /// </summary>
    [HideInInspector]
    public int maxPurchases = 1;

    public int SortOrder;

    public string percentMoreLocKey = "Label_More";
    public string SuffixLocalizationKey = string.Empty;
    
    public BaseOperationProviderComponent OperationProvider;

    /// <summary>
    /// Looked up among parent objects in Start when not already set; Purchase calls it directly.
    /// </summary>
    private StoreIAP goldStore;
    
    private void Start() 
    {
        purchaseButton.onClick.AddListener(Purchase);
        
        amount.text = goodCount.ToString();

        if (goldStore == null)
        {
            goldStore = this.GetComponentInParent<StoreIAP>();
        }
    }

    private void OnEnable()
    {
        Refresh();
    }

    private void OnDisable()
    {
    }

    private void Purchase()
    {
        // StoreIAP is notified before the coroutine starts the actual purchase.
        goldStore.StartingPurchase(OperationProvider, PackageId);

        StartCoroutine(DoPurchase());
    }

    private IEnumerator DoPurchase()
    {
        // Worked out before the purchase so the callback can broadcast OnLivesJustBought for
        // packages holding lives or unlimited lives.
        var buyingLives = CheckPackFor(RewardType.unlimited_lives) || CheckPackFor(RewardType.life);

        UIAssistant.main.ShowDialog("GetGoldInProgressDialog");
        InAppPurchaseEventMonitor.CurrentShopType = InAppPurchaseEventMonitor.ShopType.GoldShop;
        
        // Waits one frame after opening the progress dialog before PurchaseIAP is called.
        yield return null;
        // If starting the purchase throws, the error is logged, the UI is told the purchase
        // failed, and the progress dialog is left via ShowPreviousDialog.
        try
        {
            BerryStoreAssistant.main.PurchaseIAP(PackageId, (success) =>
            {
                BerryStoreAssistant.main.UpdateUiWithPurchaseResponse(success, goodCount, PackageId);

                if (success)
                {
                    BerryStoreAssistant.main.SendAnalyticsForGoldShopPurchaseSuccess(PackageId);

                    if (buyingLives)
                    {
                        Messenger.Broadcast("OnLivesJustBought");
                    }

                    // Success and failure both call ShowPreviousDialog, which leaves the progress
                    // dialog opened in DoPurchase.
                    UIAssistant.main.ShowPreviousDialog();

                    // The count is raised before it is read back, so with maxPurchases 2 the
                    // second success reads 2 and removes the item.
                    MonoSingleton<ApiManager>.main.IncrementIAPPurchaseCount(PackageId);
                    if (maxPurchases > 0)   // Presence of item is managed by parent object if maxPurchases is 0
                    {
                        var amount = MonoSingleton<ApiManager>.main.GetIAPPurchaseCount(PackageId);
                        if (amount >= maxPurchases)
                        {
                            Messenger.Broadcast("MessengerEvents.GoldShopRemoveShopItem", this);
                        }
                    }
                }
                else
                {
                    UIAssistant.main.ShowPreviousDialog();
                }
            });
        }
        catch (Exception e)
        {
            Debug.LogException(e);
            BerryStoreAssistant.main.UpdateUiWithPurchaseResponse(false, goodCount);
            UIAssistant.main.ShowPreviousDialog();
        }
    }

    /// <summary>
    /// Returns true if any good in the package maps to the given reward type; a package that cannot
    /// be found logs an error and counts as false.
    /// </summary>
    public bool CheckPackFor(RewardType typ)
    {
        var product = BerryStoreAssistant.main.GetPackage(PackageId);
        if(product == null)
        {
            Log.Error("CKPurchaserIAP hmmm thats odd!");
            return false;
        }
        var goods = product.Value.Goods;
        foreach (var good in goods)
        {
            var t = SkinnableSaleAssistant.GetRewardType(good);
            if(t == typ)
            {
                return true;
            }
        }
        return false;
    }

    public void Refresh()
    {
        if (BerryStoreAssistant.main == null)
        {
            Log.Error("CKPurchaserIAP Refresh() ooops! BerryStoreAssistant is not ready yet, please try again later ;) !!");
            return;
        }
        
        var product = BerryStoreAssistant.main.GetPackage(PackageId);
        if(product == null)
        {
            Log.Error("CKPurchaserIAP obj: " + gameObject.name + " has no sale package ID!!");
            return;
        }
        // Any positive goodCount shows the gold section; zero or negative hides it.
        var hasGold = goodCount > 0 ? true : false;

        string IAPPrice = BerryStoreAssistant.main.GetPriceText(PackageId);

        if (price != null)
        {
            // An empty or missing store price shows N/A.
            price.text = !string.IsNullOrEmpty(IAPPrice) ? IAPPrice : "N/A";
        }

        if (GoldParent != null)
        {
            GoldParent.gameObject.SetActive(hasGold);
        }

        if (NonGoldGridParent != null)
        {
            // init and reset all the prize items to avoid dupes
            for (int i = NonGoldGridParent.childCount; i > 0; --i)
            {
                Destroy(NonGoldGridParent.GetChild(i - 1).gameObject);
            }

            // The percent label is only updated when NonGoldGridParent is assigned.
            if (optionalPercentBetterText != null)
            {
                string percText = string.Empty;
                if (!string.IsNullOrEmpty(percentMoreLocKey))
                {
                    percText = LocalizationManager.GetTermTranslation(percentMoreLocKey);
                    // The {0} placeholder gets percentBetter clamped at 0; with a term such as
                    // "{0}% more" and percentBetter -5, the label reads "0% more".
                    if (!string.IsNullOrEmpty(percText) && percText.Contains("{0}"))
                    {
                        var perc = percentBetter;
                        if (perc < 0)
                        {
                            perc = 0;
                        }
                        percText = percText.Replace("{0}", perc.ToString());
                    }
                }

                // Only a null translation hides the label's parent; an empty key leaves an empty
                // but visible label.
                if (percText == null)
                {
                    optionalPercentBetterText.gameObject.transform.parent.gameObject.SetActive(false);
                }
                else
                {
                    optionalPercentBetterText.text = percText;
                    optionalPercentBetterText.gameObject.SetActive(true);
                }
            }

            var goodsList = product.Value.Goods;

            List<SyleRex.TG.TGGenericInventoryItemAmountPair> itemsVisible = new List<SyleRex.TG.TGGenericInventoryItemAmountPair>();

            itemsVisible = goodsList.ToList();

            if (MonoService<RewardAssistant>.Instance != null)
            {
                // OrderBy is stable, so goods with equal priority keep their package order.
                itemsVisible = itemsVisible.OrderBy(it => MonoService<RewardAssistant>.Instance.GetRewardSortPriority(SkinnableSaleAssistant.GetRewardType(it))).ToList();
            }

            foreach (var item in itemsVisible)
            {
                int delta = item.Amount;
                Guid itemId = item.ItemId;
                var rewardType = SkinnableSaleAssistant.GetRewardType(item);

                Sprite icon = ContentAssistant.main.GetRewardIcon(rewardType.ToString());
                
                if (rewardType == RewardType.undefined || delta <= 0)
                {
                    // Skip undefined rewards and things with a 0 count
                    continue;
                }
                
                // Each reward that passes the check gets a fresh prefab instance, set up through
                // its MiniRewardIcon.
                var nonGoldItem = Instantiate(NonGoldItemPrefab);
                if (nonGoldItem != null)
                {
                    nonGoldItem.SetActive(true);

                    var rewardIcon = nonGoldItem.GetComponent<MiniRewardIcon>();
                    if (rewardIcon != null)
                    {
                        var itemText = "x" + delta;
                        if (MonoService<RewardAssistant>.Instance != null)
                        {
                            // Without RewardAssistant the label falls back to "x" plus the amount,
                            // e.g. x3.
                            itemText = MonoService<RewardAssistant>
                                .Instance
                                .GetItemDescriptionForReward(rewardType, delta, SuffixLocalizationKey);
                        }

                        rewardIcon.SetItemPlusIcon(rewardType, delta, itemText, icon);
                        // Assigning transform.parent keeps the world transform, so scale and
                        // position are reset to fit the grid.
                        nonGoldItem.transform.parent = NonGoldGridParent;
                        nonGoldItem.transform.localScale = Vector3.one;
                        nonGoldItem.transform.localPosition = Vector3.zero;

                        if (MonoService<RewardAssistant>.Instance != null)
                        {
                            // Stored on the icon using the same priority that ordered itemsVisible
                            // above.
                            rewardIcon.sortPriority = MonoService<RewardAssistant>.Instance.GetRewardSortPriority(rewardType);
                        }
                        else
                        {
                            rewardIcon.sortPriority = 0;
                        }
                    }
                }
            }
        }
    }

    #region ISerializationCallbackReceiver implementation

    public void OnBeforeSerialize()
    {
        // Guid.ToString gives the hyphenated form that the Guid constructor below parses back.
        packageIdString = PackageId.ToString();
    }

    public void OnAfterDeserialize()
    {
        try
        {
            // A missing or malformed string throws and is caught; PackageId then keeps the value
            // it already had.
            PackageId = new Guid(packageIdString);
        }
        catch
        {
            Debug.LogErrorFormat("Can't parse \"{0}\" as Guid. ", packageIdString);
        }
    }

    #endregion
}
