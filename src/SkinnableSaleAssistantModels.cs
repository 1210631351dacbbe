/*
 * Data models behind skinnable sales. TriggerSaleData reads a trigger sale's settings from app
 * config or a game event on each access, falling back to its parent's settings, and
 * TriggerSaleHistory holds the persisted per-sale state used for limits, cooldowns and end times.
 * SkinnableSale is the shared base; SkinnableSaleEvent backs event and trigger sales from a game
 * event or an app-config path, loads asset bundles and tracks delivery clients, and
 * MultiProductSkinnableSaleEvent spreads one sale over several store packages.
 * PersistentSkinnableSale picks among configured tiers by show count and cooldown. Several members
 * call back into SkinnableSaleAssistant.Instance, so the assistant must exist first.
 */
#region using
using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using UnityEngine;
using System.Linq;
using SyleRex.TG;
using AssetBundles;
using SharedCore;
using I2.Loc;
using ICSharpCode.SharpZipLib.Zip;
#endregion

public partial class SkinnableSaleAssistant : MonoBehaviour
{
  /// <summary>
  /// Trigger settings rooted at one config node. Nothing is cached: each property reads config
  /// again, and a value missing at RootPath falls back to parentData, so nested categories inherit
  /// settings.
  /// </summary>
  public class TriggerSaleData
  {
    private readonly TriggerSaleData parentData;
    private readonly TGBaseGameEvent gameEvent;
    /// <summary>
    /// Path of the settings node, e.g. features.persistent_sales.cat.trigger_sale_settings; setting
    /// keys are appended to it.
    /// </summary>
    public readonly string RootPath;
    /// <summary>
    /// Sale id of an app-config sale, set on leaf copies by ParseAllTriggerSalesInConfig.
    /// </summary>
    public int ConfigId;
    /// <summary>
    /// Config path of the category's max_active value, set by ParseAppConfigSales and copied into
    /// active entries so sales can be counted per category.
    /// </summary>
    public string CategoryMaxActivePath;

    public TriggerSaleData(string configRootPath, TGBaseGameEvent saleGameEvent = null, TriggerSaleData parentData = null) {
      RootPath = configRootPath;
      gameEvent = saleGameEvent;
      this.parentData = parentData;
    }

    /// <summary>
    /// Copy that shares the event and parent but can take its own ConfigId and category path.
    /// </summary>
    public TriggerSaleData(TriggerSaleData orig) {
      RootPath = orig.RootPath;
      gameEvent = orig.gameEvent;
      parentData = orig.parentData;
      ConfigId = orig.ConfigId;
      CategoryMaxActivePath = orig.CategoryMaxActivePath;
    }

    /// <summary>
    /// Category cap read through CategoryMaxActivePath; -1 when there is no path or value, which
    /// counts as no cap.
    /// </summary>
    public int CategoryMaxActive {
      get {
        int result = -1;
        if (!string.IsNullOrEmpty(CategoryMaxActivePath) && TryGetInt(CategoryMaxActivePath, out result, result)) {
          return result;
        }
        return result;
      }
    }

    /// <summary>
    /// Id of the game event the settings came from, or -1 for app-config settings.
    /// </summary>
    public int EventId {
      get {
        return gameEvent != null ? gameEvent.Id : -1;
      }
    }

    /// <summary>
    /// Config path of the trigger flag; GetMutationAndSegmentForTriggerSale also reads mutation ids
    /// from this node.
    /// </summary>
    public string TriggerPath {
      get {
        return RootPath + ".trigger";
      }
    }

    /// <summary>
    /// The sale triggers only when its own flag and every ancestor's flag are true. A missing flag
    /// is logged and counts as false, so this is the one setting that is never inherited.
    /// </summary>
    public bool Triggered {
      get {
        bool result = false;
        string path = TriggerPath;
        if (!TryGetBool(path, out result, result)) {
          TSLogError("Missing config field for path: " + path);
        }
        if (parentData != null) {
          result = result && parentData.Triggered;
        }
        return result;
      }
    }

    /// <summary>
    /// Own value or the nearest ancestor's; -1 when none, and CanTriggerSale treats values below 1
    /// as no cap.
    /// </summary>
    public int MaxTriggers {
      get {
        int result = -1;
        string path = RootPath + ".max_triggers";
        if (!TryGetInt(path, out result, result)) {
          if (parentData != null) {
            return parentData.MaxTriggers;
          }
        }
        return result;
      }
    }

    /// <summary>
    /// Allowed placements as text, matched by substring in CanTriggerSale; empty when unset
    /// everywhere, which allows all.
    /// </summary>
    public string SurfacingPoints {
      get {
        string result = string.Empty;
        string path = RootPath + ".surfacing_points";
        if (!TryGetString(path, out result, result)) {
          if (parentData != null) {
            return parentData.SurfacingPoints;
          }
        }
        return result;
      }
    }

    /// <summary>
    /// Cooldown in passed levels, inherited when unset; -1 means not configured, and only values
    /// above 0 are checked or cached.
    /// </summary>
    public int LevelsPassedCooldown {
      get {
        int result = -1;
        string path = RootPath + ".cooldowns.levels_passed";
        if (!TryGetInt(path, out result, result)) {
          if (parentData != null) {
            return parentData.LevelsPassedCooldown;
          }
        }
        return result;
      }
    }

    /// <summary>
    /// Cooldown in minutes since the UTC trigger time, with the same fallback rules.
    /// </summary>
    public int MinutesPassedCooldown {
      get {
        int result = -1;
        string path = RootPath + ".cooldowns.minutes_passed";
        if (!TryGetInt(path, out result, result)) {
          if (parentData != null) {
            return parentData.MinutesPassedCooldown;
          }
        }
        return result;
      }
    }

    /// <summary>
    /// Cooldown in passed tale chapters, with the same fallback rules.
    /// </summary>
    public int TaleChaptersPassedCooldown {
      get {
        int result = -1;
        string path = RootPath + ".cooldowns.tale_chapters_passed";
        if (!TryGetInt(path, out result, result)) {
          if (parentData != null) {
            return parentData.TaleChaptersPassedCooldown;
          }
        }
        return result;
      }
    }

    /// <summary>
    /// Cooldown in passed tales, with the same fallback rules.
    /// </summary>
    public int TalesPassedCooldown {
      get {
        int result = -1;
        string path = RootPath + ".cooldowns.tales_passed";
        if (!TryGetInt(path, out result, result)) {
          if (parentData != null) {
            return parentData.TalesPassedCooldown;
          }
        }
        return result;
      }
    }

    /// <summary>
    /// Reads from the game event when there is one, otherwise from app config; the int and string
    /// helpers follow the same rule.
    /// </summary>
    bool TryGetBool(string path, out bool result, bool defVal) {
      return gameEvent != null ? gameEvent.TryGetBool(path, out result, defVal) : TGConfig.TryGetBool(path, out result, defVal);
    }

    bool TryGetInt(string path, out int result, int defVal) {
      return gameEvent != null ? gameEvent.TryGetInt(path, out result, defVal) : TGConfig.TryGetInt(path, out result, defVal);
    }

    bool TryGetString(string path, out string result, string defVal) {
      return gameEvent != null ? gameEvent.TryGetString(path, out result, defVal) : TGConfig.TryGetString(path, out result, defVal);
    }
  }

  /// <summary>
  /// Persisted state of one trigger sale, used for both the active list and the history list. Ids
  /// of -1 mean unset; EndTime MinValue marks an ended entry and MaxValue one held open by
  /// deliveries.
  /// </summary>
  public class TriggerSaleHistory
  {
    public int ConfigId = -1;
    public int EventId = -1;
    public int TimesTriggered;
    public System.DateTime EndTime;
    /// <summary>
    /// Counters captured at trigger time; the cooldown checks subtract them from the current
    /// counters.
    /// </summary>
    public int LevelPassCountCached;
    public int TalePassCached;
    public int TaleChapterPassCached;
    /// <summary>
    /// UTC time of the last trigger, stored only when a minutes cooldown is configured.
    /// </summary>
    public DateTime TriggerTime;
    /// <summary>
    /// UTC time of the last purchase; GetDeliveries counts deliveries from it.
    /// </summary>
    public DateTime PurchasedTime;
    public string CategoryMaxActivePath;

