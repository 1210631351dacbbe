/*
 * Carousel variant for delivery sales: once the base carousel has initialised with the sale and
 * dialog, each configured modular UI component receives the sale, and null entries are logged with
 * this object's name and skipped.
 */
using SharedCore;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SkinnableSaleMultipleProductDeliverySale : SkinnableSaleMultipleProductsCarousel
{
  [Header("Delivery Sale Data")]
  [Space]
  [Tooltip("Custom UI components")]
  public ModularUIComponent[] UIComponents;

  public override void Initialize(SkinnableSaleAssistant.ISkinnableSale sale, SkinnableSaleDialog dialog)
  {
    base.Initialize(sale, dialog);
    this.UpdateCustomUI();
  }

  private void UpdateCustomUI()
  {
    for (int index = 0; index < this.UIComponents.Length; ++index)
    {
      if (this.UIComponents[index] != null)
        this.UIComponents[index].Set(this.sale);
      else
        UnityEngine.Debug.LogError("Found null entry " + this.name);
    }
  }
}
