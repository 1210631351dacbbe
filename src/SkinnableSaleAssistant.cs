/*
 * Manages skinnable sales on the map. It keeps a priority-ordered list of event, persistent and
 * trigger sales, shows their map buttons and dialogs, and applies purchases. Trigger sales are
 * parsed from app config or game events into TriggerSaleData. Each surfacing-point signal then
 * runs TryTriggerSurfacingPoint, which checks limits and cooldowns, records history and fills
 * triggerQueue; DoSurfaceDialog shows the queued dialogs one by one between the sequence pause and
 * resume signals. Active trigger entries and trigger histories live in ApiManager user data and
 * are saved after each change. Drip sales talk through Messenger: a status request goes out on
 * OnRequestForDeliveryStatus and the reply on OnBroadcastDeliveryStatus adds docked drip buttons.
 */
#region using
using System.Collections.Generic;
using System.Collections;
using System;
using System.Linq;
using UnityEngine;
using SyleRex.TG;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using AssetBundles;
using SharedCore;
using I2.Loc;
using Sirenix.OdinInspector;
#endregion

public partial class SkinnableSaleAssistant : MonoBehaviour
{
  /// <summary>
  /// Prefix for the log lines written by the drip-sale button code.
  /// </summary>
  protected static readonly string TAG_DRIPSALES = "[SkinnableSaleAssistant.DripSales]";
  public static bool SaleUiStayOnAfterExpired = true;
  /// <summary>Whether the sale dialog showed its are-you-sure step before the purchase; null when unknown.</summary>
  public static bool? AreYouSureWasShown;
  /// <summary>
  /// Counts the sales in _currentSales whose IsActive is true; gives 0 before Awake has set
  /// Instance.
  /// </summary>
  public static int ActiveSalesCount => Instance == null ? 0 : Instance._currentSales.Count(sale => sale.IsActive);

  /// <summary>
  /// Name of the child node that holds a sale's trigger settings. ParseTriggerSaleConfigNode
  /// appends it to a path, and ParseAllTriggerSalesInConfig never walks into it as if it were a
  /// category.
  /// </summary>
  public const string TriggerSaleConfigSettingsKey = "trigger_sale_settings";
  /// <summary>
  /// Config node for limits shared by all trigger sales; GlobalMaxActiveTriggerSales reads its
  /// max_active value and GlobalMaxActiveDripSales reads its max_active_drips value.
  /// </summary>
  public const string TriggerSaleConfigGlobalKey = "features.trigger_sales_global";
  /// <summary>
  /// Root app-config node; ParseAppConfigSales treats each child node under it as one category of
  /// trigger sales.
  /// </summary>
  public const string TriggerSalesConfigRootKey = "features.persistent_sales";
  /// <summary>
  /// Children named with this prefix and a number, such as sale_12, become app-config sales whose
  /// SaleId is that number, and the settings walk treats them as leaves.
  /// </summary>
  public const string SaleIdPrefixKey = "sale_";

  [Header("Surfacing point signals")]
  public StringScriptableObjectSignal[] SurfacingPointSignals;

  [Header("Sequence signals")]
  [Required("Please find and assign RequestSequencePauseSignal instance.")]
  public ScriptableObjectSignal RequestSequencePause;
  [Required("Please find and assign RequestSequenceResumeSignal instance.")]
  public ScriptableObjectSignal RequestSequenceResume;

  /// <summary>
  /// The running RunEventQueue coroutine, or null when none runs. OnSurfacingPointSignaled only
  /// starts a new run while it is null, and RunEventQueue sets it back to null when its queue is
  /// empty.
  /// </summary>
  private IEnumerator _activeQueue;
  private bool _executeSignalsInQueue;
  /// <summary>
  /// Placements waiting for RunEventQueue; a placement that is already waiting is not queued a
  /// second time.
  /// </summary>
  private Queue<string> _queueOfSignals = new Queue<string>();

  /// <summary>
  /// Prefix added by TSLog and TSLogError.
  /// </summary>
  protected const string logPrefix = "[Trigger Sale] ";

  #region Old stuff
  /// <summary>
  /// Get or sets the flag that indicate that sale is currently opened and "interactible" . 
  /// This flag exists due to the fact that ShowDialog in UIAssistant has delay in visibility.
  /// This flag have to be used only for preventing double frame rendering in case event sale table.
  /// </summary>
  public bool ShowingSaleShop;

  /// <summary>
  /// Type of the sale last opened through ShowSaleWithSpinner.
  /// </summary>
  public SaleType LastSaleShopShownType;
  public ISkinnableSale SkinnableSaleBeingPurchased;
  #endregion

  /// <summary>
  /// Dialog name passed to UIAssistant for every sale dialog; OpeningDialogSequence also waits on
  /// this name for the dialog to close.
  /// </summary>
  public const string SkinnableSaleDialogName = "SkinnableSaleDialog";
  public const string EnglishLanguageCode = "en";

  /// <summary>
  /// Messenger message that carries an ISkinnableSale; OnEnable routes it to ShowSaleWithSpinner.
  /// </summary>
  public const string RequestShowSaleDialogMessage = "SkinnableSaleAssistant.RequestShowSaleDialog";
  public const string RequestShowSaleMapButtonMessage = "SkinnableSaleAssistant.RequestShowSaleMapButton";
  public const string RequestShowDynamicSaleMapButtonMessage = "SkinnableSaleAssistant.RequestShowTriggerSaleMapButton";
  /// <summary>
  /// Messenger message with no payload; OnEnable routes it to
  /// DoPerformActionForTriggerSalesForButtons.
  /// </summary>
  public const string RequestShowTriggerSaleMapButtonsMessage = "SkinnableSaleAssistant.RequestShowTriggerSaleMapButtons";

  /// <summary>
  /// Messenger message that carries the purchased ISkinnableSale; OnEnable routes it to
  /// OnSalePurchaseSuccess.
  /// </summary>
  public const string PurchaseSuccessMessage = "SkinnableSaleAssistant.PurchaseSuccess";
  /// <summary>
  /// Broadcast by OnDataUpdated to ask the delivery clients for their status; InitDeliveryClient
  /// hands the same name to each client.
  /// </summary>
  public const string OnRequestForDeliveryStatus = "SkinnableSaleAssistant.OnRequestForDeliveryStatus";
  /// <summary>
  /// AddDripSaleListeners subscribes to it, so each collected delivery causes a fresh delivery
  /// status request.
  /// </summary>
  public const string OnDeliveryCollected = "SkinnableSaleAssistant.OnDeliveryCollected";

  /// <summary>
  /// Carries the current list of BookkeeperDeliveryHelper.DeliveryInfo.
  /// A drip button is spawned for each delivery that has no button yet.
  /// </summary>
  public const string OnBroadcastDeliveryStatus = "SkinnableSaleAssistant.oNBroadcastDeliveryStatus";

  /// <summary>
  /// When client link with bookkeeper is made
  /// </summary>
  public const string OnDeliveryClientAvailable_Guid = "SkinnableSaleAssistant.OnDeliveryAvailable";

  /// <summary>
  /// When client link with bookkeeper is unlinked
  /// </summary>
  public const string OnDeliveryClientExpired_Guid = "SkinnableSaleAssistant.OnDeliveryExpired";

  /// <summary>
  /// Invoked when Book Keeper had redeemed a client 
  /// </summary>
  public const string OnDeliveryClaimed_Guid = "SkinnableSaleAssistant.OnDeliveryClaimed";

  /// <summary>
  /// Invoked when Book Keeper had redeemed a client 
  /// </summary>
  public const string OnDeliveryClaimed_DripInfo = "SkinnableSaleAssistant.OnDeliveryClaimedDripInfo";

  /// <summary> Invoked when the "purchase success" animations are done</summary>
  public const string OnSalePurchaseSuccessAnimationsComplete = "SkinnableSaleAssistant.OnSalePurchaseSuccessAnimationsComplete";

  /// <summary>
  /// Prefix of the key under which a sale's bonus rewards are scheduled; GetScheduledBonusRewardKey
  /// appends the sale id, so sale 42 gives ScheduledBonusReward.Id.42.
  /// </summary>
  private const string ScheduledBonusRewardPrefix = "ScheduledBonusReward.Id.";

  /// <summary>Dictionary to cache spawned drip buttom channels</summary>
  Dictionary<System.Guid, InjectableDripIcon> _dripButtons = new Dictionary<System.Guid, InjectableDripIcon>();

  /// <summary>
  /// Resources path of the fallback background texture used by AddSaleToCollection when a sale
  /// arrives without a background sprite.
  /// </summary>
  [SerializeField] string _defaultBackgroundAssetPath;
  /// <summary>
  /// Resources path of the fallback map icon for event sales; sales of every other type use
  /// _defaultPersistantMapIconAssetPath.
  /// </summary>
  [SerializeField] string _defaultMapIconAssetPath;
  [SerializeField] string _defaultPersistantMapIconAssetPath;
  /// <summary>
  /// Last dialog reported by ReactToSaleDialogOpened; OpeningDialogSequence waits until it is set.
  /// </summary>
  SkinnableSaleDialog _currentSaleDialog;
  /// <summary>
  /// Non-null while InitializeStoreThenOpenSaleDialog runs, so repeated show requests during store
  /// setup don't start a second initialization.
  /// </summary>
  Coroutine _initStoreCoroutine;

  [Header("Asset bundle")]
  [Required("Button that is used for sale button on the docked map UI")]
  public AssetByGuidBundleReference ButtonBundle;

  /// <summary>
  /// Set in Awake. The static helpers and the nested sale classes reach the assistant through it,
  /// so sales must not be built before Awake has run.
  /// </summary>
  public static SkinnableSaleAssistant Instance;
  /// <summary>
  /// Running counter appended to injected prefab names; InjectStoreSalesPlease resets it to 0 at
  /// the start of each call.
  /// </summary>
  private int injected = 0;
  /// <summary>
  /// Seconds of input lock for each launch announcement; InputLockTime returns it.
  /// </summary>
  private const float _inputLockTime = 0.5f;

  /// <summary>
  /// All known sales, kept sorted by Priority. AddSaleToCollection replaces the list with a newly
  /// sorted copy on every add, so iteration order is always priority order.
  /// </summary>
  IList<ISkinnableSale> _currentSales = new List<ISkinnableSale>();
  /// <summary>
  /// Where the current purchase was surfaced. Starts at AppLaunch, is updated from
  /// SetPurchaseSurfacePoint broadcasts, and is copied into trigger dialogs and the purchase
  /// monitor.
  /// </summary>
  InAppPurchaseEventMonitor.SurfacePoint _currSurfacingPoint = InAppPurchaseEventMonitor.SurfacePoint.AppLaunch;

  /// <summary>
  /// Timer finish, map UI shown and delivery collected all funnel into OnDataUpdated. Its status
  /// request is answered on OnBroadcastDeliveryStatus, which adds the missing drip buttons.
  /// </summary>
  void AddDripSaleListeners() {
    SharedCore.Messenger.AddListener<List<BookkeeperDeliveryHelper.DeliveryInfo>>(OnBroadcastDeliveryStatus, ReactToShowDynamicDripButtonsMessage);
    SharedCore.Messenger.AddListener<System.Guid>(OnDeliveryClientAvailable_Guid, OnDeliveryAvailable);
    SharedCore.Messenger.AddListener<System.Guid>(OnDeliveryClientExpired_Guid, OnDeliveryExpired);
    SharedCore.Messenger.AddListener(DeliveryTimer.OnTimerFinished, OnDataUpdated);
    SharedCore.Messenger.AddListener("MessengerEvents.UIOnMapUIShown", OnDataUpdated);

    SharedCore.Messenger.AddListener(SkinnableSaleAssistant.OnDeliveryCollected, OnDataUpdated);
  }

  /// <summary>
  /// Removes exactly the subscriptions that AddDripSaleListeners adds; called from OnDestroy.
  /// </summary>
  public void RemoveDripSaleListeners() {
    SharedCore.Messenger.RemoveListener<List<BookkeeperDeliveryHelper.DeliveryInfo>>(OnBroadcastDeliveryStatus, ReactToShowDynamicDripButtonsMessage);
    SharedCore.Messenger.RemoveListener<System.Guid>(OnDeliveryClientAvailable_Guid, OnDeliveryAvailable);
    SharedCore.Messenger.RemoveListener<System.Guid>(OnDeliveryClientExpired_Guid, OnDeliveryExpired);
    SharedCore.Messenger.RemoveListener(DeliveryTimer.OnTimerFinished, OnDataUpdated);
    SharedCore.Messenger.RemoveListener("MessengerEvents.UIOnMapUIShown", OnDataUpdated);
    SharedCore.Messenger.RemoveListener(SkinnableSaleAssistant.OnDeliveryCollected, OnDataUpdated);
  }