    public TriggerSaleHistory() { }

    /// <summary>
    /// Compares local time with EndTime, so MinValue is never active and MaxValue always is.
    /// </summary>
    public bool IsActive { get { return System.DateTime.Now < EndTime; } }

    /// <summary>
    /// Multi-line text of every field, for logging.
    /// </summary>
    public string GetToString() {
      string result = "ConfigId " + ConfigId + Environment.NewLine +
        "EventId " + EventId + Environment.NewLine +
        "TimesTriggered " + TimesTriggered + Environment.NewLine +
        "EndTime " + EndTime + Environment.NewLine +
        "LevelPassCountCached " + LevelPassCountCached + Environment.NewLine +
        "TalePassCached " + TalePassCached + Environment.NewLine +
        "TaleChapterPassCached " + TaleChapterPassCached + Environment.NewLine +
        "TriggerTime " + TriggerTime + Environment.NewLine +
        "CategoryMaxActivePath " + CategoryMaxActivePath + Environment.NewLine +
        "IsActive " + IsActive + Environment.NewLine +
        "PurchasedTime" + PurchasedTime + Environment.NewLine;
      return result;
    }
  }

  /// <summary>
  /// Sale classes compute this: event and persistent sales report Triggered whenever they hold
  /// TriggerSaleData.
  /// </summary>
  public enum SaleType
  {
    Event,
    Persistent,
    Triggered
  }
  /// <summary>
  /// Selects the skin prefab DoInjecction instantiates; InjectStoreSalesPlease rejects None.
  /// </summary>
  public enum InjectType
  {
    None = -1,
    Shop = 0,
    ModShop = 1,
    Footer = 2
  }

  /// <summary>
  /// Segment and mutation ids for analytics; either may be null.
  /// </summary>
  public struct TGNodeMutatedValue
  {
    public string SegmentId;
    public string MutationId;
    public TGNodeMutatedValue(string segmentId, string mutationId) {
      SegmentId = segmentId;
      MutationId = mutationId;
    }
  }

  #region ISkinnableSale and SkinnableSale class
  /// <summary>
  /// Extra data of persistent sales, read by the assistant for cooldowns and starter-pack tracking.
  /// </summary>
  public interface IPersistentSale
  {
    int Cooldown { get; }
    bool IsStarterPack { get; }
  }

  /// <summary>
  /// Common view of a sale used by the assistant, the dialogs and analytics.
  /// </summary>
  public interface ISkinnableSale
  {
    int SaleId { get; }
    int MaxPurchasesAllowed { get; }
    System.Collections.Generic.IEnumerable<RewardData> Rewards { get; }
    System.Collections.Generic.List<RewardData> BonusRewards { get; }
    bool HasBonusReward { get; }
    string UiLayoutKey { get; }
    System.Guid PackageId { get; }
    int PercentBetter { get; }
    string FooterLocalizationKey { get; }
    string ButtonBlingLocalizationKey { get; }
    string OldPriceCalloutLocalizationKey { get; }
    string HeaderLocalizationKey { get; }
    Dictionary<string, string> CustomLocalizedHeaderText { get; }
    Sprite BackgroundSprite { get; set; }
    Sprite IconSprite { get; set; }
    DateTime SaleEndTime { get; }
    TGPackage? IapProduct { get; }
    int Priority { get; }
    SaleType SaleType { get; }
    bool IsEnabled { get; }
    bool CanBePurchased { get; }
    bool IsActive { get; }
    string NotificationLocalizationKey { get; }
    bool CanShowNotification { get; }
    IDictionary<string, string> AnalyticsData { get; }
    bool UseMapIconLabel { get; set; }
    bool HasBookKeeperRewards { get; }

    void PopulatePreSaleAnalyticsData();
    void SetPackageId(System.Guid id);
    int GetPurchaseCount();
    void IncrementPurchaseCount();
  }

  /// <summary>
  /// What a sale looks like from header to logo, map icon.
  /// </summary>
  public abstract class SkinnableSale : ISkinnableSale
  {
    public SkinnableSaleData NewSkinData;

    #region Tgame mutation
    /// <summary>
    /// Config keys read from sale nodes; bg_ and ico_ are file-name prefixes of entries inside the
    /// zipped art assets.
    /// </summary>
    public const string MAX_PURCHASES_ALLOWED_KEY = "max_purchases_allowed",
      UI_LAYOUT_KEY_KEY = "ui_layout_code",
      PACKAGE_ID_KEY = "package_id",
      PERCENT_BETTER_KEY = "percent_better",
      HEADER_LOCALIZATION_GROUP_KEY = "header_group_key",
      BUTTON_BLING_LOCALIZATION_KEY_KEY = "button_bling_loc_key",
      OLD_PRICE_CALLOUT_LOCALIZATION_KEY_KEY = "old_price_callout_loc_key",
      ART_ASSETS_KEY = "art_assets",
      HEADER_LOCALIZATION_KEY_KEY = "header_loc_key",
      BACKGROUND_ASSET_PREFIX = "bg_",
      MAP_BUTTON_ICON_ASSET_PREFIX = "ico_";
    #endregion

    /// <summary>
    /// Starts with empty strings and collections and the map icon label turned on.
    /// </summary>
    protected SkinnableSale() {
      // initialize defaults
      FooterLocalizationKey = string.Empty;
      HeaderLocalizationKey = string.Empty;
      ButtonBlingLocalizationKey = string.Empty;
      OldPriceCalloutLocalizationKey = string.Empty;
      CustomLocalizedHeaderText = new Dictionary<string, string>();
      AnalyticsData = new NiceDictionary<string, string>();
      UseMapIconLabel = true;
    }


    public string ButtonBlingLocalizationKey { get; protected set; }
    public Dictionary<string, string> CustomLocalizedHeaderText { get; protected set; }
    public string FooterLocalizationKey { get; protected set; }
    public string HeaderLocalizationKey { get; protected set; }
    public virtual int MaxPurchasesAllowed { get; protected set; }
    public string OldPriceCalloutLocalizationKey { get; protected set; }
    /// <summary>
    /// True only when there is at least one bonus reward.
    /// </summary>
    public bool HasBonusReward { get { return BonusRewards != null && BonusRewards.Any(); } }
    public string UiLayoutKey { get; protected set; }
    public IDictionary<string, string> AnalyticsData { get; protected set; }

    public virtual bool UseMapIconLabel { get; set; }

    /// <summary> True if sale is specified to contain Book Keeper delivery</summary>
    public virtual bool HasBookKeeperRewards { get; set; }

    /// <summary>True if package has active deliveries. This is Ideal for single product skinnable
    /// For multiproduct use  
    /// 1)PackageHasDeliveries per individual packageId . 
    /// 2)TriggerSaleHasPurchasesRemaining for Deliveries in aggregate</summary>
    public virtual bool PackageHasDeliveries { get; set; }

    /// <summary>
    /// Only trigger sales can run out here; they defer to TriggerSaleHasPurchasesRemaining.
    /// </summary>
    public bool HasPurchasesRemaining {
      get {
        if (SaleType != SaleType.Triggered) {
          return true;
        } else {
          return Instance.TriggerSaleHasPurchasesRemaining(this);
        }
      }
    }

    /// <summary>
    /// Set true when a trigger sale surfaces and false once it can no longer be bought;
    /// IsNeedToShowMapButton reads it.
    /// </summary>
    public virtual bool HasPurchasesRemainingCached {
      get {
        return _hasPurchasesRemainingCached;
      }
      set {
        _hasPurchasesRemainingCached = value;
      }
    }
    /// <summary>
    /// Starts true, so sales that never surfaced still pass IsNeedToShowMapButton.
    /// </summary>
    bool _hasPurchasesRemainingCached = true;

