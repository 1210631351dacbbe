/*
 * Builds and runs the gold shop screen. Each enable subscribes to shop and purchase messages,
 * drops items that have reached their purchase cap, and starts a coroutine. That coroutine waits
 * for the store, builds items once from the features.shop_items config, injects cherry modules and
 * sales under SaleInsertParent, and resets the scroll position. Success animations are queued on
 * QueueHandler between StartingPurchase and EndingPurchase. A second queue decides when the dialog
 * closes itself after a purchase result. Layout is rebuilt by hand after each structural change.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using JALDATIX;
using I2.Loc;
using JetBrains.Annotations;
using SharedCore;
using SyleRex.TG;
using TMPro;

using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;


public class StoreIAP : MonoBehaviour
{
    /// <summary>
    /// Setting this true triggers a single layout rebuild in the next Update, which then clears it.
    /// </summary>
    [UnityEngine.Header("Sales")]
    public bool DoRefreshUiLayoutNow;

    [UnityEngine.Tooltip("Sale prefab (if any active sale) will be injected as child of this transform")]
    public UnityEngine.Transform SaleInsertParent;
    public UnityEngine.GameObject cherryShopDailyModule;
    public UnityEngine.GameObject cherryShopPrizeModule;
    /// <summary>
    /// Matched by prefab name against each config entry's layout_id; index 0 is the fallback for
    /// unknown names.
    /// </summary>
    public GameObject[] IapTemplatePrefabs;
    /// <summary>
    /// Kept at the sibling index of the first listed item by BackdropFollowGold.
    /// </summary>
    public Transform GoldGreenBackdrop;

    public SkinnableSaleAssistant.InjectType SaleInjectType;

    /// <summary>
    /// Runs purchase success animation operations; its start and completion toggle
    /// _operationsFinishedFlag.
    /// </summary>
    [UnityEngine.SerializeField]
    FlowQueueParallelComponent QueueHandler;

    // Gold shop items
    [UnityEngine.Header("Store / Shop")]
    public UnityEngine.UI.ScrollRect scroller;
    
    /// <summary>
    /// Mirrors the scroller's normalized vertical position each frame.
    /// </summary>
    public float scrollY;

    /// <summary>
    /// Filled once by Init and sorted by SortOrder; items leave it when removed or when their
    /// purchase cap is reached.
    /// </summary>
    public List<CKPurchaserIAP> IapList = new List<CKPurchaserIAP>();

    //LoadingScreen is a view object attached to StoreIAP
    public UnityEngine.GameObject LoadingSpinnerContainer;
    public UnityEngine.GameObject LoadingSpinner;

    public TMPro.TextMeshProUGUI ConnectingText;
    const string cantConnectTerm = "INTERNET_CONNECTION_TIMEOUT_ERROR_TEXT";
    /// <summary>
    /// Holds the original connecting text so it can be restored after the can't-connect message
    /// replaced it.
    /// </summary>
    string cachedConnectingText;

    /// <summary>
    /// When true, a failed store connection keeps this screen open with an error message instead of
    /// going back to the previous dialog.
    /// </summary>
    public bool RemainOnFailure;
    public bool ShowPreviousOnSuccessOrFail;
    /// <summary>
    /// Guards Init so the shop items are instantiated only once across repeated enables.
    /// </summary>
    private bool isInit;

    public Guid CurrentPurchaseProductID;


    /// <summary>
    /// When this queue's operator completes, Start's hookup closes the dialog through
    /// AutoCloseDialog.
    /// </summary>
    [SerializeField]
    FlowQueueParallelComponent PurchaseSuccessQueueHandler;

    /// <summary>
    /// Kept so OnDisable can stop a store wait that is still running.
    /// </summary>
    Coroutine loadingCoroutine;
    public string ConfigIapCategory = "store";
    /// <summary>
    /// AutoCloseDialog acts only while this is true, so a late queue completion doesn't close a
    /// shop that is already hidden.
    /// </summary>
    bool isEnabled;

    /// <summary>
    /// References to the injected cherry modules so SetCherryModuleAsFirst can move them to the top
    /// later.
    /// </summary>
    GameObject _cherryModule;
    GameObject _prizeModule;


    #region AKA Skin Helpers

    /// <summary>
    /// True while QueueHandler has no queue in progress.
    /// </summary>
    private bool _operationsFinishedFlag = true;
    /// <summary>
    /// Remembers a move-to-top request so the load coroutine can apply it after the modules are
    /// injected.
    /// </summary>
    private bool _setCherryModuleAsFirst;

    /// <summary>
    /// Icons given to gold-only items, picked by their position among those items.
    /// </summary>
    public List<GameObject> GoldIconPrefabs = new List<GameObject>();

    /// <summary>
    /// Set only between StartingPurchase and EndingPurchase; its operation is queued when a success
    /// message arrives.
    /// </summary>
    BaseOperationProviderComponent OperationProvider;
    #endregion


    public SkinnableSaleAssistant.ISkinnableSale CurrentSale { get; protected set; }
    /// <summary>
    /// Counts items that are not gold-only; together with the injected count it decides whether the
    /// scroller is enabled.
    /// </summary>
    private int numBundles = 0;

    /// <summary>
    /// Snapshot taken on each enable: true only when the cherry tree is unlocked and harvestable.
    /// </summary>
    public static bool CherryAvailableAtStoreEnable { get; private set; }
    private void Reset()
    {
        // Reset runs in the editor when the component is added or reset, so a success queue
        // component is ensured on this object.
        PurchaseSuccessQueueHandler = this.GetOrAddComponent<FlowQueueParallelComponent>();
    }

    // Use this for initialization
    void Start()
    {
        RefreshLayout();

        if (PurchaseSuccessQueueHandler)
        {
            // After a purchase result, the dialog closes once the success queue drains.
            PurchaseSuccessQueueHandler.GetOperator().OnCompleted += AutoCloseDialog;
        }


        SetupQueueHandler();

    }

    void SetupQueueHandler()
    {
        // Starts as finished so the flag is correct before any queue runs.
        _operationsFinishedFlag = true;

        if (QueueHandler != null)
        {
            QueueHandler.GetOperator().OnStartQueue += () =>
            {
                _operationsFinishedFlag = false;
            };

            QueueHandler.GetOperator().OnCompleted += () =>
            {
                _operationsFinishedFlag = true;
            };
        }
    }

    void OnEnable()
    {
        isEnabled = true;
        // reg for listening to only when enabled

        SharedCore.Messenger.AddListener("BerryStoreAssistant.OnPurchaseSuccess", OnPurchaseSuccessOrFail);
        SharedCore.Messenger.AddListener("BerryStoreAssistant.OnPurchaseFail", OnPurchaseSuccessOrFail);
        SharedCore.Messenger.AddListener("MessengerEvents.GoldShopEnableGoldShopScrolling", EnableGoldShopScrolling);
        SharedCore.Messenger.AddListener("MessengerEvents.GoldShopDisableGoldShopScrolling", DisableGoldShopScrolling);
        SharedCore.Messenger.AddListener("MessengerEvents.GoldShopSetCherryModuleAsFirst", SetCherryModuleAsFirst);
        SharedCore.Messenger.AddListener("MessengerEvents.GoldShopSetCherryModuleNotFirst", SetCherryModuleNotFirst);
        SharedCore.Messenger.AddListener("MessengerEvents.GoldShopRefreshShopLayout", RefreshLayout);
        SharedCore.Messenger.AddListener<CKPurchaserIAP>("MessengerEvents.GoldShopRemoveShopItem", RemoveShopItem);
        // OnPEFdone ends purchase tracking by removing the success listener and clearing the
        // provider.
        SharedCore.Messenger.AddListener("OnPEFdone", EndingPurchase);

        // Runs before loading so items that reached their cap while the shop was closed aren't
        // shown again.
        CleanOutStaleShopItems();
        /// this can run more than once, like every time the store is opened.
        loadingCoroutine = StartCoroutine(ShowLoadingSpinner());

        // Only the first text seen is cached; later enables restore it in case a previous failure
        // replaced it.
        if (ConnectingText != null)
        {
            if (String.IsNullOrEmpty(cachedConnectingText))
            {
                cachedConnectingText = ConnectingText.text;
            }

            ConnectingText.text = cachedConnectingText;
        }


        // Evaluated on every enable, so the value follows the tree's state each time the shop
        // opens.
        CherryAvailableAtStoreEnable = CherryTree.instance.IsUnlocked && MonoSingleton<CherryTree>.Instance.IsHarvestable;
    }

    void OnDisable()
    {
        isEnabled = false;

        // stop existing coru
        if (loadingCoroutine != null)
        {
            // Stops a store wait still in progress so Init and injection don't run for a hidden
            // shop.
            StopCoroutine(loadingCoroutine);
        }

        // Destroys an item whose shrink animation is still running so it isn't left half-shrunk.
        FinishShrink();

        SharedCore.Messenger.RemoveListener("BerryStoreAssistant.OnPurchaseSuccess", OnPurchaseSuccessOrFail);
        SharedCore.Messenger.RemoveListener("BerryStoreAssistant.OnPurchaseFail", OnPurchaseSuccessOrFail);
        SharedCore.Messenger.RemoveListener("MessengerEvents.GoldShopEnableGoldShopScrolling", EnableGoldShopScrolling);
        SharedCore.Messenger.RemoveListener("MessengerEvents.GoldShopDisableGoldShopScrolling", DisableGoldShopScrolling);
        SharedCore.Messenger.RemoveListener("MessengerEvents.GoldShopSetCherryModuleAsFirst", SetCherryModuleAsFirst);
        SharedCore.Messenger.RemoveListener("MessengerEvents.GoldShopSetCherryModuleNotFirst", SetCherryModuleNotFirst);
        SharedCore.Messenger.RemoveListener("MessengerEvents.GoldShopRefreshShopLayout", RefreshLayout);
        SharedCore.Messenger.RemoveListener<CKPurchaserIAP>("MessengerEvents.GoldShopRemoveShopItem", RemoveShopItem);
        SharedCore.Messenger.RemoveListener("OnPEFdone", EndingPurchase);

        // Broadcast after unsubscribing, so this shop's own handlers don't receive it.
        SharedCore.Messenger.Broadcast("ShopWasClosed");
    }

    /// <summary>
    /// Begins tracking a purchase: success messages from now on queue this provider's operation
    /// until EndingPurchase runs.
    /// </summary>
    public void StartingPurchase(BaseOperationProviderComponent OpPro, System.Guid PackageId)
    {
        OperationProvider = OpPro;
        CurrentPurchaseProductID = PackageId;
        SharedCore.Messenger.AddListener<System.Guid>("MessengerEvents.GoldShopOnIAPsuccessPurchaseOperation", ReactToIAPPurchaseSuccessAnimationsQueue);
    }

    public void EndingPurchase()
    {
        SharedCore.Messenger.RemoveListener<System.Guid>("MessengerEvents.GoldShopOnIAPsuccessPurchaseOperation", ReactToIAPPurchaseSuccessAnimationsQueue);
        OperationProvider = null;
    }

    void ReactToIAPPurchaseSuccessAnimationsQueue(Guid ProdID)
    {
        CurrentPurchaseProductID = ProdID;

        // Without a provider, the message only records the product id and nothing is queued.
        if (OperationProvider)
        {
            QueueHandler.AddOperation(OperationProvider.GetOperation);
        }



    }

    void EnableGoldShopScrolling()
    {
        scroller.vertical = true;
    }

    void DisableGoldShopScrolling()
    {
        scroller.vertical = false;
    }

    /// <summary>
    /// The prize module is moved first and then the cherry module, so the cherry module ends at the
    /// top with the prize module second. The flag is also kept for modules that haven't been
    /// injected yet.
    /// </summary>
    void SetCherryModuleAsFirst()
    {

        Debug.LogFormat("<color=green> SetCherryModuleAsFirst</color>");
        _setCherryModuleAsFirst = true;

        if (_prizeModule)
        {
            _prizeModule.transform.SetAsFirstSibling();
        }

        if (_cherryModule)
        {
            _cherryModule.transform.SetAsFirstSibling();

        }

        RefreshLayout();

    }
    /// <summary>
    /// Only clears the request; modules already moved stay where they are.
    /// </summary>
    void SetCherryModuleNotFirst()
    {
        Debug.LogFormat("<color=green> SetCherryModule NOT First</color>");
        _setCherryModuleAsFirst = false;

    }

    /// <summary>
    /// Waits for the store, then initializes the items, reports analytics and injects modules and
    /// sales; injection and scroll setup also run when the store never connects.
    /// </summary>
    IEnumerator ShowLoadingSpinner()
    {
        if (!BerryStoreAssistant.main.IsStoreExists)
        {
            LoadingSpinnerContainer.SetActive(true);

            if (LoadingSpinner != null)
            {
                LoadingSpinner.SetActive(true);
            }

            BerryStoreAssistant.main.DoStoreInitialize();

            float timer = 0f;
            // Checks every frame until the store exists or StoreOpenTimeout seconds pass; a 10
            // second timeout at 60 fps is about 600 frames.
            do
            {
                timer += Time.deltaTime;
                yield return null;
            } while (!BerryStoreAssistant.main.IsStoreExists && timer < MonoSingleton<CharmKing>.main.StoreOpenTimeout);
        }

        // True here whether the store was ready already or became ready during the wait.
        if (BerryStoreAssistant.main.IsStoreExists)
        {
            LoadingSpinnerContainer.SetActive(false);

            Init();

            // Reports a payment opportunity listing the packages of every item currently shown.
            MonoService<AnalyticsAssistant>.Instance.RegisterEventMonitor<PaymentOpportunityViewEventMonitor>(
                PaymentOpportunityViewEventMonitor.PaymentOpportunityViewEventArgs.Create(
                    IapList.Select(iap => BerryStoreAssistant.main.GetPackage(iap.PackageId)).ToList()));

            SkinnableSaleAssistant.Instance.SendAnalyticEventsForAllViewedSales();
        }
        else
        {
            // This listener removes itself in OnCantConnectClosed.
            SharedCore.Messenger.AddListener("OnGenericDialogClosed", OnCantConnectClosed);
            StandardDialog.Show(CkLocalizationManager.OopsTerm, CkLocalizationManager.IAPCannotConnectStoreTerm);
        }

        int numInjected = 0;

        Log.Message("StoreIAP / Shop, checking for injectable sale..."
                    + "INJECTING " + numInjected + " SALE(S)!");

        // Without an insert parent, no modules or sales are injected and numInjected stays 0.
        if (SaleInsertParent != null)
        {
            // Destroy any previous header sale
            RemoveChildSales(SaleInsertParent);
            numInjected = 0;

            bool forceTopSpot = false;
            // Cherry modules appear only outside a running play session and when the cherry tree
            // feature is enabled; the prize module also needs an unlocked tree.
            if (!SessionAssistant.main.isPlaying && JALDATIX.Config.Instance.cherryTreeEnabled)
            {
                forceTopSpot |= _setCherryModuleAsFirst;

                if (CherryTree.instance.IsUnlocked && cherryShopPrizeModule != null)
                {
                    this._prizeModule = InjectStoreModule(cherryShopPrizeModule, forceTopSpot);
                    ++numInjected;
                    // Both modules are moved to the top whatever forceTopSpot says; the cherry
                    // module is moved last, so it lands above the prize module.
                    this._prizeModule.transform.SetAsFirstSibling();
                }
                if (cherryShopDailyModule != null)
                {
                    this._cherryModule = InjectStoreModule(cherryShopDailyModule, forceTopSpot);
                    ++numInjected;
                    // cherry is always top because is there is daily , it mean that there is no rule in shopmodule
                    this._cherryModule.transform.SetAsFirstSibling();
                }
            }

            BackdropFollowGold();

            // Sales are injected after the modules and add to the count used for scrolling.
            int numSales = SkinnableSaleAssistant.Instance.InjectStoreSalesPlease(SaleInsertParent, SaleInjectType);
            numInjected += numSales;
        }

        if (scroller != null)
        {
            // For example, a shop made only of gold-only items with no modules or sales gets no
            // scrolling.
            if (numInjected == 0 && numBundles == 0)
            {
                scroller.enabled = false;
            }
            else
            {
                scroller.enabled = true;
            }
        }

        if (_setCherryModuleAsFirst)
        {
            // Clearing the flag and then calling SetCherryModuleAsFirst sets it true again, so the
            // request carries over to the next load.
            _setCherryModuleAsFirst = false;
            SetCherryModuleAsFirst();
        }

        //resets it every time
        scroller.verticalNormalizedPosition = 1f;
        // A single assignment can be undone during layout, so the coroutine repeats it over the
        // next frames.
        StartCoroutine(StartScrollAtTop());

        RefreshLayout();
        // Runs again after the layout rebuild so the backdrop matches the final item order.
        BackdropFollowGold();
    }

    /// <summary>
    /// Gives the backdrop the first listed item's sibling index, so with a shared parent it sits
    /// just before that item; nothing happens when the list is empty.
    /// </summary>
    private void BackdropFollowGold()
    {
        if (GoldGreenBackdrop != null && IapList.Count > 0)
        {
            var index = IapList[0].transform.GetSiblingIndex();
            GoldGreenBackdrop.transform.SetSiblingIndex(index);
        }
    }

    /// <summary>
    /// Returns null when the prefab is null. Passing false to SetParent keeps the prefab's local
    /// layout values under the insert parent.
    /// </summary>
    private GameObject InjectStoreModule(GameObject prefabToInject, bool TopOfList)
    {
        GameObject ongoingTemp = null;
        if (prefabToInject != null)
        {
            ongoingTemp = Object.Instantiate(prefabToInject, SaleInsertParent.transform.position, Quaternion.identity);
            ongoingTemp.transform.SetParent(SaleInsertParent.transform, false);
        }

        // Must be done afterwards, otherwise may get instantly overwritten by standard sale injector
        if (ongoingTemp != null)
        {
            if (TopOfList)
            {
                ongoingTemp.transform.SetAsFirstSibling();
            }
            else
            {
                ongoingTemp.transform.SetAsLastSibling();
            }
        }

        return ongoingTemp;
    }

    // scroll down? Unity sometimes scrolls into questionable position after sale style is chosen, then this fixes it
    private IEnumerator StartScrollAtTop()
    {
        scroller.verticalNormalizedPosition = 1f;
        yield return null;
        scroller.verticalNormalizedPosition = 1f;
        yield return null;
        scroller.verticalNormalizedPosition = 1f;
    }

    /// <summary>
    /// Walks the children from last to first and destroys those whose lowercased name contains
    /// "sale" or "module". Destroy takes effect at the end of the frame.
    /// </summary>
    void RemoveChildSales(Transform parent)
    {
        // Destroy any previous sale items
        for (int numChilds = parent.childCount - 1; numChilds >= 0; --numChilds)
        {
            var child = parent.GetChild(numChilds);
            if (child != null)
            {
                if (child.name.ToLower().Contains("sale"))
                {
                    Destroy(child.gameObject);
                }
                else if (child.name.ToLower().Contains("module"))
                {
                    Destroy(child.gameObject);
                }
            }
        }
    }

    /// <summary>
    /// Runs once, after the can't-connect dialog closes, because it removes its own listener.
    /// </summary>
    void OnCantConnectClosed()
    {
        SharedCore.Messenger.RemoveListener("OnGenericDialogClosed", OnCantConnectClosed);

        if (RemainOnFailure)
        {
            LoadingSpinner.SetActive(false);
            ConnectingText.text = LocalizationManager.GetTermTranslation(cantConnectTerm);
        }
        else
        {
            // Without RemainOnFailure, the screen gives way to the previous dialog.
            UIAssistant.main.ShowPreviousDialog();
        }
    }

    void OnPurchaseSuccessOrFail()
    {
        // The close decision waits for the result dialog to be dismissed.
        SharedCore.Messenger.AddListener("OnGenericDialogClosed", PurchaseSuccessOrFailClosed);
    }

    void PurchaseSuccessOrFailClosed()
    {
        if (PurchaseSuccessQueueHandler)
        {
            // Others receive the success queue here and can add operations to it before the check
            // below.
            SharedCore.Messenger.Broadcast<FlowQueueBaseComponent>("MessengerEvents.GoldShopOnAutoCloseAfterSuccess", PurchaseSuccessQueueHandler);

            // With nothing queued, the dialog closes now; otherwise the queue's completion closes
            // it later.
            if (!PurchaseSuccessQueueHandler.GetOperator().HasCurrentOrQueuedOperation())
            {
                AutoCloseDialog();
            }
        }
        else
        {
            AutoCloseDialog();
        }
    }

    void AutoCloseDialog()
    {
        if (ShowPreviousOnSuccessOrFail && isEnabled)
        {
            UIAssistant.main.ShowPreviousDialog();
        }
    }

    public void OnExpandRectTransform()
    {
        RefreshLayout();
    }

    void Update()
    {
        if (DoRefreshUiLayoutNow)
        {
            RefreshLayout();
            DoRefreshUiLayoutNow = false;
        }

        // Needs scroller assigned, since this runs every frame.
        scrollY = scroller.verticalNormalizedPosition;
    }

    /// <summary>
    /// Returns the index of the first template whose name matches exactly, or -1 if none matches.
    /// </summary>
    private int GetLayoutIdFromPrefabName(string prefabName)
    {
        for (int i = 0; i < IapTemplatePrefabs.Length; i++)
        {
            if (IapTemplatePrefabs[i].name == prefabName)
            {
                return i;
            }
        }

        return -1;
    }

    void Init()
    {
        if (isInit)
        {
            return;
        }

        // With no config node, isInit stays false, so a later enable tries again.
        TGConfigNode shopItems = TGConfig.GetNode("features.shop_items");
        if (shopItems is null)
            return;

        numBundles = 0;
        // Numbers each instance, so names end in 1, 2, 3 and so on.
        int n = 1;
        foreach (TGConfigVariable item in shopItems)
        {
            if (!(item is TGConfigNode node))
                continue;

            bool enabled = node.GetBool("enabled");
            if (!enabled)
            {
                continue;
            }

            var packId = node.GetPackageId("package_id");
            TGPackage? package = BerryStoreAssistant.main.GetPackage(packId);
            if (!package.HasValue)
            {
                continue;
            }

            var maxPurchases = -1;
            // The -1 default means no cap; the check below also treats 0 as no cap. With
            // max_purchases 1 and one purchase made, the entry is skipped.
            node.TryGetInt("max_purchases", out maxPurchases, -1);
            var purchaseCount = MonoSingleton<ApiManager>.main.GetIAPPurchaseCount(packId);
            // cap at max purchases
            if (maxPurchases > 0 && purchaseCount >= maxPurchases)
            {
                continue;
            }

            var percent_better = 0;
            node.TryGetInt("percent_better", out percent_better, 0);
            var layoutId = 0;
            // An absent layout_id falls back to "BuyGold-00"; an empty value skips the entry.
            node.TryGetString("layout_id", out var layoutName, "BuyGold-00");
            if (String.IsNullOrEmpty(layoutName))
            {
                Log.Error("ERROR, BAD or null layoutId in Config/feature/shpo_items, unknown name");
                continue;
            }

            // An unknown name falls back to the first template.
            layoutId = GetLayoutIdFromPrefabName(layoutName);
            if (layoutId < 0)
            {
                Log.Warning("WARNING,missing layoutId in config, assuming standard Gold item (non-bundle-sale)");
                layoutId = 0;
            }

            // After that fallback, this catches only an empty IapTemplatePrefabs array.
            if (layoutId >= IapTemplatePrefabs.Length)
            {
                Log.Error("ERROR, BAD layoutId in Config/features/shop_items, layoutId=" + layoutId + "  Total Layouts in game=" + IapTemplatePrefabs.Length);
                continue;
            }


            GameObject template = IapTemplatePrefabs[layoutId];

            // Created without a parent; it is placed under SaleInsertParent in the sorted loop
            // below.
            var newIAP = Instantiate(template);
            var iapController = newIAP.GetComponent<CKPurchaserIAP>();
            newIAP.name += n++;

            iapController.maxPurchases = maxPurchases;
            iapController.PackageId = packId;
            Log.Message("Store(" + gameObject.name + ") using PackageId: " + iapController.PackageId + " for IAP: " + newIAP.name);

            iapController.SortOrder = node.GetInt("sort_order");
            // Adds up every gold good in the package; gold goods of 500 and 100 give 600.
            int goodCount = package.Value.Goods.Where(pkg => pkg.ItemId == TGInventoryItem.CUR_Gold.Id).Sum(pkg => pkg.Amount);
            iapController.goodCount = goodCount;
            iapController.percentBetter = percent_better;
            iapController.maxPurchases = maxPurchases;
            // Treated as gold-only when the package holds exactly one good; the good's type isn't
            // checked.
            iapController.goldOnly = package.Value.Goods.Length == 1;
            iapController.Refresh();
            newIAP.SetActive(true);
            IapList.Add(iapController);
        }

        if (IapList.Count > 0)
        {
            // Sort the list of items, we have potentially mixed bundles/standard gold purchases
            IapList.Sort((a, b) => a.SortOrder.CompareTo(b.SortOrder));

            bool GoingUpwards = true;
            int IconOffsetCounter = 0;
            bool ApplyIndexForFirstSpecialCase = false;
            for (int i = 0; i < IapList.Count; i++)
            {
                CKPurchaserIAP iap = IapList[i];
                if (iap.goldOnly)
                {
                    if (iap.IconContainer != null)
                    {
                        // Going upwards picks icons in order; going downwards mirrors from the
                        // end, so with 4 icons and counter 1 the index is 2.
                        int index = GoingUpwards ? IconOffsetCounter : (GoldIconPrefabs.Count - IconOffsetCounter) - 1;
                        if (!ApplyIndexForFirstSpecialCase)
                        {
                            index = 0;
                        }

                        // Requires at least one entry in GoldIconPrefabs.
                        GameObject newIcon = Instantiate(GoldIconPrefabs[index]);
                        newIcon.transform.SetParent(iap.IconContainer);
                        newIcon.transform.localPosition = Vector3.zero;
                        newIcon.transform.localScale = GoldIconPrefabs[index].transform.localScale;

                        // Only items that actually get an icon advance the counter.
                        IconOffsetCounter++;
                    }
                }
                else
                {
                    // non gold only packages are treated a bit differently
                    ++numBundles;
                }

                // Parented in sorted order, so they are appended after existing children by
                // SortOrder. SetParent keeps world transforms, so scale is reset on the next line.
                iap.transform.SetParent(SaleInsertParent);
                iap.transform.localScale = Vector3.one;
                iap.gameObject.SetActive(true);
            }
        }

        // Set even when no items qualified, so Init doesn't run again while this component exists.
        isInit = true;
        RefreshLayout();
    }
    #region delistItemFromShop

    /// <summary>
    /// fade item from existance
    /// <para> pass in entire CKPurchaserIAP IapController component </para>
    /// </summary>
    /// <param name="item"></param>
    void RemoveShopItem(CKPurchaserIAP item)
    {
        // Fixed to false, so items always leave the list right away and then shrink out.
        bool teleport = false;
        if (IapList == null) return;

        if (teleport)
        {
            RemoveShopItemInstant(item);
        }
        else
        {
            if (IapList.Contains(item))
            {
                IapList.Remove(item);
            }
            StartCoroutine(RemoveShopItemShrink(item));
        }
    }

    void CleanOutStaleShopItems()
    {
        if (IapList == null)
            return;

        // Iterates over a copy because removal changes IapList.
        foreach (var iap in IapList.ToList())
        {
            var packId = iap.PackageId;
            var purchaseCount = MonoSingleton<ApiManager>.main.GetIAPPurchaseCount(packId);
            // cap at max purchases
            int maxPurchases = iap.maxPurchases;
            if (maxPurchases > 0 && purchaseCount >= maxPurchases)
            {
                RemoveShopItemInstant(iap);
            }
        }
    }

    /// <summary>
    /// used when tweening is NOT being used
    /// </summary>
    /// <param name="item"></param>
    void RemoveShopItemInstant(CKPurchaserIAP item)
    {
        if (IapList == null) return;

        if (IapList.Contains(item))
        {
            IapList.Remove(item);
        }
        // Destroyed immediately so the layout rebuild below no longer counts the item.
        DestroyImmediate(item.gameObject);

        RefreshLayout();

    }

    /// <summary>
    /// Only the most recent shrinking item is tracked; FinishShrink destroys it if the shop is
    /// disabled mid-animation.
    /// </summary>
    [CanBeNull] CKPurchaserIAP shrinking = null;
    IEnumerator RemoveShopItemShrink(CKPurchaserIAP item)
    {
        this.shrinking = item;

        Transform tran = item.gameObject.GetComponent<Transform>();
        var rt = item.gameObject.GetComponent<RectTransform>();
        var scl = tran.localScale;
        Vector2 size = rt.sizeDelta;
        float lerp = 0.0f;

        // lerp rises by 2 per second, so the shrink lasts about half a second, roughly 30 frames
        // at 60 fps. It stops early once FinishShrink clears the field.
        while (lerp < 1f && this.shrinking != null)
        {
            lerp += Time.deltaTime * 2f;
            tran.localScale = Vector3.Lerp(scl, Vector3.zero, lerp);
            rt.sizeDelta = size * (1.0f - lerp);
            yield return null;
        }

        // The item stays in the hierarchy at zero size instead of being destroyed.
        rt.sizeDelta = size * 0.0f;

        RefreshLayout();
        this.shrinking = null;
    }

    void FinishShrink()
    {
        if (this.shrinking != null)
        {
            DestroyImmediate(this.shrinking.gameObject);
            RefreshLayout();

            this.shrinking = null;
        }
    }
    #endregion
    /// <summary>
    /// Rebuilds the insert parent first and then its parent, so the outer layout uses the inner
    /// content's updated size; needs SaleInsertParent and its parent to have RectTransforms.
    /// </summary>
    void RefreshLayout()
    {
        LayoutRebuilder.ForceRebuildLayoutImmediate(SaleInsertParent.GetComponent<RectTransform>());
        LayoutRebuilder.ForceRebuildLayoutImmediate(SaleInsertParent.parent.GetComponent<RectTransform>());
    }
}
