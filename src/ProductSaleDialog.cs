using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using I2.Loc;
using JetBrains.Annotations;
using Sirenix.OdinInspector;
using SharedCore;
using UnityEngine;
using SyleRex.TG;

/// <summary>
/// Handles interaction and initialization of in-game sales.
///
/// Sales game objects are under segregated into prefabs to allow for different sales configurations.
/// </summary>
public class ProductSaleDialog : SkinnableDialogParams
{
	/// <summary>
	/// Queue name string; anything that enqueues multi-sale image update animations must use this
	/// exact value.
	/// </summary>
	public const string OnMultiSaleImageUpdateAnimationsQueue = "SaleUi.OnMultiSaleImageUpdateAnimationsQueue";

	[Space]
	[SerializeField] protected int RowLength = 4;
	[Header("Dialog setup")]
	[Space]
	[SerializeField] protected GameObject IconRewardPrefab;
	[SerializeField] protected string goldLocKey = "Label_Gold";

	[Header("Icon rows")]

	[SerializeField] protected GameObject RowForGold;
	[SerializeField] protected GameObject[] nonGoldRewardsContainers;
	public FrameGatedButton[] FrameGatedChildren;

	[Header("Operations")]
	[Space]
	public string ShopButtonLockoutRequestMessage = "RequestShopButtonLockout";
	public string ShopButtonUnlockRequestMessage = "RequestShopButtonUnlock";
	public float ShopButtonLockoutTimeoutDuration = 10;
	public int DelayShopAutoCloseOperationPriority;
	public SalePurchasableComponentBase SaleProduct;

	[SerializeField] FlowQueueParallelComponent QueueHandler;

	protected SkinnableSaleAssistant.PurchasableItem _purchasableItem = null;
	[SerializeField] protected IAPCompleteOperation iapOperation;
	/// <summary>
	/// True while no FlowQueue operation is running; set false on queue start and true again on
	/// completion.
	/// </summary>
	bool _operationsFinishedFlag = true;

	[Header("UX")]

	public float AYSAnimainDuration = 0.5f;
	public Animation AreYouSureAnimationControler;

	public string AreYouSureAnimationName = "UpsellOffer_AYS";    		// defined in the main clip
	public string AreYouSureDefaultAnimationName = "UpsellOffer_Intro";	// defined in the main clip

	/// <summary>
	/// False shows the intro state; true means the "are you sure" step is showing, so the next
	/// decline forfeits the offer.
	/// </summary>
	bool _isAYSView = false;

	[Header("Text formats")]

	public bool ShowGoldText;

	public string DialogName = "UpsellOfferDialog";

	System.Action _purchaseSuccessCallback = null;
	System.Action _purchaseFailedCallback = null;
	System.Action _purchaseForfeitedCallback = null;

	/// <summary>
	/// Unity calls Reset in the editor, so the gated buttons get collected as soon as the component
	/// is added.
	/// </summary>
	void Reset()
	{
		GetDependencies();
	}

	void Start()
	{
		GetDependencies();

		if (QueueHandler != null)
		{
			// Subscriptions are never removed, so every button stays locked from queue start until
			// the queue completes.
			QueueHandler.GetOperator().OnStartQueue += () =>
			{
				RequestSaleButtonLockout();
				_operationsFinishedFlag = false;
			};

			QueueHandler.GetOperator().OnCompleted += () =>
			{
				RequestSaleButtonUnlock();
				_operationsFinishedFlag = true;
			};
		}
	}

	protected virtual void OnEnable()
	{
		// Every reopen returns to the intro state, so the are-you-sure step is always shown again
		// before a decline goes through.
		ResetDialogToDefault();
		// Purchases close this dialog only after the prize flow ends; the listener is removed in
		// OnDisable to match.
		Messenger.AddListener("MessengerEvents.BerryStoreEventsOnPrizeFlowFinishedForStorePurchase", CloseDialog);
	}

	protected virtual void OnDisable()
	{
		Messenger.RemoveListener("MessengerEvents.BerryStoreEventsOnPrizeFlowFinishedForStorePurchase", CloseDialog);
	}

	private void ResetDialogToDefault()
	{
		_isAYSView = false;

		SkinnableSaleAssistant.AreYouSureWasShown = false;
		AreYouSureAnimationControler.Play(AreYouSureDefaultAnimationName);
	}

	protected bool rewardsInit = false;