    public virtual bool GetHasPurchasesRemainingCached() {
      return _hasPurchasesRemainingCached;
    }

    public virtual bool HasActiveDeliveries { get; set; }

    public Sprite BackgroundSprite { get; set; }

    public Sprite IconSprite { get; set; }

    public abstract TGPackage? IapProduct { get; }

    public abstract bool IsEnabled { get; }

    public abstract int PercentBetter { get; protected set; }

    public abstract int Priority { get; protected set; }

    public abstract Guid PackageId { get; protected set; }

    public abstract IEnumerable<RewardData> Rewards { get; }

    public abstract List<RewardData> BonusRewards { get; }

    public abstract DateTime SaleEndTime { get; set; }

    public abstract int SaleId { get; }

    public abstract SaleType SaleType { get; }

    public string NotificationLocalizationKey { get; protected set; }

    /// <summary>
    /// A notification needs an enabled, active, purchasable sale with a localization key.
    /// </summary>
    public virtual bool CanShowNotification {
      get {
        return IsEnabled && IsActive && CanBePurchased && !string.IsNullOrEmpty(NotificationLocalizationKey);
      }
    }

    /// <summary>
    /// A non-null value makes subclasses report SaleType.Triggered.
    /// </summary>
    public TriggerSaleData TriggerSaleData { get; set; }

    /// <summary>
    /// Offer length in minutes; 0 or less means the sale gets no timed active entry.
    /// </summary>
    public abstract int OfferDuration { get; }

    public abstract bool IsActive { get; }

    public abstract bool CanBePurchased { get; }

    public virtual void PopulatePreSaleAnalyticsData() { }

    #region Sprite  loader
    /// <summary>
    /// Copies the bytes into a rewound memory stream, opens it as a zip and loads each entry by
    /// name prefix; null or empty input loads nothing.
    /// </summary>
    protected void ParseAssetsBinary(byte[] bytes) {
      if (bytes != null && bytes.Length > 0) {
        using (MemoryStream ms = new MemoryStream()) {
          ms.Write(bytes, 0, bytes.Length);
          ms.Flush();
          ms.Seek(0, SeekOrigin.Begin);
          var zip = new ZipFile(ms);
          foreach (ZipEntry entry in zip) {
            LoadAssetBinary(zip, entry);
          }
        }
      }
    }

    /// <summary>
    /// Entries starting with bg_ become the background and ico_ the map icon; others are ignored,
    /// and a later match overwrites an earlier one.
    /// </summary>
    protected virtual void LoadAssetBinary(ZipFile zipFile, ZipEntry entry) {
      if (entry.Name.StartsWith(BACKGROUND_ASSET_PREFIX)) {
        BackgroundSprite = CreateSpriteFromZipEntry(zipFile, entry);
      } else if (entry.Name.StartsWith(MAP_BUTTON_ICON_ASSET_PREFIX)) {
        IconSprite = CreateSpriteFromZipEntry(zipFile, entry);
      }
    }

    /// <summary>
    /// Builds a sprite covering the whole texture with a centered pivot, 100 pixels per unit and a
    /// full-rect mesh.
    /// </summary>
    protected static Sprite CreateSpriteFromZipEntry(ZipFile zipFile, ZipEntry entry) {
      using (Stream stream = zipFile.GetInputStream(entry)) {
        using (BinaryReader br = new BinaryReader(stream)) {
          var imageFileData = br.ReadAllBytes();
          var tex = ContentAssistant.CreateTextureFromByteArray(imageFileData);
          var sprite = Sprite.Create(tex, new Rect(0f, 0f, (float)tex.width, (float)tex.height), new Vector2(0.5f, 0.5f), 100f, 0U, SpriteMeshType.FullRect);
          return sprite;
        }
      }
    }
    #endregion

    public void SetPackageId(System.Guid id) { PackageId = id; }

    /// <summary>
    /// Purchases are stored per sale id in ApiManager; multi-product sales count per package
    /// instead.
    /// </summary>
    public virtual int GetPurchaseCount() {
      return ApiManager.Instance.GetSalePurchaseCount(SaleId);
    }

    public virtual void IncrementPurchaseCount() {
      ApiManager.Instance.IncrementSalePurchaseCount(SaleId);
    }
  }

  /// <summary>
  /// Sale backed by a game event (TgEvent set) or by an app-config node under configPath; the
  /// TryGet helpers pick the source. Holding a TriggerSaleData turns it into a trigger sale.
  /// </summary>
  public class SkinnableSaleEvent : SkinnableSale
  {
    public GameEventBundleInitializer BundleData;

    protected int _offerDurationMinutes;
    /// <summary>
    /// End time set by the assistant; MinValue means not set.
    /// </summary>
    DateTime _overrideEndTime;

    protected TGPackage? _iapProduct;

    public SkinnableSaleTgEvent TgEvent;
    /// <summary>
    /// Sale id from app config, or -1 to use the game event's id.
    /// </summary>
    private int overrideSaleId = -1;
    /// <summary>
    /// Bundle state of app-config sales; event sales use the event's flag.
    /// </summary>
    private bool dependenciesLoaded;
    protected string configPath;
    /// <summary>
    /// One delivery client per package id, created on purchase or when existing deliveries are
    /// found.
    /// </summary>
    protected Dictionary<System.Guid, BookkeeperDeliveryClient> deliveryClients;

    /// <summary>
    /// Event wrapper whose expiry can follow the sale's own end time.
    /// </summary>
    public class SkinnableSaleTgEvent : LimitedTimeEventAssistant.EventBase
    {
      public Func<bool> HasExpiredOverride;

      public SkinnableSaleTgEvent(SyleRex.TG.TGBaseGameEvent tgEvent) : base(tgEvent) { }
      protected override bool LevelIsPartOfEvent(LevelProfile level) { return false; }
      // A sale has no progress, thresholds or reward tiers, as with LimitedTimeEventAssistant.SimpleEvent.
      public override bool IsEventCompleted() { throw new NotSupportedException(); }
      public override bool IsNewThresholdReached() { throw new NotSupportedException(); }
      public override KeyValuePair<int, List<RewardData>> GetCurrentRewardPair() { throw new NotSupportedException(); }
      public override KeyValuePair<int, RewardPack> GetCurentRewardPackPair() { throw new NotSupportedException(); }
      public override bool HasExpired {
        get {
          if (HasExpiredOverride != null) {
            return HasExpiredOverride();
          }
          return base.HasExpired;
        }
      }
    }

    /// <summary>
    /// A trailing dot is added so relative keys append cleanly:
    /// features.persistent_sales.cat.sale_5 becomes ...sale_5. and rewards.0 reads
    /// ...sale_5.rewards.0. For event sales expiry follows SaleEndTime, so extending the end time
    /// keeps the event open.
    /// </summary>
    public SkinnableSaleEvent(LimitedTimeEventAssistant.EventBase gameEvent, string appConfigPath = "", int appConfigSaleId = -1) {
      configPath = appConfigPath;
      if (!configPath.EndsWith(".")) {
        configPath += ".";
      }
      overrideSaleId = appConfigSaleId;
      TgEvent = gameEvent as SkinnableSaleTgEvent;
      if (TgEvent != null) {
        TgEvent.HasExpiredOverride = () => {
          return System.DateTime.Now > SaleEndTime;
        };
      }
    }

    /// <summary>
    /// Loads the sale's bundle, reading skin data through LoadAssetBundle on success; failures are
    /// logged.
    /// </summary>
    public void InitializeAssetBundle() {
      InitializeAssetBundle(LoadAssetBundle, () => { Log.Error("Could not InitializeAssetBundle skinnable sale event: " + SaleId); });
    }