  /// <summary>
  /// Asks every delivery client to report instead of changing buttons here; the answer arrives
  /// through OnBroadcastDeliveryStatus.
  /// </summary>
  private void OnDataUpdated() { SharedCore.Messenger.Broadcast(OnRequestForDeliveryStatus); }
  private void OnDeliveryAvailable(System.Guid id) { OnDataUpdated(); }


  /// <summary>
  /// Removes the docked drip button of a delivery client that reported expiry and forgets it; ids
  /// without a button are ignored.
  /// </summary>
  private void OnDeliveryExpired(System.Guid id) {

    if (_dripButtons != null && _dripButtons.ContainsKey(id)) {
      var gio = _dripButtons[id];
      SharedCore.Messenger.Broadcast("MessengerEvents.DockedEventIconsRemoveDockedEventIcon_InjectableIconBase", (InjectableIconBase)gio);
      _dripButtons.Remove(id);
    }
  }


  /// <summary>
  /// Adds a docked drip button for each delivery whose package id has no button yet. Existing
  /// buttons are left as they are; they are removed only through OnDeliveryExpired or when an empty
  /// list arrives.
  /// </summary>
  private void ReactToShowDynamicDripButtonsMessage(List<BookkeeperDeliveryHelper.DeliveryInfo> drips) {
    // A null or empty list removes every drip button from the docked icons and clears the cache.
    if (drips == null || !drips.Any()) {
      Debug.Log(TAG_DRIPSALES + " Hide all buttons drips == null || !drips.Any()");
      if (_dripButtons != null) {
        foreach (var btb in _dripButtons) { SharedCore.Messenger.Broadcast("MessengerEvents.DockedEventIconsRemoveDockedEventIcon_InjectableIconBase", (InjectableIconBase)btb.Value); }
        _dripButtons.Clear();
      }
      return;
    }
    // Channel index given to each new button. Entries that already have a button are skipped
    // before the increment, so for A (known), B and C, B gets 0 and C gets 1.
    int dripChannel = 0;
    foreach (var d in drips) {
      if (_dripButtons.ContainsKey(d.PackageId)) { continue; };
      if (d.Assets != null) {
        // A missing button prefab is only logged; the icon is still created and docked with the
        // null prefab.
        if (d.Assets.PrefabDripMapButton == null) Debug.LogError($"{TAG_DRIPSALES}Can't load or instantiate buttonPrefab. AssetBundle is not assigned. PackageId: {d.PackageId}");
        var dripMapIcon = new InjectableDripIcon(d, null, d.Assets.PrefabDripMapButton, 2000L, dripChannel);
        SharedCore.Messenger.Broadcast("MessengerEvents.DockedEventIconsAddDockedEventIcon_InjectableIcon_DockedIconsSide", (InjectableIconBase)dripMapIcon, DockedIconsSide.Right);
        _dripButtons[d.PackageId] = dripMapIcon;
      } else UnityEngine.Debug.LogError($"{TAG_DRIPSALES}Drip has no skindata: {d.PackageId}");
      dripChannel++;
    }
  }

  #region Triggered sales and shows
  /// <summary>
  /// Persisted list of the trigger sales that are currently active; each entry carries an end time
  /// and its category path.
  /// </summary>
  List<TriggerSaleHistory> ActiveTriggerSales {
    get {
      return ApiManager.Instance.UserData.ActiveTriggerSales;
    }
  }

  /// <summary>
  /// Persisted list of every trigger sale that has been triggered, with trigger counts and cached
  /// progress counters used by the cooldown checks.
  /// </summary>
  List<TriggerSaleHistory> TriggerSaleHistories {
    get {
      return ApiManager.Instance.UserData.TriggerSaleHistories;
    }
  }

  /// <summary>
  /// Cap on active non-drip trigger sales. It is -1 when the config value is missing, and
  /// ManageActiveTriggersLimits treats any value below 1 as no cap.
  /// </summary>
  public int GlobalMaxActiveTriggerSales {
    get {
      int result = -1;
      TGConfig.TryGetInt(TriggerSaleConfigGlobalKey + ".max_active", out result, result);
      return result;
    }
  }

  /// <summary>
  /// Cap on active trigger sales that have deliveries. It is -1 when missing, and
  /// IsUnderMaxDripLimit only applies it when it is above 0.
  /// </summary>
  public int GlobalMaxActiveDripSales {
    get {
      int result = -1;
      TGConfig.TryGetInt(TriggerSaleConfigGlobalKey + ".max_active_drips", out result, result);
      return result;
    }
  }

  /// <summary>
  /// Sales picked by TryTriggerSurfacingPoint and waiting for DoSurfaceDialog to show them; no new
  /// sales are surfaced while this list is not empty.
  /// </summary>
  readonly List<SkinnableSale> triggerQueue = new List<SkinnableSale>();

  /// <summary>
  /// Runs on Start and again on every config update. ParseAllTriggerSalesInConfig reuses sales
  /// already in _currentSales, so a rerun doesn't add duplicates.
  /// </summary>
  void InitTriggerSales() {
    StartCoroutine(WaitInitTriggerSales());
  }

  /// <summary>
  /// Expired entries are removed before parsing, so SetActiveTriggerSales only restores end times
  /// from entries that are still running.
  /// </summary>
  IEnumerator WaitInitTriggerSales() {
    // wait until the api manager is initialized
    while (!ApiManager.IsInit) { yield return null; }

    CleanupExpiredTriggerSales();

    ParseAppConfigSales();

    SetActiveTriggerSales();
  }

  /// <summary>
  /// Treats each child node of the persistent sales root as a category, parses its trigger sales,
  /// stamps each leaf with the category's max_active path and logs duplicate sale ids.
  /// </summary>
  void ParseAppConfigSales() {
    TGConfigNode triggerSalesFeatureNode;
    if (!TGConfig.TryGetNode(TriggerSalesConfigRootKey, out triggerSalesFeatureNode)) {
      TSLog("No features.persistent_sales present in app config version " + TGConfig.ConfigVersion);
      return;
    }

    HashSet<int> configIds = new HashSet<int>();
    foreach (var variable in triggerSalesFeatureNode) {
      // Plain values under the root are not categories and are skipped.
      if (!(variable is TGConfigNode)) { continue; }

      string key = TriggerSalesConfigRootKey + "." + variable.Name;
      var results = new List<TriggerSaleData>();
      ParseAllTriggerSalesInConfig(ref results, key);
      if (results.Count > 0) {
        var catMaxActive = key + ".max_active";
        foreach (var data in results) {
          // The leaf objects in results are the same objects assigned to the sales, so setting the
          // path here also reaches each sale's TriggerSaleData.
          data.CategoryMaxActivePath = catMaxActive;
          // A duplicate id across categories is only logged; the second sale keeps its data.
          if (configIds.Contains(data.ConfigId)) {
            TSLogError("Found app config duplicate trigger sale ID: " + data.ConfigId);
          } else {
            configIds.Add(data.ConfigId);
          }
        }
      } else {
        TSLog("No trigger_sale_settings found in app config version: " + TGConfig.ConfigVersion);
      }
    }
  }

  /// <summary>
  /// Reads trigger settings from inside the game event. The empty path becomes
  /// .trigger_sale_settings, and a null result leaves the sale's SaleType as Event.
  /// </summary>
  void ParseGameEventTriggerSale(SkinnableSaleEvent saleEvent) {
    TriggerSaleData data = ParseTriggerSaleConfigNode(string.Empty, saleEvent.TgEvent.GameEvent);
    saleEvent.TriggerSaleData = data;
  }

  /// <summary>
  /// Walks a config subtree recursively, building a chain of TriggerSaleData in which each level
  /// inherits from the nearest ancestor that has settings, and adds one leaf copy to results for
  /// each node without child nodes. In app config, a child named sale_&lt;n&gt; creates or reuses
  /// the MultiProductSkinnableSaleEvent with id n, and that sale receives its leaf. Example:
  /// category cat with settings and a child sale_5 without settings gives one leaf copied from
  /// cat's data, with ConfigId 5, assigned to sale 5.
  /// </summary>
  public void ParseAllTriggerSalesInConfig(
      ref List<TriggerSaleData> results,
      string root,
      TGBaseGameEvent gameEvent = null,
      TriggerSaleData parentData = null,
      MultiProductSkinnableSaleEvent saleEvent = null) {
    TGConfigNode node;
    // Game-event paths are resolved inside the event, all others in app config; a missing node
    // adds nothing.
    bool nodeFound = gameEvent != null ? gameEvent.TryGetNode(root, out node) : TGConfig.TryGetNode(root, out node);
    if (nodeFound) {
      TriggerSaleData data = ParseTriggerSaleConfigNode(root, gameEvent, parentData);
      // A node without its own settings passes its parent's data down unchanged.
      TriggerSaleData newParent = data != null ? data : parentData;
      int childCount = 0;
      // Sale nodes in app config are leaves: their children are products and rewards, not further
      // categories. Inside a game event every level is walked.
      if (gameEvent != null || !node.Name.StartsWith(SaleIdPrefixKey)) {
        foreach (var var in node) {
          TGConfigNode varNode = var as TGConfigNode;
          if (varNode != null && varNode.Name != TriggerSaleConfigSettingsKey) {
            childCount++;
            string childPath = root + "." + var.Name;
            MultiProductSkinnableSaleEvent childSaleEvent = saleEvent;
            // parse and assign product items for pre-defined sale trigger config
            if (gameEvent == null && varNode.Name.StartsWith(SaleIdPrefixKey)) {
              // The sale id is the number after the prefix; a name such as sale_x makes int.Parse
              // throw a FormatException.
              var saleId = int.Parse(varNode.Name.Replace(SaleIdPrefixKey, string.Empty));
              // A known sale is reused, so after a config reload it keeps the same object and only
              // its trigger data is replaced.
              var existingSale = _currentSales.FirstOrDefault(f => f.SaleId == saleId);
              if (existingSale == null) {
                childSaleEvent = new MultiProductSkinnableSaleEvent(null, childPath, saleId);
                // Bundle loading starts at parse time so it may be ready when the sale is first
                // surfaced.
                childSaleEvent.InitializeAssetBundle();
                AddSaleToCollection(childSaleEvent);
              } else {
                childSaleEvent = existingSale as MultiProductSkinnableSaleEvent;
              }
            }
            ParseAllTriggerSalesInConfig(ref results, childPath, gameEvent, newParent, childSaleEvent);
          }
        }
      }
      // Each leaf gets its own copy, so per-sale fields such as ConfigId and the category path
      // don't change the shared parent object.
      if (childCount == 0 && newParent != null) {
        var leafData = new TriggerSaleData(newParent);
        // assign newly created sale event
        if (saleEvent != null) {
          leafData.ConfigId = saleEvent.SaleId;
          saleEvent.TriggerSaleData = leafData;
        }
        results.Add(leafData);
      }
    }
  }

  /// <summary>
  /// Returns trigger data rooted at the settings node under path, or null when that node is
  /// missing. The returned object reads its values from config on every access rather than caching
  /// them.
  /// </summary>
  public TriggerSaleData ParseTriggerSaleConfigNode(
      string path,
      TGBaseGameEvent gameEvent = null, // only for parsing pre-defined json trigger sales
      TriggerSaleData parentData = null) {
    if (!path.EndsWith(TriggerSaleConfigSettingsKey)) {
      path += "." + TriggerSaleConfigSettingsKey;
    }
    TGConfigNode node;
    bool nodeFound = gameEvent != null ? gameEvent.TryGetNode(path, out node) : TGConfig.TryGetNode(path, out node);
    if (nodeFound) {
      var data = new TriggerSaleData(path, gameEvent, parentData);
      return data;
    }
    return null;
  }

  /// <summary>
  /// Copies the stored end time of each trigger sale that still has an active entry back onto its
  /// sale object, which would otherwise compute its own end time.
  /// </summary>
  private void SetActiveTriggerSales() {
    foreach (var sale in _currentSales) {
      SkinnableSale ss = sale as SkinnableSale;
      if (ss != null && ss.TriggerSaleData != null) {
        TriggerSaleHistory active = GetActiveTriggerSale(ss.TriggerSaleData);
        if (active != null) {
          ss.SaleEndTime = active.EndTime;
        }
      }
    }
  }