	// default params:
	//		input[0] - purchasableItem (or null if getting from SkinnableSaleAssistant.nextRandomSale)
	//		input[1] - success callback
	//		input[2] - fail callback
	//		input[3] - forfeit callback
	public override void ShowScreen(params object[] input)
	{
		// A wrong type in any input slot throws InvalidCastException; the dialog then skips
		// product setup and analytics.
		try
		{
			if (input.Length > 0)
			{
				_purchasableItem = (SkinnableSaleAssistant.PurchasableItem)input[0];
			}

			if (input.Length > 1)
			{
				_purchaseSuccessCallback = (System.Action)input[1];
			}

			if (input.Length > 2)
			{
				_purchaseFailedCallback = (System.Action)input[2];
			}
			
			if (input.Length > 3)
			{
				_purchaseForfeitedCallback  = (System.Action)input[3];
			}
		}
		catch(Exception e)
		{
			Debug.LogException(e);
			return;
		}

		// With no input, _purchasableItem keeps its previous value, which may be null;
		// SetSaleProducts logs and stops in that case.
		SetSaleProducts(_purchasableItem);

		SubmitShopViewOpportunityAnalytics();
	}

	private void GetDependencies()
	{
		if (FrameGatedChildren == null || FrameGatedChildren.Length == 0)
		{
			FrameGatedChildren = transform.GetComponentsInChildren<FrameGatedButton>(true);
		}
	}

	/// <summary>
	/// Callbacks must be set before this call, because they are handed to SaleProduct here.
	/// </summary>
	protected void SetSaleProducts(SkinnableSaleAssistant.PurchasableItem purchasableItem)
	{
		if (purchasableItem == null)
		{
			Debug.LogError($"{nameof(purchasableItem)} == null");
			return;
		}

		if (SaleProduct == null)
		{
			Debug.LogError("SaleProducts == null. Prefab is not configured correctly for event ");
			return;
		}

		SaleProduct.Initialize(purchasableItem, _purchaseSuccessCallback, _purchaseFailedCallback);
		SetRewardItems();
	}

	/// <summary>
	/// Returns the first assigned container with fewer than RowLength children, so rows fill in
	/// order; null when all are full.
	/// </summary>
	GameObject GetNonGoldRewardRow()
	{
		for(int i = 0; i < nonGoldRewardsContainers.Length; i++)
		{
			if(nonGoldRewardsContainers[i] != null && nonGoldRewardsContainers[i].transform.childCount < RowLength)
			{
				return nonGoldRewardsContainers[i];
			}
		}
		return null;
	}

	public void SetRewardItems()
	{
		// this may be re-called multiple times (taunts, etc), but the item contents shouldn't change
		if (rewardsInit || !RowForGold || !IconRewardPrefab)
		{
			return;
		}

		// All rows start hidden; a row is shown only once a reward is placed in it.
		RowForGold.SetActive(false);
		for(int i = 0; i < nonGoldRewardsContainers.Length; i++)
		{
			if (nonGoldRewardsContainers[i] != null)
			{
				nonGoldRewardsContainers[i].SetActive(false);
			}
		}

		List<RewardData> packageRewards = _purchasableItem != null ? _purchasableItem.GetPackageRewards() : null;

		if(packageRewards != null)
		{
			var rewards = MonoService<RewardAssistant>.Instance.SortRewardList(packageRewards);
			
			foreach (var reward in rewards)
			{
				// Gold has its own row; with several gold rewards, the last one's text wins.
				if(reward.Type == RewardType.gold)
				{
					var gold = RowForGold.GetComponentInChildren<TMPro.TextMeshProUGUI>();
					gold.text = GetGoldAmountFormatLabel(reward);
					RowForGold.SetActive(true);
				}
				else
				{
					GameObject icon = GetNonGoldRewardRow();
					if(icon)
					{
						GameObject IconInstance = icon.InstantiateChild(IconRewardPrefab, false, true);
						GenericRewardItem newitem = IconInstance.GetComponent<GenericRewardItem>();
						newitem.SetItem(reward);
						icon.SetActive(true);
					}
					else
					{
						Debug.LogError("Can't find row to spawn non gold icon item. Probably there are more items then supported by UI");
					}
					
				}
			}

			// Set only when rewards exist, so a null reward list lets a later call try again.
			rewardsInit = true;
		}
		else
		{
			Debug.LogError("Can't display _purchasableItem.GetPackageRewards() as they are null. Is it intended?");
		}
	}