    /// <summary>
    /// Reads the BundleInitializer resource for skin data and map icon settings, then reinitializes
    /// delivery clients, which can only be wired once the skin's delivery assets exist.
    /// </summary>
    public void LoadAssetBundle(AssetBundle bundle) {
      BundleData = ContentAssistant.main.LoadResource<GameEventBundleInitializer>(bundle.name, "BundleInitializer");
      if (BundleData == null) { Log.Error("LoadAssetBundle() 'bundleInitializer' is null, missing or can't load it, make sure its named BundleInitializer"); return; }
      if (BundleData.AdditionalDataObject) {
        NewSkinData = BundleData.AdditionalDataObject.GetMyGenericData() as SkinnableSaleData;
      }
      if (BundleData.PrefabReference != null) {
        GameObject go = ContentAssistant.main.LoadResource<GameObject>(BundleData.PrefabReference);
        SaleMapIconReference mapIconRef = go.GetComponent<SaleMapIconReference>();
        IconSprite = mapIconRef.MapIconSprite;
        UseMapIconLabel = mapIconRef.UseMapIconLabel;
      }
      UpdateDeliveryClients();
    }

    /// <summary>
    /// Copy of the event's active mutations, or null.
    /// </summary>
    public List<TGMutation> GetActiveMutations() {
      if (TgEvent.GameEvent.ActiveMutations == null) return null;
      return new List<TGMutation>(TgEvent.GameEvent.ActiveMutations);
    }

    public override int SaleId {
      get {
        return overrideSaleId > -1 ? overrideSaleId : TgEvent.Id;
      }
    }

    /// <summary>
    /// App-config sales read rewards.0 under their path; event sales use the event's first reward
    /// list.
    /// </summary>
    public override IEnumerable<RewardData> Rewards {
      get {
        if (TgEvent == null) {
          List<RewardData> configRewards = new List<RewardData>();
          RewardData.TryGetRewardsListFromConfig(configPath + "rewards.0", ref configRewards, 999);
          return configRewards;
        }
        return TgEvent.Rewards.FirstOrDefault();
      }
    }

    public override List<RewardData> BonusRewards {
      get {
        return null;
      }
    }

    public override Guid PackageId { get; protected set; }

    public override int PercentBetter { get; protected set; }

    /// <summary>
    /// The event duration is in seconds and is truncated to whole minutes: 5400 gives 90.
    /// </summary>
    protected int offerDurationMinutes {
      get {
        if (TgEvent != null && TgEvent.GameEvent.UseDuration) {
          _offerDurationMinutes = (int)new TimeSpan(0, 0, TgEvent.GameEvent.Duration).TotalMinutes;

        }
        return _offerDurationMinutes;
      }
    }

    /// <summary>
    /// -1 when the event has no duration; app-config sales read offer_duration, -1 when missing.
    /// </summary>
    public override int OfferDuration {
      get {
        if (TgEvent != null) {
          return TgEvent.GameEvent.UseDuration ? offerDurationMinutes : -1;
        } else {
          int result = -1;
          TryGetInt("offer_duration", out result, result);
          return result;
        }
      }
    }

    /// <summary>
    /// -1 when unset, which IsActive treats as no cap.
    /// </summary>
    public override int MaxPurchasesAllowed {
      get {
        int result = -1;
        TryGetInt(MAX_PURCHASES_ALLOWED_KEY, out result, result);
        return result;
      }
    }

    /// <summary>
    /// Active while under the purchase cap, with purchases left, before the end time (MinValue
    /// counts as no end) and enabled.
    /// </summary>
    public override bool IsActive {
      get {
        bool result = (MaxPurchasesAllowed < 1 ||
          GetPurchaseCount() < MaxPurchasesAllowed)
          && HasPurchasesRemaining
          && (SaleEndTime == DateTime.MinValue || DateTime.Now < SaleEndTime)
          && IsEnabled;
        return result;
      }
    }

    /// <summary>
    /// Not purchasable while any delivery is pending.
    /// </summary>
    public override bool CanBePurchased {
      get {
        return IsActive && !HasActiveDeliveries;
      }
    }

    /// <summary>
    /// An explicit end time wins, and app-config sales only have that. Otherwise event sales with a
    /// duration end that long after participation start, and others at the event end date.
    /// </summary>
    public override System.DateTime SaleEndTime {
      get {
        if (TgEvent == null || _overrideEndTime > System.DateTime.MinValue) {
          return _overrideEndTime;
        }
        if (TgEvent.GameEvent.UseDuration) {
          return TgEvent.GameEvent.ParticipationStartTime + new TimeSpan(0, 0, TgEvent.GameEvent.Duration);
        }
        return TgEvent.EndDate;
      }
      set {
        _overrideEndTime = value;
      }
    }

    /// <summary>
    /// Priority equals sale id, so lower ids sort first in the assistant's list; the setter ignores
    /// values.
    /// </summary>
    public override int Priority {
      get {
        return SaleId;
      }
      protected set {
      }
    }

    public override SaleType SaleType {
      get {
        return TriggerSaleData != null ? SaleType.Triggered : SaleType.Event;
      }
    }

    /// <summary>
    /// App-config sales read enabled, which defaults to false.
    /// </summary>
    public override bool IsEnabled {
      get {
        if (TgEvent != null) {
          return TgEvent.IsEnabled;
        } else {
          bool result = false;
          TryGetBool("enabled", out result, result);
          return result;
        }
      }
    }

    /// <summary>
    /// Fetched from the store until a package is found, then cached.
    /// </summary>
    public override TGPackage? IapProduct {
      get {
        if (!_iapProduct.HasValue) {
          _iapProduct = BerryStoreAssistant.main.GetPackage(PackageId);
        }
        return _iapProduct;
      }
    }

    /// <summary>
    /// True when an asset_bundle node exists for the sale.
    /// </summary>
    public bool UsesAssetBundle {
      get {
        TGConfigNode iapProductNode;
        return TryGetNode("asset_bundle", out iapProductNode);
      }
    }

    public bool AssetBundleReady {
      get {
        return this.TgEvent != null ? this.TgEvent.DependenciesLoaded : dependenciesLoaded;
      }
    }

    /// <summary>
    /// Creates and wires the client for a package once, then extends the sale and its trigger
    /// entries to MaxValue, so the trigger sale stays active until its deliveries end.
    /// </summary>
    public void AddDeliveryClient(System.Guid packageId) {
      if (deliveryClients == null) {
        deliveryClients = new Dictionary<Guid, BookkeeperDeliveryClient>();
      }
      if (!deliveryClients.ContainsKey(packageId)) {
        var client = new BookkeeperDeliveryClient(packageId);
        deliveryClients[packageId] = client;
        InitDeliveryClient(packageId);
        SaleEndTime = System.DateTime.MaxValue;
        UpdateTriggerEndTime(SaleEndTime);
      }
    }

    /// <summary>
    /// True when any client still has pending deliveries.
    /// </summary>
    public override bool HasActiveDeliveries {
      get {
        return deliveryClients != null && deliveryClients.Count > 0 && deliveryClients.Values.Any(d => d.HasPendingDeliveries);
      }
    }

    /// <summary>
    /// For an active drip sale, marks each client without pending deliveries as expired and ends
    /// the trigger sale once all are expired. With two clients and one still pending, it stays
    /// active.
    /// </summary>
    public void CheckInactiveDeliverySale() {
      if (PackageHasDeliveries && Instance.ActiveTriggerSalesContains(this.TriggerSaleData) &&
          deliveryClients != null && deliveryClients.Count > 0) {
        int expiredClients = 0;
        foreach (var kvp in deliveryClients) {
          var client = kvp.Value;
          if (!client.HasPendingDeliveries) {
            client.SetExpired();
            expiredClients++;
          }
        }
        if (expiredClients >= deliveryClients.Count) {
          Instance.RemoveActiveTriggerSale(this.TriggerSaleData);
        }
      }
    }

