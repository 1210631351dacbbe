using System;
using System.Collections;
using System.Collections.Generic;
using SharedCore;
using SyleRex.TG;
using SyleRex.TG.Mediator;
using UnityEngine;

/// <summary>
/// The game's store. Once the player is logged in it initializes the TG store, whose packages it
/// hands out with their prices; it buys packages for real money through TGPayments (the platform
/// billing, which answers each purchase) and grants their goods; it sells boosts and lives for
/// gold. It also keeps the surface point that the purchase analytics report.
/// </summary>
public class BerryStoreAssistant : MonoSingleton<BerryStoreAssistant>
{
    public const string OnPurchaseSuccessMessage = "BerryStoreAssistant.OnPurchaseSuccess";
    public const string OnPurchaseFailMessage = "BerryStoreAssistant.OnPurchaseFail";

    /// <summary>
    /// The key of a package's meta that holds its offer type (see
    /// InAppPurchaseEventMonitor.offerTypeCodeMap).
    /// </summary>
    public string PackageTypeMetadataCode = "package_type";

    private TGStore? _store;
    private bool _initializing;
    private float _purchasePause;

    public bool IsStoreExists
    {
        get { return _store.HasValue; }
    }

    /// <summary>
    /// True once the store is initialized and offers packages.
    /// </summary>
    public bool HasStore
    {
        get { return _store.HasValue && _store.Value.Packages != null && _store.Value.Packages.Count > 0; }
    }

    /// <summary>
    /// True from the start of a real-money purchase until the billing answers it.
    /// </summary>
    public bool InPurchaseFlow { get; private set; }

    protected override void Awake()
    {
        base.Awake();
        Messenger.AddListener<int>(InAppPurchaseEventMonitor.SetPurchaseSurfacePoint, OnSetPurchaseSurfacePoint);
    }

    protected override void OnDestroy()
    {
        Messenger.RemoveListener<int>(InAppPurchaseEventMonitor.SetPurchaseSurfacePoint, OnSetPurchaseSurfacePoint);
        base.OnDestroy();
    }

    private IEnumerator Start()
    {
        yield return new WaitUntil(() => ApiManager.IsInit);
        DoStoreInitialize();
        // A new player has no packages until the backend's load after login: try again then.
        yield return new WaitUntil(() => BackendController.State == BackendControllerStateEnum.CompletelySynced);
        DoStoreInitialize();
    }

    private void OnSetPurchaseSurfacePoint(int surfacePoint)
    {
        InAppPurchaseEventMonitor.CurrentSurfacePoint = (InAppPurchaseEventMonitor.SurfacePoint)surfacePoint;
    }

    /// <summary>
    /// Starts the store's initialization unless it is done or running; IsStoreExists turns true
    /// when the store answers.
    /// </summary>
    public void DoStoreInitialize()
    {
        if (_initializing || IsStoreExists)
        {
            return;
        }
        _initializing = true;
        TGPayments.InitStore(store =>
        {
            _initializing = false;
            _store = store;
        }, exception =>
        {
            _initializing = false;
            Log.Warning("Store initialization failed: " + exception.Message);
        });
    }

    /// <summary>
    /// Null while the store is not initialized or does not sell the package.
    /// </summary>
    public TGPackage? GetPackage(Guid packageId)
    {
        TGPackage package;
        if (_store.HasValue && _store.Value.Packages.TryGetValue(packageId, out package))
        {
            return package;
        }
        return null;
    }

    public string GetPriceText(Guid packageId)
    {
        TGPackage? package = GetPackage(packageId);
        return package.HasValue ? package.Value.LocalizedInfo.LocalizedPriceString : null;
    }