  /// <summary>
  /// Collects every trigger sale that may surface at this placement into triggerQueue and returns
  /// true if any remain. A candidate must pass CanTriggerSale and the dialog data check; if it uses
  /// an asset bundle that isn't ready, loading is started and the sale is skipped this time.
  /// PrepSaleForTrigger then applies the limits and marks it active before it is queued.
  /// </summary>
  bool TryTriggerSurfacingPoint(string placement) {
    ApiManager.CheckConfigUpdates(true);
    if (triggerQueue.Count > 0) {
      TSLog("Trigger sale queue has not cleared, can't surface new sales");
      return false;
    }
    // GetTriggerSales lists the sales in ascending sale id order.
    var sales = GetTriggerSales();
    if (sales != null && sales.Count > 0) {
      foreach (var ts in sales) {
        if (ts != null && CanTriggerSale(ts, placement) && IsShowSaleDialogDataRequirementsMet(ts)) {
          var saleEvent = ts as SkinnableSaleEvent;
          if (saleEvent != null && saleEvent.UsesAssetBundle && !saleEvent.AssetBundleReady) {
            saleEvent.InitializeAssetBundle();
            if (!saleEvent.AssetBundleReady) {
              TSLog("Asset bundle not ready for triggering, sale id: " + saleEvent.SaleId);
              continue;
            }
          }
          PrepSaleForTrigger(ts);
          triggerQueue.Add(ts);
        }
      }
    }
    if (triggerQueue.Count > 0) {
      // Limit handling for a later sale may have ended an earlier queued one. Sales with an offer
      // duration whose active entry is gone are dropped; sales without one never became active and
      // stay.
      triggerQueue.RemoveAll(t => t.OfferDuration > 0 && !ActiveTriggerSalesContains(t.TriggerSaleData));
      // Dialogs are shown in ascending sale id order.
      triggerQueue.Sort((a, b) => a.SaleId.CompareTo(b.SaleId));
      foreach (var ss in triggerQueue) {
        // Each sale that will be shown starts with purchases available and gets its trigger count
        // and cooldown baselines recorded.
        ss.HasPurchasesRemainingCached = true;
        RecordTriggerSaleHistory(ss.TriggerSaleData);
      }
      return true;
    }
    return false;
  }

  /// <summary>
  /// All of these must hold: the sale is enabled, no cooldown is active, the placement is listed or
  /// no list exists, the trigger flag is on, the sale isn't already active, and it is under its
  /// trigger count and the drip cap. With MaxTriggers 3 and 3 recorded triggers, underMaxLimit is
  /// false.
  /// </summary>
  bool CanTriggerSale(SkinnableSale sale, string placement) {
    var data = sale.TriggerSaleData;
    if (data == null) {
      TSLogError("Sale " + sale.SaleId + " lost its TriggerSaleData!");
      return false;
    }
    var hist = GetTriggerSaleHistory(data);
    bool underMaxLimit = data.MaxTriggers < 1 || hist == null || hist.TimesTriggered < data.MaxTriggers;
    bool saleIsEnabled = sale.IsEnabled;
    var surfPointsStr = data.SurfacingPoints;
    // The placement is matched by substring against the configured text; an empty setting allows
    // every placement.
    bool validPlacement = string.IsNullOrEmpty(surfPointsStr) || surfPointsStr.Contains(placement);
    bool isCooldown = CheckCooldownsActive(data, sale.SaleId);
    bool activeContains = ActiveTriggerSalesContains(sale.TriggerSaleData);
    bool underMaxDripLimit = IsUnderMaxDripLimit(sale);
    bool result = saleIsEnabled && !isCooldown && validPlacement && data.Triggered && !activeContains && underMaxLimit && underMaxDripLimit;
    TSLog(string.Format("Can trigger for placement '{0}' sale id {1} = {2}: underMaxLimit={3}, saleIsEnabled={4}, validPlacement={5}, isCooldown={6}, activeContains={7}, triggered={8}, underMaxDripLimit={9}",
        placement, sale.SaleId, result, underMaxLimit, saleIsEnabled, validPlacement, isCooldown, activeContains, data.Triggered, underMaxDripLimit));
    return result;
  }

  /// <summary>
  /// For a drip sale, counts the active trigger sales that have deliveries. With a cap of 2 and two
  /// drips already active, a third can't trigger.
  /// </summary>
  bool IsUnderMaxDripLimit(SkinnableSale sale) {
    // calculate overall max active drip limit
    if (sale.PackageHasDeliveries && GlobalMaxActiveDripSales > 0) {
      ReferenceValue<int> count = new ReferenceValue<int>(0);
      PerformActionForTriggerSales((ss) => {
        if (ss.PackageHasDeliveries) {
          count.Value++;
        }
      });
      return count.Value < this.GlobalMaxActiveDripSales;
    }
    return true;
  }

  /// <summary>
  /// Before a non-drip sale becomes active, ends one active sale of the same category when that
  /// category is full, then ends the lowest-id active non-drip sale when the global cap is reached.
  /// Drip sales skip both limits. The new sale has no active entry yet, so it is not counted.
  /// </summary>
  void ManageActiveTriggersLimits(SkinnableSale sale) {
    if (sale.PackageHasDeliveries) { return; }
    var activeTriggers = GetNonDripActiveTriggers();
    var trigger = sale.TriggerSaleData;
    // find category limit
    var catMax = trigger.CategoryMaxActive;
    var activePerCategory = GetActivePerCategory(trigger.CategoryMaxActivePath, activeTriggers);
    // Passes when there is no category cap, no active sale in the category, or fewer than the cap.
    // With max_active 2 and 2 active in that category, one of them is ended first.
    bool catUnderLimit = catMax < 1 || activePerCategory < 1 || activePerCategory < catMax;
    bool needRemoveCat = !catUnderLimit && activeTriggers.Count > 0;
    if (needRemoveCat) {
      var remove = activeTriggers.FindIndex(a => a.CategoryMaxActivePath == trigger.CategoryMaxActivePath);
      if (remove > -1) {
        var remSale = activeTriggers[remove];
        RemoveActiveTriggerSale(remSale);
        TSLog("Removed category (" + remSale.CategoryMaxActivePath + ") active sale id: "
            + (remSale.ConfigId > -1 ? remSale.ConfigId.ToString() : remSale.EventId.ToString()));
      }
    }
    // Read again because the category step may have just ended a sale.
    activeTriggers = GetNonDripActiveTriggers();
    // find overall limit
    int globalMax = GlobalMaxActiveTriggerSales;
    // Sales without an offer duration never get an active entry, so they need no room under the
    // global cap.
    bool globalUnderLimit = globalMax < 1 || sale.OfferDuration <= 0 || activeTriggers.Count < globalMax;
    bool needRemoveGlobal = !globalUnderLimit && activeTriggers.Count > 0;
    if (needRemoveGlobal) {
      // GetNonDripActiveTriggers lists in ascending sale id order, so this ends the active
      // non-drip sale with the lowest id.
      TriggerSaleData remSale = activeTriggers[0];
      if (remSale != null) {
        RemoveActiveTriggerSale(remSale);
        TSLog("Removed global active sale id: " + (remSale.ConfigId > -1 ? remSale.ConfigId.ToString() : remSale.EventId.ToString()));
      }
    }
  }

  /// <summary>
  /// TriggerSaleData of the active trigger sales that have no deliveries, in sale id order.
  /// </summary>
  private List<TriggerSaleData> GetNonDripActiveTriggers() {
    var activeTriggersNoDrips = new List<TriggerSaleData>();
    PerformActionForTriggerSales((ss) => {
      if (!ss.PackageHasDeliveries) { activeTriggersNoDrips.Add(ss.TriggerSaleData); };
    });
    return activeTriggersNoDrips;
  }

  /// <summary>
  /// Only sales with an offer duration get an end time and an active entry; a 60-minute offer ends
  /// one hour after this call.
  /// </summary>
  void PrepSaleForTrigger(SkinnableSale sale) {
    ManageActiveTriggersLimits(sale);
    // set end time, store active trigger
    if (sale.OfferDuration > 0) {
      sale.SaleEndTime = DateTime.Now + new TimeSpan(0, sale.OfferDuration, 0);
      AddActiveTriggerSale(sale);
    }
  }

  /// <summary>
  /// Tells the purchase monitor where the sale surfaced before opening the dialog; callback runs
  /// when the dialog finishes, which DoSurfaceDialog waits for.
  /// </summary>
  void DoTriggerSale(SkinnableSale sale, System.Action callback) {
    SharedCore.Messenger.Broadcast<int>(InAppPurchaseEventMonitor.SetPurchaseSurfacePoint,
        (int)_currSurfacingPoint);
    UIAssistant.main.ShowDialog(SkinnableSaleDialogName, sale, _currSurfacingPoint, callback);
  }

  /// <summary>
  /// Runs action for each trigger sale in sale id order, with activeOnly only for those that have
  /// an active entry. Passing false skips ActiveTriggerSalesContains, which itself runs
  /// CleanupExpiredTriggerSales.
  /// </summary>
  void PerformActionForTriggerSales(System.Action<SkinnableSale> action, bool activeOnly = true) {
    var all = GetTriggerSales();
    if (all != null && all.Count > 0) {
      foreach (var sale in all) {
        if (sale != null) {
          if (!activeOnly || ActiveTriggerSalesContains(sale.TriggerSaleData)) {
            action.Invoke(sale);
          }
        }
      }
    }
  }

  /// <summary>
  /// Stores a new active entry for the sale, schedules its skin's notifications against its end
  /// time and saves. A sale that already has an entry is only logged.
  /// </summary>
  void AddActiveTriggerSale(SkinnableSale sale) {
    var trigger = sale.TriggerSaleData;
    if (ActiveTriggerSalesContains(trigger)) {
      // The log prefers the config id, then the event id.
      int id = trigger.ConfigId > -1 ? trigger.ConfigId : (trigger.EventId > -1 ? trigger.EventId : -1);
      TSLogError("ActiveTriggerSales already contains sale: " + id);
      return;
    }
    ActiveTriggerSales.Add(new TriggerSaleHistory {
      ConfigId = trigger.ConfigId,
      EventId = trigger.EventId,
      EndTime = sale.SaleEndTime,
      CategoryMaxActivePath = trigger.CategoryMaxActivePath
    });

    if (sale.NewSkinData != null && sale.NewSkinData.Notifications != null) {
      LocalNotificationManager.ScheduleNotificationCollection(sale.NewSkinData.Notifications, sale.SaleEndTime);
    }

    ApiManager.Instance.SaveLocal(true);
  }

  bool ActiveTriggerSalesContains(TriggerSaleData data) {
    return GetActiveTriggerSale(data) != null;
  }

  /// <summary>
  /// Finds the active entry with the same config id or event id; ids of -1 never match. Expired
  /// entries are purged first, so any result is still running.
  /// </summary>
  TriggerSaleHistory GetActiveTriggerSale(TriggerSaleData data) {
    CleanupExpiredTriggerSales();
    return ActiveTriggerSales.Find(s => s != null && ((s.ConfigId > -1 && s.ConfigId == data.ConfigId) ||
        (s.EventId > -1 && s.EventId == data.EventId)));
  }

  /// <summary>
  /// Same lookup, keyed by the ids of another entry.
  /// </summary>
  TriggerSaleHistory GetActiveTriggerSale(TriggerSaleHistory data) {
    CleanupExpiredTriggerSales();
    return ActiveTriggerSales.Find(s => s != null && ((s.ConfigId > -1 && s.ConfigId == data.ConfigId) ||
        (s.EventId > -1 && s.EventId == data.EventId)));
  }

  /// <summary>
  /// Counts active entries with the same category path. Returns -1 when nothing is active or no
  /// path is given, which the caller treats as under the cap.
  /// </summary>
  int GetActivePerCategory(string path, List<TriggerSaleData> active) {
    CleanupExpiredTriggerSales();
    if (active.Count < 1 || string.IsNullOrEmpty(path)) { return -1; }
    return active.Count(t => !string.IsNullOrEmpty(t.CategoryMaxActivePath) && t.CategoryMaxActivePath == path);
  }

  /// <summary>
  /// Creates or updates the history of a triggered sale: counts the trigger when MaxTriggers is
  /// set, and stores the current level, tale and chapter counters or the UTC time only for the
  /// cooldowns that are configured; CheckCooldownsActive later measures from these values.
  /// </summary>
  void RecordTriggerSaleHistory(TriggerSaleData data) {
    var hist = GetTriggerSaleHistory(data);
    if (hist == null) {
      hist = new TriggerSaleHistory { ConfigId = data.ConfigId, EventId = data.EventId };
      TriggerSaleHistories.Add(hist);
    }
    if (data.MaxTriggers > 0) {
      hist.TimesTriggered++;
    } else {
      // With no trigger cap the count is reset, so a cap added later starts from zero.
      hist.TimesTriggered = 0; // when limit changes
    }
    if (data.LevelsPassedCooldown > 0) {
      hist.LevelPassCountCached = ApiManager.Instance.UserData.LevelPassCounter;
    }
    if (data.TalesPassedCooldown > 0) {
      hist.TalePassCached = ApiManager.Instance.UserData.TalePassCounter;
    }
    if (data.TaleChaptersPassedCooldown > 0) {
      hist.TaleChapterPassCached = ApiManager.Instance.UserData.TaleChapterPassCounter;
    }
    if (data.MinutesPassedCooldown > 0) {
      hist.TriggerTime = DateTime.UtcNow;
    }
    var api = ApiManager.Instance;
    api.SaveLocal(true);
  }