    /// <summary>
    /// Also false while deliveries are pending.
    /// </summary>
    public override bool HasPurchasesRemainingCached {
      get {
        return base.HasPurchasesRemainingCached && !HasActiveDeliveries;
      }
    }

    /// <summary>
    /// Writes the end time into the history and active entries and saves only if either changed.
    /// </summary>
    void UpdateTriggerEndTime(System.DateTime newEndTime) {
      if (this.TriggerSaleData == null) {
        return;
      }
      var updated = false;
      var hist = Instance.GetTriggerSaleHistory(this.TriggerSaleData);
      if (hist != null && hist.EndTime != newEndTime) {
        hist.EndTime = newEndTime;
        updated = true;
      }
      var active = Instance.GetActiveTriggerSale(this.TriggerSaleData);
      if (active != null && active.EndTime != newEndTime) {
        active.EndTime = newEndTime;
        updated = true;
      }
      if (updated) {
        ApiManager.Instance.SaveLocal(true);
      }
    }

    /// <summary>
    /// Needs an existing client and the skin's delivery assets, otherwise returns; LoadAssetBundle
    /// retries through UpdateDeliveryClients. Hands the client the Messenger names it uses to talk
    /// to the assistant.
    /// </summary>
    public void InitDeliveryClient(System.Guid packageId) {
      if (deliveryClients == null || !deliveryClients.ContainsKey(packageId) || NewSkinData == null || NewSkinData.DeliveryAssets == null) {
        return;
      }
      var deliveryClient = deliveryClients[packageId];
      // Client message pointers
      var messageStruct = new BookkeeperDeliveryClient.DeliveryMessages() {
        OnRequestForDeliveryStatus = OnRequestForDeliveryStatus, // Sent from Client to request multiple delivery status update
        BroadcastDeliveryStatus = OnBroadcastDeliveryStatus, // Sent from Client to notify Skinnable there is a change in Delivery Status
        OnDeliveryClaimed = SkinnableSaleAssistant.OnDeliveryClaimed_DripInfo, // Sent from Client to notify Skinnable when a single delivery is claimed
        OnDeliveryClientAvailable = SkinnableSaleAssistant.OnDeliveryClientAvailable_Guid, // Sent by Client when a single delivery status AVAILABLE
        OnDeliveryClientExpired = SkinnableSaleAssistant.OnDeliveryClientExpired_Guid, // Sent by Client when a single delivery status EXPIRED
      };
      deliveryClient.Initialize(messageStruct, NewSkinData.DeliveryAssets, OnDeliveryClaimed);
    }

    /// <summary>
    /// Called by the client for each claim: may end the sale, then sends analytics.
    /// </summary>
    private void OnDeliveryClaimed(BookkeeperDeliveryHelper.DeliveryInfo deliveryInfo) {
      CheckInactiveDeliverySale();
      SubmitAnalyticOnDeliveryClaimedEvent(deliveryInfo);
    }

    /// <summary>
    /// Override this function in multiproduct events and check if any of those side products have deliveries.
    /// We need to handle this if player left the game while having active deliveries. 
    /// </summary>
    public virtual void CheckForActiveDeliveries() {
    }

    /// <summary>
    /// Sends a collect event with the sale's tier and the summed gold of the claim, or null gold
    /// when it has none.
    /// </summary>
    private void SubmitAnalyticOnDeliveryClaimedEvent(BookkeeperDeliveryHelper.DeliveryInfo deliveryInfo) {
      if (this == null) { Debug.LogError("Event is destroyed, can't submit analytics"); return; }
      if (deliveryInfo == null) { Debug.LogError("deliveryInfo is null, can't submit analytics"); return; }

      var goldRewards = deliveryInfo.Rewards.Where(r => r.Type == RewardType.gold);
      int? cumulativeGoldAmount = null;
      if (goldRewards.Any()) {
        cumulativeGoldAmount = 0;
        foreach (var reward in goldRewards) {
          cumulativeGoldAmount = cumulativeGoldAmount + reward.Amount;
        }
      }

      int? tierId = SkinnableSaleAssistant.GetSaleTierId(this);
      var data = ActivityRewardEventMonitor.ActivityRewardEventActionEventArgs.Create(
          CharmKingEventMonitor.EventActionType.Collect,
          ActivityRewardEventMonitor.ActivityBasedRewardSource.DripSale,
          SaleId, tierId, deliveryInfo.PackageId, cumulativeGoldAmount);
      MonoService<AnalyticsAssistant>.Instance.RegisterEventMonitor<ActivityRewardEventMonitor>(data);
    }

    /// <summary>
    /// Runs InitDeliveryClient again for each known package.
    /// </summary>
    public void UpdateDeliveryClients() {
      if (deliveryClients == null || deliveryClients.Count < 1) {
        return;
      }

      foreach (var deliveryClient in deliveryClients) {
        InitDeliveryClient(deliveryClient.Key);
      }
    }

    /// <summary>
    /// Without an asset_bundle node, calls failCallback at once. Event sales delegate to their
    /// event; app-config sales download the node for the lower-case platform name and set
    /// dependenciesLoaded on both outcomes.
    /// </summary>
    protected void InitializeAssetBundle(Action<AssetBundle> successCallback, Action failCallback = null) {
      if (!UsesAssetBundle) {
        if (failCallback != null) failCallback();
        return;
      }
      if (TgEvent != null) {
        TgEvent.InitializeAssetBundle(successCallback, failCallback);
        return;
      }
      string platform = AssetBundles.Utility.GetPlatformName().ToLower();
      TGConfigNode assetBundleNode;
      if (TryGetNode("asset_bundle." + platform, out assetBundleNode)) {
        dependenciesLoaded = false;
        ContentAssistant.main.LoadAndDownloadAssetBundleFromTg(assetBundleNode, "event_asset_bundle", (bun) => {
          dependenciesLoaded = true;
          successCallback(bun);
        }, () => {
          dependenciesLoaded = false;
          Log.Error("Sale " + SaleId + " failed to load its asset bundle");
          if (failCallback != null) failCallback();
        });
      } else {
        Log.Error("Sale " + SaleId + " is missing its asset bundle for " + platform);
        if (failCallback != null) failCallback();
      }
    }

    /// <summary>
    /// Game-event paths are relative to the event; app-config paths are prefixed with configPath.
    /// </summary>
    public bool TryGetBool(string path, out bool result, bool defVal) {
      return TgEvent != null ? TgEvent.GameEvent.TryGetBool(path, out result, defVal) : TGConfig.TryGetBool(configPath + path, out result, defVal);
    }
    public bool TryGetInt(string path, out int result, int defVal) {
      return TgEvent != null ? TgEvent.GameEvent.TryGetInt(path, out result, defVal) : TGConfig.TryGetInt(configPath + path, out result, defVal);
    }
    public bool TryGetString(string path, out string result, string defVal) {
      return TgEvent != null ? TgEvent.GameEvent.TryGetString(path, out result, defVal) : TGConfig.TryGetString(configPath + path, out result, defVal);
    }
    public bool TryGetPackageId(string path, out Guid result, Guid defVal) {
      return TgEvent != null ? TgEvent.GameEvent.TryGetPackageId(path, out result, defVal) : TGConfig.TryGetPackageId(configPath + path, out result, defVal);
    }
    public bool TryGetNode(string path, out TGConfigNode result) {
      return TgEvent != null ? TgEvent.GameEvent.TryGetNode(path, out result, null) : TGConfig.TryGetNode(configPath + path, out result);
    }
  }

  /// <summary>
  /// Sale with several products, one per child of the products node. The selected product decides
  /// the package, rewards and reward index, and purchases are counted per package.
  /// </summary>
  public class MultiProductSkinnableSaleEvent : SkinnableSaleEvent
  {
    public const string LayoutKey = "multiple_products";

