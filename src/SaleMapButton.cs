/*
 * Map button for one sale. Set copies the sale's icon, type and label visibility onto the button.
 * A click broadcasts a purchase surface point and then a request to show that sale's dialog.
 * Update refreshes a countdown text at most once per second. The button deactivates itself once
 * less than a second remains, and because Update then stops running, it stays hidden until
 * something reactivates it.
 */
using I2.Loc;
using SharedCore;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SaleMapButton : MonoBehaviour
{
  [SerializeField]
  private UnityEngine.UI.Image ButtonImage;
  [SerializeField]
  private TextMeshProUGUI _timeLeftText;
  [SerializeField]
  private SkinnableSaleAssistant.SaleType ButtonSaleType;
  private SkinnableSaleAssistant.ISkinnableSale _currentSale;
  private float _lastTimerUpdateTimestamp;
  [SerializeField]
  private GameObject ButtonLabel;

  private void Awake()
  {
    // With no label assigned in the inspector, it falls back to the first child carrying a
    // Localize component, including inactive children.
    if (this.ButtonLabel == null)
      this.ButtonLabel = this.gameObject.GetComponentInChildren<I2.Loc.Localize>(true).gameObject;
  }

  public void Set(SkinnableSaleAssistant.ISkinnableSale currentSale)
  {
    // A null sale is logged and ignored, leaving the previous sale and visuals in place.
    if (currentSale == null)
    {
      UnityEngine.Debug.LogError("currentSale == null");
    }
    else
    {
      this._currentSale = currentSale;
      this.ButtonImage.sprite = currentSale.IconSprite;
      this.ButtonSaleType = currentSale.SaleType;
      this.ButtonLabel.SetActive(currentSale.UseMapIconLabel);
    }
  }

  public void OnButtonClick()
  {
    SharedCore.Messenger.Broadcast<int>(InAppPurchaseEventMonitor.SetPurchaseSurfacePoint, 1);
    AudioAssistant.Shot("UIButton", 1f, 0, -1);
    SharedCore.Messenger.Broadcast<SkinnableSaleAssistant.ISkinnableSale>("SkinnableSaleAssistant.RequestShowSaleDialog", this._currentSale);
  }

  private void Update()
  {
    if ((double) UnityEngine.Time.realtimeSinceStartup - (double) this._lastTimerUpdateTimestamp <= 1.0)
      return;
    // A default DateTime end time means the sale has no deadline, so the countdown text is hidden
    // instead.
    if (this._currentSale != null && this._currentSale.SaleEndTime != new System.DateTime())
    {
      ((Component) this._timeLeftText).gameObject.SetActive(true);
      System.TimeSpan timeSpan = this._currentSale.SaleEndTime - System.DateTime.Now;
      this._timeLeftText.text = timeSpan.ToSummaryString("LTLE_TIMER_36HOUR", "LTLE_TIMER_MORE", 48);
      if (timeSpan.TotalSeconds < 1.0)
        this.gameObject.SetActive(false);
    }
    else
      ((Component) this._timeLeftText).gameObject.SetActive(false);
    this._lastTimerUpdateTimestamp = UnityEngine.Time.realtimeSinceStartup;
  }
}