  /// <summary>
  /// History lookup by config or event id; unlike the active lookup, it also returns entries that
  /// have ended.
  /// </summary>
  TriggerSaleHistory GetTriggerSaleHistory(TriggerSaleData data) {
    return TriggerSaleHistories.Find(s => s != null && ((s.ConfigId > -1 && s.ConfigId == data.ConfigId) ||
        (s.EventId > -1 && s.EventId == data.EventId)));
  }

  TriggerSaleHistory GetTriggerSaleHistory(TriggerSaleHistory data) {
    return TriggerSaleHistories.Find(s => s != null && ((s.ConfigId > -1 && s.ConfigId == data.ConfigId) ||
        (s.EventId > -1 && s.EventId == data.EventId)));
  }

  /// <summary>
  /// Compares saleId with both the config id and the event id of every history entry.
  /// </summary>
  bool HasTriggerSaleHistory(int saleId) {
    return TriggerSaleHistories.Any(s => s != null && ((s.ConfigId > -1 && s.ConfigId == saleId) ||
        (s.EventId > -1 && s.EventId == saleId)));
  }

  TriggerSaleHistory GetTriggerSaleHistory(int saleId) {
    return TriggerSaleHistories.Find(s => s != null && ((s.ConfigId > -1 && s.ConfigId == saleId) ||
        (s.EventId > -1 && s.EventId == saleId)));
  }

  /// <summary>
  /// Drops null, ended or unset active entries. When any were dropped, resets the end time of every
  /// trigger sale that is no longer active and saves.
  /// </summary>
  void CleanupExpiredTriggerSales() {
    if (ActiveTriggerSales != null && ActiveTriggerSales.Count > 0) {
      if (ActiveTriggerSales.RemoveAll(a => a == null || !a.IsActive || a.EndTime == DateTime.MinValue) > 0) {
        // Passing false skips the active check, which would call this method again.
        PerformActionForTriggerSales((ts) => {
          if (!ts.IsActive) {
            ts.SaleEndTime = DateTime.MinValue;
          }
        }, false);
        ApiManager.Instance.SaveLocal(true);
      }
    }
  }

  void RemoveActiveTriggerSale(TriggerSaleData saleData) {
    RemoveActiveTriggerSale(GetActiveTriggerSale(saleData), saleData);
  }

  /// <summary>
  /// Ends a sale by setting MinValue on its active entry, its history entry and its sale object,
  /// then lets CleanupExpiredTriggerSales remove the active entry. When there is no active entry,
  /// saleData is used to find the history.
  /// </summary>
  void RemoveActiveTriggerSale(TriggerSaleHistory active, TriggerSaleData saleData = null) {
    // end active time
    if (active != null) {
      active.EndTime = DateTime.MinValue;
    }
    // end sale history
    var saleHist = active != null ? GetTriggerSaleHistory(active) : (saleData != null ? GetTriggerSaleHistory(saleData) : null);
    if (saleHist != null) {
      saleHist.EndTime = DateTime.MinValue;
      if (_currentSales != null && _currentSales.Count > 0) {
        int id = saleHist.ConfigId > -1 ? saleHist.ConfigId : saleHist.EventId;
        // Only SkinnableSaleEvent sales get their end time reset here.
        var ss = _currentSales.FirstOrDefault(s => s.SaleId == id) as SkinnableSaleEvent;
        if (ss != null) {
          ss.SaleEndTime = DateTime.MinValue;
        }
      }
    }
    // cleanup
    CleanupExpiredTriggerSales();
  }

  /// <summary>
  /// Runs after a trigger sale purchase. When the sale can no longer be bought it is ended unless
  /// deliveries are pending, and the purchase time is recorded; GetDeliveries uses that time as the
  /// delivery start.
  /// </summary>
  void OnTriggerSalePurchased(ISkinnableSale sale) {
    var se = sale as SkinnableSaleEvent;
    if (se == null || se.SaleType != SaleType.Triggered) {
      TSLogError("Invalid sale type passed, id: " + sale.SaleId);
      return;
    }
    if (!se.CanBePurchased) {
      // For a sale with no purchase cap (below 1), the stored multi-product purchase counts are
      // dropped.
      if (sale.MaxPurchasesAllowed < 1 && ApiManager.Instance.UserData.SaleMultiProductPurchaseCountMap.ContainsKey(se.SaleId)) {
        ApiManager.Instance.UserData.SaleMultiProductPurchaseCountMap.Remove(se.SaleId);
      }
      // A sale with pending deliveries stays active; CheckInactiveDeliverySale ends it once the
      // last client has run out.
      if (!se.HasActiveDeliveries) {
        RemoveActiveTriggerSale(se.TriggerSaleData);
      }
      se.HasPurchasesRemainingCached = false;
    }
    try {
      TriggerSaleHistory hist = GetTriggerSaleHistory(sale.SaleId);
      if (hist == null) {
        Debug.LogError("Can't get history for sale with ID: " + sale.SaleId);
      } else {
        hist.PurchasedTime = DateTime.UtcNow;
        ApiManager.Instance.SaveLocal(true);
      }
    } catch (Exception e) {
      Debug.LogException(e);
    }
  }

  /// <summary>
  /// A multi-product sale has purchases left while its total purchases are below its product count
  /// and no delivery is pending; 3 products and 2 purchases give true. Any other sale allows one
  /// purchase.
  /// </summary>
  bool TriggerSaleHasPurchasesRemaining(SkinnableSale sale) {
    var ms = sale as MultiProductSkinnableSaleEvent;
    if (ms != null) {
      return (ms.GetPurchaseCount() < ms.MultiProducts.Count) && !ms.HasActiveDeliveries;
    } else {
      return (sale.GetPurchaseCount() < 1);
    }
  }

  /// <summary>
  /// Returns true (cooldown active) when any configured cooldown is not yet met since the last
  /// trigger, and false when all are met, none is configured, or the sale has no history. Example:
  /// levels_passed 3, cached counter 10, current counter 12 gives 2 &lt; 3, so the cooldown is
  /// active.
  /// </summary>
  private bool CheckCooldownsActive(TriggerSaleData trigger, int saleId) {
    var history = GetTriggerSaleHistory(saleId);
    if (history == null) {
      TSLog("Trigger sale id: " + saleId + " has no previous trigger history, passes cooldown check");
      return false;
    }
    List<bool> conditions = new List<bool>();

    if (trigger.LevelsPassedCooldown > 0) {
      int lc = ApiManager.Instance.UserData.LevelPassCounter - history.LevelPassCountCached;
      conditions.Add(lc >= trigger.LevelsPassedCooldown);
    }
    if (trigger.TaleChaptersPassedCooldown > 0) {
      int tc = ApiManager.Instance.UserData.TaleChapterPassCounter - history.TaleChapterPassCached;
      conditions.Add(tc >= trigger.TaleChaptersPassedCooldown);
    }
    if (trigger.TalesPassedCooldown > 0) {
      int tac = ApiManager.Instance.UserData.TalePassCounter - history.TalePassCached;
      conditions.Add(tac >= trigger.TalesPassedCooldown);
    }

    if (trigger.MinutesPassedCooldown > 0) {
      // Whole minutes since the UTC trigger time, truncated toward zero.
      int mc = (int)(DateTime.UtcNow - history.TriggerTime).TotalMinutes;
      conditions.Add(mc >= trigger.MinutesPassedCooldown);
    }

    if (conditions.Count > 0) {
      bool result = true;
      foreach (var c in conditions) result = result && c;
      if (result) {
        TSLog("Trigger sale id: " + saleId + " passes all conditions, cooldown not active");
        return false;
      } else {
        TSLog("Trigger sale id: " + saleId + " does NOT pass all conditions, cooldown is active");
        return true;
      }
    }
    return false;
  }

  /// <summary>
  /// Returns the history of the first trigger sale, in sale id order, whose product list contains
  /// the package, or null.
  /// </summary>
  public TriggerSaleHistory GetTriggerSaleHistoryForPackageId(System.Guid packageId, bool activeOnly = true) {
    TriggerSaleHistory found = null;
    PerformActionForTriggerSales((s) => {
      var ms = s as MultiProductSkinnableSaleEvent;
      if (found == null && ms != null
          && ms.MultiProducts != null
          && ms.MultiProducts.Count > 0
          && ms.MultiProducts.Find(p => p.PackageId == packageId) != null) {
        found = GetTriggerSaleHistory(ms.TriggerSaleData);
      }
    }, activeOnly);
    return found;
  }
  #endregion

  #region Life cycle stuff
  /// <summary>
  /// Each signal is subscribed directly and through its Messenger name, so either route reaches
  /// OnSurfacingPointSignaled; null entries are logged and skipped.
  /// </summary>
  protected void AddSignalListeners() {
    for (int i = 0; i < SurfacingPointSignals.Length; i++) {
      if (SurfacingPointSignals[i] != null) {
        SurfacingPointSignals[i].SubscribeSignalListener(OnSurfacingPointSignaled);
        SharedCore.Messenger.AddListener<string>(SurfacingPointSignals[i].GetMessengerSignal, OnSurfacingPointSignaled);
      } else {
        Debug.LogError("Null entry has been found in SurfacingPointSignals array. " + name);
      }

    }
  }

  /// <summary>
  /// Removes the Messenger subscriptions added in AddSignalListeners.
  /// </summary>
  protected virtual void RemoveSignalListeners() {
    for (int i = 0; i < SurfacingPointSignals.Length; i++) {
      if (SurfacingPointSignals[i] != null) {
        SharedCore.Messenger.RemoveListener<string>(SurfacingPointSignals[i].GetMessengerSignal, OnSurfacingPointSignaled);
      } else {
        Debug.LogError("Null entry has been found in SurfacingPointSignals array. " + name);
      }

    }
  }

  /// <summary>
  /// Surfaces sales for a placement and, if any were queued, starts RunEventQueue unless a run is
  /// already going. While dialogs are still showing, triggerQueue is not empty, so
  /// TryTriggerSurfacingPoint returns false and the signal is dropped.
  /// </summary>
  void OnSurfacingPointSignaled(string placement) {
    TSLog("OnSurfacingPointSignaled " + placement);
    if (!TryTriggerSurfacingPoint(placement)) {
      // returns false if sale queue is not empty or no sale could be triggered
      return;
    }
    if (_queueOfSignals.Contains(placement)) {
      return;
    }
    if (_activeQueue == null) {
      _queueOfSignals.Enqueue(placement);
      _activeQueue = RunEventQueue();
      StartCoroutine(_activeQueue);
    }
  }

  /// <summary>
  /// Shows the dialogs for each queued placement in turn, each finishing before the next begins.
  /// </summary>
  IEnumerator RunEventQueue() {
    while (_queueOfSignals.Count > 0) {
      string signal = _queueOfSignals.Dequeue();
      yield return StartCoroutine(DoSurfaceDialog(signal));
    }
    _activeQueue = null;
  }

  /// <summary>
  /// Pauses the sequence, shows every queued sale one after another, waiting for each dialog's
  /// callback before the next, then clears the queue and resumes.
  /// </summary>
  IEnumerator DoSurfaceDialog(string placement) {
    RequestSequencePause.Invoke();
    var wait = new ReferenceValue<bool>(true);
    Action waitCallback = () => { wait.Value = false; };
    string dialogMessage = "OnSurfacingPointSignaled, placement: " + placement;
    TSLog(dialogMessage);
    // show multiple sale dialogs queued up
    foreach (var ts in triggerQueue) {
      // Reset for each sale because the shared callback sets it false when the dialog completes.
      wait.Value = true;
      TSLog("Showing triggered sale id: " + ts.SaleId);
      DoTriggerSale(ts, waitCallback);
      ShowMapSaleButtons();
      while (wait.Value) { yield return null; }
    }
    triggerQueue.Clear();
    RequestSequenceResume.Invoke();
  }

  protected static void TSLog(string msg) {
    Log.Message(logPrefix + msg);
  }

  protected static void TSLogError(string msg) {
    Log.Error(logPrefix + msg);
  }

  /// <summary>
  /// Erases all trigger history, active entries and purchase counts from user data and saves.
  /// </summary>
  void ClearHistory() {
    ActiveTriggerSales.Clear();
    TriggerSaleHistories.Clear();
    ApiManager.Instance.UserData.SalePurchaseCountMap.Clear();
    ApiManager.Instance.UserData.SaleMultiProductPurchaseCountMap.Clear();
    ApiManager.Instance.SaveLocal(false);
  }

  void TestTriggerSale() {
    foreach (var signal in SurfacingPointSignals) {
      signal.Invoke();
    }
  }