    private Guid _packageId;
    private bool _hasBookKeeperRewards;
    private bool? _cachedPackageHasDeliveries;

    public MultiProductSkinnableSaleEvent(LimitedTimeEventAssistant.EventBase gameEvent, string appConfigPath = "", int appConfigSaleId = -1)
        : base(gameEvent, appConfigPath, appConfigSaleId) {
      string productsListPath = "products";
      TGConfigNode productListNode;
      if (TryGetNode(productsListPath, out productListNode)) {
        this.MultiProducts = new List<ProductItem>();
        foreach (var productNode in productListNode) {
          // Product paths end in a dot so keys append, e.g. products.0.package_id.
          string nodePath = productsListPath + "." + productNode.Name + ".";
          ProductItem item = new ProductItem { SaleRef = this, ProductConfigPath = nodePath };
          this.MultiProducts.Add(item);
        }
      } else {
        Debug.LogError("Event " + SaleId + " is missing products list");
      }

      if (MultiProducts != null && MultiProducts.Count > 0) {
        // Selects the first product. Active deliveries are checked later, once the store and
        // bundle are ready; this needs SkinnableSaleAssistant.Instance.
        PackageId = MultiProducts[0].PackageId;
        SkinnableSaleAssistant.Instance.StartCoroutine(WaitCheckForActiveDeliveries());
      }
    }

    /// <summary>
    /// This is assigned from level config of the Event
    /// </summary>
    public List<ProductItem> MultiProducts { get; protected set; }

    /// <summary>
    /// Sum of each product's cap: caps 1, 1 and 2 give 4.
    /// </summary>
    public override int MaxPurchasesAllowed {
      get {
        if (MultiProducts == null || MultiProducts.Count < 1) return base.MaxPurchasesAllowed;
        int result = MultiProducts.Sum(p => p.MaxPurchasesAllowed);
        return result;
      }
    }

    /// <summary>
    /// Package id to use. This version is a multi package aware version.
    /// </summary>
    public override Guid PackageId {
      // If the selected package is no longer among the products, such as after a config change,
      // falls back to the first product.
      get {
        if (MultiProducts != null && MultiProducts.Count > 0 && MultiProducts.All(p => p.PackageId != this._packageId)) {
          var newId = MultiProducts[0].PackageId;
          Log.Message("Package ID changed for sale id: " + SaleId + ", from: " + this._packageId + ", to: " + newId);
          this._packageId = newId;
        }
        return _packageId;
      }
      protected set {
        _packageId = value;
      }
    }

    /// <summary>
    /// Rewards of the selected product: its package goods when the store gives any, which also
    /// marks them as bookkeeper rewards, otherwise the event's or config's reward list at the same
    /// index. Null with an error when no product is selected or nothing is found.
    /// </summary>
    public override IEnumerable<RewardData> Rewards {
      get {
        this._hasBookKeeperRewards = false;
        if (MultiProducts == null || MultiProducts.Count < 1)
          return base.Rewards;
        int rewardIndex = GetRewardIndex();
        if (rewardIndex > -1) {
          List<RewardData> bkProducts = new List<RewardData>();
          if (MultiProducts.Count > rewardIndex) {
            bkProducts = GetBookKeeperRewardsFromProductItem(MultiProducts[rewardIndex]);
            if (bkProducts != null && bkProducts.Count > 0) {
              this._hasBookKeeperRewards = true;
              return bkProducts;
            }
          }
          // When reward list doesn't correspond to product count, lookup reward in sale.reward list
          if (TgEvent != null) {
            return TgEvent.Rewards[rewardIndex];
          } else if (RewardData.TryGetRewardsListFromConfig(configPath + "rewards." + rewardIndex, ref bkProducts, 999)) {
            return bkProducts;
          }
        }
        Debug.LogError("Sale event " + SaleId + " is missing a reward for product " + PackageId);
        return null;
      }
    }

    public override List<RewardData> BonusRewards {
      get {
        TGConfigNode bonusRewardsNode;
        if (TryGetNode("bonus_rewards", out bonusRewardsNode)) {
          // Event paths are relative; app-config paths need configPath in front.
          string path = TgEvent != null ? bonusRewardsNode.Name : configPath + bonusRewardsNode.Name;
          List<RewardData> returnMe = new List<RewardData>();
          TGBaseGameEvent gameEvent = TgEvent != null ? TgEvent.GameEvent : null;
          RewardData.TryGetRewardsListFromConfig(path, ref returnMe, 999, gameEvent);
          if (returnMe == null || returnMe.Count <= 0) { return null; }
          return returnMe;
        }
        return null;
      }
    }

    /// <summary>Id of the TGPackage in TGPackages</summary>
    public override TGPackage? IapProduct {
      get {
        // fetch a fresh package each time
        _iapProduct = BerryStoreAssistant.main.GetPackage(PackageId);
        return _iapProduct;
      }
    }

    /// <summary>
    /// Index of the selected product, or -1.
    /// </summary>
    public int GetRewardIndex() {
      return MultiProducts.FindIndex(p => PackageId == p.PackageId);
    }

    /// <summary>
    /// Reads Rewards first because that getter sets the flag returned here.
    /// </summary>
    public override bool HasBookKeeperRewards {
      get {
        if (this.Rewards.Any()) {
          return _hasBookKeeperRewards;
        }
        return false;
      }
    }

    /// <summary>
    /// Cached after the first check: true if any product's package has deliveries.
    /// </summary>
    public override bool PackageHasDeliveries {
      get {
        if (_cachedPackageHasDeliveries == null) {
          var multiProducts = MultiProducts;
          if (multiProducts == null || multiProducts.Count < 1) {
            _cachedPackageHasDeliveries = false;
            return _cachedPackageHasDeliveries.Value;
          }
          _cachedPackageHasDeliveries = false;
          foreach (var del in multiProducts) {
            var guid = del.PackageId;
            if (SkinnableSaleAssistant.PackageHasDeliveries(guid)) {
              _cachedPackageHasDeliveries = true;
              break;
            }
          }
        }
        return _cachedPackageHasDeliveries.Value;
      }
    }

    /// <summary>
    /// Total purchases over all products, each stored under the sale id plus package id.
    /// </summary>
    public override int GetPurchaseCount() {
      if (MultiProducts == null || MultiProducts.Count < 1) {
        return base.GetPurchaseCount();
      }
      int totalPurchases = 0;
      foreach (var ms in MultiProducts) {
        totalPurchases += ApiManager.Instance.GetSalePurchaseCount(SaleId, ms.PackageId.ToString());
      }
      return totalPurchases;
    }

    /// <summary>
    /// Counts only the currently selected package.
    /// </summary>
    public override void IncrementPurchaseCount() {
      ApiManager.Instance.IncrementSalePurchaseCount(SaleId, PackageId.ToString());
    }

    /// <summary>
    /// Restores clients for products whose packages already have deliveries, such as after a
    /// restart, then ends the sale if none are pending.
    /// </summary>
    public override void CheckForActiveDeliveries() {
      var multiProducts = MultiProducts;
      if (multiProducts == null || multiProducts.Count < 1) {
        return;
      }
      foreach (var del in multiProducts) {
        var guid = del.PackageId;
        if (SkinnableSaleAssistant.PackageHasDeliveries(guid)) {
          var deliveries = BookkeeperDeliveryHelper.GetDeliveriesForPackage(guid);
          if (deliveries != null && deliveries.Count > 0) {
            AddDeliveryClient(del.PackageId);
          }
        }
      }

      CheckInactiveDeliverySale();
    }

    /// <summary>
    /// Polls each frame until the store exists and the bundle is ready.
    /// </summary>
    IEnumerator WaitCheckForActiveDeliveries() {
      while (!BerryStoreAssistant.main.HasStore || !this.AssetBundleReady) {
        yield return null;
      }
      CheckForActiveDeliveries();
    }
  }

