using System;
using System.Collections.Generic;

/// <summary>
/// Analytics event of a real-money purchase. Its static part keeps where the player opened the
/// shop (the surface point, set by the SetPurchaseSurfacePoint message through
/// BerryStoreAssistant) and which shop it is, for this event and for the payment opportunity views.
/// </summary>
public class InAppPurchaseEventMonitor : CharmKingEventMonitor<InAppPurchaseEventMonitor.InAppPurchaseEventArgs>
{
    public const int EventId = 100;

    /// <summary>
    /// Messenger message with the int of a SurfacePoint.
    /// </summary>
    public const string SetPurchaseSurfacePoint = "InAppPurchaseEventMonitor.SetPurchaseSurfacePoint";

    /// <summary>
    /// Where the player was taken to a purchase. The numbers are what the analytics report, and
    /// some callers broadcast them as plain ints.
    /// </summary>
    public enum SurfacePoint
    {
        Null = 0,
        MapIcon = 1,
        BottomNavBar = 2,
        ExtraMoves = 3,
        AppLaunch = 4,
        LevelEndOffer = 5,
        Styles = 6,
        Tales = 7,
        MapScreen = 8,
        SpecialEvent = 9,
        BuyBoost = 10
    }

    public enum ShopType
    {
        GoldShop = 1,
        PersistentSale = 2,
        EventSale = 3
    }

    public static SurfacePoint? CurrentSurfacePoint;

    public static ShopType? CurrentShopType;

    /// <summary>
    /// 1 once the player has seen an are-you-sure prompt before the purchase; null when unknown.
    /// </summary>
    public static long? HasUserSeenAreYouSure => SkinnableSaleAssistant.AreYouSureWasShown is bool shown ? (shown ? 1 : 0) : (long?)null;

    /// <summary>
    /// Offer type (the package meta value under BerryStoreAssistant.PackageTypeMetadataCode) to
    /// its analytics code.
    /// </summary>
    public static readonly Dictionary<string, long?> offerTypeCodeMap = new Dictionary<string, long?>
    {
        { "gold", 1 },
        { "bundle", 2 },
        { "sale", 3 }
    };

    public override int GetEventId => EventId;

    protected override void Setup(params object[] pars)
    {
        EventName = "InAppPurchase";
        base.Setup(pars);

        ActionType = EventActionType.Buy;
        Add(EventKey_ActionType, (int)ActionType);
        Add("package_id", EventArgs.PackageId.ToString());
        Add("shop_type", CurrentShopType.HasValue ? (int)CurrentShopType.Value : (int?)null);
        Add("surface_point", CurrentSurfacePoint.HasValue ? (int)CurrentSurfacePoint.Value : (int?)null);
        AddCommonLevelData();
        AddRewardData(EventArgs.Rewards);

        _analyticsAssistant.DispatchMonitor(this);
    }

    public class InAppPurchaseEventArgs : AnalyticsEventArgs
    {
        private InAppPurchaseEventArgs()
        {
        }

        public Guid PackageId { get; private set; }

        public IEnumerable<RewardData> Rewards { get; private set; }

        public static InAppPurchaseEventArgs Create(Guid packageId, IEnumerable<RewardData> rewards)
        {
            return new InAppPurchaseEventArgs { PackageId = packageId, Rewards = rewards };
        }
    }
}
