/*
 * Asset-bundle map icon bound to a sale. Spawning loads the visual, activates it and passes the
 * sale to the SaleMapButton on it. To be visible, the sale must be a SkinnableSale that is active,
 * purchasable, has purchases left according to its cached value and has not passed its end time;
 * the assistant's data requirements must also be met, and the progression must not be royal
 * tournament. Priority is the sale's end time in ticks, read once and cached.
 */
using System;
using UnityEngine;

public class InjectableSaleIconAssetBundle : InjectableIconAssetBundle
{
    private SkinnableSaleAssistant.ISkinnableSale _associatedSale;

    public InjectableSaleIconAssetBundle(Action onButtonClick, AssetByGuidBundleReference assetBundle, SkinnableSaleAssistant.ISkinnableSale associatedSale) : base(onButtonClick, assetBundle)
    {
        OnButtonClick = onButtonClick;
        _assetBundleReference = assetBundle;
        _associatedSale = associatedSale;

        // Only logs; construction goes on with the null reference.
        if (assetBundle == null)
        {
            Debug.LogError("AssetByGuidBundleReference assetBundle reference provided in constructor is null");
        }
    }

    private DateTime? _finishDate = null;

    public DateTime FinishDate
    {
        get
        {
            if (!_finishDate.HasValue)
            {
                if (_associatedSale != null)
                {
                    _finishDate= _associatedSale.SaleEndTime;
                }
                else
                {
                    _finishDate = DateTime.MinValue;
                }
            }
            return _finishDate.Value;
        }
    }
    

    public bool IsExpired()
    {
        // A missing sale counts as expired.
        return (_associatedSale == null || !_associatedSale.IsActive || !_associatedSale.CanBePurchased);
    }

    public override GameObject SpawnVisual(Transform root)
    {
        _currentVisualIcon = ContentAssistant.main.LoadFromBundleRectTranformSync(_assetBundleReference, root);
        _currentVisualIcon.SetActive(true);
        SetEventIcon();
        return _currentVisualIcon;
    }

    public override bool IsVisible()
    {
        // A sale of any other ISkinnableSale type casts to null, which makes the icon invisible,
        // though the data check below still receives that null.
        var skinnableSale = _associatedSale as SkinnableSaleAssistant.SkinnableSale;
        bool dataRequirementsMet = SkinnableSaleAssistant.Instance.IsShowSaleDialogDataRequirementsMet(skinnableSale);

        bool isSaleAvailable = skinnableSale != null &&
                               !IsExpired() &&
                               skinnableSale.CanBePurchased &&
                               skinnableSale.GetHasPurchasesRemainingCached() &&
                               DateTime.Now < skinnableSale.SaleEndTime;

        return isSaleAvailable && dataRequirementsMet && (Level.CurrentProgressionType != ProgressionType.RoyalTournament);
    }

    public override bool IsToRemove()
    {
        // The base returns false, so this short-circuits to false without calling IsVisible.
        return base.IsToRemove() && !IsVisible();
    }

    public override long Priority
    {
        get { return FinishDate.Ticks; }
    }

    public override long Id
    {
        get { return _associatedSale != null ? _associatedSale.SaleId : -1; }
    }

    private void SetEventIcon()
    {
        if (_currentVisualIcon == null)
        {
            Debug.LogError("_currentVisualIcon == null");
            return;
        }

        SaleMapButton saleMapButton = _currentVisualIcon.GetComponent<SaleMapButton>();
        if (saleMapButton == null)
        {
            Debug.LogError("Can't get SaleMapButton component from the button");
            return;
        }

        saleMapButton.Set(_associatedSale);
    }
}
