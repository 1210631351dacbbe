using System;
using System.Collections;
using System.Collections.Generic;
using static SkinnableSaleAssistant;
using SyleRex.TG;
using SyleRex.TG.Bundles.Flow;
using SharedCore;

using UnityEngine;

using Sirenix.OdinInspector;
using SyleRex.TG.Core;

/// <summary>
/// Controls upsell offers
/// </summary>

public class UpsellOfferController : MonoBehaviour
{
    private const string _logPrefix = "[UpsellOfferController]";

    #region Configs
    
    // environments
    [Header("Config")]
    private const string Config_RootPath = "features.upsell_offers";
    private const string Config_FlowPath = "features.upsell_offers.flow";
    private const string Config_UnlockLevelPath = "features.upsell_offers.unlock_level";
    private const string Config_EnabledPath = "features.upsell_offers.enabled";

    private const string Config_Offer_AssetBundleKey = "event_asset_bundle";
    
    [Tooltip("Reactivates flow at game start, to force reset it state to the default")]
    public bool IsReactivateFlowOnGameStart;

    [Header("Assets")] 
    [Space]
    [SerializeField] private AssetByGuidBundleReference defaultUpsellOfferDialog;
    
    // runtime
    private WaitForSeconds _waitBeforeShowUpsellDialog;
    private const int _defaultOfferId = -1;
    
    /// <summary>
    /// Looks the flow up again on every access, so a config update is seen straight away. Returns
    /// null and logs when the path does not resolve to a flow.
    /// </summary>
    private TGFlow _upsellOfferFlow
    {
        get
        {
            TGFlow upsellFlow = null;
            if (!TGConfig.TryGetFlow(Config_FlowPath, out upsellFlow))
            {
                Log.Error(_logPrefix, "Unable to get flow from \".flow\" at path: " + Config_FlowPath);
                TGConfigNode flowNode = null;
                // This second lookup only adds a log that says whether the node itself is missing
                // or just isn't a flow.
                if (!TGConfig.TryGetNode(Config_FlowPath, out flowNode))
                {
                    Log.Error(_logPrefix, "Can't get tg node for flow at path: " + Config_FlowPath);
                }
            }

            return upsellFlow;
        }
    }

    
    public string UpsellOfferDialogName = "UpsellOfferDialog";

    [Space]
    [SerializeField, Header("Flow variables")] 
    private string FlowVariable_Upsell_OfferID = "Upsell_OfferID";

    [SerializeField] private string FlowVariable_Upsell_Eligible = "isUpsellEligible";
    #endregion

    [Header("Timing")]
    public float delayBeforeShowUpsellDialog = 0.5f;

    #region Simple Getters

    /// <summary>
    /// Builds the per-offer config root, e.g. offer 3 gives "features.upsell_offers.3".
    /// </summary>
    private string Config_OfferPath(int offerId)
    {
        return string.Format("{0}.{1}", Config_RootPath, offerId);
    }

    private string Config_Offer_EnabledPath(int offerId)
    {
        return string.Format("{0}.enabled", Config_OfferPath(offerId));
    }

    private string Config_Offer_PercentBetter(int offerId)
    {
        return string.Format("{0}.percent_better", Config_OfferPath(offerId));
    }

    private string Config_Offer_PackageId(int offerId)
    {
        return string.Format("{0}.package_id", Config_OfferPath(offerId));
    }

    private string Config_Offer_EventAssetBundle_optional(int offerId)
    {
        // The bundle path is per platform, e.g. offer 3 gives
        // "features.upsell_offers.3.asset_bundle." followed by the lower-cased platform name.
        return string.Format("{0}.asset_bundle.{1}", Config_OfferPath(offerId), AssetBundles.Utility.GetPlatformName().ToLower());
    }

    public bool IsEnabled
    {
        get
        {
            bool isEnabled;
            // The TryGet result is ignored, so a missing or unreadable key reads as false.
            TGConfig.TryGetBool(Config_EnabledPath, out isEnabled);
            return isEnabled;
        }
    }

    public int UnlockLevel
    {
        get
        {
            int unlockLevel;
            // A missing unlock level reads as 0, which makes every level count as reached.
            TGConfig.TryGetInt(Config_UnlockLevelPath, out unlockLevel);
            return unlockLevel;
        }
    }

    public int PercentBetter(int offerId)
    {
        int percentBetter;
        // A missing value gives 0.
        TGConfig.TryGetInt(Config_Offer_PercentBetter(offerId), out percentBetter);
        return percentBetter;
    }


    #endregion

    #region State Checkers

    public bool IsEnabledAndUnlocked()
    {
        return IsEnabled && IsUnlockLevelReached();
    }

