/*
 * Base sale dialog. ShowScreen reads the sale, its surface point and an optional close callback
 * from the input array, and Initialize then applies the sale's background sprite and title. The
 * background sprite is cleared whenever the dialog is disabled.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SkinableSaleBaseDialog : DialogPanel
{
  [SerializeField]
  protected UnityEngine.UI.Image _backgroundArtImageComponent;
  [SerializeField]
  protected TextMeshProUGUI _titleText;
  protected InAppPurchaseEventMonitor.SurfacePoint surfacePoint;

  public SkinnableSaleAssistant.ISkinnableSale CurrentSale { get; protected set; }

  protected override void OnDisable()
  {
    base.OnDisable();
    this._backgroundArtImageComponent.sprite = (Sprite) null;
  }

  public virtual bool Initialize()
  {
    // Returns false without touching the UI when ShowScreen has not supplied a sale.
    if (this.CurrentSale == null)
      return false;
    try
    {
      this._backgroundArtImageComponent.sprite = this.CurrentSale.BackgroundSprite;
      this.SetTitle();
      return true;
    }
    catch (Exception ex)
    {
      Log.Error("Error setting up Sales UI. Dialog hidden. Error: " + ex.Message);
      return false;
    }
  }

  protected virtual void SetTitle()
  {
    if (this._titleText == null)
    {
      UnityEngine.Debug.LogError("_titleText == null");
    }
    else
    {
      bool hasTitle = false;
      // A header localization key takes priority over custom per-language text. English custom
      // text is the last fallback, and with neither available the title object is hidden.
      if (!string.IsNullOrEmpty(this.CurrentSale.HeaderLocalizationKey))
      {
        this._titleText.text = I2.Loc.LocalizationManager.GetTermTranslation(this.CurrentSale.HeaderLocalizationKey);
        hasTitle = true;
      }
      else
      {
        // Only the first two characters are matched, so "pt-BR" looks up "pt"; a code shorter than
        // two characters throws, which Initialize catches and reports as failure.
        string languageCode = I2.Loc.LocalizationManager.CurrentLanguageCode.Substring(0, 2);
        if (this.CurrentSale.CustomLocalizedHeaderText.ContainsKey(languageCode))
        {
          this._titleText.text = this.CurrentSale.CustomLocalizedHeaderText[languageCode];
          hasTitle = true;
        }
        else if (this.CurrentSale.CustomLocalizedHeaderText.ContainsKey("en"))
        {
          this._titleText.text = this.CurrentSale.CustomLocalizedHeaderText["en"];
          hasTitle = true;
        }
      }
      this._titleText.gameObject.SetActive(hasTitle);
    }
  }

  public override void ShowScreen(params object[] input)
  {
    if (input == null || input.Length <= 0)
      return;
    this.CurrentSale = (SkinnableSaleAssistant.ISkinnableSale) input[0];
    this.surfacePoint = (InAppPurchaseEventMonitor.SurfacePoint) input[1];
    // Cleared on every show, so a callback from an earlier showing is not kept when the input
    // carries only two items.
    this.onClosed = null;
    if (input.Length <= 2)
      return;
    this.onClosed = (Action) input[2];
  }
}
