/*
 * Tracks the player's collectible map styles. It builds categories and style entries from remote
 * config under features.collections.styles and attaches each style's definition, either from a
 * downloaded per-platform asset bundle (set when a StyleAvailable message supplies the asset
 * reference) or from the serialized StyleDefinitions array, and copies localization keys from a
 * metadata asset. Awake registers messenger listeners and starts Initialize, which waits for user
 * data and the API, seeds the default style, parses config, waits for metadata and then re-parses
 * on every config update. Owned and equipped ids live in StylesAssistantUserData, while "new" and
 * "already offered" ids are kept only in memory lists. It also queues the new-style-available
 * popup and the collections map tutorial as main-map flow operations.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using I2.Loc;
using JetBrains.Annotations;
using static LevelPassOfferDisplayClient;
using SyleRex.TG;
using SharedCore;
using Sirenix.OdinInspector;
using UnityEngine;
using Object = UnityEngine.Object;

public class StylesAssistant : MonoService<StylesAssistant>
{
    private const string _configBasePath = "features.collections.styles";
    private const string _unlockLevelPath = _configBasePath + ".unlock_level";
    /// <summary>
    /// ParseMetadata appends the lowercased platform name to this path, so each platform reads its
    /// own bundle node.
    /// </summary>
    private const string _metadataPath = _configBasePath + ".metadata.asset_bundle";
    private const string _categoriesPath = _configBasePath + ".categories";
    /// <summary>
    /// Key of the binary info inside a per-platform node, shared by the metadata bundle and the
    /// per-style bundles.
    /// </summary>
    private const string _assetBundleKey = "asset_bundle";
    private const string _styleDefinitionsPath = _configBasePath + ".style_definitions";

    /// <summary>
    /// Broadcast by RewardStyle only when the id was not owned before.
    /// </summary>
    public const string NewStyleRewarded = "NewStyleRewarded";
    public const string NewStyleEquipped = "NewStyleEquipped";
    /// <summary>
    /// Message this class listens to; its payload is a bundle asset reference whose StyleDefinition
    /// is loaded and attached to the parsed style with the same id.
    /// </summary>
    public const string StyleAvailable = "StylesAssistant.StyleAvailable";
    /// <summary>
    /// When received, sets the flag that DoNewStyleUnlockAnim polls for.
    /// </summary>
    public const string EnteredCollectionsScreen = nameof(EnteredCollectionsScreen);

    /// <summary>
    /// Broadcast with the unlocked Style as argument once DoNewStyleUnlockAnim sees the collections
    /// screen entered.
    /// </summary>
    public const string UnlockNewStyleInCollections = "UnlockNewStyleInCollections";

    /// <summary>
    /// Always added to the collected ids during initialization, and used as the fallback in
    /// GetCurrentStyle and SetCurrentStyleToDefault.
    /// </summary>
    [SerializeField] private string _defaultStyleId = "style_levels_default";

    private StylesAssistantUserData _userData;

    /// <summary>
    /// Used for categories whose sort_priority cannot be read; with ascending ordering int.MaxValue
    /// places them after every configured category.
    /// </summary>
    public int DefaultCategorySortPriority = int.MaxValue;

    /// <summary>
    /// Accumulates across config reloads and is deduplicated by name, so an existing entry keeps
    /// the priority it was first parsed with.
    /// </summary>
    private List<StyleCategory> _styleCategories = new List<StyleCategory>();
    /// <summary>
    /// Entries are reused by id on reload and are appended only when they have both an id and a
    /// category.
    /// </summary>
    private List<Style> _styles = new List<Style>();
    
    /// <summary>
    /// Fallback definitions, consulted only for styles whose config has no per-platform asset
    /// bundle node.
    /// </summary>
    public StyleDefinition[] StyleDefinitions;
    
    [SerializeField, Required] AssetByGuidBundleReference _metadataBundleRef;
    /// <summary>
    /// Stays null until a metadata load succeeds; MetadataInitialized and InitializeMetadata wait
    /// on it.
    /// </summary>
    StylesMetadata _stylesMetadata;
    [NonSerialized] public bool HasInitialized = false;
    /// <summary>
    /// Ids shown as "new"; filled by RewardStyle and MarkStyleAsNew and cleared by SetCurrentStyle,
    /// MarkNewStyleAsSeen and ClearNewStylesUnlockedIds.
    /// </summary>
    private List<string> _newStylesUnlockedIds = new List<string>();
    /// <summary>
    /// Ids already picked for the new-style-available popup, so each style is offered at most once
    /// during this instance's lifetime.
    /// </summary>
    private List<string> _newStyleAvailableShownIds = new List<string>();
    /// <summary>
    /// Evaluated on every enumeration, so the result follows the current level and local clock; a
    /// style shows once both its display date and display level have been reached.
    /// </summary>
    protected IEnumerable<Style> _displayableStyles => _styles?
        .Where(style => style.DisplayDate <= DateTime.Now
                        && style.DisplayLevel <= MonoSingleton<ApiManager>.Instance.CurrentLevel);

    [Header("Tutorial")]
    public string AlternativeStyleId = "style_levels_sunglasses";

    private readonly string _logPrefix = "[Styles Assistant]";
    private bool MetadataInitialized => _stylesMetadata != null;

    /// <summary>
    /// Reads false when unlock_level is missing, whereas GetUnlockLevel returns 0 in that case.
    /// Example: unlock_level 20 gives true at level 20 and false at level 19.
    /// </summary>
    public bool IsUnlocked
    {
        get
        {
            var returnValue = false;
            if (TGConfig.TryGetInt(_unlockLevelPath, out var levelConfig))
            {
                returnValue = levelConfig <= MonoSingleton<ApiManager>.Instance.CurrentLevel;
            }

            return returnValue;
        }
    }

    public int GetUnlockLevel()
    {
        if (TGConfig.TryGetInt(_unlockLevelPath, out var levelConfig))
        {
            return levelConfig;
        }

        LogError($"Can't get unlock level for {nameof(StylesAssistant)}");
        return 0; //with missing data, just assume its available from start
    }

    

    /// <summary>
    /// True only when styles are unlocked, the ApiManager instance exists and the collections map
    /// tutorial has not been displayed yet.
    /// </summary>
    public bool IsNeedToShowMapTutorial()
    {
        return IsUnlocked && MonoSingleton<ApiManager>.main && !MonoSingleton<ApiManager>.main.IsCollectionMapTutorialDisplayed;
    }


    /// <summary>
    /// The user data must be created before the coroutine starts, because Initialize waits for
    /// _userData.IsInitialized.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        _userData = new StylesAssistantUserData();
        
        Messenger.AddListener<AssetByGuidBundleReference>(StyleAvailable, LoadStyleDefinitionFromAssetBundle);
        Messenger.AddListener(EnteredCollectionsScreen, OnEnteredCollectionsScreen);
        StartCoroutine(Initialize());
        Messenger.AddListener("MessengerEvents.MainMapStateSceduleMapOperations", ScheduleMapTutorialOperation);
        Messenger.AddListener<SharedCore.FiniteStateMachine.State>("MessengerEvents.FiniteStateMachine.OnStateChanged_State", TryShowNewStyleAvailablePopup);


    }
    protected override void OnDestroy()
    {
        Messenger.RemoveListener<AssetByGuidBundleReference>(StyleAvailable, LoadStyleDefinitionFromAssetBundle);
        Messenger.RemoveListener("MessengerEvents.MainMapStateSceduleMapOperations", ScheduleMapTutorialOperation);
        Messenger.RemoveListener<SharedCore.FiniteStateMachine.State>("MessengerEvents.FiniteStateMachine.OnStateChanged_State", TryShowNewStyleAvailablePopup);
        Messenger.RemoveListener(EnteredCollectionsScreen, OnEnteredCollectionsScreen);
        base.OnDestroy();
    }
    /// <summary>
    /// Order matters: the default style is seeded before parsing, parsing starts the metadata load,
    /// and the localization source is instantiated only after metadata exists. The config-update
    /// listeners are added after the first pass so a reload cannot run ahead of it. HasInitialized
    /// is set last.
    /// </summary>
    private IEnumerator Initialize()
    {
        yield return new WaitUntil(() => _userData.IsInitialized && TGApi.IsInit);

        SetDefaultStyleAsCurrentIfNeeded();
        ParseConfigAndLoadStyles();
        yield return InitializeMetadata();
        Messenger.AddListener("ApiManager.OnConfigUpdated", ParseConfigAndLoadStyles);
        Messenger.AddListener("ApiManager.OnConfigMutationsUpdated", ParseConfigAndLoadStyles);
        HasInitialized = true;
    }

    /// <summary>
    /// Idempotent: it ensures the default style is owned and equipped whenever no style is
    /// equipped.
    /// </summary>
    private void SetDefaultStyleAsCurrentIfNeeded()
    {
        if (!_userData.StylesCollectedIds.Contains(_defaultStyleId))
        {
            _userData.StylesCollectedIds.Add(_defaultStyleId);
        }

        if (string.IsNullOrEmpty(_userData.CurrentStyleId))
        {
            _userData.CurrentStyleId = _defaultStyleId;
        }
    }

    /// <summary>
    /// Categories are read first, then metadata, so the localization keys can reach styles parsed
    /// afterwards if the metadata has loaded by then.
    /// </summary>
    private void ParseConfigAndLoadStyles()
    {
        ParseCategories();
        ParseMetadata();
        ParseStyleDefinitions();
    }


    /// <summary>
    /// Each child node of the categories path becomes a category. Example: child "a" with
    /// sort_priority 2 and child "b" without one gives a priority of 2 and int.MaxValue, so "b"
    /// sorts after "a".
    /// </summary>
    private void ParseCategories()
    {
        if (TGConfig.TryGetNode(_categoriesPath, out var category))
        {
            foreach (var categories in category)
            {
                var styleCat = new StyleCategory()
                {
                    Name = categories.Name,
                };

                var sortPriorityPath = _categoriesPath + "." + categories.Name + ".sort_priority";
                styleCat.SortPriority = TGConfig.TryGetInt(sortPriorityPath, out var priority, 0)
                    ? priority
                    : DefaultCategorySortPriority;

                // Deduplication by name means a reload never changes the priority of a category
                // that is already known.
                var noCategoryExists = _styleCategories.All(x => x.Name != styleCat.Name);
                if (noCategoryExists)
                {
                    _styleCategories.Add(styleCat);
                }
            }
        }
        else
        {
            LogError("Can't get note at path: " + _categoriesPath);
        }
    }

    /// <summary>
    /// With no per-platform node the built-in metadata is used directly. Otherwise the bundle is
    /// downloaded, and both the success and failure callbacks apply the localization keys to every
    /// style parsed so far. An exception thrown synchronously falls back to built-in metadata
    /// without re-applying keys, so only styles parsed after this call pick them up.
    /// </summary>
    private void ParseMetadata()
    {
        var platform = AssetBundles.Utility.GetPlatformName().ToLower();
        if (!TGConfig.TryGetNode(_metadataPath + "." + platform, out TGConfigNode node))
        {
            LoadBuiltinMetadata();
            return;
        }

        // Try to load and download the metadata asset bundle
        try
        {
            ContentAssistant.main.LoadAndDownloadAssetBundleFromTg(node, _assetBundleKey, 
                (AssetBundle assetBundle) => 
                {
                    // The callback ignores the assetBundle argument and loads the metadata through
                    // the same _metadataBundleRef as the built-in path.
                    _stylesMetadata = ContentAssistant.main.LoadResource<StylesMetadata>(_metadataBundleRef, 
                        () => LogError($"Failed to load {nameof(StylesMetadata)} SCOB from downloaded bundle: {_metadataBundleRef.AssetBundleName}"));
                    _styles.ForEach(AddLocalizationFromMetadata);
                },
                () =>
                {
                    LogError("Failed to load asset bundle for styles metadata");
                    LoadBuiltinMetadata();
                    _styles.ForEach(AddLocalizationFromMetadata);
                });

        }
        catch (Exception exception)
        {
            LoadBuiltinMetadata();
            Debug.LogException(exception);
        }
    }

    private void LoadBuiltinMetadata()
    {
        _stylesMetadata = ContentAssistant.main.LoadResource<StylesMetadata>(_metadataBundleRef, 
            () => LogError($"Failed to load baked {nameof(StylesMetadata)} SCOB: {_metadataBundleRef.AssetBundleName}"));
    }

    /// <summary>
    /// A missing node is logged and leaves the previously parsed styles untouched.
    /// </summary>
    private void ParseStyleDefinitions()
    {
        if (!TGConfig.TryGetNode(_styleDefinitionsPath, out var node))
        {
            LogError($"Could not find the node: {_styleDefinitionsPath}");
            return;
        }

        foreach (var style in node)
        {
            ParseIndividualStyle(style);
        }
    }

    /// <summary>
    /// An existing style with the same id is edited in place, so a reload updates it without
    /// duplicating it. If neither a config bundle nor a baked definition exists, the method returns
    /// before reading other fields, and a new style is discarded.
    /// </summary>
    private void ParseIndividualStyle(TGConfigVariable styleNode)
    {
        var styleRootNode = _styleDefinitionsPath + "." + styleNode.Name;
        var styleNodePrefix = styleRootNode + ".";

        var styleAlreadyExists = _styles.FirstOrDefault(style => style.Id == styleNode.Name);
        var style = styleAlreadyExists ?? new Style(styleNode.Name); //this allows us to reload game config while game running to edit if needed

        // True as soon as a download is started; the definition arrives later through
        // LoadStyleDefinitionFromAssetBundle, so the style may still lack one.
        var didParseFromConfig = TryParseAssetBundle(styleNodePrefix, style);
        
        // The && short-circuits, so baked assets are searched only when the config has no bundle
        // for this style.
        var didParseFromBakedAssets = !didParseFromConfig && TrySetStyleFromBakedAssets(style, styleNode.Name);

        if (!didParseFromConfig && !didParseFromBakedAssets)
        {
            LogError($"Could not find style definition in config or baked assets for style: {styleNode.Name}");
            return;
        }
        
        // Each of these setters changes a field only when its key is present, so a reused style
        // keeps its earlier values for missing keys.
        ParsePurchasability(styleNodePrefix, style);
        ParsePurchasabilityTease(styleNodePrefix, style);
        ParsePurchaseCost(styleNodePrefix, style);
        ParseUiCateogryAndSorting(styleNodePrefix, style);
        ParseStyleDirectNavigationTarget(styleRootNode, style);
        // Localization keys are copied only if metadata is already loaded; on the first parse this
        // may run before the download completes, whose callbacks copy them to the parsed styles.
        AddLocalizationFromMetadata(style);

        // A new style without a category is dropped. A reused style whose config loses its
        // category keeps the old one, because the category is never cleared.
        var styleIsFresh = styleAlreadyExists == null;
        if (styleIsFresh && !string.IsNullOrEmpty(style.Category) && !string.IsNullOrEmpty(style.Id))
        {
            _styles.Add(style);
        }
    }

    /// <summary>
    /// The root path is passed without the trailing dot used by the other parsers.
    /// </summary>
    private void ParseStyleDirectNavigationTarget(string styleRootNode, Style parsedStyle)
    {
        parsedStyle.DirectNavigationTarget = MonoSingleton<DirectNavigationAssistant>.Instance.ParseNavigateToTarget(styleRootNode);
    }
    
    /// <summary>
    /// Returns early while metadata is missing or empty. The first entry with a matching StyleId
    /// wins, and a style with no entry keeps whatever keys it had.
    /// </summary>
    private void AddLocalizationFromMetadata(Style style)
    {
        if (_stylesMetadata == null || _stylesMetadata.StyleMetadata == null || !_stylesMetadata.StyleMetadata.Any())
        {
            return;
        }

        StyleMetadata keySet = _stylesMetadata.StyleMetadata.FirstOrDefault(md => md.StyleId == style.Id);
        if (keySet != null)
        {
            style.LocalizationKeys = keySet.LocalizationKeys;
        }
    }

    /// <summary>
    /// Example path: prefix "features.collections.styles.style_definitions.style_x." becomes
    /// "...style_x.asset_bundle.&lt;platform&gt;". The node counts only when it holds binary info
    /// under _assetBundleKey, and that binary is used only for the existence check.
    /// </summary>
    private bool TryParseAssetBundle(string styleIdPrefix, Style parsedStyle)
    {
        bool didFindAssetBundleConfigNode = false;
        string platformName = AssetBundles.Utility.GetPlatformName().ToLower();

        var assetBundlePath = styleIdPrefix + "asset_bundle." + platformName;
        bool nodeExists = TGConfig.TryGetNode(assetBundlePath, out TGConfigNode node);
        if (!nodeExists)
        {
            return didFindAssetBundleConfigNode;
        }


        bool binaryInfoExists = node.TryGetBinaryInfo(_assetBundleKey, out var binary);
        if (!binaryInfoExists)
        {
            return didFindAssetBundleConfigNode;
        }

        didFindAssetBundleConfigNode = true;
        ContentAssistant.main.LoadAndDownloadAssetBundleFromTg(node, _assetBundleKey);
        return didFindAssetBundleConfigNode;
    }

    /// <summary>
    /// Only styles already in _styles receive the definition; a definition whose id matches no
    /// parsed style, or a null result, is ignored.
    /// </summary>
    private void LoadStyleDefinitionFromAssetBundle(AssetByGuidBundleReference assetRef)
    {
        ContentAssistant.main.LoadResourceAsync<StyleDefinition>(assetRef, (StyleDefinition styleDef) => 
        {
            if (styleDef != null)
            {
                var matchedStyle = _styles.FirstOrDefault(s => s.Id == styleDef.Id);
                if (matchedStyle != null)
                {
                    matchedStyle.SetDefinition(styleDef);
                }
            }
        },
        () =>
        {
            LogError($"Failed to load baked {nameof(StylesMetadata)} SCOB: {_metadataBundleRef.AssetBundleName}");
        });
    }

    /// <summary>
    /// Returns false when the array is null or empty, or when no definition has this id; otherwise
    /// the first match is applied.
    /// </summary>
    private bool TrySetStyleFromBakedAssets(Style style, string styleId)
    {
        bool didFindFromBakedAssets = false;
        if (StyleDefinitions != null && StyleDefinitions.Length > 0)
        {
            var styleDefinition = StyleDefinitions.FirstOrDefault(def => def.Id == styleId);
            if (styleDefinition != null)
            {
                didFindFromBakedAssets = true;
                style.SetDefinition(styleDefinition);
            }
        }

        return didFindFromBakedAssets;
    }

    /// <summary>
    /// Dates go through DateTime.TryParse with the current culture; an unparseable or missing date
    /// leaves the previous value in place.
    /// </summary>
    private static void ParsePurchasability(string styleIdPrefix, Style style)
    {
        if (TGConfig.TryGetBool(styleIdPrefix + "purchasable", out bool purchasable))
        {
            style.Purchasable = purchasable;
        }

        int purchasableLevel = -1;
        if (TGConfig.TryGetInt(styleIdPrefix + "purchasable_level", out purchasableLevel))
        {
            style.PurchasableLevel = purchasableLevel;
        }

        if (TGConfig.TryGetString(styleIdPrefix + "purchasable_date", out string dateString) &&
            DateTime.TryParse(dateString, out var date))
        {
            style.PurchasableDate = date;
        }
    }
    
    /// <summary>
    /// display_level and display_date gate _displayableStyles; the cooldown keys only set the
    /// countdown fields.
    /// </summary>
    private static void ParsePurchasabilityTease(string styleIdPrefix, Style style)
    {
        //Display what we want late game players to see
        int displayLevel = -1;
        if (TGConfig.TryGetInt(styleIdPrefix + "display_level", out displayLevel))
        {
            style.DisplayLevel = displayLevel;
        }

        if (TGConfig.TryGetString(styleIdPrefix + "display_date", out string displayDate) && DateTime.TryParse(displayDate, out var date))
        {
            style.DisplayDate = date;
        }
        
        
        //Show the cooldown to late game players
        int countdownLevel = -1;
        if (TGConfig.TryGetInt(styleIdPrefix + "cooldown_show_level", out countdownLevel))
        {
            style.CountdownShowLevel = countdownLevel;
        }

        if (TGConfig.TryGetString(styleIdPrefix + "cooldown_show_date", out string cooldownDate) && DateTime.TryParse(cooldownDate, out var cooldownDateTime))
        {
            style.CountdownShowDate = cooldownDateTime;
        }
    }

    /// <summary>
    /// The cost type and amount feed IsAnyStyleAvailableForPurchase through
    /// RewardAssistant.IsEnougthCurrencyToBuy.
    /// </summary>
    private static void ParsePurchaseCost(string styleIdPrefix, Style style)
    {
        if (TGConfig.TryGetString(styleIdPrefix + "cost.cost_type", out string costType))
        {
            // An unknown or mis-cased cost type is logged and read as unknown.
            var result = ParseOfferType(costType);
            style.CostType = result;
        }

        if (TGConfig.TryGetInt(styleIdPrefix + "cost.qty", out int costQty))
        {
            style.CostAmount = costQty;
        }
    }

    /// <summary>
    /// A missing category only logs a warning here; ParseIndividualStyle then refuses to add a new
    /// style without one.
    /// </summary>
    private void ParseUiCateogryAndSorting(string styleIdPrefix, Style style)
    {
        if (TGConfig.TryGetString(styleIdPrefix + "category", out string category))
        {
            style.Category = category;
        }
        else
        {
            LogWarning($"Could not find category for {styleIdPrefix}. This will not be added to the list of styles!");
        }

        if (TGConfig.TryGetInt(styleIdPrefix + "sort_priority", out int sortPriority))
        {
            style.SortPriority = sortPriority;
        }
    }

    /// <summary>
    /// Polls every frame until _stylesMetadata is set, so if metadata never loads, initialization
    /// never reaches HasInitialized.
    /// </summary>
    private IEnumerator InitializeMetadata()
    {
        yield return new WaitWhile(() => !MetadataInitialized);

        if (_stylesMetadata.LocalizationSourcePrefab != null)
        {
            var localizationSource = _stylesMetadata.LocalizationSourcePrefab;
            
            // The localization prefab is instantiated as a child of this service, so its lifetime
            // follows this GameObject.
            GameObject source = UnityExtension.InstantiateChild(
                gameObject, localizationSource.gameObject, false, true);
            
            LanguageSource sourceComponent = source.GetComponent<LanguageSource>();
            if (!sourceComponent)
            {
                LogError($"Missing I2 {nameof(LanguageSource)}!");
            }
        }
        else
        {
            LogError($"Missing {nameof(_stylesMetadata.LocalizationSourcePrefab)}!");
        }

        if (_stylesMetadata.LanguageFontAssociations != null && _stylesMetadata.LanguageFontAssociations.Length > 0)
        {
            // Waits for the font loader to exist before the auxiliary font associations are
            // registered.
            yield return new WaitUntil(CkFontLoader.HasInstance);
            CkFontLoader.Instance.LoadAuxiliaryLanguageFontAssociations(_stylesMetadata.LanguageFontAssociations, true);
        }
    }

    /// <summary>
    /// Runs only on an exact MainMapState, not on subclasses. Candidates are styles whose
    /// purchasable level equals the current level exactly, whose purchasable date has passed and
    /// which have not been offered yet.
    /// </summary>
    private void TryShowNewStyleAvailablePopup(SharedCore.FiniteStateMachine.State state)
    {
        if (state.GetType() != typeof(MainMapState))
        {
            return;
        }

        // Example: if the current level maps to region 3 while the cached display region is 2, the
        // method returns without offering anything.
        var maxRegionId = MonoService<RegionManager>.Instance.GetRegionIdForLevel(MonoSingleton<ApiManager>.Instance.UserData.current_level);
        if (maxRegionId > MonoSingleton<ApiManager>.Instance.UserData.CachedRegionIdForDisplay)
        {
            return;
        }

        List<Style> stylesAvailableToShow = _styles
            .Where(st => st.PurchasableLevel == MonoSingleton<ApiManager>.Instance.UserData.current_level
                && st.PurchasableDate <= DateTime.Now && !_newStyleAvailableShownIds.Contains(st.Id))
            .ToList();

        if (!stylesAvailableToShow.Any())
        {
            return;
        }

        Style styleToShow;
        if (stylesAvailableToShow.Count == 1)
        {
            styleToShow = stylesAvailableToShow[0];
        }
        else
        {
            // Random.Range with int arguments excludes the maximum, so the index falls within 0 to
            // Count - 1.
            int index = UnityEngine.Random.Range(0, stylesAvailableToShow.Count);
            styleToShow = stylesAvailableToShow[index];
        }
        // The pick is recorded before the ownership check, so an owned style also uses up its one
        // offer.
        _newStyleAvailableShownIds.Add(styleToShow.Id);

        if (IsStyleOwned(styleToShow.Id))
        {
            return;
        }


        var flowOperation = new ActionFlowOperation(() =>
        {
                UIAssistant.Instance.ShowPopup("NewStyleAvailablePopup", styleToShow);
        }, RegionManager.GetFlowPriority(MapFlowPriorityType.NewStyleAvailablePopup));
        Messenger.Broadcast("MessengerEvents.MainMapStateAddOperation", (FlowOperationBase)flowOperation);
    }

    /// <summary>
    /// Does nothing for an owned id. Otherwise it saves, marks the style new and broadcasts, and
    /// sends analytics unless ignoreDataEvent is set.
    /// </summary>
    public void RewardStyle(string id, bool ignoreDataEvent = false)
    {
        if (!_userData.StylesCollectedIds.Contains(id))
        {
            _userData.StylesCollectedIds.Add(id);
            MonoSingleton<ApiManager>.Instance.Save();
            _newStylesUnlockedIds.Add(id);
            Messenger.Broadcast(NewStyleRewarded);

            if (!ignoreDataEvent)
            {
                int collectablePage = (int)CollectableEventMonitor.CollectablePages.Styles;
                MonoService<AnalyticsAssistant>.Instance.RegisterEventMonitor<CollectableEventMonitor>(
                    CollectableEventMonitor.CollectableEventMonitorEventArgs.Create(collectablePage, id, null, null));
            }
        }
    }

    /// <summary>
    /// The equipped style is returned only while it is displayable; otherwise the default style is
    /// searched among all styles, so the result is null only if the default was never parsed.
    /// </summary>
    public Style GetCurrentStyle()
    {
        var style = _displayableStyles.FirstOrDefault(style => style.Id == _userData.CurrentStyleId);
        if (style != null)
        {
            return style;
        }

        // default case:
        return _styles.FirstOrDefault(style => style.Id == _defaultStyleId);
    }

    public string GetCurrentStyleId()
    {
        return _userData.CurrentStyleId;
    }

    /// <summary>
    /// Falls back to the current style instead of returning null, so IsStylePurchasable(string) may
    /// judge a different style than the one requested.
    /// </summary>
    public Style GetStyleById(string id)
    {
        var style = _displayableStyles.FirstOrDefault(x => x.Id == id);
        if (style != null)
        {
            return style;
        }

        this.Log($"Unable to find requested style with ID: {id}, possibly still downloading");
        
        return GetCurrentStyle(); 
    }

    public IEnumerable<string> GetCurrentOwnedStyleIds()
    {
        return _userData.StylesCollectedIds;
    }

    public int GetNumOwnedStyles()
    {
        return _userData.StylesCollectedIds.Count;
    }

    /// <summary>
    /// Analytics are recorded only when switching to a style that is neither the default nor
    /// already equipped; equipping also clears the style's new flag.
    /// </summary>
    public void SetCurrentStyle(string id)
    {
        if (_userData.StylesCollectedIds.Contains(id))
        {
            if (id != _defaultStyleId && _userData.CurrentStyleId != id)
            {
                int collectableSubselectTabOption = (int)CollectableEventMonitor.StylesTabs.Default;
                MonoService<AnalyticsAssistant>.Instance.RegisterEventMonitor<CollectableEventMonitor>(
                    CollectableEventMonitor.CollectableEventMonitorEventArgs.Create(collectableSubselectTabOption, id, null, null));
            }
            
            _userData.CurrentStyleId = id;
            MarkNewStyleAsSeen(id);
            Messenger.Broadcast(NewStyleEquipped);
        }
        else
        {
            LogError("Attempting to set an unowned style as the current style, id: " + id);
        }
    }

    /// <summary>
    /// Unlike SelectDefaultStyle, this skips the ownership check, the new-flag clearing and the
    /// NewStyleEquipped broadcast.
    /// </summary>
    public void SetCurrentStyleToDefault()
    {
        _userData.CurrentStyleId = _defaultStyleId;
    }

    /// <summary>
    /// Every parsed category gets a list, even an empty one, added in ascending priority.
    /// Displayable styles fill these lists in ascending SortPriority, and OrderBy is stable, so
    /// ties keep parse order. Styles whose category is not a parsed category are silently skipped.
    /// </summary>
    public Dictionary<string, List<Style>> GetSortedStylesBySortedCategory()
    {
        var dictionary = new Dictionary<string, List<Style>>();

        foreach (var category in _styleCategories.OrderBy(cat => cat.SortPriority))
        {
            var stylesInCategory = new List<Style>();
            dictionary.Add(category.Name, stylesInCategory);
        }

        foreach (var style in _displayableStyles.OrderBy(st => st.SortPriority))
        {
            if (style == null)
            {
                LogError("Found null style entry while iterating over styles collection");
                continue;
            }

            if (string.IsNullOrEmpty(style.Category))
            {
                LogError($"Style {style.Id} has uninitialized category name: ");
                continue;
            }

            if (dictionary.ContainsKey(style.Category))
            {
                dictionary[style.Category].Add(style);
            }
        }

        // _displayableStyles is null only when _styles is null; Count() enumerates the filter a
        // second time.
        if (_displayableStyles != null && _styleCategories != null)
        {
            Log($"displayable Styles {_displayableStyles.Count()}. " +
                       $"Categories {_styleCategories.Count} ");
        }
        else
        {
            LogError($"_styles == null || _styleCategories == null ");
        }

        return dictionary;
    }

    public bool IsStyleOwned(string id)
    {
        return _userData.StylesCollectedIds.Contains(id);
    }

    public bool IsStylePurchasable(string id)
    {
        var style = GetStyleById(id);
        return IsStylePurchasable(style);
    }

    /// <summary>
    /// All three conditions must hold. Example: purchasable with purchasable_level 30 at current
    /// level 29 returns false.
    /// </summary>
    public bool IsStylePurchasable(Style style)
    {
        return style.Purchasable && style.PurchasableLevel <= MonoSingleton<ApiManager>.Instance.UserData.current_level
             && style.PurchasableDate <= DateTime.Now;
    }


    /// <summary>
    /// Returns true at the first style that is unowned, purchasable and affordable; the display
    /// filter is not applied here.
    /// </summary>
    public bool IsAnyStyleAvailableForPurchase()
    {
        if (_styles == null || !_styles.Any())
        {
            return false;
        }

        foreach (var style in _styles)
        {
            if (style == null)
            {
                Debug.LogError("found null style entry");
                continue;
            }

            var styleIsOwned = IsStyleOwned(style.Id);

            if (styleIsOwned)
            {
                continue;
            }

            var isPurchasable = IsStylePurchasable(style);

            if (!isPurchasable)
            {
                continue;
            }

            var cost = style.CostAmount;
            bool purchasable = MonoService<RewardAssistant>.Instance.IsEnougthCurrencyToBuy(cost, style.CostType);

            if (purchasable)
            {
                return true;
            }
        }

        return false;
    }


    public void MarkStyleAsNew(string id)
    {
        if (!_newStylesUnlockedIds.Contains(id))
        {
            _newStylesUnlockedIds.Add(id);
        }
    }

    /// <summary>
    /// Returns the internal list itself, so changes made by a caller affect the new-style state.
    /// </summary>
    public List<string> GetNewStylesUnlockedIds()
    {
        return _newStylesUnlockedIds;
    }

    public bool IsStyleNew(string id)
    {
        return _newStylesUnlockedIds.Contains(id);
    }

    public bool AnyNewStyles()
    {
        return _newStylesUnlockedIds.Any();
    }

    public void MarkNewStyleAsSeen(string id)
    {
        if (_newStylesUnlockedIds.Contains(id))
        {
            _newStylesUnlockedIds.Remove(id);
        }
    }

    public void ClearNewStylesUnlockedIds()
    {
        _newStylesUnlockedIds.Clear();
    }

    private bool EnteredCollectionsDialog;
    public void OnEnteredCollectionsScreen()
    {
        EnteredCollectionsDialog = true;
    }

    /// <summary>
    /// The flag is cleared first so an earlier screen entry does not count. The method then polls
    /// for up to 10 seconds of scaled frame time and gives up with an error if the collections
    /// screen is never entered.
    /// </summary>
    public IEnumerator DoNewStyleUnlockAnim(Style styl)
    {
        EnteredCollectionsDialog = false;
        yield return null;
        float timeOut = 10.0f;
        while (!EnteredCollectionsDialog)
        {
            timeOut -= Time.deltaTime;
            if (timeOut <= 0.0f)
            {
                Debug.LogError("DoNewStyleUnlockAnim timed out!");
                yield break;
            }
            yield return null;
        }

        Messenger.Broadcast(UnlockNewStyleInCollections, styl);
        EnteredCollectionsDialog = false;
    }

    /// <summary>
    /// Prefixes every message from this class so its log lines can be told apart.
    /// </summary>
    private string FormatMessage(string message)
    {
        return $"{_logPrefix} {message}";
    }
    private void Log(string message)
    {
        var fMessage = FormatMessage(message);
        Debug.Log(fMessage);
    }

    private void LogWarning(string message)
    {
        var fMessage = FormatMessage(message);
        Debug.LogWarning(fMessage);
    }

    private void LogError(string message)
    {
        var fMessage = FormatMessage(message);
        Debug.LogError(fMessage);
    }

    public void SelectDefaultStyle()
    {
        SetCurrentStyle(_defaultStyleId);
    }

    /// <summary>
    /// RewardStyle marks the style new only when newly granted; MarkStyleAsNew also marks it when
    /// it was already owned.
    /// </summary>
    public void GrantStyleForFTUE()
    {
        RewardStyle(AlternativeStyleId);
        MarkStyleAsNew(AlternativeStyleId);
    }
    #region Tutorial


    /// <summary>
    /// On the map scheduling message, the style is granted immediately and the tutorial is queued
    /// as a flow operation owned by this service.
    /// </summary>
    private void ScheduleMapTutorialOperation()
    {
        Debug.LogFormat("<color=green> {0} ScheduleMapTutorialOperation() </color>", nameof(StylesAssistant));

        if (IsNeedToShowMapTutorial())
        {
            GrantStyleForFTUE();

            var operation = new CoroutineFlowOperation(TryScheduleMapTutorial(), RegionManager.GetFlowPriority(MapFlowPriorityType.CollectionsMapTutorial), MonoService<StylesAssistant>.Instance);
            Messenger.Broadcast("MessengerEvents.MainMapStateAddOperation", (FlowOperationBase)operation);

        }
    }

    /// <summary>
    /// Rechecks the condition because state can change between queuing and running; if it no longer
    /// holds, the coroutine ends without running the tutorial.
    /// </summary>
    public IEnumerator TryScheduleMapTutorial()
    {
        if (IsNeedToShowMapTutorial())
        {
            yield return MonoSingleton<CharmKing>.Instance.StartCoroutine(CollectionsMapTutorial.Run());
        }
       
    }

    #endregion
}
