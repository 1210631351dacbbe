/*
 * Drives one purchasable product inside a sale carousel. AssignProduct must run before Initialize.
 * Initialize checks whether the product can still be bought; if not, it hides itself or the whole
 * carousel and dialog, and otherwise it fills the price, original-price, discount and gold labels.
 * A click runs DoPurchase on the store object, which locks the carousel's sale buttons, shows a
 * progress dialog and calls PurchaseIAP. The purchase callback broadcasts success, hands
 * SetPurchaseFlowComplete to the store as the close action, returns to the previous dialog and
 * re-runs Initialize to refresh availability.
 */
using I2.Loc;
using SharedCore;
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SalePurchasableComponent : MonoBehaviour
{
  public float PurchasePause;
  public Animation m_Animation;
  /// <summary>
  /// Shared flag object, set true when DoPurchase starts and false in SetPurchaseFlowComplete.
  /// </summary>
  public ReferenceValue<bool> DoingPurchaseFlow = new ReferenceValue<bool>(false);
  public GameObject DisableWhenPurchased;
  public Action OnPurchaseSuccess;
  [SerializeField]
  public TextMeshProUGUI _salePriceText;
  [SerializeField]
  protected TextMeshProUGUI _originalPriceText;
  [SerializeField]
  protected TextMeshProUGUI _priceDifferenceText;
  [SerializeField]
  protected TextMeshProUGUI _goldValue;
  [Header("Images")]
  [Space]
  [SerializeField]
  protected UnityEngine.UI.Image _backgroundSale;
  [SerializeField]
  protected UnityEngine.UI.Image _backgroundFlavour;
  protected Guid packageId;
  protected SkinnableSaleAssistant.ProductItem product;
  protected SkinnableSaleAssistant.ISkinnableSale sale;
  protected SkinnableSaleMultipleProductsCarousel carousel;
  [SerializeField]
  protected string oldPriceCalloutLocKey = "Label_Off";
  [SerializeField]
  protected string goldLocKey = "Label_Gold";

  public void OnEnable()
  {
    this.HidePurchasableView();
  }

  public void HidePurchasableView()
  {
    // Returns early unless the product is purchased and a target object is set; IsPurchased always
    // returns false here, so this path never hides the object.
    if (!this.IsPurchased() || !(bool) ((UnityEngine.Object) this.DisableWhenPurchased))
      return;
    this.DisableWhenPurchased.SetActive(false);
  }

  public void AssignProduct(SkinnableSaleAssistant.ProductItem product)
  {
    this.product = product;
  }

  public bool Initialize(SkinnableSaleAssistant.ISkinnableSale sale, SkinnableSaleMultipleProductsCarousel carousel)
  {
    if (this.product == null)
    {
      UnityEngine.Debug.LogError("Product == null");
      return false;
    }
    this.sale = sale;
    this.carousel = carousel;
    // Each Initialize rebinds the success callback to PurchaseSuccess, which broadcasts the sale.
    this.OnPurchaseSuccess = new Action(this.PurchaseSuccess);
    try
    {
      this.packageId = this.product.PackageId;
      int salePurchaseCount = ApiManager.Instance.GetSalePurchaseCount(sale.SaleId, this.packageId.ToString());
      SkinnableSaleAssistant.SkinnableSale skinnableSale = sale as SkinnableSaleAssistant.SkinnableSale;
      if (skinnableSale != null && skinnableSale.SaleType == SkinnableSaleAssistant.SaleType.Triggered)
      {
        // A triggered sale counts as sold out when either the live or the cached
        // remaining-purchases flag is false.
        bool flag = !skinnableSale.HasPurchasesRemaining || !skinnableSale.HasPurchasesRemainingCached;
        if (flag || !skinnableSale.IsActive)
        {
          // With a reveal animation only this product's object is hidden; otherwise the whole
          // carousel is hidden and the sale dialog closed.
          if (this.carousel.HasRevealImageAnimation)
          {
            this.gameObject.SetActive(false);
          }
          else
          {
            ((Component) this.carousel).gameObject.SetActive(false);
            UIAssistant.Instance.HideDialog("SkinnableSaleDialog", false, true);
          }
          return false;
        }
      }
      // A MaxPurchasesAllowed of zero or less means no cap; with a cap of 2 and 2 recorded
      // purchases, the product hides itself.
      if (this.product.MaxPurchasesAllowed > 0 && salePurchaseCount >= this.product.MaxPurchasesAllowed)
      {
        this.gameObject.SetActive(false);
        return false;
      }
      ((Component) this._salePriceText).gameObject.SetActive(!string.IsNullOrEmpty(this.product.IapProduct.Value.LocalizedInfo.LocalizedPriceString));
      this._salePriceText.text = this.product.IapProduct.Value.LocalizedInfo.LocalizedPriceString;
      float percent = this.product.PercentBetter / 100f;
      // Keeps percent above zero; a PercentBetter of 0 then gives a divisor of 0.99999, and the
      // original-price label is hidden anyway.
      percent = Mathf.Max(1E-05f, percent);
      // Recovers the pre-discount price from the sale price: 499 cents at PercentBetter 50 gives
      // 499 / 0.5 = 998 cents, or 9.98 before RoundTo99. A PercentBetter of 100 makes the divisor
      // zero, the infinite float cannot convert to decimal, and the exception is caught below.
      decimal d = (decimal) (this.product.IapProduct.Value.LocalizedInfo.LocalizedPriceCents / (1f - percent)) / 100M;
      ((Component) this._originalPriceText).gameObject.SetActive(this.product.PercentBetter > 0);
      this._originalPriceText.text = d.RoundTo99().ToString("C", CultureInfo.CurrentCulture);
      // Overwrites the product's callout key with this component's serialized key before it is
      // translated; {0} in that term receives PercentBetter.
      this.product.OldPriceCalloutLocalizationKey = this.oldPriceCalloutLocKey;
      ((Component) this._priceDifferenceText).gameObject.SetActive(true);
      this._priceDifferenceText.text = LocalizationManager.GetTermTranslation(this.product.OldPriceCalloutLocalizationKey).Replace("{0}", this.product.PercentBetter.ToString());
      sale.SetPackageId(this.packageId);
      this.SetGoldAmountLabel();
      this.UpdateView();
      return true;
    }
    catch (Exception ex)
    {
      Log.Error("Error setting up Sales UI. Dialog hidden. Error: " + ex);
      return false;
    }
  }

  protected virtual void SetGoldAmountLabel()
  {
    RewardData reward = this.sale.Rewards.FirstOrDefault<RewardData>();
    // The gold label is set only when the sale has exactly one reward and that reward is gold;
    // otherwise the text is left unchanged.
    if (this.sale.Rewards.Count<RewardData>() != 1 || reward == null || reward.Type != RewardType.gold)
      return;
    this._goldValue.text = this.GetGoldAmountFormatLabel(reward);
  }

  protected virtual string GetGoldAmountFormatLabel(RewardData reward)
  {
    return LocalizationManager.GetTermTranslation(this.goldLocKey).Replace("{0}", reward.Amount.ToString());
  }

  /// <summary>
  /// Empty hook that subclasses can override to refresh extra visuals at the end of a successful
  /// Initialize.
  /// </summary>
  protected virtual void UpdateView()
  {
  }

  public void PurchaseSuccess()
  {
    Messenger.Broadcast<SkinnableSaleAssistant.ISkinnableSale>("SkinnableSaleAssistant.PurchaseSuccess", this.sale);
  }

  public void OnButtonClick()
  {
    this.Purchase();
  }

  protected void Purchase()
  {
    this.sale.SetPackageId(this.packageId);
    // The coroutine runs on the store object, so it keeps running even if Initialize deactivates
    // this component's GameObject.
    BerryStoreAssistant.main.StartCoroutine(this.DoPurchase());
  }

  private void SetPurchaseFlowComplete()
  {
    this.DoingPurchaseFlow.Value = false;
    // Unity null check: the carousel is unlocked and its reveal image hidden only while it still
    // exists.
    if ((bool) ((UnityEngine.Object) this.carousel))
    {
      this.carousel.RequestSaleButtonUnlock();
      this.carousel.SetRevealImage(false);
    }
  }

  public bool IsPurchased()
  {
    return false;
  }

  public void SetPurchasePause(float pse)
  {
    // Clamps to 0–2 seconds, so 3.5 becomes 2 and -1 becomes 0.
    pse = Mathf.Clamp(pse, 0.0f, 2f);
    this.PurchasePause = pse;
  }

  protected IEnumerator DoPurchase()
  {
    if ((bool) ((UnityEngine.Object) this.carousel))
      this.carousel.RequestSaleButtonLockout();
    this.DoingPurchaseFlow.Value = true;
    UIAssistant.main.ShowDialog("GetGoldInProgressDialog");
    // Yields one frame between showing the progress dialog and starting the purchase.
    yield return (object) null;
    Action closeAction = new Action(this.SetPurchaseFlowComplete);
    try
    {
      // Set before PurchaseIAP and cleared both in the callback and in the catch below.
      SkinnableSaleAssistant.Instance.SkinnableSaleBeingPurchased = this.sale;
      BerryStoreAssistant.main.PurchaseIAP(this.packageId, (Action<bool>) (success =>
      {
        // A positive pause is passed on to the store before the UI is updated with the result.
        if ((double) this.PurchasePause > 0.0)
          BerryStoreAssistant.main.SetPurchasePause(this.PurchasePause);
        if (success && this.OnPurchaseSuccess != null)
          this.OnPurchaseSuccess();
        BerryStoreAssistant.main.UpdateUiWithPurchaseResponse(success, 0, (object) closeAction);
        UIAssistant.main.ShowPreviousDialog();
        // Re-running Initialize after the purchase re-checks purchase counts and may hide this
        // product or the whole carousel.
        this.Initialize(this.sale, this.carousel);
        SkinnableSaleAssistant.Instance.SkinnableSaleBeingPurchased = null;
      }));
    }
    catch (Exception ex)
    {
      UnityEngine.Debug.LogException(ex);
      // On an exception, the same close action is passed along with a failure result, and the
      // carousel's buttons are unlocked directly.
      BerryStoreAssistant.main.UpdateUiWithPurchaseResponse(false, 0, (object) closeAction);
      if ((bool) ((UnityEngine.Object) this.carousel))
        this.carousel.RequestSaleButtonUnlock();
      SkinnableSaleAssistant.Instance.SkinnableSaleBeingPurchased = null;
    }
  }
}