  /// <summary>
  /// Sale from features.persistent_sales with tiers; the tier offered depends on how often the sale
  /// was shown and on its cooldown. Settings are read once in the constructor, while enabled flags
  /// are read from config on each check.
  /// </summary>
  public class PersistentSkinnableSale : SkinnableSale, IPersistentSale
  {
    public const string TierIdKey = "TierIdKey";
    private const string _persistentSalesConfigPath = "features.persistent_sales";
    private const string _persistentSalesEnabledConfigPath = _persistentSalesConfigPath + ".enabled";
    private const string _persistentSalesFullConfigPath = _persistentSalesConfigPath + ".sales";
    private const string _enabledConfigPart = "enabled";
    private const string _offerDurationConfigPart = "offer_duration";
    private const string _persistentSalePriorityConfigPart = "priority";
    private const string _persistentSaleTierConfigPart = "tiers";
    private const string _persistenSaleTierCooldownPart = "cooldown";
    private const string _persistenSaleTierMaxSurfaceCountPart = "max_surface_count";
    private const string _persistenSaleTierRewardPart = "rewards.0";
    private const string _saleNotificationLocKey = "notification_loc_key";
    private const string _starterPackKey = "starter_pack";
    private const string _eventTypeConfigPart = "sale_type";

    private int _saleId;
    private string _saleEnabledConfigPath;
    private IList<SaleTier> SaleTiers;
    private int _priority;
    private int _offerDuration;
    DateTime _overrideEndTime;

    /// <summary>
    /// Reads the sale's settings, header texts, art and tiers from configPath; tiers are sorted by
    /// TierId.
    /// </summary>
    public PersistentSkinnableSale(int saleId, string configPath) {
      _saleId = saleId;

      SaleTiers = new List<SaleTier>();

      string saleConfigPath = configPath + ".";

      _saleEnabledConfigPath = saleConfigPath + _enabledConfigPart;

      UiLayoutKey = TGConfig.GetString(saleConfigPath + UI_LAYOUT_KEY_KEY);
      _offerDuration = TGConfig.GetInt(saleConfigPath + _offerDurationConfigPart);
      Priority = TGConfig.GetInt(saleConfigPath + _persistentSalePriorityConfigPart);
      MaxPurchasesAllowed = TGConfig.GetInt(saleConfigPath + MAX_PURCHASES_ALLOWED_KEY);

      string localizationKeyHolder = string.Empty;

      if (TGConfig.TryGetString(saleConfigPath + _saleNotificationLocKey, out localizationKeyHolder, string.Empty)) {
        NotificationLocalizationKey = localizationKeyHolder;
      }

      string enumHolder = string.Empty;
      if (TGConfig.TryGetString(saleConfigPath + _eventTypeConfigPart, out enumHolder, string.Empty)) {
        IsStarterPack = enumHolder == _starterPackKey;
      }

      if (TGConfig.TryGetString(saleConfigPath + BUTTON_BLING_LOCALIZATION_KEY_KEY, out localizationKeyHolder, string.Empty)) {
        ButtonBlingLocalizationKey = localizationKeyHolder;
      }

      if (TGConfig.TryGetString(saleConfigPath + OLD_PRICE_CALLOUT_LOCALIZATION_KEY_KEY, out localizationKeyHolder, string.Empty)) {
        OldPriceCalloutLocalizationKey = localizationKeyHolder;

      }

      if (TGConfig.TryGetString(saleConfigPath + HEADER_LOCALIZATION_GROUP_KEY + "." + HEADER_LOCALIZATION_KEY_KEY, out localizationKeyHolder, string.Empty)) {
        HeaderLocalizationKey = localizationKeyHolder;
      }

      var localizationGroup = TGConfig.GetNode(saleConfigPath + HEADER_LOCALIZATION_GROUP_KEY);
      foreach (var localizationVariable in localizationGroup) {
        // Only two-character child names become header text entries.
        if (localizationVariable.Name.Length == 2) {
          if (TGConfig.TryGetString(saleConfigPath + HEADER_LOCALIZATION_GROUP_KEY + "." + localizationVariable.Name, out localizationKeyHolder, string.Empty)) {
            CustomLocalizedHeaderText.Add(localizationVariable.Name, localizationKeyHolder);
          }
        }
      }


      // Zipped art in art_assets becomes the background and icon sprites.
      TGConfig.TryGetBinary(saleConfigPath + ART_ASSETS_KEY, ParseAssetsBinary);

      string tiersPath = saleConfigPath + _persistentSaleTierConfigPart;
      var varIdConfigPath = TGConfig.GetNode(tiersPath);
      foreach (var groupName in varIdConfigPath) {
        string valTierConfigPath = tiersPath + "." + groupName.Name + ".";
        SaleTier tier = new SaleTier();
        tier.TierEnabledConfigPath = valTierConfigPath + _enabledConfigPart;

        tier.TierId = int.Parse(groupName.Name);
        tier.Cooldown = TGConfig.GetInt(valTierConfigPath + _persistenSaleTierCooldownPart);
        // A missing max_surface_count gives 0; negative values become int.MaxValue, meaning
        // unlimited.
        TGConfig.TryGetInt(valTierConfigPath + _persistenSaleTierMaxSurfaceCountPart, out tier.MaxSurfaceCount, 0);

        if (tier.MaxSurfaceCount < 0) {
          tier.MaxSurfaceCount = int.MaxValue;
        }
        if (!TGConfig.TryGetPackageId(valTierConfigPath + PACKAGE_ID_KEY, out tier.PackageId, Guid.Empty)) {
          Debug.LogErrorFormat("Can't find node \"{0}\" in PersistentSkinnableSale", valTierConfigPath + PACKAGE_ID_KEY);
        }

        tier.PercentBetter = TGConfig.GetInt(valTierConfigPath + PERCENT_BETTER_KEY);
        var rewards = TGConfig.GetNode(valTierConfigPath + _persistenSaleTierRewardPart);
        foreach (var reward in rewards) {
          string rewardId = valTierConfigPath + _persistenSaleTierRewardPart + "." + reward.Name;
          RewardData rd;
          if (RewardData.TryGetRewardFromConfig(rewardId, out rd)) {
            tier.Rewards.Add(rd);
          }
        }
        SaleTiers.Add(tier);
      }
      SaleTiers = SaleTiers.OrderBy(tier => tier.TierId).ToList();

    }

    /// <summary>
    /// True if the sale is configured as a starter pack.
    /// </summary>
    public bool IsStarterPack { get; private set; }

    /// <summary>
    /// Walks enabled tiers, subtracting each tier's surface count from the show count until one has
    /// room; during a running cooldown the compared count is one lower, keeping the tier just
    /// shown. With tiers of 2 and 3 shows and a show count of 2, outside cooldown the second tier
    /// is chosen, inside cooldown 2 - 1 = 1 &lt; 2 keeps the first.
    /// </summary>
    SaleTier CurrentSaleTier {
      get {
        int saleShowCount = ApiManager.Instance.GetSaleShowCount(SaleId);
        for (int i = 0; i < SaleTiers.Count; ++i) {
          if (SaleTiers[i].IsEnabled) {
            if (saleShowCount + ((DateTime.Now < ApiManager.Instance.GetPersistentSaleCooldownExpiryTime(SaleId)) ? -1 : 0) < SaleTiers[i].MaxSurfaceCount) {
              return SaleTiers[i];
            }
            saleShowCount -= SaleTiers[i].MaxSurfaceCount;
          }
        }
        return null;
      }
    }

    public override int OfferDuration {
      get {
        return _offerDuration;
      }
    }

    public override bool IsActive {
      get {
        return IsEnabled;
      }
    }

