/*
 * Sells a life refill or a boost for in-game currency from a UI button. OnEnable reads the price,
 * and for boosts also the quantity, from the JALDATIX.Config singleton into seedsCount and
 * goodCount and writes them to the price and amount labels. Purchase refuses a life when lives are
 * full, records analytics and currency use when BerryStoreAssistant says the reward can be
 * granted, then calls GrantReward and closes the popup or returns to the previous dialog if it
 * succeeded. With closeAfterPurchase set, the click listener is removed for the purchase and put
 * back on every path that leaves the dialog open.
 */
using SyleRex.TG;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Boost or Life purchaser.
/// </summary>
public class CKPurchaser : MonoBehaviour
{
    public TextMeshProUGUI price;
    public TextMeshProUGUI amount;
    public Button purchaseButton;
    public int seedsCount = 0;
    public string goodId;
    public Boost.Type myBoostType;
    public int goodCount;
    public bool isPopup;
    public bool closeAfterPurchase = true;
    
    private void Awake()
    {
        if (purchaseButton)
        {
            purchaseButton.onClick.AddListener(Purchase);
        }
        
        SetPriceText();
    }

    private void OnEnable()
    {
        // Removing before adding keeps a single Purchase listener, since Awake may already have
        // added one and OnEnable runs on every re-enable.
        purchaseButton.onClick.RemoveListener(Purchase);
        purchaseButton.onClick.AddListener(Purchase);
        
        if (goodId == "life")
        {
            seedsCount = MonoSingleton<JALDATIX.Config>.Instance.itemPrices.life_refill;
        }
        else if (Boost.GoodIdIsBoost(goodId))   // a boost good
        {
            // If the config has no data for myBoostType, the seedsCount and goodCount set in the
            // inspector are kept.
            var data = MonoSingleton<JALDATIX.Config>.Instance.GetBoostData(myBoostType);
            if (data != null)
            {
                seedsCount 	= data.purchase_price;
                goodCount	= data.purchase_quantity;
            }
        }
        
        SetPriceText();
    }

    private void SetPriceText()
    {
        if (price)
        {
            price.text = seedsCount.ToString();
        }
        
        if (amount)
        {
            amount.text = "x" + goodCount;
        }
    }

    public void Purchase()
    {
        if (closeAfterPurchase)
        {
            purchaseButton.onClick.RemoveListener(Purchase);
        }
        
        // The listener is restored before the dialog is shown, so the button still works after
        // this refusal.
        if (goodId == "life" && ApiManager.IsLifeMaxedOut())
        {
            if (closeAfterPurchase)
            {
                purchaseButton.onClick.AddListener(Purchase);
            }
            
            StandardDialog
                .Show(CkLocalizationManager.OopsTerm, CkLocalizationManager.LivesAlreadyFullTerm, false, "OK", null);
            return;
        }
        
        // Analytics and currency-use totals are recorded only when CanGrantReward accepts
        // seedsCount; GrantReward below is called either way.
        if (BerryStoreAssistant.main.CanGrantReward(seedsCount))
        {
            if (goodId == "life")
            {
                MonoService<AnalyticsAssistant>.Instance.RegisterEventMonitor<LivesRefillEventMonitor>();
                TGTraits.Economy.LivesCurrencyUse = TGTraits.Economy.LivesCurrencyUse + seedsCount;
            }
            else if (Boost.GoodIdIsBoost(goodId)) // a boost good
            {
                MonoService<AnalyticsAssistant>.Instance.RegisterEventMonitor<BoostEventMonitor>(
                    BoostEventMonitor.BoostEventArgs.Create(
                        CharmKingEventMonitor.EventActionType.Buy,
                        Boost.GetType(goodId), goodCount, seedsCount));
                TGTraits.Economy.BoostsCurrencyUse = TGTraits.Economy.BoostsCurrencyUse + seedsCount;
            }
        }

        // The result decides what happens next: true closes the popup or dialog, false re-arms the
        // button.
        var finishedGood = BerryStoreAssistant.main.GrantReward(seedsCount, goodId, goodCount);
        
        if (closeAfterPurchase)
        {
            if (finishedGood)
            {
                if (isPopup)
                {
                    UIAssistant.main.HideCurrentPopup();
                }
                else
                {
                    UIAssistant.main.ShowPreviousDialog();
                }
            }
            else
            {
                purchaseButton.onClick.AddListener(Purchase);
            }
        }
    }
}
