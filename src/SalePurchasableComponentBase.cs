/*
 * Fills a sale widget's price labels from a purchasable item and then runs the in-app purchase for
 * it. Initialize must succeed first, since it stores the package id and sets OnPurchaseSuccess. A
 * click blocks UI input, shows a progress dialog and asks the store to buy. The store's answer
 * drives OnCallbackReceived, which waits for UI animations and hides the dialog. On success it
 * broadcasts the purchase, runs the caller's callbacks and shows the reward screen; on failure it
 * broadcasts that and shows an error dialog. Subclasses redraw in UpdateView.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Collections.Generic;
using I2.Loc;
using SharedCore;
using TMPro;
using UnityEngine;


// To Be Used In Conjunction With Multi-state SaleUi.
// Method to override: UpdateView
public class SalePurchasableComponentBase : MonoBehaviour
{
	public float PurchasePause;

	public Animation m_Animation;

	public GameObject DisableWhenPurchased; //used to disable purchase controls (cost text and button)
    public Action OnPurchaseSuccess;
	[SerializeField]
	public TextMeshProUGUI _salePriceText;
	[SerializeField]
	protected TextMeshProUGUI _originalPriceText;
	[SerializeField]
	protected TextMeshProUGUI _priceDifferenceText;


	[SerializeField]
	protected string oldPriceCalloutLocKey = "Label_Off";

	protected Guid _packageId;
	protected SkinnableSaleAssistant.PurchasableItem purchasableItem;
	/// <summary>
	/// Set true when DoPurchase starts and back to false by SetPurchaseFlowComplete.
	/// </summary>
	public ReferenceValue<bool> DoingPurchaseFlow = new ReferenceValue<bool>(false);

	private System.Action _purchaseSuccessCallback = null;
	private System.Action _purchaseFailedCallback = null;
    /// <summary>
    /// Returns false, leaving the labels unset, when the item or its IAP product is missing or when
    /// any step of the label setup throws.
    /// </summary>
    public bool Initialize(SkinnableSaleAssistant.PurchasableItem item, System.Action successCallback = null, System.Action failCallback = null)
    {
	    purchasableItem = item;
	    
	    if (purchasableItem == null)
	    {
		    Debug.LogError("SkinnableSaleAssistant.PurchasableItem item is null, cant' update upsale UI");
		    return false;
	    }

	    var packageAsTG = item.IapProduct;
	    if (!packageAsTG.HasValue)
	    {
		    Debug.LogError("SkinnableSaleAssistant item.IapProduct item is null, cant' update upsale UI");
		    return false;
	    }

        _purchaseSuccessCallback = successCallback;
		_purchaseFailedCallback = failCallback;
        // Replaces whatever was assigned before, so each Initialize rebinds the success handler to
        // broadcasting this item's package id.
        OnPurchaseSuccess = new System.Action(PurchaseSuccess);

	    try
	    {
		    _packageId = item.PackageId;

		    _salePriceText.gameObject.SetActive(!String.IsNullOrEmpty(packageAsTG.Value.LocalizedInfo.LocalizedPriceString));
			 _salePriceText.text = packageAsTG.Value.LocalizedInfo.LocalizedPriceString;

			// This calculation reveals original price as well as discounted value
			float oldPriceValue = item.PercentBetter / 100f;
			// PercentBetter may be 0, keep the divisor away from 1
			oldPriceValue = Mathf.Max(0.00001f, oldPriceValue);
			// Example: 399 cents at 20 percent better gives 399 / 0.8 = 498.75 cents, or 4.9875
			// before RoundTo99. At 100 percent the divisor is zero, so the decimal cast throws and
			// the catch returns false.
			decimal originalPriceValue = MathExtensions.RoundTo99((decimal)(packageAsTG.Value.LocalizedInfo.LocalizedPriceCents / (1 - oldPriceValue)) / 100);

			// The original price is shown only when there is a discount, though its text is set
			// either way.
			_originalPriceText.gameObject.SetActive (item.PercentBetter > 0);
			_originalPriceText.text = originalPriceValue.ToString("C", CultureInfo.CurrentCulture);

			//translated
			item.OldPriceCalloutLocalizationKey = oldPriceCalloutLocKey;

			_priceDifferenceText.gameObject.SetActive (true);
			// The localized callout's {0} is replaced by the raw percentage, for example "20".
			_priceDifferenceText.text = LocalizationManager.GetTermTranslation (item.OldPriceCalloutLocalizationKey). Replace ("{0}",item.PercentBetter.ToString ());

		    UpdateView();
		    
		    return true;
	    }
	    catch (Exception err)
	    {
		    Log.Error("Error setting up Sales UI. Dialog hidden. Error: " + err);
		    return false;
	    }
	}

	/// <summary>
	/// Called at the end of a successful Initialize; does nothing here.
	/// </summary>
	protected virtual void UpdateView()
	{
		
	}

	public void PurchaseSuccess()
	{
	    Messenger.Broadcast("SkinnableSaleAssistant.OnProductPurchased_Guid", _packageId);
	}

	public void OnButtonClick(System.Action onCompleted = null)
	{
		Purchase(onCompleted);
    }

    protected void Purchase(System.Action onCompleted = null) 
    {
		// Runs on the store assistant, so the coroutine's lifetime is tied to that object rather
		// than to this widget.
		BerryStoreAssistant.main.StartCoroutine(DoPurchase(onCompleted));
    }

	private void SetPurchaseFlowComplete()
	{
		DoingPurchaseFlow.Value = false;
	}

	public void SetPurchasePause(float pse)
	{
		// Limits the pause to between 0 and 2; OnCallbackReceived only forwards values above 0.
		pse = Mathf.Clamp(pse, 0, 2);
		PurchasePause = pse;
	}

	protected IEnumerator DoPurchase(System.Action onCompleted = null)
	{
		// Input stays blocked until the store answers or PurchaseIAP throws.
		ControlAssistant.main.DisableUIInput ();
		DoingPurchaseFlow.Value = true;
		
	    UIAssistant.main.ShowDialog("GetGoldInProgressDialog");
		yield return null; // wait one frame for dialog to show
		
		// Only the exception path below hands this to the store UI to clear DoingPurchaseFlow.
		var closeAction = new System.Action(SetPurchaseFlowComplete);
		
		try
		{
			BerryStoreAssistant.main.PurchaseIAP(_packageId, purchaseResult =>
			{
				// The result handling runs on the CharmKing singleton, while input and onCompleted
				// are restored at once, before that coroutine's waits finish.
				MonoSingleton<CharmKing>.Instance.StartCoroutine(OnCallbackReceived(purchaseResult));
				ControlAssistant.main.EnableUIInput();
				onCompleted?.Invoke();
			});
		}
		catch (Exception err)
		{
			// A synchronous throw from PurchaseIAP is reported to the store UI as a failed
			// purchase with amount 0.
			Debug.LogException(err);
			BerryStoreAssistant.main.UpdateUiWithPurchaseResponse(false, 0, closeAction);

			ControlAssistant.main.EnableUIInput();
			onCompleted?.Invoke();
		}
	}

    protected IEnumerator OnCallbackReceived(bool success)
    {
        if (PurchasePause > 0)
        {
            BerryStoreAssistant.main.SetPurchasePause(PurchasePause);
        }

        // Hides the progress dialog only after running tweens and animations settle.
        yield return UIAssistant.WaitWhileAnyTweenOrAnimations();

        UIAssistant.main.HideDialog("GetGoldInProgressDialog");
        if (success)
        {
            Debug.Log("purchase success callback");
            // The order is the package broadcast, then the caller's success callback, then another
            // wait for animations, then the reward screen.
            OnPurchaseSuccess?.Invoke();
            _purchaseSuccessCallback?.Invoke();
            yield return UIAssistant.WaitWhileAnyTweenOrAnimations();

            // Rewards are looked up by package id and sorted before display; OnPrizeFlowFinished
            // runs when the reward flow ends.
            var rewards = MonoService<RewardAssistant>.Instance.SortRewardList(SkinnableSaleAssistant.GetBookKeeperRewardsFromPackageID(_packageId));

            MonoService<RewardAssistant>.Instance.DoShowRewardScreen(rewards, RewardAssistant.RewardMoment.DontReward, OnPrizeFlowFinished);
            yield return null;
        }
        else
        {
            Debug.Log("purchase failed callback");
            _purchaseFailedCallback?.Invoke();
            // Failure also broadcasts OnPEFdone, as the end of the success flow does, plus a
            // purchase-fail message.
            Messenger.Broadcast("OnPEFdone");
            Messenger.Broadcast("BerryStoreAssistant.OnPurchaseFail");

            StandardDialog.Show(CkLocalizationManager.OopsTerm, CkLocalizationManager.TransactionFailTerm, false, "OK");
        }
    }

	private void OnPrizeFlowFinished()
	{
		Messenger.Broadcast("OnPEFdone");
		Messenger.Broadcast("MessengerEvents.BerryStoreEventsOnPrizeFlowFinishedForStorePurchase");
	}
}
