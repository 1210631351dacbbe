/*
 * Dialog for one style. ShowScreen takes the style and an optional purchase callback from its
 * parameters, then fills title, unlock text, icon, locked overlay, price button and a navigation
 * callout. Go and Ok navigate to the style's target or the main map and hide the dialog. Purchase
 * registers an analytics event, then spends gold or cherries through RewardAssistant; on success
 * it hides the dialog, runs a chest reward flow that grants and equips the style, and invokes the
 * callback, and on failure it shows a currency-specific dialog.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One Style info like Style name, style description and purchase, go, equip buttons
/// </summary>
public class CollectionsStyleInfoPopup : DialogPanel
{
	const string _featureAnalyticsName = "Style purchase attempt";

	[Header("Labels")]
	const string _logPrefix = "[CollectionsClaudeModule]";

	[Header("Labels")]
	public TMPro.TMP_Text StyleTitleLabel;
	public TMPro.TMP_Text StyleDescriptionLabel;
	public GameObject LockedDisplay;

	public Image StyleIcon;

	[Header("Buttons")]
	public TMPro.TMP_Text PurchaseCostPrice;
	public Image PurchaseCostTypeIcon;

	const string StyleTitleFallback = "## CLAUDE STYLE TITLE ##";
	const string StyleDescriptionFallback = "## CLAUDE STYLE DESCRIPTION ##";

	Style _style;
	/// <summary>
	/// Set from the second ShowScreen parameter; a later call with fewer parameters leaves the
	/// previous value in place.
	/// </summary>
	System.Action _onPurchaseCallback;

	[Header("Views")]
	public GameObject PurchasableButton;
	public GameObject NonPurchasableButton;

	[Header("Go Callouts")]
	public StringKeyIconMap GoCalloutMap;
	public GameObject CalloutObj;
	public Image CalloutInjectionImage;

	#region Unity methods
	protected override void OnEnable()
	{
		base.OnEnable();

		MonoService<AnalyticsAssistant>.Instance.RegisterEventMonitor<FeatureEngageEventMonitor>(FeatureEngageEventMonitor.FeatureEngageEventArgs.Create(_featureAnalyticsName));
	}

	protected override void OnDisable()
	{
		base.OnDisable();
	}
	#endregion

	#region redraw
	void UpdateLabels()
	{
		if (_style == null)
		{
			Log.Error(_logPrefix, "_style is null");
			// With no style the labels show fixed placeholder text.
			StyleTitleLabel.text = StyleTitleFallback;
			StyleDescriptionLabel.text = StyleDescriptionFallback;
			return;
		}

		if (StyleTitleLabel)
		{
			string term = _style.GetTitleTextLocKey();
			StyleTitleLabel.text = LocalizationManager.GetTermTranslation(term, term);
		}
		else
		{
			Log.Error(_logPrefix, "Please assign StyleTitleLabel in inspector");
		}

		if (StyleDescriptionLabel)
		{
			StyleDescriptionLabel.text = _style.GetLocalizedUnlockMethodText();
		}
		else
		{
			Log.Error(_logPrefix, "Please assign StyleTitleLabel in inspector");
		}

		if (LockedDisplay)
		{
			// The locked overlay follows IsStylePurchasable, not ownership.
			LockedDisplay.SetActive(!MonoService<StylesAssistant>.Instance.IsStylePurchasable(_style));
		}
		else
		{
			Log.Error(_logPrefix, "Please assign LockedDisplay in inspector");
		}
	}

	void UpdateSprite()
	{
		if (_style == null)
		{
			Log.Error(_logPrefix, "_style is null");
			StyleIcon.overrideSprite = null;
			return;
		}

		if (StyleIcon != null)
		{
			StyleIcon.overrideSprite = _style.Icon;
		}
		else
		{
			Log.Error(_logPrefix, "Please assign StyleIcon in inspector");
		}
	}

	void UpdateButton()
	{
		// Starts in the non-purchasable state so every early return leaves that button showing.
		UpdateButtonPurchasability(false);

		if (PurchaseCostPrice == null)
		{
			Log.Error(_logPrefix, "Please assign PurchaseCostPrice in inspector");
			return;
		}

		if (PurchaseCostTypeIcon == null)
		{
			Log.Error(_logPrefix, "Please assign PurchaseCostType in inspector");
			return;
		}

		if (_style == null)
		{
			Log.Error(_logPrefix, "_style is null");
			PurchaseCostPrice.text = "OK";
			PurchaseCostTypeIcon.overrideSprite = null;
			return;
		}

		UpdateButtonPurchasability(MonoService<StylesAssistant>.Instance.IsStylePurchasable(_style));
		
		PurchaseCostPrice.text = _style.CostAmount.ToString();
		string offerId = _style.CostType.ToString();
		// The cost icon is replaced only when ContentAssistant knows the key; otherwise the old
		// sprite stays.
		if (ContentAssistant.main.HasCostTypeIcon(offerId))
		{
			PurchaseCostTypeIcon.overrideSprite = ContentAssistant.main.GetCostTypeIcon(offerId);
		}
	}

	public override void ShowScreen(params object[] input)
	{
		base.ShowScreen(input);
		// Must run before the updates, which all read _style.
		ParseParameters(input);
		UpdateLabels();
		UpdateSprite();
		UpdateButton();
		UpdateGoCallout();
	}

	public void UpdateGoCallout()
	{
		// A category match wins; the Id is tried only when the category has no sprite, and the
		// callout object is hidden when neither matches.
		Sprite callout = GoCalloutMap.GetSprite(_style.Category);
		if (!callout)
		{
			callout = GoCalloutMap.GetSprite(_style.Id);
		}

		CalloutObj.SetActive(callout);
		if (callout)
		{
			CalloutInjectionImage.sprite = callout;
		}
	}
	#endregion

	private void ParseParameters(object[] input)
	{
		if (input.Length > 0)
		{
			// A wrong type yields null, which the update methods log.
			_style = input[0] as Style;
		}
		if (input.Length > 1)
		{
			_onPurchaseCallback = input[1] as System.Action;
		}
	}

	public void OnButtonClick_Ok()
	{
		OnButtonClick_Go();
	}

	public void OnButtonClick_Go()
	{
		Log.Message("OnButtonClick_Go");

		// An empty target sends the player to the main map.
		if (string.IsNullOrEmpty(_style.DirectNavigationTarget))
		{
			MonoSingleton<DirectNavigationAssistant>.Instance.RequestDirectNavigation(DirectNavigationAssistant.DirectNavigationTarget.MainMap);
		}
		else
		{
			MonoSingleton<DirectNavigationAssistant>.Instance.RequestDirectNavigation(_style.DirectNavigationTarget);
		}

		UIAssistant.Instance.HideDialog("StyleInfoPopup", false, true);
	}

	void HideDialog()
	{
		UIAssistant.Instance.HideDialog("StyleInfoPopup", false, true);
	}

	public void OnButtonClick_Purchase()
	{
		if (_style == null)
		{
			Log.Error(_logPrefix, "_style is null");
			return;
		}

		LevelPassOfferDisplayClient.OfferData.CostType type = _style.CostType;
		int costAmount = _style.CostAmount;
		bool isEnoughMoney = false;

		string styleId = _style.Id;
		int clc_context_user_bank_item_spent = (int)UserBankItemDataProvider.BankItemContextType.collectionsScreen;
		// Stays -1 for cost types other than gold and cherry.
		int clc_context_user_bank_item_getModelAs = -1;
		switch (type)
		{
			case LevelPassOfferDisplayClient.OfferData.CostType.gold:
				clc_context_user_bank_item_getModelAs = (int)UserBankItemDataProvider.ModelTypeId.Gold;
				break;
			case LevelPassOfferDisplayClient.OfferData.CostType.cherry:
				clc_context_user_bank_item_getModelAs = (int)UserBankItemDataProvider.ModelTypeId.Cherry;
				break;
			default:
				break;
		}

		// Registered before the purchase attempt, so the event is logged even when funds are short
		// or the cost type is unsupported.
		MonoService<AnalyticsAssistant>.Instance.RegisterEventMonitor<CollectableEventMonitor>(CollectableEventMonitor.CollectableEventMonitorEventArgs.Create(
			clc_context_user_bank_item_spent,
			styleId,
			clc_context_user_bank_item_getModelAs,
			null,
			costAmount,
			1));

		switch (type)
		{
			case LevelPassOfferDisplayClient.OfferData.CostType.gold:
				// BuyReward's result decides between granting the style and showing the gold
				// top-up dialog.
				isEnoughMoney = MonoService<RewardAssistant>.Instance.BuyReward(costAmount, type, null, true);
				if (isEnoughMoney)
				{
					AwardStyleWithPEF(styleId);
				}
				else
				{
					UIAssistant.main.ShowDialog("GetGoldDialog", InAppPurchaseEventMonitor.SurfacePoint.BottomNavBar); // get gold popup
				}
				break;
			case LevelPassOfferDisplayClient.OfferData.CostType.cherry:
				isEnoughMoney = MonoService<RewardAssistant>.Instance.BuyReward(costAmount, type, null, true);
				if (isEnoughMoney)
				{
					AwardStyleWithPEF(styleId);
				}
				else
				{
					StandardDialog.Show(LocalizationManager.GetTermTranslation("NOT_ENOUGH_CHERRY_TITLE"),
					LocalizationManager.GetTermTranslation("NOT_ENOUGH_CHERRY_DESC"), false, "OK");
				}
				break;
			// Free, video and unknown costs are not bought here; only an error is logged.
			case LevelPassOfferDisplayClient.OfferData.CostType.free:
			case LevelPassOfferDisplayClient.OfferData.CostType.video:
			case LevelPassOfferDisplayClient.OfferData.CostType.unknown:
			default:
				Log.Error(_logPrefix, "Cost type is not supported: " + type);
				break;
		}
	}

	/// <summary>
	/// Builds a one-item claude_style reward pack and hides the dialog before starting the chest
	/// flow. RewardStyle and SetCurrentStyle run in the flow's completion callback, while
	/// _onPurchaseCallback is called right after the flow is started rather than from that
	/// callback.
	/// </summary>
	void AwardStyleWithPEF(string styleId)
	{
		var pack = new System.Collections.Generic.List<RewardData>
		{
			new RewardData(RewardType.claude_style, 1, styleId)
		};

		UIAssistant.Instance.HideDialog("StyleInfoPopup", false, true);

		RewardPack receivedPack = new RewardPack();
		receivedPack.Rewards = pack;
		receivedPack.Visual = RewardVisual.cloud_chest;
		receivedPack.IsValueChest = true;
		MonoService<RewardAssistant>.Instance.RunChestRewardFlow(receivedPack, RewardAssistant.RewardMoment.DontReward, false, () =>
		{
			MonoService<StylesAssistant>.Instance.RewardStyle(styleId, true);
			MonoService<StylesAssistant>.Instance.SetCurrentStyle(styleId);
		});

		Log.Message(_logPrefix, " On style equipped: " + styleId);

		// invoke on purchase callback
		if (_onPurchaseCallback != null)
		{
			_onPurchaseCallback();
		}
	}

	/// <summary>
	/// Exactly one of the two buttons is visible at a time.
	/// </summary>
	void UpdateButtonPurchasability(bool isPurchasable)
	{
		PurchasableButton.gameObject.SetActive(isPurchasable);
		NonPurchasableButton.gameObject.SetActive(!isPurchasable);
	}
}
