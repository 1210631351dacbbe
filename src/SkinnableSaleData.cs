using System;
using UnityEngine;

/// <summary>
/// Bundle init data for a skinnable sale: shop inserts, footer overlay, delivery assets,
/// localization and fonts.
/// </summary>
public class SkinnableSaleData : GameEventBundleInitExt
{
    [Tooltip("Shop(inserted) Sale Prefab to be injected into the scrollable section into the Shop (map)")]
    public AssetByGuidBundleReference PrefabMapShopSaleInsert;
    [Tooltip("ModifiedShop(inserted) Sale Prefab to be injected into the scrollable section into the ModifiedShop (GamePlay)")]
    public AssetByGuidBundleReference PrefabMapModShopSaleInsert;
    [Tooltip("Footer Overlay Prefab Added over bottom of OOM and OOL Dialogs")]
    public AssetByGuidBundleReference PrefabPopupFooterOverlay;
    public AssetByGuidBundleReference DeliveryAssets;
    public I2.Loc.LanguageSource LocalizationData;
    public CkFontLoader.LanguageFontAssociation[] LanguageFontAssociations;
    public NotificationCollection Notifications;

    /// <summary>
    /// Does nothing, and base Init is not called here.
    /// </summary>
    public override void Init()
    {

    }

    //unfortunately we cannot send out [Serializable] data directly through the bundler
    //so we add it as custom fields to the GameEventBundleInitExt object and return it in this function
    public override object GetMyGenericData()
    {
        // Returns this object so all its fields reach consumers as one payload.
        return this;
    }
}