    /// <summary>
    /// Buys the package for real money. On success its goods are granted before callback(true);
    /// a failed or refused purchase, an unknown package or a purchase while another runs give
    /// callback(false).
    /// </summary>
    public void PurchaseIAP(Guid packageId, Action<bool> callback)
    {
        if (InPurchaseFlow || !GetPackage(packageId).HasValue)
        {
            Log.Error("Can't purchase package " + packageId + (InPurchaseFlow ? ": another purchase is running" : ": the store does not sell it"));
            if (callback != null)
            {
                callback(false);
            }
            return;
        }
        InPurchaseFlow = true;
        TGPayments.Purchase(packageId, null, purchase =>
        {
            InPurchaseFlow = false;
            List<RewardData> rewards = SkinnableSaleAssistant.GetBookKeeperRewardsFromPackageID(packageId);
            if (rewards != null)
            {
                MonoService<RewardAssistant>.Instance.GrantRewards(rewards);
            }
            if (callback != null)
            {
                callback(true);
            }
        }, exception =>
        {
            InPurchaseFlow = false;
            Log.Warning("Purchase of package " + packageId + " failed: " + exception.Message);
            if (callback != null)
            {
                callback(false);
            }
        });
    }

    /// <summary>
    /// Delays the next purchase response by up to 2 seconds.
    /// </summary>
    public void SetPurchasePause(float pause)
    {
        _purchasePause = Mathf.Clamp(pause, 0f, 2f);
    }

    /// <summary>
    /// Tells the player how a purchase went, after the purchase pause: a success of a gold shop
    /// package (context is its Guid) queues the shop's success operations; the result is
    /// broadcast, and the message dialog runs context when it is an Action (the caller's close
    /// action) on OK.
    /// </summary>
    public void UpdateUiWithPurchaseResponse(bool success, int goodCount, object context = null)
    {
        if (success && context is Guid)
        {
            Messenger.Broadcast<Guid>("MessengerEvents.GoldShopOnIAPsuccessPurchaseOperation", (Guid)context);
        }
        StartCoroutine(ShowPurchaseResponse(success, goodCount, context as Action));
    }

    private IEnumerator ShowPurchaseResponse(bool success, int goodCount, Action closeAction)
    {
        if (_purchasePause > 0f)
        {
            yield return new WaitForSeconds(_purchasePause);
            _purchasePause = 0f;
        }
        Messenger.Broadcast(success ? OnPurchaseSuccessMessage : OnPurchaseFailMessage);
        if (success)
        {
            StandardDialog.Show(CkLocalizationManager.TransactionSuccessfulTerm,
                goodCount > 0 ? CkLocalizationManager.GetGoldPurchaseText(goodCount) : CkLocalizationManager.PurchaseSuccessfulTerm, false, "OK", closeAction);
        }
        else
        {
            StandardDialog.Show(CkLocalizationManager.OopsTerm, CkLocalizationManager.TransactionFailTerm, false, "OK", closeAction);
        }
    }

    public void SendAnalyticsForGoldShopPurchaseSuccess(Guid packageId)
    {
        InAppPurchaseEventMonitor.CurrentShopType = InAppPurchaseEventMonitor.ShopType.GoldShop;
        MonoService<AnalyticsAssistant>.Instance.RegisterEventMonitor<InAppPurchaseEventMonitor>(
            InAppPurchaseEventMonitor.InAppPurchaseEventArgs.Create(packageId, SkinnableSaleAssistant.GetBookKeeperRewardsFromPackageID(packageId)));
    }

    public bool CanGrantReward(int price)
    {
        return MonoSingleton<ApiManager>.Instance.CurrencyBalance >= price;
    }

    /// <summary>
    /// Sells goodCount of goodId (a boost id, or "life") for price gold. Without enough gold it
    /// opens the gold shop, grants nothing and returns false.
    /// </summary>
    public bool GrantReward(int price, string goodId, int goodCount)
    {
        ApiManager api = MonoSingleton<ApiManager>.Instance;
        if (!CanGrantReward(price))
        {
            MonoSingleton<CharmKing>.Instance.OpenStore(Boost.GoodIdIsBoost(goodId)
                ? InAppPurchaseEventMonitor.SurfacePoint.BuyBoost
                : InAppPurchaseEventMonitor.SurfacePoint.Null);
            return false;
        }
        api.CurrencyBalance -= price;
        if (goodId == "life")
        {
            api.GainLife(goodCount > 0 ? goodCount : ApiManager.MaxLives);
        }
        else
        {
            api.IncreaseItemQuantity(goodId, goodCount);
        }
        api.SaveLocal();
        return true;
    }
}
