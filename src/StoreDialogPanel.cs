/*
 * Opens the store dialog, and when arguments are given it sets InAppPurchaseEventMonitor to the
 * gold shop with the surface point from the first argument.
 */
using SharedCore;
using JALDATIX;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class StoreDialogPanel : DialogPanel
{
    override public void ShowScreen(params object[] input)
    {
        base.ShowScreen(input);

        if (input != null && input.Length > 0)
        {
            InAppPurchaseEventMonitor.CurrentShopType = InAppPurchaseEventMonitor.ShopType.GoldShop;
            // The first argument must be a SurfacePoint, or this cast throws.
            InAppPurchaseEventMonitor.CurrentSurfacePoint = (InAppPurchaseEventMonitor.SurfacePoint)input[0];
        }
    }
}