    public bool IsUnlockLevelReached()
    {
        return ApiManager.Instance.CurrentLevel >= UnlockLevel;
    }

    public bool IsUnlockLevelExactly()
    {
        return ApiManager.Instance.CurrentLevel == UnlockLevel;
    }

    /// <summary>
    /// Activates the flow first, then reads the offer ID. It returns -1 when the flow, the variable
    /// or its value is missing, or when the variable is not an Int64. The cast to int truncates IDs
    /// beyond the int range.
    /// </summary>
    public int CurrentOfferId
    {
        get
        {
            UpdateFlows();
            if (_upsellOfferFlow != null)
            {
                if (_upsellOfferFlow.Variables.ContainsKey(FlowVariable_Upsell_OfferID))
                {
                    var intVariable =
                        _upsellOfferFlow.Variables[FlowVariable_Upsell_OfferID] as TGInt64Variable;
                    if (intVariable != null)
                    {
                        if (intVariable.Value != null) return (int)intVariable.Value;
                    }
                }
                else
                {
                    Log.Error(_logPrefix, $"Can't find {FlowVariable_Upsell_OfferID} variable in flow instance");
                }
            }
            else
            {
                Log.Error(_logPrefix, "TGFlow instance is null. Can't get CurrentOfferId");
            }

            return _defaultOfferId;
        }
    }

    public bool IsEligible
    {
        get
        {
            // Same lookup rules as CurrentOfferId. Any missing piece reads as not eligible.
            UpdateFlows();
            if (_upsellOfferFlow != null)
            {
                if (_upsellOfferFlow.Variables.ContainsKey(FlowVariable_Upsell_Eligible))
                {
                    var boolVariable = _upsellOfferFlow.Variables[FlowVariable_Upsell_Eligible] as TGBoolVariable;
                    if (boolVariable != null)
                    {
                        if (boolVariable.Value != null) return (bool)boolVariable.Value;
                    }
                }
                else
                {
                    Log.Error(_logPrefix, $"Can't find {FlowVariable_Upsell_Eligible} variable in flow instance");
                }
            }
            else
            {
                Log.Error(_logPrefix, "TGFlow instance is null. Can't get isUpsellEligible");
            }
            
            return false;
        }
    }

    public bool CanShowUpsellOffer => IsEnabledAndUnlocked() && IsEligible;

    public bool HasOffers()
    {
        return this.CurrentOfferId != _defaultOfferId;
    }

    #endregion

    #region Lifecycle Methods

    // Use this for initialization
    protected virtual void Awake()
    {
        // Built once in Awake, so later changes to delayBeforeShowUpsellDialog have no effect on
        // this instance.
        _waitBeforeShowUpsellDialog = new WaitForSeconds(delayBeforeShowUpsellDialog);
    }

    protected virtual IEnumerator Start()
    {
        // Waits until the API manager reports its post-init frames and login has completed. Config
        // reads before that point would be unreliable.
        while (!ApiManager.IsFramesAfterInit || !TGApi.IsLogin)
        {
            yield return null;
        }

        DownloadUpsellAssetBundles();
        UpdateFlows(IsReactivateFlowOnGameStart);
        
        
    }

    private void OnEnable()
    {
        // Both config signals use the same handler, which re-downloads bundles and re-activates
        // the flow. OnDisable must remove exactly the same set of listeners.
        Messenger.AddListener("ApiManager.OnConfigUpdated", OnConfigUpdated);
        Messenger.AddListener("ApiManager.OnConfigMutationsUpdated", OnConfigUpdated);
        Messenger.AddListener<TGPackage>("MessengerEvents.BerryStoreEventsOnPackagePurchased_TGPackage", OnPackageItemPurchased);
        Messenger.AddListener("MessengerEvents.BerryStoreEventsOnPrizeFlowFinishedForStorePurchase", OnPrizeFlowFinishedForStorePurchase);
        
        
    }

    private void OnDisable()
    {
        Messenger.RemoveListener("ApiManager.OnConfigUpdated", OnConfigUpdated);
        Messenger.RemoveListener("ApiManager.OnConfigMutationsUpdated", OnConfigUpdated);
        Messenger.RemoveListener<TGPackage>("MessengerEvents.BerryStoreEventsOnPackagePurchased_TGPackage", OnPackageItemPurchased);
        Messenger.RemoveListener("MessengerEvents.BerryStoreEventsOnPrizeFlowFinishedForStorePurchase", OnPrizeFlowFinishedForStorePurchase);
    }

    #endregion