  /// <summary>
  /// Sets the singleton first, before any sale can be built and reach for it.
  /// </summary>
  private void Awake() {
    Instance = this;
    SharedCore.Messenger.AddListener("MessengerEvents.MainMapStateSceduleDialogsForAppLaunch", SceduleDialogsForAppLaunch);
    SharedCore.Messenger.AddListener(SessionAssistantEvents.OnGoToMainMap, ShowMapSaleButtons);
    SharedCore.Messenger.AddListener("ApiManager.OnConfigUpdated", OnConfigUpdated);
    AddDripSaleListeners();
  }

  /// <summary>
  /// Trigger sales are parsed from Start, and InitTriggerSales waits further until ApiManager is
  /// initialized.
  /// </summary>
  void Start() {
    TGConfig.OnExperimentAutoEnroll += ReactToExperimentAutoEnroll;
    TGConfig.OnGameEventClosed += ReactToGameEventClosed;

    InitTriggerSales();
  }

  private void OnEnable() {
    SharedCore.Messenger.AddListener<LimitedTimeEventAssistant.EventBase>("NewEventParsed", ReactToGameEventAutoEnroll);
    SharedCore.Messenger.AddListener<SkinnableSaleDialog>("SkinnableSaleDialog.SkinnableSaleDialogShownMessage", ReactToSaleDialogOpened);
    SharedCore.Messenger.AddListener<ISkinnableSale>(RequestShowSaleDialogMessage, ShowSaleWithSpinner);
    SharedCore.Messenger.AddListener<int>(OnSalePurchaseSuccessAnimationsComplete, ReactToPurchaseSuccessAnimationsComplete);


    AddSignalListeners();
    SharedCore.Messenger.AddListener<int>(InAppPurchaseEventMonitor.SetPurchaseSurfacePoint, OnSetPurchaseSurfacePoint);
    SharedCore.Messenger.AddListener(RequestShowTriggerSaleMapButtonsMessage, DoPerformActionForTriggerSalesForButtons);
    SharedCore.Messenger.AddListener<ISkinnableSale>(PurchaseSuccessMessage, OnSalePurchaseSuccess);
  }

  private void OnDestroy() {
    RemoveSignalListeners();
    RemoveDripSaleListeners();
  }

  /// <summary>
  /// Schedules the persistent-sale notification when the app goes to the background outside a
  /// purchase flow.
  /// </summary>
  void OnApplicationPause(bool paused) {
    if (paused && BerryStoreAssistant.main && !BerryStoreAssistant.main.InPurchaseFlow) {
      ScheduleNotifications();
    }
  }

  public static string GetScheduledBonusRewardKey(int saleId) {
    return ScheduledBonusRewardPrefix + saleId;
  }

  void OnConfigUpdated() {
    InitTriggerSales();
  }

  /// <summary>
  /// Schedules one notification for the current persistent sale and records the time, sale id and a
  /// per-sale count, which PersistentSkinnableSale.CanShowNotification reads to limit repeats. The
  /// count grows only when the same sale is notified again and restarts at 1 for another sale.
  /// </summary>
  void ScheduleNotifications() {
    ISkinnableSale sale = GetCurrentSaleOfType(SaleType.Persistent);

    if (sale != null && sale.CanShowNotification) {
      LocalNotificationManager.TryScheduleNotification(
          13243 + sale.SaleId,
          timeInSeconds: 1,
          text: LocalizationManager.GetTermTranslation(sale.NotificationLocalizationKey));

      int showCount = sale.SaleId == ApiManager.Instance.PersistentSaleNotificationSaleId ? ApiManager.Instance.PersistentSaleNotificationSaleShowCount + 1 : 1;
      ApiManager.Instance.PersistentSaleNotificationTime = System.DateTime.Now;
      ApiManager.Instance.PersistentSaleNotificationSaleId = sale.SaleId;
      ApiManager.Instance.PersistentSaleNotificationSaleShowCount = showCount;

      ApiManager.Instance.SaveLocal(false);
    }
  }

  /// <summary>
  /// Persistent sales report the tier stored by PopulatePreSaleAnalyticsData; multi-product sales
  /// report their selected product index instead, -1 when none; others give null. A non-numeric
  /// stored tier makes int.Parse throw.
  /// </summary>
  public static int? GetSaleTierId(ISkinnableSale saleEvent) {
    int? tierId = saleEvent.SaleType == SaleType.Persistent && saleEvent.AnalyticsData.ContainsKey(PersistentSkinnableSale.TierIdKey)
        && !string.IsNullOrEmpty(saleEvent.AnalyticsData[PersistentSkinnableSale.TierIdKey])
        ? (int?)int.Parse(saleEvent.AnalyticsData[PersistentSkinnableSale.TierIdKey]) : null;

    var multiProductEvent = saleEvent as MultiProductSkinnableSaleEvent;
    if (multiProductEvent != null) {
      tierId = (int?)multiProductEvent.GetRewardIndex();
    }
    return tierId;
  }
  #endregion

  #region Methods
  /// <summary>Returns all sales currently known to the assistant.</summary>
  public IList<ISkinnableSale> GetAllCurrentSales() {
    // Returns the assistant's own list, not a copy; AddSaleToCollection swaps in a new list, so a
    // reference kept across adds won't see later sales.
    return _currentSales;
  }

  /// <summary>Gets the first purchasable and active sale that uses an asset bundle with loaded skin data.</summary>
  public ISkinnableSale GetMostRecentSale() {
    Debug.LogFormat("<color=blue> GetMostRecentSale </color>");
    // Walks sales in priority order; trigger sales count only while they have an active entry.
    foreach (var sale in _currentSales.Where(s => s.CanBePurchased && s.IsActive)) {
      var ss = sale as SkinnableSaleEvent;
      if (ss != null) {
        if (ss.SaleType == SaleType.Triggered && !ActiveTriggerSalesContains(ss.TriggerSaleData)) {
          continue;
        }
        if (ss.UsesAssetBundle && ss.NewSkinData != null) { return sale; }
      }
    }
    return null;
  }

  /// <summary>
  /// First sale with this id in priority order, or null.
  /// </summary>
  public ISkinnableSale GetSaleById(int Id) {
    foreach (var sale in _currentSales) {
      if (sale.SaleId == Id) {
        return sale;
      }
    }
    return null;
  }

  public IList<ISkinnableSale> GetCurrentEvents() {
    // Returns a copy, so callers may iterate while sales are added or removed.
    return _currentSales.ToList();
  }

  /// <summary>
  /// Sends a view event for each active, purchasable sale; trigger sales count only while they have
  /// an active entry.
  /// </summary>
  public void SendAnalyticEventsForAllViewedSales() {
    var sales = GetCurrentEvents();

    foreach (var sale in sales) {
      var saleEvent = sale as SkinnableSaleEvent;
      if (sale.IsActive && sale.CanBePurchased
          && (sale.SaleType != SaleType.Triggered || (saleEvent != null && ActiveTriggerSalesContains(saleEvent.TriggerSaleData)))) {
        SendAnalyticsEventForViewedSale(sale);
      }
    }
  }

  /// <summary>
  /// Registers a payment-opportunity view listing the sale's store packages: one for single-product
  /// sales, each product's package for multi-product ones, plus the mutation and segment ids.
  /// </summary>
  public static void SendAnalyticsEventForViewedSale(ISkinnableSale sale, int? tierId = null) {
    var muConfig = GetMutationAndSegmentForTriggerSale(sale);
    IList<TGPackage?> IapProducts = null;

    var ms = sale as MultiProductSkinnableSaleEvent;
    if (ms == null) {
      IapProducts = new List<TGPackage?>() { BerryStoreAssistant.main.GetPackage(sale.PackageId) };
    } else {
      IapProducts = ms.MultiProducts.Select(prd => prd.IapProduct).ToList();
    }

    MonoService<AnalyticsAssistant>.Instance.RegisterEventMonitor<PaymentOpportunityViewEventMonitor>(
        PaymentOpportunityViewEventMonitor.PaymentOpportunityViewEventArgs.Create(
            IapProducts,
            sale,
            muConfig.MutationId,
            muConfig.SegmentId));
  }
  #endregion

  #region MonoBehaviour
  /// <summary>
  /// Call this method whenever in need to Inject a new Sale Prefab to the current
  /// UI parent assigned during MonoBehaviour inspector config assignment.
  /// </summary>
  /// <returns>The number of injected prefabs that were sucsessfully Initialized</returns>
  public int InjectStoreSalesPlease(Transform UiParent, InjectType inj = InjectType.None) {
    if (inj == InjectType.None) { Log.Error("Please Supply target Ui Injection type. see SkinnableSaleAssistant.InjectType"); return 0; }
    if (null == UiParent) { Log.Error("Please Supply parent Ui transform for Sale prefab Injection"); return 0; }
    int howMany = 0;
    injected = 0;
    // Only active, purchasable sales with loaded skin data are injected; trigger sales without an
    // active entry are skipped.
    foreach (ISkinnableSale sale in _currentSales) {
      var saleEvent = sale as SkinnableSaleEvent;
      if (saleEvent != null) {
        if (saleEvent.SaleType == SaleType.Triggered && !ActiveTriggerSalesContains(saleEvent.TriggerSaleData)) {
          continue;
        }
        if (saleEvent.UsesAssetBundle && saleEvent.NewSkinData) {
          SkinnableSaleData saleData = saleEvent.NewSkinData;
          if (saleData != null && saleEvent.CanBePurchased && saleEvent.IsActive) {
            var prefablnstance = DoInjecction(saleData, UiParent, inj, sale);
            // Counted even when DoInjecction returns null because no prefab was loaded.
            ++howMany;
            // Footer injection stops after the first matching sale.
            if (inj == InjectType.Footer) {
              if (prefablnstance != null) {
                var sf = prefablnstance.GetComponent<SaleFooter>();
                if (sf != null) sf.SetSale(saleEvent);
              }
              return howMany; // one prefab is enough for footer case. 
            }
          }

        }
      }
    }
    return howMany;
  }

  /// <summary>
  /// Instantiates the skin prefab matching the injection type under UiParent, moves it first among
  /// its siblings and gives it a unique name. Returns null when the skin has no prefab for that
  /// type or loading fails.
  /// </summary>
  public GameObject DoInjecction(SkinnableSaleData SaleScob, Transform UiParent, InjectType inj, ISkinnableSale sale) {
    if (SaleScob != null) {
      AssetByGuidBundleReference carry = null;
      switch (inj) {
      case InjectType.Shop: carry = SaleScob.PrefabMapShopSaleInsert; break;
      case InjectType.ModShop: carry = SaleScob.PrefabMapModShopSaleInsert; break;
      case InjectType.Footer: carry = SaleScob.PrefabPopupFooterOverlay; break;
      }
      GameObject prefablnstance = null;
      if (carry != null) { prefablnstance = ContentAssistant.main.LoadAndInstantiateAndParentResourceWithRectTransformSync(carry, UiParent); }
      if (prefablnstance != null) {
        var smgcl = prefablnstance.GetComponentInChildren<SkinnableSaleMultipleProductsCarousel>();
        if (smgcl != null) {
          smgcl.Initialize(sale);
        }

        prefablnstance.transform.SetSiblingIndex(0);
        // Strips Unity's (Clone) suffix and appends the running counter, e.g. SaleInsert _sale0,
        // then SaleInsert _sale1.
        prefablnstance.transform.name = prefablnstance.transform.name.Replace("(Clone)", string.Empty) + " _sale" + injected;
        Log.Message("Injected Sale Prefab OK ! " + prefablnstance.name + "  Ui-Type=" + inj.ToString());
        ++injected;
      }
      return prefablnstance;
    }
    return null;
  }
  #endregion

  #region Private

  /// <summary>
  /// First enabled and active sale of the given type in priority order, or null.
  /// </summary>
  public ISkinnableSale GetCurrentSaleOfType(SaleType saleType) {
    return _currentSales.Where(sale => sale.SaleType == saleType && sale.IsEnabled)
      .FirstOrDefault(sale => sale.IsActive);
  }

  /// <summary>
  /// Trigger sales as SkinnableSale, sorted by sale id; entries that aren't SkinnableSale become
  /// null, which callers check.
  /// </summary>
  public List<SkinnableSale> GetTriggerSales() {
    return _currentSales.Where(sale => sale.SaleType == SaleType.Triggered)
        .Select(s => s as SkinnableSale)
        .OrderBy(s => s.SaleId)
        .ToList();
  }

