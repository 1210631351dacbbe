/*
 * Full-screen dialog for one sale with two layouts: a built-in layout filled from the sale's price
 * and localization fields, and an asset-bundle layout hosting an instantiated prefab with a
 * product carousel. Initialize picks the layout and loads the prefab only when the sale id differs
 * from the last one it set up. OnEnable broadcasts the dialog, sends a view analytics event,
 * re-initialises the carousel, and closes the dialog when a triggered sale can no longer be
 * bought. Update runs a countdown once per second. The purchase path hides the dialog, buys
 * through the store and reports the result after an optional pause.
 */
using I2.Loc;
using SharedCore;
using SRF;
using System;
using System.Collections;
using System.Globalization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SkinnableSaleDialog : SkinableSaleBaseDialog
{
  public const string SkinnableSaleDialogShownMessage = "SkinnableSaleDialog.SkinnableSaleDialogShownMessage";
  /// <summary>
  /// Static, so one handler is shared by every instance; it is invoked from
  /// DelayedOnPurchaseSuccess after a successful purchase.
  /// </summary>
  public static Action OnPurchaseSuccess;
  [SerializeField]
  private GameObject zipLayout;
  [SerializeField]
  private GameObject assetBundleLayout;
  [SerializeField]
  private TextMeshProUGUI _buyButtonText;
  [SerializeField]
  private TextMeshProUGUI _salePriceText;
  [SerializeField]
  private TextMeshProUGUI _originalPriceText;
  [SerializeField]
  private TextMeshProUGUI _priceDifferenceText;
  [SerializeField]
  private TextMeshProUGUI _timeLeftText;
  [SerializeField]
  private GameObject[] _layoutObjects;
  private Guid packageId;
  private float _lastTimerUpdateTimestamp;
  /// <summary>
  /// True once a bundle prefab has been instantiated and initialised; OnEnable re-initialises the
  /// carousel only then.
  /// </summary>
  private bool SetupDone;
  public float PurchasePause;
  public ReferenceValue<bool> DoingPurchaseFlow = new ReferenceValue<bool>(false);
  /// <summary>
  /// Starts at -1 so the first sale event always triggers layout setup and a bundle load.
  /// </summary>
  private int lastInitSaleId = -1;

  protected override void OnEnable()
  {
    base.OnEnable();
    Messenger.Broadcast<SkinnableSaleDialog>("SkinnableSaleDialog.SkinnableSaleDialogShownMessage", this);
    // The tier id is parsed only for persistent sales with a non-empty TierIdKey entry, so "3"
    // becomes 3; otherwise a null tier is sent.
    SkinnableSaleAssistant.SendAnalyticsEventForViewedSale(this.CurrentSale, this.CurrentSale.SaleType == SkinnableSaleAssistant.SaleType.Persistent && this.CurrentSale.AnalyticsData.ContainsKey("TierIdKey") && !string.IsNullOrEmpty(this.CurrentSale.AnalyticsData["TierIdKey"]) ? new int?(int.Parse(this.CurrentSale.AnalyticsData["TierIdKey"])) : new int?());
    if (this.CurrentSale == null)
      return;
    SkinnableSaleMultipleProductsCarousel componentInChildren = this.gameObject.GetComponentInChildren<SkinnableSaleMultipleProductsCarousel>(true);
    // The carousel is re-initialised only after a bundle prefab has loaded, so a re-shown dialog
    // refreshes its products.
    if (this.SetupDone && (UnityEngine.Object) componentInChildren != (UnityEngine.Object) null)
      componentInChildren.Initialize(this.CurrentSale, this);
    if (this.CurrentSale.SaleType != SkinnableSaleAssistant.SaleType.Triggered)
      return;
    SkinnableSaleAssistant.SkinnableSale currentSale = this.CurrentSale as SkinnableSaleAssistant.SkinnableSale;
    // A triggered sale that is not a SkinnableSale counts as having purchases remaining, so only
    // CanBePurchased decides whether the dialog stays open.
    bool flag1 = currentSale == null || currentSale.HasPurchasesRemainingCached;
    bool flag2 = this.CurrentSale.CanBePurchased && flag1;
    this.assetBundleLayout.SetActive(flag2);
    if (flag2)
      return;
    UIAssistant.main.HideDialog("SkinnableSaleDialog", false, true);
  }

  protected override void OnDisable()
  {
    base.OnDisable();
  }

  private void Update()
  {
    if ((double) Time.realtimeSinceStartup - (double) this._lastTimerUpdateTimestamp > 1.0)
    {
      if (this.CurrentSale != null && this.CurrentSale.SaleEndTime != new DateTime())
      {
        ((Component) this._timeLeftText).gameObject.SetActive(true);
        TimeSpan timeSpan = this.CurrentSale.SaleEndTime - DateTime.Now;
        // A past end time is shown as zero rather than as a negative span.
        if (timeSpan.TotalSeconds < 1.0)
          timeSpan = new TimeSpan(0L);
        this._timeLeftText.text = timeSpan.ToSummaryString("LTLE_TIMER_36HOUR", "LTLE_TIMER_MORE", 48);
        // Non-triggered sales close at expiry unless SaleUiStayOnAfterExpired is set; triggered
        // sales stay open and show zero.
        if (!SkinnableSaleAssistant.SaleUiStayOnAfterExpired && timeSpan.TotalSeconds < 1.0 && this.CurrentSale.SaleType != SkinnableSaleAssistant.SaleType.Triggered)
          UIAssistant.main.HideDialog("SkinnableSaleDialog", false, true);
      }
      else
        ((Component) this._timeLeftText).gameObject.SetActive(false);
      this._lastTimerUpdateTimestamp = Time.realtimeSinceStartup;
    }
  }

  public override bool Initialize()
  {
    bool initialized = base.Initialize();
    if (this.CurrentSale != null && initialized)
    {
      try
      {
        SkinnableSaleAssistant.SkinnableSaleEvent currentSale = this.CurrentSale as SkinnableSaleAssistant.SkinnableSaleEvent;
        // Layout setup and bundle loading repeat only when the sale id changes, so re-initialising
        // the same event reuses the loaded prefab.
        if (currentSale != null && this.lastInitSaleId != currentSale.SaleId)
        {
          // A bundle sale whose bundle is not ready fails before any state changes, leaving
          // lastInitSaleId and SetupDone untouched.
          if (currentSale.UsesAssetBundle && !currentSale.AssetBundleReady)
          {
            Log.Error("Asset bundle not ready for sale event: " + currentSale.SaleId);
            return false;
          }
          // SetupDone is cleared so it reports whether this load succeeded, then restored if an
          // earlier load had succeeded. With no prior load, a failed load leaves it false; after a
          // prior success, a failed load keeps it true.
          bool wasSetupDone = this.SetupDone;
          this.SetupDone = false;
          this.LoadAssetBundle(currentSale);
          bool loaded = this.SetupDone;
          this.SetupDone = loaded || wasSetupDone;
          // A bundle sale whose prefab did not load is not recorded, so the next Initialize tries again.
          if (currentSale.UsesAssetBundle && !loaded)
            return false;
          this.assetBundleLayout.SetActive(currentSale.UsesAssetBundle);
          this.zipLayout.SetActive(!currentSale.UsesAssetBundle);
          this.lastInitSaleId = currentSale.SaleId;
        }
        // Bundle sales stop here; the built-in price and layout fields below are filled only for
        // other sales, including sales that are not events.
        if (currentSale != null && currentSale.UsesAssetBundle)
          return true;
        this.packageId = this.CurrentSale.PackageId;
        ((Component) this._buyButtonText).gameObject.SetActive(!string.IsNullOrEmpty(this.CurrentSale.ButtonBlingLocalizationKey));
        this._buyButtonText.text = LocalizationManager.GetTermTranslation(this.CurrentSale.ButtonBlingLocalizationKey);
        ((Component) this._salePriceText).gameObject.SetActive(!string.IsNullOrEmpty(this.CurrentSale.IapProduct.Value.LocalizedInfo.LocalizedPriceString));
        this._salePriceText.text = this.CurrentSale.IapProduct.Value.LocalizedInfo.LocalizedPriceString;
        float percent = this.CurrentSale.PercentBetter / 100f;
        percent = Mathf.Max(1E-05f, percent);
        // Uses the same pre-discount formula as carousel products: 1000 cents at PercentBetter 20
        // gives 1000 / 0.8 = 1250 cents, or 12.50 before RoundTo99.
        decimal d = (decimal) (this.CurrentSale.IapProduct.Value.LocalizedInfo.LocalizedPriceCents / (1f - percent)) / 100M;
        ((Component) this._originalPriceText).gameObject.SetActive(this.CurrentSale.PercentBetter > 0);
        this._originalPriceText.text = d.RoundTo99().ToString("C", CultureInfo.CurrentCulture);
        ((Component) this._priceDifferenceText).gameObject.SetActive(!string.IsNullOrEmpty(this.CurrentSale.OldPriceCalloutLocalizationKey));
        // Unlike the carousel product, the discount callout is shown and translated only when the
        // sale supplies its own callout key.
        if (!string.IsNullOrEmpty(this.CurrentSale.OldPriceCalloutLocalizationKey))
          this._priceDifferenceText.text = LocalizationManager.GetTermTranslation(this.CurrentSale.OldPriceCalloutLocalizationKey).Replace("{0}", this.CurrentSale.PercentBetter.ToString());
        this.SetLayout(this.CurrentSale.UiLayoutKey);
        return true;
      }
      catch (Exception ex)
      {
        Log.Error("Error setting up Sales UI. Dialog hidden. Error: " + ex);
        return false;
      }
    }
    return false;
  }

  private void LoadAssetBundle(SkinnableSaleAssistant.SkinnableSaleEvent saleEvent)
  {
    // BundleData is tested with Unity's object truthiness, so a destroyed asset also counts as
    // missing.
    if (!saleEvent.BundleData || saleEvent.BundleData.PrefabReference == null)
    {
      Log.Error("Sale dialog prefab is null for event: " + saleEvent.TgEvent.Id);
    }
    else
    {
      GameObject go = ContentAssistant.main.LoadAndInstantiateResource(saleEvent.BundleData.PrefabReference, (Action<GameObject>) null, (Action) null);
      if (go == null)
      {
        Log.Error("LoadAssetBundle() had trouble loading prefab from bundle. Check the bundleInitializer, had the prefab dropped into it, 'after' the prefab has been put into a bundle.");
      }
      else
      {
        // Any earlier prefab is destroyed first, so the layout holds only the new one.
        if (this.assetBundleLayout.transform.childCount > 0)
          this.assetBundleLayout.transform.DestroyChildren();
        go.transform.SetParent(this.assetBundleLayout.transform);
        go.transform.localScale = Vector3.one;
        RectTransform component = go.GetComponent<RectTransform>();
        // Zero offsets place the prefab's edges exactly on its anchors inside the layout.
        component.offsetMax = Vector2.zero;
        component.offsetMin = Vector2.zero;
        // The carousel is initialised and map buttons requested before the prefab is activated.
        // SetupDone is set last, so an exception before that line reaches Initialize's catch with
        // the load unrecorded.
        go.GetComponent<SkinnableSaleMultipleProductsCarousel>().Initialize(this.CurrentSale, this);
        this.InitButtons();
        // Triggered sales ask for all trigger-sale map buttons; other sales ask for one button
        // carrying this sale and its type.
        if (this.CurrentSale.SaleType == SkinnableSaleAssistant.SaleType.Triggered)
          Messenger.Broadcast("SkinnableSaleAssistant.RequestShowTriggerSaleMapButtons");
        else
          Messenger.Broadcast<bool, SkinnableSaleAssistant.ISkinnableSale, SkinnableSaleAssistant.SaleType>("SkinnableSaleAssistant.RequestShowSaleMapButton", true, this.CurrentSale, this.CurrentSale.SaleType);
        go.SetActive(true);
        this.SetupDone = true;
      }
    }
  }

  public void SetLayout(string layoutCode)
  {
    foreach (GameObject layoutObject in this._layoutObjects)
    {
      // Matching is case-insensitive on the GameObject name. Every match is shown and every other
      // object hidden, so an unknown code hides them all.
      if (layoutObject.name.ToLower() == layoutCode.ToLower())
      {
        layoutObject.SetActive(true);
        RewardCollectionDisplay component = layoutObject.GetComponent<RewardCollectionDisplay>();
        if (component)
          component.SetRewards(this.CurrentSale.Rewards);
      }
      else
        layoutObject.SetActive(false);
    }
  }

  public void OnButtonClick()
  {
    this.Purchase();
  }

  private void Purchase()
  {
    BerryStoreAssistant.main.SetPurchasePause(1f);
    BerryStoreAssistant.main.StartCoroutine(this.DoPurchase());
  }

  private void SetPurchaseFlowComplete()
  {
    this.DoingPurchaseFlow.Value = false;
  }

  private IEnumerator DoPurchase()
  {
    BerryStoreAssistant.main.SetPurchasePause(1f);
    this.DoingPurchaseFlow.Value = true;
    // The sale dialog is closed before the progress dialog opens, and one frame passes before
    // PurchaseIAP is called.
    UIAssistant.main.HideDialog("SkinnableSaleDialog", false, true);
    UIAssistant.main.ShowDialog("GetGoldInProgressDialog");
    yield return (object) null;
    Action closeAction = new Action(this.SetPurchaseFlowComplete);
    try
    {
      BerryStoreAssistant.main.PurchaseIAP(this.packageId, (Action<bool>) (success =>
      {
        // The static handler runs only on success and only when one is registered, while the
        // result is reported through ShowPreviousWithPause in every case.
        if (success && SkinnableSaleDialog.OnPurchaseSuccess != null)
          this.StartCoroutine(this.DelayedOnPurchaseSuccess());
        this.StartCoroutine(this.ShowPreviousWithPause(success, closeAction));
      }));
    }
    catch (Exception ex)
    {
      UnityEngine.Debug.LogException(ex);
      BerryStoreAssistant.main.UpdateUiWithPurchaseResponse(false, 0, (object) closeAction);
      UIAssistant.main.ShowPreviousDialog();
    }
  }

  private IEnumerator DelayedOnPurchaseSuccess()
  {
    Log.Message("DelayedOnPurchaseSuccess pause=" + this.PurchasePause);
    // With a pause of 0, the handler runs in the same frame as the purchase callback.
    if ((double) this.PurchasePause > 0.0)
      yield return (object) new WaitForSeconds(this.PurchasePause);
    SkinnableSaleDialog.OnPurchaseSuccess();
  }

  public void SetPurchasePause(float wait)
  {
    // Clamps to 0–2 seconds, so 5 becomes 2.
    wait = Mathf.Clamp(wait, 0.0f, 2f);
    this.PurchasePause = wait;
  }

  private IEnumerator ShowPreviousWithPause(bool success, Action closeAction)
  {
    Log.Message("ShowPreviousWithPause pause=" + this.PurchasePause);
    // Map button input stays locked through the pause and until the previous dialog has been
    // shown.
    Messenger.Broadcast("MessengerEvents.ControlAssistantLockMapButtonInput");
    if ((double) this.PurchasePause > 0.0)
      yield return (object) new WaitForSeconds(this.PurchasePause);
    BerryStoreAssistant.main.UpdateUiWithPurchaseResponse(success, 0, (object) closeAction);
    UIAssistant.main.ShowPreviousDialog();
    Messenger.Broadcast("MessengerEvents.ControlAssistantUnlockMapButtonInput");
    yield return (object) null;
    // The pause is reset one frame after the result is shown, so a value set through
    // SetPurchasePause applies to a single purchase only.
    this.PurchasePause = 0.0f;
  }
}