    /// <summary>
    /// For every child node of the upsell root whose name parses as an int offer ID and that has a
    /// bundle node for this platform, a download is started if the file is not already present or
    /// downloading. Non-node children and non-numeric names are skipped.
    /// </summary>
    private void DownloadUpsellAssetBundles()
    {
        TGConfigNode tgNode;
        if (TGConfig.TryGetNode(Config_RootPath, out tgNode) == false)
        {
            return;
        }

        foreach (var tryNode in tgNode)
        {
            if (tryNode.Type != TGConfigDataType.Node)
            {
                continue;
            }

            int offerId;
            if (int.TryParse(tryNode.Name, out offerId) == false)
            {
                continue;
            }

            TGConfigNode assetBundleNode;
            string assetBundlePath = Config_Offer_EventAssetBundle_optional(offerId);
            if (TGConfig.TryGetNode(assetBundlePath, out assetBundleNode) == false)
            {
                continue;
            }

            string fileNameAndPath = assetBundlePath + "." + Config_Offer_AssetBundleKey;
            TGBinaryStatus binaryStatus = TGConfig.GetFileAvailability(fileNameAndPath);
            // Only the "No" status starts a download, so repeated config updates don't stack
            // downloads for files already in progress or downloaded.
            if (binaryStatus.Status == SyleRex.TG.Bundles.Downloader.DownloadStatus.NotDownloaded)
            {
                TGConfig.StartDownloadBinary(fileNameAndPath,
                    loaded => { Log.Message(_logPrefix, $"Upsell asset bundle downloaded for offer ID: {offerId}"); },
                    exception =>
                    {
                        Log.Error(_logPrefix, $"Upsell asset bundled failed to download for offer ID: {offerId}");
                    });
            }
        }
    }

    #region Offer delegates
    
    protected void OnPackageItemPurchased(TGPackage tgPackage)
    {
        // A purchase only sets the gold shop hold. The dialog itself waits until the prize flow
        // finishes.
        BroadcastGoldShopHoldRequests();

        if (!IsEligible)
        {
            Log.Message(_logPrefix, "Can't show upsell dialog, as there are no offers available");
        }
    }

    protected void OnPrizeFlowFinishedForStorePurchase()
    {
        BroadcastGoldShopHoldRequests();
        
        if (IsEligible)
        {
            // Runs on the CharmKing singleton so the delayed show still completes if this object
            // gets disabled.
            MonoSingleton<CharmKing>.Instance.StartCoroutine(DoShowUpsellDialog());
        }
        else
        {
            Log.Message(_logPrefix, "Can't show upsell dialog, as there are no offers available");
        }
    }

    /// <summary>
    /// Keeps the modified gold shop open while an upsell is pending, and releases it otherwise.
    /// ShowUpsellDialog also releases it once the dialog is shown.
    /// </summary>
    protected void BroadcastGoldShopHoldRequests()
    {
        if (IsEligible)
        {
            Messenger.Broadcast("MessengerEvents.GoldShopKeepModifiedGoldShopOpenRequest");
        }
        else
        {
            Messenger.Broadcast("MessengerEvents.GoldShopReleaseModifiedGoldShopOpenRequest");
        }
    }
    
    
    #endregion
    
    protected void UpdateFlows(bool reactivateFlow = false)
    {
        // No flow activation happens while the feature is disabled or still locked, so
        // CurrentOfferId and IsEligible then report the defaults.
        if (!IsEnabledAndUnlocked())
        {
            return;
        }

        if (_upsellOfferFlow != null)
        {
            _upsellOfferFlow.ActivateFlow(reactivateFlow, null, string.Empty);
        }
    }

    [Button]
    void ResetFlow()
    {
    }

    private void OnConfigUpdated()
    {
        DownloadUpsellAssetBundles();
        UpdateFlows();
    }