    /// <summary>
    /// Buyable within the offer window, after the cooldown or when no cooldown is set (MaxValue),
    /// and only once the shared persistent lock has expired.
    /// </summary>
    public override bool CanBePurchased {
      get {
        bool result = (DateTime.Now < SaleEndTime || DateTime.Now > ApiManager.Instance.GetPersistentSaleCooldownExpiryTime(SaleId)
          || ApiManager.Instance.GetPersistentSaleCooldownExpiryTime(SaleId) == DateTime.MaxValue)
          && DateTime.Now > ApiManager.Instance.PersistentSaleLockExpiryTime;
        return result;
      }
    }

    public static TGConfigNode GetSaleConfigNodes() {
      return TGConfig.GetNode(_persistentSalesFullConfigPath);
    }

    public override TGPackage? IapProduct {
      get {
        return CurrentSaleTier == null ? (TGPackage?)null : BerryStoreAssistant.main.GetPackage(CurrentSaleTier.PackageId);
      }
    }

    /// <summary>
    /// Sum of all tiers' surface counts, or int.MaxValue if any tier is unlimited.
    /// </summary>
    int TotalMaxShowCount {
      get {
        int totalMaxShowCount = 0;

        for (int i = 0; i < SaleTiers.Count; ++i) {
          if (SaleTiers[i].MaxSurfaceCount == int.MaxValue) {
            totalMaxShowCount = int.MaxValue;
            break;
          }

          totalMaxShowCount += SaleTiers[i].MaxSurfaceCount;
        }

        return totalMaxShowCount;
      }
    }

    /// <summary>
    /// Enabled while under the purchase cap and the total show count (one less during cooldown),
    /// with the feature, the sale and the current tier enabled.
    /// </summary>
    public override bool IsEnabled {
      get {
        return GetPurchaseCount() < MaxPurchasesAllowed
          && ApiManager.Instance.GetSaleShowCount(SaleId) + ((DateTime.Now < ApiManager.Instance.GetPersistentSaleCooldownExpiryTime(SaleId)) ? -1 : 0) < TotalMaxShowCount
          && TGConfig.GetBool(_persistentSalesEnabledConfigPath)
          && TGConfig.GetBool(_saleEnabledConfigPath) && CurrentSaleTier != null && CurrentSaleTier.IsEnabled;
      }
    }

    public override int PercentBetter {
      get {
        return CurrentSaleTier == null ? 0 : CurrentSaleTier.PercentBetter;
      }
      protected set {
        // no set implementation for this
      }
    }

    public override int Priority {
      get {
        return _priority;
      }
      protected set {
        _priority = value;
      }
    }

    public override Guid PackageId {
      get {
        return CurrentSaleTier == null ? Guid.Empty : CurrentSaleTier.PackageId;
      }
      protected set {
        // no set implementation for this
      }
    }

    public override IEnumerable<RewardData> Rewards {
      get {
        return CurrentSaleTier == null ? new List<RewardData>() : CurrentSaleTier.Rewards;
      }
    }

    public override List<RewardData> BonusRewards {
      get {
        return null;
      }
    }

    /// <summary>
    /// Last persistent show time plus the offer duration in minutes, unless an end time was set.
    /// </summary>
    public override DateTime SaleEndTime {
      get {
        if (_overrideEndTime > DateTime.MinValue) {
          return _overrideEndTime;
        }
        var lastShowTime = ApiManager.Instance.GetPersistentSaleShowTime();
        return lastShowTime + new TimeSpan(0, _offerDuration, 0);
      }
      set {
        _overrideEndTime = value;
      }
    }

    public override int SaleId {
      get {
        return _saleId;
      }
    }

    public override SaleType SaleType {
      get {
        return TriggerSaleData != null ? SaleType.Triggered : SaleType.Persistent;
      }
    }

    /// <summary>Prepopulates analytics data prior sale view</summary>
    public override void PopulatePreSaleAnalyticsData() {
      // Stores the current tier id as text; GetSaleTierId reads it back with int.Parse.
      if (!AnalyticsData.ContainsKey(TierIdKey))
        AnalyticsData.Add(TierIdKey, null);
      if (CurrentSaleTier != null) {
        AnalyticsData[TierIdKey] = CurrentSaleTier.TierId.ToString();
      }
    }

    /// <summary>
    /// Allows one notification per calendar day and, for the same sale, as many as twice the
    /// enabled tiers up to the current one: two enabled tiers up to and including the current one
    /// give a limit of 4.
    /// </summary>
    public override bool CanShowNotification {
      get {
        int tempShowCount = 0;

        for (int i = 0; i < SaleTiers.Count; ++i) {
          if (SaleTiers[i].IsEnabled) {
            tempShowCount += 2;
          }

          if (SaleTiers[i] == CurrentSaleTier) {
            break;
          }
        }

        return base.CanShowNotification && DateTime.Now.Date != ApiManager.Instance.PersistentSaleNotificationTime.Date
          && (SaleId != ApiManager.Instance.PersistentSaleNotificationSaleId || tempShowCount > ApiManager.Instance.PersistentSaleNotificationSaleShowCount);
      }
    }

    /// <summary>
    /// Current tier's cooldown in minutes, 0 when no tier applies.
    /// </summary>
    public int Cooldown {
      get {
        return CurrentSaleTier == null ? 0 : CurrentSaleTier.Cooldown;
      }
    }

    public class SaleTier
    {
      public int TierId;
      public int Cooldown;
      public Guid PackageId;
      public int PercentBetter;
      public IList<RewardData> Rewards = new List<RewardData>();
      public string TierEnabledConfigPath;
      public int MaxSurfaceCount = -1;

      public SaleTier() { }

      /// <summary>
      /// Read from config on every access.
      /// </summary>
      public bool IsEnabled {
        get {
          return TGConfig.GetBool(TierEnabledConfigPath);
        }
      }
    }
  }

  /// <summary>
  /// One product of a multi-product sale; values are read through SaleRef on each access, so config
  /// changes apply at once.
  /// </summary>
  public class ProductItem
  {
    public SkinnableSaleEvent SaleRef { private get; set; }
    public string ProductConfigPath;

    /// <summary>
    /// Guid.Empty with an error when package_id is missing.
    /// </summary>
    public Guid PackageId {
      get {
        Guid result = Guid.Empty;
        if (!SaleRef.TryGetPackageId(ProductConfigPath + SkinnableSale.PACKAGE_ID_KEY, out result, result)) {
          Log.Error("Sale event " + SaleRef.SaleId + " is missing package_id, product: " + ProductConfigPath);
        }
        return result;
      }
    }

    public int PercentBetter {
      get {
        int result = -1;
        if (!SaleRef.TryGetInt(ProductConfigPath + SkinnableSale.PERCENT_BETTER_KEY, out result, result)) {
          Log.Error("Sale event " + SaleRef.SaleId + " is missing percent_better, product: " + ProductConfigPath);
        }
        return result;
      }
    }
    public TGPackage? IapProduct {
      get {
        return BerryStoreAssistant.main.GetPackage(PackageId);
      }
    }
    public string ButtonBlingLocalizationKey;
    public string OldPriceCalloutLocalizationKey;
    /// <summary>
    /// -1 with a warning when unset.
    /// </summary>
    public int MaxPurchasesAllowed {
      get {
        int result = -1;
        if (!SaleRef.TryGetInt(ProductConfigPath + SkinnableSale.MAX_PURCHASES_ALLOWED_KEY, out result, result)) {
          Log.Warning("Sale event " + SaleRef.SaleId + " is missing max_purchases_allowed, product: " + ProductConfigPath);
        }
        return result;
      }
    }
  }
  #endregion

  #region helper classes

  /// <summary>
  /// Timing of a delivery as returned by GetDeliveryDuration.
  /// </summary>
  public class DeliveryDurationData
  {
    public TimeSpan Duration;
    public int Multiplier;
    public int Offset;
    public DeliveryDurationData(TimeSpan duration, int multiplier, int offset) {
      this.Duration = duration;
      this.Multiplier = multiplier;
      this.Offset = offset;
    }
  }
  #endregion

}