	protected virtual string GetGoldAmountFormatLabel(RewardData reward)
	{
		string amount = reward.Amount.ToString();

		if (ShowGoldText)
		{
			// The localized term is expected to hold a "{0}" placeholder for the amount, e.g. "{0}
			// Gold" with 500 gives "500 Gold".
			return LocalizationManager.GetTermTranslation (goldLocKey).Replace ("{0}", amount);
		}
		else
		{
			return string.Format("x{0}", amount);
		}
	}

	public void CloseDialog()
	{
		Log.Message("CloseDialog button pressed");
		UIAssistant.main.HideDialog(DialogName, false, true);
	}

	public void RequestSaleButtonLockout()
	{
		if (FrameGatedChildren != null)
		{
			foreach (var gatedButton in FrameGatedChildren)
			{
				// -1 is passed as the lock duration, so the lock lasts until the matching
				// unregister under the same key.
				gatedButton.RegisterLockRequest(childButtonLockoutKey, -1f);
			}
		}
		// The shop lockout carries a timeout, so shop buttons are freed even if no unlock message
		// ever arrives.
		Messenger.Broadcast(ShopButtonLockoutRequestMessage, ShopButtonLockoutTimeoutDuration);
	}

	public void RequestSaleButtonUnlock()
	{
		if (FrameGatedChildren != null)
		{
			foreach (var gatedButton in FrameGatedChildren)
			{
				gatedButton.UnregisterLockRequest(childButtonLockoutKey);
			}
		}
		Messenger.Broadcast(ShopButtonUnlockRequestMessage);
	}

	private const string childButtonLockoutKey = "ChildButtonLockout";

	public void OnDecline_ButtonClick()
	{
		// Two-step decline: the first press shows the are-you-sure step and the second press
		// forfeits the offer.
		if (_isAYSView)
		{
			OnForfeitOffer_ButtonClick();
			Messenger.Broadcast("MessengerEvents.UpsellOfferOnUpsellOfferDeclined");
		}
		else
		{
			OnNoThanks_ButtonClick();
			_isAYSView = true;
		}
	}

	void OnNoThanks_ButtonClick()
	{
		if(AreYouSureAnimationControler == null)
		{
			Debug.LogError("Upsale dialog, can't play AYS animation as AreYouSureAnimationControler is not assigned");
			CloseDialog();
			return;
		}
		
		AreYouSureAnimationControler.Play(AreYouSureAnimationName);
		// Input is blocked while the are-you-sure animation runs, so a quick double tap can't
		// forfeit by accident.
		ControlAssistant.main.DisableUIInputFor(AYSAnimainDuration);
	}

	void OnForfeitOffer_ButtonClick()
	{
		_purchaseForfeitedCallback?.Invoke();

		// Null clears the flag; false is used on dialog reset and true or false before a purchase.
		SkinnableSaleAssistant.AreYouSureWasShown = null;
		CloseDialog();
	}

	public void OnPurchase_ButtonClick()
	{
		if(SaleProduct == null)
		{
			Debug.LogError("Can't purchase offer SaleProduct is null");
			return;
		}
		
		// The dialog closes before the purchase starts; the purchase coroutine runs on
		// BerryStoreAssistant, so it keeps going after this object is disabled.
		CloseDialog();

		System.Action closeAction = () => {
				SkinnableSaleAssistant.AreYouSureWasShown = null;
		};
		
		// Records whether the purchase came from the are-you-sure step; closeAction clears it once
		// the purchase call completes.
		SkinnableSaleAssistant.AreYouSureWasShown = _isAYSView;
		SaleProduct.OnButtonClick(closeAction);
	}

	void SubmitShopViewOpportunityAnalytics()
	{
		// sale is always sent as null; only offerPackages can carry data.
		SkinnableSaleAssistant.ISkinnableSale sale = null;
		IList<TGPackage?> offerPackages = null;

		if (_purchasableItem != null)
		{
			if (_purchasableItem.IapProduct != null)
			{
				offerPackages = new List<TGPackage?> { _purchasableItem.IapProduct.Value };
			}
		}
		else
		{
			Debug.LogError($"[{nameof(SubmitShopViewOpportunityAnalytics)}] {nameof(_purchasableItem)} is null, analytics event will be empty.");
		}

		MonoService<AnalyticsAssistant>.Instance.RegisterEventMonitor<PaymentOpportunityViewEventMonitor>(
			PaymentOpportunityViewEventMonitor.PaymentOpportunityViewEventArgs.Create(
				offerPackages, sale));
	}
}