  /// <summary>
  /// Opens a sale dialog from a map button. If the store isn't ready, starts one initialization
  /// coroutine that calls back here once it is; ShowingSaleShop stays true until the dialog
  /// callback clears it.
  /// </summary>
  private void ShowSaleWithSpinner(ISkinnableSale sale) {
    if (!BerryStoreAssistant.main.IsStoreExists) {
      if (_initStoreCoroutine == null) {
        _initStoreCoroutine = StartCoroutine(InitializeStoreThenOpenSaleDialog(sale));
      }
    } else {
      if (IsShowSaleDialogDataRequirementsMet(sale)) {
        ShowingSaleShop = true;
        LastSaleShopShownType = sale.SaleType;
        SharedCore.Messenger.Broadcast<int>(InAppPurchaseEventMonitor.SetPurchaseSurfacePoint, (int)InAppPurchaseEventMonitor.SurfacePoint.MapIcon);
        UIAssistant.main.ShowDialog(SkinnableSaleDialogName, sale, InAppPurchaseEventMonitor.SurfacePoint.MapIcon, new System.Action(() => { ShowingSaleShop = false; }));
      }
    }
  }

  /// <summary>
  /// Shows a progress dialog and polls each frame, at least once, until the store exists or
  /// StoreOpenTimeout seconds pass. It then restores the previous dialog and either retries the
  /// sale or shows a store connection error.
  /// </summary>
  private IEnumerator InitializeStoreThenOpenSaleDialog(ISkinnableSale sale) {
    BerryStoreAssistant.main.DoStoreInitialize();
    UIAssistant.main.ShowDialog("GetGoldInProgressDialog");
    float timer = 0f;
    do {
      timer += Time.deltaTime;
      yield return null;
    } while (!BerryStoreAssistant.main.IsStoreExists && timer < CharmKing.main.StoreOpenTimeout);
    UIAssistant.main.ShowPreviousDialog();
    if (BerryStoreAssistant.main.IsStoreExists) {
      ShowSaleWithSpinner(sale);
    } else {
      StandardDialog.Show(CkLocalizationManager.OopsTerm, CkLocalizationManager.IAPCannotConnectStoreTerm,
          false, "OK");
    }
    // Cleared last so ShowSaleWithSpinner can start a new attempt after this one ends.
    _initStoreCoroutine = null;
  }

  void OnSetPurchaseSurfacePoint(int spt) {
    try {
      _currSurfacingPoint = (InAppPurchaseEventMonitor.SurfacePoint)spt;
      Log.Message("SetPurchaseSurfacePoint=" + _currSurfacingPoint.ToString());
    } catch (Exception e) {
      Debug.LogException(e);
      _currSurfacingPoint = InAppPurchaseEventMonitor.SurfacePoint.Null;
      TSLogError("Can't parse surfacing point " + spt);
    }
  }

  /// <summary>
  /// Returns the mutation and segment behind a sale's config for analytics. Event sales use the
  /// active mutation under content.rewards.&lt;index&gt;, where the index is 0 or the selected
  /// product; trigger sales use the node at their trigger path; persistent sales return both as
  /// null. Failures are logged and leave the ids null. For a trigger sale that has reached its
  /// purchase cap, it also clears the skin's scheduled notifications.
  /// </summary>
  public static TGNodeMutatedValue GetMutationAndSegmentForTriggerSale(ISkinnableSale saleEvent) {
    string segmentId = null;
    string mutationId = null;
    try {
      var ms = saleEvent as MultiProductSkinnableSaleEvent;
      if (saleEvent.SaleType == SaleType.Event) {
        var se = saleEvent as SkinnableSaleEvent;
        if (se != null) {
          List<TGMutation> mutations = se.GetActiveMutations();
          if (mutations != null && mutations.Count > 0) {
            int rewardIndex = 0;
            if (ms != null) {
              rewardIndex = ms.GetRewardIndex();
            }
            string rewardPath = "content.rewards." + rewardIndex;
            var rewardsMutation = mutations.Find(m => m.Path.StartsWith(rewardPath));
            if (rewardsMutation != null) {
              mutationId = rewardsMutation.Id;
              segmentId = rewardsMutation.ActiveSegmentName;
            }
          }
        }
      } else if (saleEvent.SaleType == SaleType.Triggered) {
        try {
          if (ms == null) {
            Debug.LogError("Can't convert saleEvent into MultiProductSkinnableSaleEvent");
          } else {
            if (ms.MaxPurchasesAllowed > 0
                && ms.GetPurchaseCount() >= ms.MaxPurchasesAllowed
                && ms.NewSkinData != null
                && ms.NewSkinData.Notifications != null) {
              Log.Message("Notifications canceled for triggered sale: " + saleEvent.SaleId);
              LocalNotificationManager.ClearNotificationCollection(ms.NewSkinData.Notifications);
            }

            if (ms.TriggerSaleData != null) {
              var node = TGConfig.GetVariable(ms.TriggerSaleData.TriggerPath);
              if (node == null) {
                Debug.LogError("Can't get TGConfig node with address: " + ms.TriggerSaleData.TriggerPath);
              } else {
                mutationId = node.MutationId;
                segmentId = node.SegmentId;
                Debug.Log("Segment Id" + segmentId);
                Debug.Log("Mutation Id" + mutationId);
              }
            } else {
              Debug.LogError("triggerSale.TriggerSaleData == null");
            }
          }
        } catch (Exception e) {
          Debug.LogError("Mutation info retrieval failure: " + e);
        }
      }
    } catch (Exception e) {
      Debug.LogError("Mutation info retrieval failure: " + e);
    }
    return new TGNodeMutatedValue(segmentId, mutationId);
  }

  /// <summary>
  /// Applies a finished purchase. It counts it first so later checks see the new total, grants
  /// rewards unless they come through deliveries, starts delivery tracking, locks a used-up
  /// persistent sale, tracks starter packs, schedules bonus rewards on the last allowed purchase,
  /// updates trigger state and saves.
  /// </summary>
  void OnSalePurchaseSuccess(ISkinnableSale saleEvent) {
    // Give Rewards
    saleEvent.IncrementPurchaseCount();

    var ms = saleEvent as MultiProductSkinnableSaleEvent;
    if (!saleEvent.HasBookKeeperRewards) {
      MonoService<RewardAssistant>.Instance.GrantReward(saleEvent.Rewards);
    }

    if (ms != null) {
      // Registering a delivery client also moves the sale's end time to MaxValue while its
      // deliveries run.
      if (PackageHasDeliveries(ms.IapProduct.Value.Id)) {
        ms.AddDeliveryClient(ms.IapProduct.Value.Id);
      }
    }

    // When a persistent sale with a finite cooldown is used up, its cooldown expiry becomes the
    // shared persistent-sale lock, which PersistentSkinnableSale.CanBePurchased checks.
    if (saleEvent.SaleType == SaleType.Persistent && ApiManager.Instance.GetPersistentSaleCooldownExpiryTime(saleEvent.SaleId) != DateTime.MaxValue && saleEvent.MaxPurchasesAllowed <= saleEvent.GetPurchaseCount()) {
      ApiManager.Instance.PersistentSaleLockExpiryTime = ApiManager.Instance.GetPersistentSaleCooldownExpiryTime(saleEvent.SaleId);
    }
    ShowMapSaleButtons();
    bool pendingBerrySave = false;
    var sps = saleEvent as IPersistentSale;
    // Starter packs record the package's anchor cost divided by 100 and do a full Save, which
    // takes the place of the SaveLocal at the end.
    if (sps != null && sps.IsStarterPack) {
      // Track paid
      ApiManager.Instance.SetStarterPackPaidValue(saleEvent.IapProduct.Value.AnchorCost / 100f);
      ApiManager.Instance.Save();
      pendingBerrySave = true;
    }

    // Handles bonus rewards
    if (saleEvent.GetPurchaseCount() == saleEvent.MaxPurchasesAllowed && saleEvent.HasBonusReward) {
      // Runs only on the purchase that makes the count equal to the cap. The bonus is scheduled
      // here and granted by ReactToPurchaseSuccessAnimationsComplete once the animations finish.
      var sle = saleEvent as SkinnableSaleEvent;
      if (saleEvent != null) { MonoService<AnalyticsAssistant>.Instance.RegisterEventMonitor<GameEventActionEventMonitor>(GameEventActionEventMonitor.GameEventActionEventArgs.Create(saleEvent.BonusRewards, sle.TgEvent, 1, GameEventActionEventMonitor.RewardSource.Earned)); }
      MonoService<RewardAssistant>.Instance.AddScheduledRewardsRestore(saleEvent.BonusRewards, GetScheduledBonusRewardKey(saleEvent.SaleId));
    }

    SharedCore.Messenger.Broadcast("SkinSaleSuccess");

    // disable sale if its a one time sale-after  use delivery, or when triggered sale no longer has purchases remaining and no active deliveries
    if (saleEvent.SaleType == SaleType.Triggered) {
      OnTriggerSalePurchased(saleEvent);
    }

    if (!pendingBerrySave) {
      ApiManager.Instance.SaveLocal(false);
    }
  }

  /// <summary>
  /// Same persistent-tier parse as GetSaleTierId, without the multi-product index.
  /// </summary>
  public static int? TierIdForSalePurchase(ISkinnableSale saleEvent) {
    int? tierId = saleEvent.SaleType == SaleType.Persistent && saleEvent.AnalyticsData.ContainsKey(PersistentSkinnableSale.TierIdKey) &&
        !string.IsNullOrEmpty(saleEvent.AnalyticsData[PersistentSkinnableSale.TierIdKey]) ? (int?)int.Parse(saleEvent.AnalyticsData[PersistentSkinnableSale.TierIdKey]) : null;
    return tierId;
  }

  /// <summary>
  /// When a skinnable-sale game event enrolls, builds its sale, starts its bundle, reads its
  /// trigger settings (which make it a trigger sale when present), adds it and refreshes the map
  /// buttons.
  /// </summary>
  void ReactToGameEventAutoEnroll(LimitedTimeEventAssistant.EventBase gameEvent) {
    if (gameEvent.GetEventType() == LimitedTimeEventAssistant.EventType.SkinnableSale) {
      var s = SaleFactory(gameEvent);
      var se = s as SkinnableSaleEvent;
      se.InitializeAssetBundle();
      ParseGameEventTriggerSale(se);
      AddSaleToCollection(s);
      ShowMapSaleButtons();
    }
  }

  /// <summary>
  /// Picks the multi-product class when the event's ui_layout_code is multiple_products; a null
  /// event or game event is logged and gives null.
  /// </summary>
  ISkinnableSale SaleFactory(LimitedTimeEventAssistant.EventBase gameEvent) {
    if (gameEvent == null) { Debug.LogError("GameEvent == null"); return null; }
    if (gameEvent.GameEvent == null) { Debug.LogError("gameEvent.GameEvent == null"); return null; }
    string layout = string.Empty;
    if (gameEvent.GameEvent.TryGetString(SkinnableSale.UI_LAYOUT_KEY_KEY, out layout, string.Empty)
        && layout == MultiProductSkinnableSaleEvent.LayoutKey) {
      return new MultiProductSkinnableSaleEvent(gameEvent);
    } else {
      return new SkinnableSaleEvent(gameEvent);
    }
  }