    [Button]
    protected virtual void ShowUpsellDialog()
    {
        if (!CanShowUpsellOffer)
        {
            Log.Message(_logPrefix, "Can't show Upsell dialog, it's not enabled/unlocked/eligible");
            return;
        }
        
        int offerId = CurrentOfferId;
        // Catches the -1 default as well as any negative ID.
        if (offerId < 0)
        {
            Log.Message(_logPrefix, "Upsell flow provided an offer ID of -1, can't show dialog.");
            return;
        }

        // Note: Only show the offer if it's enabled at this point
        bool isOfferEnabled = false;
        // A missing per-offer flag is logged and treated as disabled.
        if (TGConfig.TryGetBool(Config_Offer_EnabledPath(offerId), out isOfferEnabled, defaultValue: false) == false)
        {
            Log.Error(_logPrefix, $"Upsell is missing enabled flag for offer ID: {offerId}");    
        }

        if (isOfferEnabled == false)
        {
            return;
        }
        
        var upsellOfferGameObject = GetUpsellOfferDialog(offerId);
        // Uses Unity's null check, so a destroyed object also counts as missing.
        if (!upsellOfferGameObject)
        {
            Log.Message(_logPrefix, $"Can't show upsell dialog because dialog prefab is null for offer ID: {offerId}");
            return;
        }
        
        var packageGuid = GetPackageGuid(offerId);
        if (packageGuid == Guid.Empty)
        {
            Log.Error(_logPrefix, "Can't show upsell dialog because can't get package for upsell");
            return;
        }

        var purchasableItem = new SkinnableSaleAssistant.PurchasableItem(packageGuid, PercentBetter(offerId));
        Action onPurchase = OnPurchaseSuccess;
        Action onPurchaseFailure = OnPurchaseFailed;
        Action onPurchaseCanceled = OnPurchasedDeclined;

        UIAssistant.Instance.ShowDialog(UpsellOfferDialogName, upsellOfferGameObject, purchasableItem, onPurchase, onPurchaseFailure, onPurchaseCanceled);
        
        Messenger.Broadcast("MessengerEvents.GoldShopReleaseModifiedGoldShopOpenRequest");
    }

    protected virtual IEnumerator DoShowUpsellDialog()
    {
        yield return _waitBeforeShowUpsellDialog;
        ShowUpsellDialog();
    }

    #region Prefab Methods

    protected virtual GameObject GetUpsellOfferDialog(int upsellOfferId)
    {
        GameObject dialogPrefab = null;
        TGConfigNode gameEventStatic;
        // When a per-offer bundle exists, the prefab is only assigned inside the load callback.
        // The return value is therefore non-null only if that callback has already run before the
        // return.
        if (TGConfig.TryGetNode(Config_Offer_EventAssetBundle_optional(upsellOfferId), out gameEventStatic))
        {
            ContentAssistant.main.LoadAndDownloadAssetBundleFromTg(gameEventStatic, Config_Offer_AssetBundleKey,
                loaded =>
                {
                    var gameEventBundleInitializer = ContentAssistant.main.LoadResource<GameEventBundleInitializer>(loaded.name, "BundleInitializer");
                    if (gameEventBundleInitializer != null)
                    {
                        dialogPrefab = ContentAssistant.main.LoadResource<GameObject>(gameEventBundleInitializer.PrefabReference, () =>
                        {
                            Log.Error(_logPrefix, $"Upsell failed to load asset bundle prefab for offer ID: {upsellOfferId}");
                        });
                    }
                    else
                    {
                       Log.Error(_logPrefix, $"Upsell is missing GameEventBundleInitializer for offer ID: {upsellOfferId}");
                    }
                },
                () =>
                {
                    Log.Error(_logPrefix, $"Upsell failed to load asset bundle from config for offer ID: {upsellOfferId}");
                });
        }
        else
        {
            // The default prefab is used only when the offer has no platform bundle node. It is
            // not used as a fallback when a bundle fails to load.
            dialogPrefab = GetDefaultDialogPrefab();
            if (!dialogPrefab)
            {
                Log.Error(_logPrefix, "Upsell default dialog prefab is null!");
            }
        }

        return dialogPrefab;
    }

    GameObject GetDefaultDialogPrefab()
    {
        GameObject dialogPrefab = null;
        if (defaultUpsellOfferDialog != null && defaultUpsellOfferDialog.IsValid())
        {
            dialogPrefab = ContentAssistant.main.LoadResource<GameObject>(defaultUpsellOfferDialog);
        }
        else
        {
            Log.Error(_logPrefix, "Can't spawn default dialog asset bundle");
        }

        return dialogPrefab;
    }

    Guid GetPackageGuid(int offerId)
    {
        Guid packageGuid = Guid.Empty;
        // An unreadable package ID leaves Guid.Empty, which ShowUpsellDialog rejects.
        TGConfig.TryGetPackageId(Config_Offer_PackageId(offerId), out packageGuid, Guid.Empty);
        return packageGuid;
    }

    private void OnPurchaseSuccess() 
    { 
        // Result 1 means bought. Both a failure and a decline report 0.
        TGLocalEvents.SubmitUpsellAction_Event(new TGLocalEvents.UpsellAction_EventData
        {
            Result = 1
        });
    }

    private void OnPurchaseFailed() 
    { 
        TGLocalEvents.SubmitUpsellAction_Event(new TGLocalEvents.UpsellAction_EventData
        {
            Result = 0
        });
    }

    private void OnPurchasedDeclined() 
    { 
        TGLocalEvents.SubmitUpsellAction_Event(new TGLocalEvents.UpsellAction_EventData
        {
            Result = 0
        });
    }

    #endregion

}