  /// <summary>
  /// Fills missing sprites from Resources fallbacks, then adds the sale and re-sorts by Priority.
  /// OrderBy is stable, so sales with equal priority keep their insertion order.
  /// </summary>
  void AddSaleToCollection(ISkinnableSale sale) {
    if (!sale.BackgroundSprite) {
      Texture2D tex = Resources.Load(_defaultBackgroundAssetPath) as Texture2D;
      if (tex) {
        // The pivot is the bottom-left corner, unlike the centered sprites built from zipped art.
        sale.BackgroundSprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0, 0));
      }
    }
    // Event sales get the event icon; every other type gets the persistent icon.
    string pathToUse = sale.SaleType == SaleType.Event ?
        _defaultMapIconAssetPath : _defaultPersistantMapIconAssetPath;
    if (!sale.IconSprite) {
      Texture2D tex = Resources.Load(pathToUse) as Texture2D;
      if (tex) {
        sale.IconSprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0, 0));
      }
    }

    _currentSales.Add(sale);
    _currentSales = _currentSales.OrderBy(ss => ss.Priority).ToList();
  }

  /// <summary>
  /// Drops the closed event's sale; the map buttons refresh only if it was the current event sale.
  /// </summary>
  void ReactToGameEventClosed(SyleRex.TG.TGGameEvent gameEvent) {
    if (_currentSales.Any(sale => sale.SaleId == gameEvent.Id)) {
      ISkinnableSale sale = _currentSales.First(sale => sale.SaleId == gameEvent.Id);
      ISkinnableSale currentEventSale = GetCurrentSaleOfType(SaleType.Event);

      bool updateMapButton = currentEventSale != null && currentEventSale.SaleId == sale.SaleId;

      _currentSales.Remove(sale);

      if (updateMapButton) {
        ShowMapSaleButtons();
      }
    }
  }

  void ReactToExperimentAutoEnroll(SyleRex.TG.TGExperiment experiment, int variantId, string segmentId) {
    ShowMapSaleButtons();
  }

  /// <summary>
  /// Offers a docked button for the current sale of each type, refreshes delivery state of active
  /// trigger sales and asks the docked icons to update.
  /// </summary>
  void ShowMapSaleButtons() {
    // First show Map Buttons
    foreach (SaleType saleType in Enum.GetValues(typeof(SaleType))) {
      ISkinnableSale sale = GetCurrentSaleOfType(saleType);
      bool needToShowButton = IsNeedToShowMapButton(sale);
      Debug.Log("[SkinnableSaleAssistant] ShowMapSaleButton type: " + saleType + " show: " + needToShowButton);
      if (needToShowButton) { TryDisplayMapIcon(sale); }
    }

    DoPerformActionForTriggerSalesForButtons();
    SharedCore.Messenger.Broadcast("MessengerEvents.DockedEventIconsUpdateDockedEventIcons");
  }

  /// <summary>
  /// True for a SkinnableSale that can be bought, still has purchases left and hasn't reached its
  /// end time.
  /// </summary>
  public bool IsNeedToShowMapButton(ISkinnableSale sale) {
    SkinnableSale saleToCheck = sale as SkinnableSale;
    bool result = saleToCheck != null && (saleToCheck.CanBePurchased && saleToCheck.HasPurchasesRemainingCached && DateTime.Now < saleToCheck.SaleEndTime);
    return result;
  }

  /// <summary>
  /// Only SkinnableSaleEvent sales get a button, and only once their asset bundle, if they use one,
  /// is ready.
  /// </summary>
  public void TryDisplayMapIcon(ISkinnableSale currentSale) {
    SkinnableSaleEvent se = currentSale as SkinnableSaleEvent;
    if (se == null) { Debug.LogError("[SkinnableSaleAssistant] se == null"); return; }
    if (se != null && se.UsesAssetBundle && !se.AssetBundleReady) {
      Log.Message("[SkinnableSaleAssistant] Asset bundle not ready, can't show sale button for sale id: " + se.SaleId);
      return;
    }
    var mapIcon = new InjectableSaleIconAssetBundle(null, ButtonBundle, se);
    SharedCore.Messenger.Broadcast("MessengerEvents.DockedEventIconsAddDockedEventIcon_InjectableIcon_DockedIconsSide", (InjectableIconBase)mapIcon, DockedIconsSide.Right);
    if (currentSale != null && currentSale.SaleType == SaleType.Persistent && currentSale.CanBePurchased) {
      ApiManager.Instance.IncrementPersistentSaleCooldownExpiryTime(currentSale.SaleId, new TimeSpan(0, (currentSale as IPersistentSale).Cooldown, 0));
      ApiManager.Instance.IncrementSaleShowData(currentSale.SaleId);
      ApiManager.Instance.SaveLocal(false);
    }
  }

  /// <summary>
  /// For each active trigger sale with deliveries, re-checks them; a multi-product sale restores
  /// clients for existing deliveries and ends itself when all have run out.
  /// </summary>
  void DoPerformActionForTriggerSalesForButtons() {
    List<SkinnableSale> triggerSales = new List<SkinnableSale>();
    PerformActionForTriggerSales((ts) => {
      var salevent = ts as SkinnableSaleEvent;
      if (salevent.CanBePurchased) {
        triggerSales.Add(ts);
      }
      if (salevent.PackageHasDeliveries) {
        salevent.CheckForActiveDeliveries();
      }
    });
  }

  /// <summary>
  /// Runs when the map schedules launch dialogs: shows buttons, then queues an announcement for the
  /// current event sale, the current persistent sale and each active trigger sale whose dialog data
  /// is complete.
  /// </summary>
  void SceduleDialogsForAppLaunch() {
    // First show Map Buttons
    ShowMapSaleButtons();

    // event sale launch popup
    ISkinnableSale event_sale = GetCurrentSaleOfType(SaleType.Event);
    if (event_sale != null && IsShowSaleDialogDataRequirementsMet(event_sale)) {
      RegisterSaleAnnouncement(event_sale, RegionManager.GetFlowPriority(MapFlowPriorityType.EventSaleLaunchPopup));
    }

    // persistent sale launch popup
    ISkinnableSale persistent_sale = GetCurrentSaleOfType(SaleType.Persistent);
    if (persistent_sale != null && IsShowSaleDialogDataRequirementsMet(persistent_sale)) {
      RegisterSaleAnnouncement(persistent_sale, 9);
    }


    PerformActionForTriggerSales((ts) => {
      var salevent = ts as SkinnableSaleEvent;
      if (IsShowSaleDialogDataRequirementsMet(salevent)) {
        RegisterSaleAnnouncement(ts, RegionManager.GetFlowPriority(MapFlowPriorityType.TriggerSaleLaunchPopup));
      }
    });
  }

  /// <summary>
  /// Wraps the dialog sequence in a flow operation at the given priority, adapted to lock map input
  /// while it runs, and adds a separate timed input lock at the same priority.
  /// </summary>
  void RegisterSaleAnnouncement(ISkinnableSale sale, int priority) {
    CoroutineFlowOperation announcement = new CoroutineFlowOperation(DoOpeningDialogSequence(sale), priority, "SkinnableSale Announcement: " + sale.SaleId, CharmKing.Instance);
    OperationInputLockForSeconds operationInputLock = new OperationInputLockForSeconds(priority, InputLockTime());
    OperationMapUIInputLockAdapter operationMapInputLock = new OperationMapUIInputLockAdapter(announcement);

    SharedCore.Messenger.Broadcast<FlowOperationBase>("MessengerEvents.MainMapStateAddOperation", operationMapInputLock);
    SharedCore.Messenger.Broadcast<FlowOperationBase>("MessengerEvents.MainMapStateAddOperation", operationInputLock);
  }

  /// <summary>
  /// Virtual so a subclass can change the lock length.
  /// </summary>
  protected virtual float InputLockTime() {
    return _inputLockTime;
  }

  /// <summary>
  /// A dialog needs a sale, a store package with a localized price, at least one reward and a
  /// purchasable state; otherwise each check's outcome is logged and false is returned.
  /// </summary>
  public bool IsShowSaleDialogDataRequirementsMet(ISkinnableSale sale) {
    bool flagsSet =
        sale != null
        && sale.IapProduct != null && sale.IapProduct.HasValue
        && !string.IsNullOrEmpty(sale.IapProduct.Value.LocalizedInfo.LocalizedPriceString)
        && sale.Rewards != null
        && sale.Rewards.Any()
        && sale.CanBePurchased;

    if (!flagsSet) {
      Debug.Log("Sale data requirements not met. Sale not null: " + (sale != null) +
          (sale == null ?
              string.Empty :
              ". sale IAP product not null: " + (sale.IapProduct != null && sale.IapProduct.HasValue) +
              ". Sale localized string not null: " + (sale.IapProduct != null && sale.IapProduct.HasValue && !string.IsNullOrEmpty(sale.IapProduct.Value.LocalizedInfo.LocalizedPriceString)) +
              ". sale RewardData != null: " + (sale.Rewards != null) +
              ". sale has a reward: " + (sale.Rewards != null && sale.Rewards.Any()) +
              ". sale can be purchased: " + sale.CanBePurchased));
    }

    return flagsSet;
  }

  private IEnumerator DoOpeningDialogSequence(ISkinnableSale sale) {
    // Starts OpeningDialogSequence on CharmKing.Instance and waits for it to finish.
    yield return CharmKing.Instance.StartCoroutine(OpeningDialogSequence(sale));
  }

  /// <summary>
  /// Locks map buttons and opens the dialog at the app-launch surfacing point, waits a frame and
  /// until ReactToSaleDialogOpened has stored a dialog, then waits for the dialog to close before
  /// unlocking.
  /// </summary>
  private IEnumerator OpeningDialogSequence(ISkinnableSale sale) {
    SharedCore.Messenger.Broadcast("MessengerEvents.ControlAssistantLockMapButtonInput");
    SharedCore.Messenger.Broadcast<int>(InAppPurchaseEventMonitor.SetPurchaseSurfacePoint, (int)InAppPurchaseEventMonitor.SurfacePoint.AppLaunch);
    UIAssistant.main.ShowDialog(SkinnableSaleDialogName, sale, InAppPurchaseEventMonitor.SurfacePoint.AppLaunch);

    yield return null;

    yield return new WaitWhile(() => _currentSaleDialog == null);

    if (_currentSaleDialog == null) {
      Debug.LogError("_currentSaleDialog == null. SOmething wrong!");
    }

    yield return CharmKing.Instance.StartCoroutine(UIAssistant.WaitOpeningDialogClose(SkinnableSaleDialogName));

    SharedCore.Messenger.Broadcast("MessengerEvents.ControlAssistantUnlockMapButtonInput");
  }

  /// <summary>
  /// Takes the opened dialog: fills pre-sale analytics, tells the purchase monitor the shop type
  /// and surfacing point, hooks OnSalePurchaseSuccess to the purchase callback, and hides the
  /// dialog at once if it fails to initialize.
  /// </summary>
  void ReactToSaleDialogOpened(SkinnableSaleDialog dlg) {
    _currentSaleDialog = dlg;
    if (dlg.CurrentSale != null) {
      dlg.CurrentSale.PopulatePreSaleAnalyticsData();

      // Every sale that isn't an event sale, trigger sales included, reports the persistent-sale
      // shop type.
      var shopType = dlg.CurrentSale.SaleType == SaleType.Event
          ? InAppPurchaseEventMonitor.ShopType.EventSale
          : InAppPurchaseEventMonitor.ShopType.PersistentSale;
      InAppPurchaseEventMonitor.CurrentShopType = shopType;
      InAppPurchaseEventMonitor.CurrentSurfacePoint = _currSurfacingPoint;

      System.Action callback = () => {
        OnSalePurchaseSuccess(dlg.CurrentSale);
      };
      // A static callback, so only the sale of the most recently opened dialog is credited.
      SkinnableSaleDialog.OnPurchaseSuccess = callback;

      if (!_currentSaleDialog.Initialize()) {
        UIAssistant.main.HideDialog(SkinnableSaleDialogName, false, true);
      }
    }
  }

  /// <summary>
  /// Returns null when the package or its goods can't be found or the conversion fails; otherwise a
  /// list holding the rewards converted from the package goods.
  /// </summary>
  public static List<RewardData> GetBookKeeperRewardsFromProductItem(ProductItem product) {
    List<RewardData> results = null;
    var goods = GetGoodsForPackage(product.PackageId);
    if (goods != null) {
      var rds = ConvertTGProductsIntoRewards(goods);
      if (rds == null) { Debug.LogError("Can't convert TGGoods into game rewards"); return null; }
      if (results == null) { results = new List<RewardData>(); }
      results.Add(rds);
    }
    return results;
  }

  /// <summary>
  /// Same as GetBookKeeperRewardsFromProductItem, keyed directly by package id.
  /// </summary>
  public static List<RewardData> GetBookKeeperRewardsFromPackageID(Guid PackageId) {
    List<RewardData> results = null;
    var goods = GetGoodsForPackage(PackageId);
    if (goods != null) {
      var rds = ConvertTGProductsIntoRewards(goods);
      if (rds == null) { Debug.LogError("Can't convert TGGoods into game rewards"); return null; }
      if (results == null) { results = new List<RewardData>(); }
      results.Add(rds);
    }
    return results;
  }

  /// <summary>
  /// Gathers rewards for every product; packages that can't be found or converted are skipped, and
  /// null comes back when none succeed.
  /// </summary>
  public static List<RewardData> GetBookKeeperRewardsFromMultiproductList(List<ProductItem> multiProducts) {
    List<RewardData> results = null;
    foreach (var product in multiProducts) {
      var goods = GetGoodsForPackage(product.PackageId);
      if (goods != null) {
        var rds = ConvertTGProductsIntoRewards(goods);
        if (rds == null) { Debug.LogError("Can't convert TGGoods into game rewards"); continue; }
        if (results == null) { results = new List<RewardData>(); }
        results.Add(rds);
      }
    }
    return results;
  }

  /// <summary>
  /// Null when the store assistant or the package is missing.
  /// </summary>
  public static TGPackage? GetPackage(Guid packageId) {
    if (BerryStoreAssistant.main == null) { Debug.LogError("BerryStoreAssistant.main == null"); return null; }
    return BerryStoreAssistant.main.GetPackage(packageId);
  }

  /// <summary>
  /// Goods of the store package, or null with an error when the package doesn't exist.
  /// </summary>
  public static SyleRex.TG.TGGenericInventoryItemAmountPair[] GetGoodsForPackage(Guid packageId) {
    var package = GetPackage(packageId);
    if (package == null) {
      Debug.LogError("Can't get package for guid: " + packageId);
      return null;
    }
    return package.Value.Goods;
  }

  /// <summary>
  /// Sums, over a multi-product sale's products, the amounts of rewards of one type in their
  /// package goods; other sales give 0.
  /// </summary>
  public static int GetTotalRewardsOfType(ISkinnableSale sale, RewardType rewardType) {
    int total = 0;
    var products = SkinnableSaleAssistant.GetProducts(sale);
    if (products == null) { return total; }
    foreach (var product in products) {
      var rewards = GetBookKeeperRewardsFromProductItem(product);
      foreach (var r in rewards) {
        if (rewardType == (r.Type)) {
          total += (r.Amount);
        }
      }
    }
    return total;
  }

  /// <summary>
  /// Product list for multi-product sales, null for every other sale.
  /// </summary>
  public static List<ProductItem> GetProducts(ISkinnableSale sale) {
    var ms = sale as MultiProductSkinnableSaleEvent;
    if (ms != null) { return ms.MultiProducts; }
    return null;
  }

  public static List<BookkeeperDeliveryHelper.DeliveryInfo> GetDeliveries(Guid packageId) {
    return BookkeeperDeliveryHelper.GetDeliveriesForPackage(packageId);
  }

  /// <summary>
  /// All deliveries of all product packages flattened into one list; empty for other sales.
  /// </summary>
  public static List<TGDelivery> GetTgDeliveries(ISkinnableSale sale) {
    var results = new List<TGDelivery>();
    var products = SkinnableSaleAssistant.GetProducts(sale);
    if (products != null) {
      foreach (var product in products) {
        var package = GetPackage(product.PackageId);
        foreach (var d in package.Value.Deliveries) {
          results.Add(d);
        }
      }
    }
    return results;
  }

  /// <summary>
  /// Builds one DeliveryInfo per package delivery. Duration is MaxValue unless a limit is set,
  /// Multiplier and Offset default to 1, and the start time is the sale's recorded purchase time,
  /// or now in UTC when it has no history.
  /// </summary>
  public static List<BookkeeperDeliveryHelper.DeliveryInfo> GetDeliveries(ISkinnableSale sale) {
    var results = new List<BookkeeperDeliveryHelper.DeliveryInfo>();
    var products = SkinnableSaleAssistant.GetProducts(sale);
    if (products != null) {
      foreach (var product in products) {
        var package = GetPackage(product.PackageId);
        foreach (var d in package.Value.Deliveries) {
          TimeSpan duration = TimeSpan.MaxValue;
          int limit = (d.Limit.HasValue ? d.Limit.Value : -1);
          if (limit > -1) {
            duration = BookkeeperDeliveryHelper.DeliveryScheduleToTimeSpan(d.Schedule, limit);
          }
          var rewards = new List<RewardData>();
          // Life items convert to a capped life total rather than the raw amount; see
          // ConvertTGProductsIntoReward.
          var reward = ConvertTGProductsIntoReward(d.Item);
          if (reward != null) { rewards.Add(reward); }
          DateTime startTime = DateTime.UtcNow;
          if (Instance.HasTriggerSaleHistory(sale.SaleId)) {
            var hist = Instance.GetTriggerSaleHistory(sale.SaleId);
            if (hist != null) {
              startTime = hist.PurchasedTime;
            } else {
              Debug.Log("[SkinnableSaleAssistant] GetDeliveries sale history is null");
            }
          } else {
            Debug.Log("[SkinnableSaleAssistant] GetDeliveries don't have history");
          }
          var deliveryInfo = new BookkeeperDeliveryHelper.DeliveryInfo() {
            PackageId = product.PackageId,
            Duration = duration,
            Multiplier = (d.Multiplier.HasValue ? d.Multiplier.Value : 1),
            Offset = (d.Offset.HasValue ? d.Offset.Value : 1),
            Rewards = rewards,
            ActivationDateTime = startTime
          };
          results.Add(deliveryInfo);
        }
      }
    }
    return results;
  }

  /// <summary>
  /// Only the first delivery's timing is used; null when the sale has no deliveries.
  /// </summary>
  public static DeliveryDurationData GetDeliveryDuration(ISkinnableSale sale) {
    var deliveries = GetDeliveries(sale);
    if (deliveries == null || deliveries.Count < 1) { return null; }
    var del = deliveries[0];
    return new DeliveryDurationData(del.Duration, del.Multiplier, del.Offset);
  }

  /// <summary>
  /// Item amount of the first delivery across the sale's products.
  /// </summary>
  public static int GetSingleDeliveryRewardsAmount(ISkinnableSale sale) {
    var results = SkinnableSaleAssistant.GetTgDeliveries(sale);
    return results.FirstOrDefault().Item.Amount;
  }

  /// <summary>
  /// Sums each delivery's total over its limit across all products.
  /// </summary>
  public static int GetAccumulativeDeliveryRewardsAmount(ISkinnableSale sale) {
    var results = SkinnableSaleAssistant.GetTgDeliveries(sale);
    int amount = 0;
    foreach (var del in results) {
      amount += GetAccumulativeDeliveryRewardsAmountDelivery(del);
    }
    return amount;
  }

  /// <summary>
  /// Item amount times the delivery limit, or the amount alone when no limit is set; 50 with limit
  /// 7 gives 350.
  /// </summary>
  public static int GetAccumulativeDeliveryRewardsAmountDelivery(TGDelivery delivery) {
    int amount = delivery.Item.Amount;
    int limit = 1;
    if (delivery.Limit.HasValue) {
      limit = delivery.Limit.Value;
    }
    int totalAccumulative = amount * limit;
    return totalAccumulative;
  }

  public static int GetSumOfDeliveriesPerType(ISkinnableSale sale, RewardType rewardType) {
    var results = GetDeliveries(sale);
    return GetSumOfDeliveriesPerType(results, rewardType);
  }

  /// <summary>
  /// Adds up the amounts of matching rewards across all deliveries.
  /// </summary>
  public static int GetSumOfDeliveriesPerType(List<BookkeeperDeliveryHelper.DeliveryInfo> deliveries, RewardType rewardType) {
    int total = 0;
    foreach (var info in deliveries) {
      foreach (var reward in info.Rewards) {
        if (reward.Type == rewardType) {
          total += reward.Amount;
        }
      }
    }
    return total;
  }

  /// <summary>
  /// Uses GetRewardType, so an unknown item becomes an undefined reward instead of being dropped,
  /// and the life amount is not capped.
  /// </summary>
  public static List<RewardData> GetDeliveryRewards(TGDelivery delivery) {
    var Rewards = new List<RewardData>();
    var reward = new RewardData(GetRewardType(delivery.Item), delivery.Item.Amount);
    Rewards.Add(reward);
    return Rewards;
  }

  public static List<RewardData> GetDeliveriesRewards(List<TGDelivery> deliveries) {
    var results = new List<RewardData>();
    foreach (var d in deliveries) {
      results.Add(GetDeliveryRewards(d));
    }
    return results;
  }

  /// <summary>
  /// Inventory item id to reward type, read by GetRewardType; it covers the same items as the
  /// branches in ConvertTGProductsIntoReward.
  /// </summary>
  public readonly static Dictionary<System.Guid, RewardType> BookKeeperToRewardTypeMap = new Dictionary<System.Guid, RewardType> {
    { TGInventoryItem.GEN_Life.Id, RewardType.life },
    { TGInventoryItem.CUR_Gold.Id, RewardType.gold },
    { TGInventoryItem.CUR_Cherry.Id, RewardType.cherry },
    { TGInventoryItem.TAL_Scroll.Id, RewardType.scrolls },
    { TGInventoryItem.IGB_Arrow.Id, RewardType.igb_arrow },
    { TGInventoryItem.IGB_CharmBomb.Id, RewardType.igb_charm_bomb },
    { TGInventoryItem.IGB_SuperCharmStar.Id, RewardType.igb_super_charm_star },
    { TGInventoryItem.IGB_SuperVolley.Id, RewardType.igb_super_volley },
    { TGInventoryItem.PGB_3Moves.Id, RewardType.pgb_3moves },
    { TGInventoryItem.PGB_MagicWand.Id, RewardType.pgb_magic_wand },
    { TGInventoryItem.PGB_ArrowVolley.Id, RewardType.pgb_arrow_volley },
    { TGInventoryItem.GEN_UnlimitedLivesMinute.Id, RewardType.unlimited_lives },
  };

  /// <summary>
  /// Unmapped items are logged and come back as RewardType.undefined.
  /// </summary>
  public static RewardType GetRewardType(SyleRex.TG.TGGenericInventoryItemAmountPair item) {
    RewardType rewardType = RewardType.undefined;
    if (!BookKeeperToRewardTypeMap.TryGetValue(item.ItemId, out rewardType)) {
      Debug.LogError("Can't convert BookKeeperItem into in-game RewardType. Id: " + item.ItemId);
    }
    return rewardType;
  }

  /// <summary>
  /// Converts one inventory item into a reward, or null with an error for unknown items. Life
  /// rewards carry the resulting life count capped at 5, not the granted amount: with 3 lives and
  /// an item of 4, the reward is 5.
  /// </summary>
  public static RewardData ConvertTGProductsIntoReward(SyleRex.TG.TGGenericInventoryItemAmountPair item) {
    RewardData convertedReward = null;

    if (item.ItemId == TGInventoryItem.GEN_Life.Id) {
      int lives = Math.Min(ApiManager.Instance.Lives + item.Amount, 5);
      convertedReward = new RewardData(RewardType.life, lives);
    } else if (item.ItemId == TGInventoryItem.GEN_UnlimitedLivesMinute.Id) {
      convertedReward = new RewardData(RewardType.unlimited_lives, item.Amount);
    } else if (item.ItemId == TGInventoryItem.CUR_Gold.Id) {
      convertedReward = new RewardData(RewardType.gold, item.Amount);
    } else if (item.ItemId == TGInventoryItem.CUR_Cherry.Id) {
      convertedReward = new RewardData(RewardType.cherry, item.Amount);
    } else if (item.ItemId == TGInventoryItem.TAL_Scroll.Id) {
      convertedReward = new RewardData(RewardType.scrolls, item.Amount);
    } else if (item.ItemId == TGInventoryItem.IGB_Arrow.Id) {
      convertedReward = new RewardData(RewardType.igb_arrow, item.Amount);
    } else if (item.ItemId == TGInventoryItem.IGB_CharmBomb.Id) {
      convertedReward = new RewardData(RewardType.igb_charm_bomb, item.Amount);
    } else if (item.ItemId == TGInventoryItem.IGB_SuperCharmStar.Id) {
      convertedReward = new RewardData(RewardType.igb_super_charm_star, item.Amount);
    } else if (item.ItemId == TGInventoryItem.IGB_SuperVolley.Id) {
      convertedReward = new RewardData(RewardType.igb_super_volley, item.Amount);
    } else if (item.ItemId == TGInventoryItem.PGB_3Moves.Id) {
      convertedReward = new RewardData(RewardType.pgb_3moves, item.Amount);
    } else if (item.ItemId == TGInventoryItem.PGB_MagicWand.Id) {
      convertedReward = new RewardData(RewardType.pgb_magic_wand, item.Amount);
    } else if (item.ItemId == TGInventoryItem.PGB_ArrowVolley.Id) {
      convertedReward = new RewardData(RewardType.pgb_arrow_volley, item.Amount);
    } else {
      Debug.LogError("Unrecorganized BookKeeper item with guid " + item.ItemId);
    }
    return convertedReward;
  }

  /// <summary>
  /// Unknown items are left out; an empty array gives an empty list.
  /// </summary>
  public static List<RewardData> ConvertTGProductsIntoRewards(SyleRex.TG.TGGenericInventoryItemAmountPair[] goods) {
    var convertedRewards = new List<RewardData>();

    if (goods.Length == 0) { return convertedRewards; }
    RewardData reward = null;
    foreach (var item in goods) {
      reward = ConvertTGProductsIntoReward(item);
      if (reward != null) { convertedRewards.Add(reward); }
    }
    return convertedRewards;
  }

  /// <summary>
  /// True only when the store has the package and it lists at least one delivery.
  /// </summary>
  public static bool PackageHasDeliveries(Guid packageId) {
    return GetPackage(packageId) is SyleRex.TG.TGPackage ed && ed.Deliveries != null && ed.Deliveries.Length > 0;
  }

  /// <summary>
  /// Grants the bonus scheduled by OnSalePurchaseSuccess once the purchase animations report done;
  /// nothing happens when none was scheduled for that sale id.
  /// </summary>
  private void ReactToPurchaseSuccessAnimationsComplete(int saleId) {
    if (MonoService<RewardAssistant>.Instance.IsRestoreScheduled(GetScheduledBonusRewardKey(saleId))) {
      MonoService<RewardAssistant>.Instance.GrantScheduledReward(GetScheduledBonusRewardKey(saleId));
    }
  }
  #endregion
}
