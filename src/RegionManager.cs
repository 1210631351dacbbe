/*
 * Loads, shows, hides and unloads map regions whose layout comes from the config tree under
 * "levels.core_path" and whose art comes from per-region asset bundles. At startup Init waits for
 * the API and content systems, loads the shared regions metadata bundle, and then builds one
 * RegionDefinition per "region_N" config node, each holding the level ids found under it. A
 * region's bundle must be loaded (DependenciesLoaded) before LoadRegion can instantiate its prefab
 * under the region container and spawn its banner and stage button UI. ShowRegion then activates
 * the instance, picks the camera and starts its RegionNodeSystem. CurrentRegion, CurrentCamera,
 * the current UI objects and the loaded-instance dictionary are shared state that these steps read
 * and overwrite in that order.
 */
using SyleRex.TG;
using SharedCore;
using SharedCore.Core;
using Sirenix.OdinInspector;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

/// <summary>
/// Service singleton: static helpers and nested definitions reach this object through Instance and
/// HasInstance, so most public methods expect the scene instance to exist and Init to have
/// completed.
/// </summary>
public class RegionManager : MonoService<RegionManager>
{
    /// <summary>
    /// One region from config: its config path, id, metadata, the set of level ids under it and its
    /// lazily loaded display data. It reads the outer class's private constants and log helpers and
    /// uses the manager instance to wait on a bundle load that is already running.
    /// </summary>
    public class RegionDefinition
    {
        /// <summary>
        /// Key of the child node that holds the region's title key and platform bundle nodes; see
        /// DataPath.
        /// </summary>
        public const string DataPathKey = "data";

        /// <summary>
        /// Display data taken from the region's bundle; once set it is reused by every getter, and
        /// the four-argument constructor can supply it directly.
        /// </summary>
        protected RegionDisplayData _regionDisplayData;

        private const string _levelPrefix = "level_";
        /// <summary>
        /// Level ids parsed from the "level_N" child nodes; LevelsCount is its size, so duplicate
        /// ids count once.
        /// </summary>
        private readonly HashSet<int> _levelIds = new HashSet<int>();
        public RegionsMetadata.Metadata Metadata;

        /// <summary>
        /// Parses the level ids right away, so the config node at path must already be available
        /// when a definition is built.
        /// </summary>
        public RegionDefinition(string path, int id, RegionsMetadata.Metadata metadata)
        {
            ConfigPath = path;
            Id = id;
            Metadata = metadata;

            ParseData();
        }

        /// <summary>
        /// The chained constructor runs first, so the level ids are parsed before the supplied
        /// display data is stored.
        /// </summary>
        public RegionDefinition(string path, int id, RegionsMetadata.Metadata metadata,
            RegionDisplayData displayData) :
            this(path, id, metadata)
        {
            _regionDisplayData = displayData;
        }

        /// <summary>
        /// For example, ConfigPath "levels.core_path.region_3" gives
        /// "levels.core_path.region_3.data".
        /// </summary>
        public string DataPath => $"{ConfigPath}.{DataPathKey}";
        public string ConfigPath { get; private set; }
        public int Id { get; protected set; }
        public int LevelIdMin { get; private set; }
        public int LevelIdMax { get; private set; }

        public int LevelsCount => _levelIds.Count;

        /// <summary>
        /// True only when the metadata has a RegionDataRef and the content system reports that
        /// reference's asset bundle as loaded; every asset getter below checks this first.
        /// </summary>
        public virtual bool DependenciesLoaded =>
            Metadata != null && Metadata.RegionDataRef != null &&
            ContentAssistant.main.IsAssetBundleLoaded(Metadata.RegionDataRef.AssetBundleName);

        /// <summary>
        /// Virtual defaults let a derived definition skip the node system, skip level parsing,
        /// prefer the ultra-wide camera or use another sorting layer.
        /// </summary>
        public virtual bool IsSupportNodeSystem => true;

        public virtual bool IsParseLevels => true;
        /// <summary>
        /// Set from the moment a bundle download starts until either of its callbacks runs; a
        /// second LoadAssetBundle call during that time waits instead of starting a new download.
        /// </summary>
        public bool LoadInProgress { get; private set; }

        public virtual bool IsUseUltraWideCameraByDefault => false;

        public virtual string RegionSortingLayer => _mapSortingLayer;

        /// <summary>
        /// When IsParseLevels is false the level set stays empty, so LevelsCount is 0 and
        /// LevelIdMin and LevelIdMax stay 0.
        /// </summary>
        public void ParseData()
        {
            if (IsParseLevels)
                ParseLevelIds();
        }

        public bool ContainsLevelId(int id)
        {
            return _levelIds.Contains(id);
        }

        /// <summary>
        /// Collects the numeric suffix of each "level_" child. For children level_5, level_7 and
        /// level_x the set becomes {5, 7} with min 5 and max 7, and level_x is logged and skipped.
        /// With no level children, min stays int.MaxValue and max stays int.MinValue.
        /// </summary>
        private void ParseLevelIds()
        {
            if (!TGConfig.TryGetNode(ConfigPath, out var rootNode))
            {
                RmLogError("Missing region root node: " + ConfigPath);
                return;
            }

            // Clearing lets ParseData be called again without keeping ids that are no longer in
            // config.
            _levelIds.Clear();

            var maxId = int.MinValue;
            var minId = int.MaxValue;
            foreach (var configVariable in rootNode)
            {
                if (!configVariable.Name.StartsWith(_levelPrefix))
                    continue;

                var parsedId = -1;
                // Replace removes every occurrence of the prefix, not only the leading one, before
                // parsing; "level_12" yields 12.
                if (!int.TryParse(configVariable.Name.Replace(_levelPrefix, string.Empty), out parsedId))
                {
                    RmLogError("Could not parse level id for path: " + ConfigPath + "." + configVariable.Name);
                    continue;
                }

                if (parsedId > maxId)
                    maxId = parsedId;
                if (parsedId < minId)
                    minId = parsedId;

                _levelIds.Add(parsedId);
            }

            LevelIdMin = minId;
            LevelIdMax = maxId;
        }

        /// <summary>
        /// Starts a download of this region's platform bundle, or joins one already running, and
        /// reports through success or fail. The data node and then its platform child must exist in
        /// config; otherwise fail runs at once and nothing is downloaded.
        /// </summary>
        public void LoadAssetBundle(Action success, Action fail = null)
        {
            if (LoadInProgress)
            {
                RmLog("Loading asset bundle in progress for region: " + Id);

                // The manager's coroutine polls LoadInProgress and then decides success or fail
                // from DependenciesLoaded.
                Instance.WaitForRegionAssetBundleLoad(this, success, fail);
                return;
            }

            // check existence
            if (!TGConfig.TryGetNode(DataPath, out var regionDataNode))
            {
                RmLog("Missing data node for region ID: " + Id + ". Is it baked?: " + DependenciesLoaded);
                fail?.Invoke();
                return;
            }

            // retrieve bundle node
            var bundlePlatformFolder = GetAssetBundlePlatform();
            if (!TGConfig.TryGetNode(DataPath + "." + bundlePlatformFolder, out var bundleNode))
            {
                RmLogError("Missing asset bundle for region ID: " + Id);
                fail?.Invoke();
                return;
            }

            // Set before the asynchronous call so that calls arriving while the download runs take
            // the waiting path above.
            LoadInProgress = true;

            // Both callbacks clear LoadInProgress before invoking the caller's action, so a
            // waiting coroutine is released whether the download succeeds or fails.
            ContentAssistant.main.LoadAndDownloadAssetBundleFromTg(bundleNode, _assetBundleKey,
                loadedBundle =>
                {
                    LoadInProgress = false;

                    success?.Invoke();
                },
                () =>
                {
                    RmLogError("Failed to load asset bundle for region ID: " + Id);
                    LoadInProgress = false;

                    fail?.Invoke();
                }
            );
        }

        /// <summary>
        /// Returns true when display data is available, loading it from the metadata's
        /// RegionDataRef on first use. A failed load leaves the field null, so the next call tries
        /// again.
        /// </summary>
        private bool LoadRegionData()
        {
            if (!CheckDependenciesLoaded())
            {
                return false;
            }
            
            if (_regionDisplayData != null)
            {
                return true;
            }
            
            if (Metadata != null && Metadata.RegionDataRef != null)
            {
                _regionDisplayData = ContentAssistant.main.LoadResource<RegionDisplayData>(Metadata.RegionDataRef,
                    () => { RmLogError("Failed to load RegionData for region: " + Id); });
                if (_regionDisplayData != null)
                {
                    return true;
                }
            }
            else
            {
                RmLogError("Missing metadata for region ID: " + Id);
            }

            return false;
        }

        /// <summary>
        /// Each asset getter checks dependencies, makes sure display data is loaded, and returns
        /// one asset from it; null means the bundle or data is not ready, and each getter logs its
        /// own reason.
        /// </summary>
        public GameObject GetPrefabFromAssetBundle()
        {
            if (!CheckDependenciesLoaded())
            {
                return null;
            }

            if (!LoadRegionData())
            {
                return null;
            }

            // Implicit bool on a Unity object is also false for a destroyed asset, not only for a
            // null reference.
            if (!_regionDisplayData.RegionPrefab)
            {
                RmLogError("Missing RegionPrefab for region ID: " + Id);
                return null;
            }

            return _regionDisplayData.RegionPrefab;
        }
        
        public TextAsset GetGameplayBackgroundFromAssetBundle()
        {
            if (!CheckDependenciesLoaded())
            {
                return null;
            }

            if (!LoadRegionData())
            {
                return null;
            }

            if (!_regionDisplayData.GameplayBackground)
            {
                RmLogError("Missing GameplayBackground for region ID: " + Id);
                return null;
            }

            return _regionDisplayData.GameplayBackground;
        }

        public GameObject GetSkinnedUiPrefabFromAssetBundle()
        {
            if (!CheckDependenciesLoaded())
            {
                return null;
            }
            if (!LoadRegionData())
            {
                return null;
            }
            // A null return here is not logged; SpawnBannerUI treats it as "use the default
            // banner".
            return _regionDisplayData.SkinnedRegionTopUI;
        }
        
        public GameObject GetSkinnedUiNodeFromAssetBundle()
        {
            if (!CheckDependenciesLoaded())
            {
                return null;
            }

            if (!LoadRegionData())
            {
                return null;
            }

            // As with the banner, null means the default stage button prefab is used.
            return _regionDisplayData.SkinnedRegionButtonUI;
        }

        private bool CheckDependenciesLoaded()
        {
            if (!DependenciesLoaded)
            {
                RmLogError("Dependencies not loaded for region ID: " + Id);
                return false;
            }

            return true;
        }
    }
    
    /// <summary>
    /// Parent transform that every region prefab instance is created under.
    /// </summary>
    [SerializeField, Required] private GameObject _regionContainer;
    
    /// <summary>
    /// Fallback cameras that SetCamera uses when a region prefab has no camera of its own.
    /// </summary>
    [Header("Cameras"), SerializeField, Required] private Camera _defaultCamera;
    [SerializeField, Required] private Camera _defaultUltraWideCamera;
    
    [Header("Default region prefabs"), SerializeField, Required]
    private AssetByGuidBundleReference _defaultRegionLevelButtonBundleRef;

    [SerializeField, Required] private AssetByGuidBundleReference _defaultRegionUiBundleRef;

    private GameObject _defaultRegionUiPrefab;
    private GameObject _defaultRegionLevelButtonBundlePrefab;

    [Required("Operation used by default for scroll flying animation")]
    public AssetByGuidBundleReference DefaultScrollFlyingOperation;
    
    /// <summary>
    /// The camera chosen by the last SetCamera call; ShowRegion passes it to the node system.
    /// </summary>
    public Camera CurrentCamera { get; private set; }

    /// <summary>
    /// Set by LoadRegion just before instantiating, so it names the most recently loaded region,
    /// not necessarily the one being shown.
    /// </summary>
    public RegionDefinition CurrentRegion { get; private set; }

    /// <summary>
    /// Highest region id, not the count; with ids 1, 2 and 5 it is 5, and with no definitions it is
    /// 0.
    /// </summary>
    public int MaxRegionId => _regionDefinitions.Any() ? _regionDefinitions.Max(rd => rd.Id) : 0;

    /// <summary>
    /// Banner and stage button instances from the last LoadRegionUI call; show, hide and unload act
    /// on these, whichever region they belong to.
    /// </summary>
    public GameObject CurrentBannerUI { get; private set; }

    public GameObject CurrentLevelButton { get; private set; }

    private const string _assetBundleKey = "asset_bundle";
    /// <summary>
    /// Init's wait on this holds until the metadata asset has been stored by LoadMetadata's
    /// callback.
    /// </summary>
    private bool _metadataLoaded => _metadata != null;
    private const string _mapSortingLayer = "Map";
    
    /// <summary>
    /// Broadcast when a data merge leaves the player inside the current region, so listeners
    /// refresh the region UI without reloading the map.
    /// </summary>
    public const string UpdateRegionUiEvent = "RegionManager.UpdateRegionUiEvent";

    /// <summary>
    /// Without a manager instance, the enum's numeric value stands in for the configured priority.
    /// </summary>
    public static int GetFlowPriority(MapFlowPriorityType type)
    {
        if (!HasInstance())
        {
            RmLogError("HasInstance()==false, falling back to legacy flow priority for type: " + type);
            return (int)type;
        }
        return Instance._flowPriorityData.GetPriority(type);
    }
    
    public KeyedCollectionGeneric<int, RegionDefinition> GetRegionDefinitions()
    {
        return _regionDefinitions;
    }

    [SerializeField, Required] private AssetByGuidBundleReference _metadataBundleRef;

    private RegionsMetadata _metadata;
    private RegionNodeSystem _currentNodeSystem;

    [SerializeField, Required]
    private MapFlowPriorityData _flowPriorityData;

    public bool SimulateOPERegionNullRef = false;
    
    #region Off-Path regions
    [Header("Off-Path regions")][Space][Header("Royal Tournament")]
    [SerializeField, Required("Please assign prefab to use for royal tournament region")] private AssetByGuidBundleReference _defaultRoyalTournamentRegion;
    [SerializeField, Required("Please assign prefab to use for docked UI to access royal tournament")] private AssetByGuidBundleReference _defaultRoyalTournamentDockedUIButtonPrefab;
    [SerializeField, Required("Please assign prefab to use for docked UI to access royal tournament")] private AssetByGuidBundleReference _defaultRoyalTournamentDockedUIBackButtonPrefab;
    [SerializeField, Required("Please assign prefab to use for royal tournament level stage region button")] private AssetByGuidBundleReference _defaultRoyalTournamentLevelButtonPrefab;
    [SerializeField, Required("Please assign prefab to use for royal tournament banner UI")] private AssetByGuidBundleReference _defaultRoyalTournamentBannerPrefab;
    [SerializeField, Required("Please assign prefab to use for royal tournament gameplay bg")] private AssetByGuidBundleReference _defaultRoyalTournamentGameplayBackground;

    [Required("Operation used on the RoyalTournament region to animate scroll flying")]
    public AssetByGuidBundleReference RoyalTournamentScrollFlyingOperation;

    public MapFlowPriorityType RoyalTournamentCrownFlyPriority = MapFlowPriorityType.MapFXReturnOperations;
    
    [Required("Operation used on the RoyalTournament region to animate crown flying")]
    public AssetByGuidBundleReference RoyalTournamentCrownFlyingOperation;

    [SerializeField, Required("Operation used on the Map OPE's to shoot stars from stage button to the OPE buttons")]
    public AssetByGuidBundleReference MainMap_StarFly;

    #endregion Off-Path regions
    
    [Header("Timing")]
    public float DelayBetweenStars = 0.7f;

    /// <summary>
    /// Region definitions keyed by Id, so Contains and the indexer look up by region id.
    /// </summary>
    private readonly KeyedCollectionGeneric<int, RegionDefinition> _regionDefinitions =
        new KeyedCollectionGeneric<int, RegionDefinition>(rd => rd.Id);

    /// <summary>
    /// Instantiated region objects keyed by their definition; a region counts as loaded exactly
    /// when it has an entry here.
    /// </summary>
    private NiceDictionary<RegionDefinition, GameObject> _loadedRegionGameObjectsDefinitions =
        new NiceDictionary<RegionDefinition, GameObject>();

    // dirty flag to know when to UpdateCachedValues, for example when merge user data
    // we want to process this as part of messenger event flow to attach the stateop, which is handled separately
    private bool _updateCachedValues = false;
    /// <summary>
    /// Static so IsInit can be read without an instance; it is false while Init runs, including
    /// re-runs after config updates.
    /// </summary>
    private static bool _isInit;
    /// <summary>
    /// Non-null while Init is running; StartInit uses it to avoid running two Init coroutines at
    /// once.
    /// </summary>
    private Coroutine _initCoroutine;
    private const string _metadataPath = "levels.metadata.regions.data";
    private const string _regionsPath = "levels.core_path";
    private const string _logPrefix = "[RegionManager] ";

    #region UI Prefabs
    public AssetByGuidBundleReference GetRoyalTournamentAssetBundle()
    {
        return _defaultRoyalTournamentRegion;
    }

    public AssetByGuidBundleReference GetRoyalTournamentDockedUIButtonAssetBundle()
    {
        return _defaultRoyalTournamentDockedUIButtonPrefab;
    }

    public AssetByGuidBundleReference GetRoyalTournamentUIBackButtonAssetBundle()
    {
        return _defaultRoyalTournamentDockedUIBackButtonPrefab;
    }

    public AssetByGuidBundleReference GetRoyalTournamentLevelButtonAssetBundle()
    {
        return _defaultRoyalTournamentLevelButtonPrefab;
    }

    public AssetByGuidBundleReference GetRoyalTournamentBannerAssetBundle()
    {
        return _defaultRoyalTournamentBannerPrefab;
    }

    public AssetByGuidBundleReference GetRoyalTournamentGameplayBackground()
    {
        return _defaultRoyalTournamentGameplayBackground;
    }

    /// <summary>
    /// Re-activates the current banner and stage button instances after a region is shown.
    /// </summary>
    private void ShowCurrentRegionUI()
    {
        BenchmarkStart("RM.ShowUI");
        // level stage button is only in the hierarchy when using the stage marker region node system
        if (CurrentLevelButton != null)
        {
            CurrentLevelButton.SetActive(true);
        }
        if (CurrentBannerUI)
            CurrentBannerUI.SetActive(true);
        BenchmarkEnd("RM.ShowUI");
    }

    private void HideCurrentRegionUI()
    {
        // level stage button is only in the hierarchy when using the stage marker region node system
        if (CurrentLevelButton != null)
        {
            CurrentLevelButton.SetActive(false);
        }
        if (CurrentBannerUI)
            CurrentBannerUI.SetActive(false);
    }

    /// <summary>
    /// Destroys the current banner and button without clearing the properties; Unity's overloaded
    /// null checks used above treat the destroyed objects as missing once destruction has taken
    /// effect.
    /// </summary>
    private void UnloadCurrentRegionUI()
    {
        if (CurrentLevelButton != null)
        {
            Destroy(CurrentLevelButton);
        }
        if (CurrentBannerUI)
            Destroy(CurrentBannerUI);
    }

    #endregion UI Prefabs

    /// <summary>
    /// Builds the same path a region's LoadAssetBundle reads, for example
    /// "levels.core_path.region_4.data.&lt;platform&gt;.asset_bundle", and checks that binary info
    /// exists there without loading anything.
    /// </summary>
    public static bool RegionConfigBundleNodeExists(int id)
    {
        var path = "levels.core_path.region_" + id + ".data." + GetAssetBundlePlatform() + "." +
                   _assetBundleKey;

        TGBinaryInfo _;
        var found = TGConfig.TryGetBinaryInfo(path, out _);
        return found;
    }

    private static string GetAssetBundlePlatform()
    {
        // Lower-cased so the result matches the platform node names used in config paths.
        return AssetBundles.Utility.GetPlatformName().ToLower();
    }

    /// <summary>
    /// Needs both the completed Init flag and a live instance.
    /// </summary>
    public static bool IsInit => _isInit && HasInstance();

    #region Init

    private void Start()
    {
        StartInit();
    }

    /// <summary>
    /// Whenever config is updated, reinitialize to grab values
    /// </summary>
    private void OnEnable()
    {
        Messenger.AddListener("ApiManager.OnConfigUpdated", OnConfigUpdated);
    }

    /// <summary>
    /// unsubscribe from event listener
    /// </summary>
    private void OnDisable()
    {
        Messenger.RemoveListener("ApiManager.OnConfigUpdated", OnConfigUpdated);
    }


    [Button]
    public void StartInit()
    {
        if (_initCoroutine == null)
        {
            _initCoroutine = StartCoroutine(Init());
        }
        else
        {
            StartCoroutine(WaitStartInit());
        }
    }

    private IEnumerator Init()
    {
        // Cleared first so IsInit reports false during re-initialisation.
        _isInit = false;

        // Without the required references Init stops here, leaving _isInit false and
        // _initCoroutine set, so later StartInit calls only queue waiters.
        if (!ValidateInspectorReferences())
        {
            yield break;
        }

        // wait for AssetBundleManager & local content assistant to be initialized
        yield return
            new WaitUntil(() => ApiManager.IsInit && ContentAssistant.main != null);

        // The order matters: metadata must be stored before InitMetadata reads it, and ParseConfig
        // needs both metadata and config to build definitions; the bundle prefetch then needs
        // those definitions.
        LoadMetadata();
        yield return new WaitUntil(() => _metadataLoaded);
        InitMetadata();
        ParseConfig();

        // once we figure out what region to load automatically download the next ahead region
        StartLoadingRequiredRegionAssetBundles();

        // Applies a user data merge that arrived before initialisation finished.
        if (_updateCachedValues)
            UpdateCachedValues();

        _isInit = true;
        _initCoroutine = null;
    }

    private void OnConfigUpdated()
    {
        StartInit();
    }

    /// <summary>
    /// Polls until the running Init clears its handle, then retries StartInit.
    /// </summary>
    private IEnumerator WaitStartInit()
    {
        yield return new WaitUntil(() => _initCoroutine == null);
        StartInit();
    }

    /// <summary>
    /// Logs every missing reference rather than stopping at the first; a missing ultra-wide camera
    /// is only logged and does not make validation fail.
    /// </summary>
    private bool ValidateInspectorReferences()
    {
        var success = true;

        if (!_regionContainer)
        {
            RmLogError("Missing _regionContainer!");
            success = false;
        }

        if (!_defaultCamera)
        {
            RmLogError("Missing _defaultCamera!");
            success = false;
        }

        if (!_defaultUltraWideCamera)
        {
            RmLogError("Missing _defaultUltraWideCamera!");
        }

        if (_metadataBundleRef == null)
        {
            RmLogError("Missing _metadataBundleRef!");
            success = false;
        }

        if (_defaultRegionUiBundleRef == null)
        {
            RmLogError("Missing _defaultRegionUiBundleRef!");
            success = false;
        }

        return success;
    }

    /// <summary>
    /// Downloads the shared metadata bundle for this platform and stores the RegionsMetadata asset
    /// from it. If the platform node is missing, nothing is requested and _metadata stays null.
    /// </summary>
    private void LoadMetadata()
    {
        BenchmarkStart("RM.LoadMeta");
        var platform = GetAssetBundlePlatform();
        TGConfigNode bundleNode;
        if (!TGConfig.TryGetNode(_metadataPath + "." + platform, out bundleNode))
        {
            BenchmarkEnd("RM.LoadMeta");
            return;
        }

        // download metadata asset bundle, the metadata asset inside needs to be the first asset in the bundle
        ContentAssistant.main.LoadAndDownloadAssetBundleFromTg(bundleNode, _assetBundleKey,
            (loadedBundle) =>
            {
                // bundle is downloaded or locally available
                // load from bundle
                _metadata = ContentAssistant.main.LoadResource<RegionsMetadata>(_metadataBundleRef,
                    () => { RmLogError("Failed to load RegionsMetadata SCOB from downloaded bundle: " + _metadataBundleRef.AssetBundleName); });
                BenchmarkEnd("RM.LoadMeta");
            },
            () => { RmLogError("Failed to load asset bundle for all regions metadata"); }
        );
    }

    /// <summary>
    /// Instantiates the localization source prefab as a child of the manager and, when font
    /// associations exist, hands them to the font loader once it exists.
    /// </summary>
    private void InitMetadata()
    {
        BenchmarkStart("RM.InitMeta");
        // init localization
        if (_metadata.LocalizationSourcePrefab != null)
        {
            var localizationGameObject = gameObject.InstantiateChild(_metadata.LocalizationSourcePrefab.gameObject, false);
            var languageSource = localizationGameObject.GetComponent<I2.Loc.LanguageSource>();
            if (!languageSource)
            {
                RmLogError("Missing I2 LanguageSource!");
            }
        }
        else
        {
            RmLogError("Missing LocalizationSourcePrefab!");
        }

        if (_metadata.LanguageFontAssociations != null && _metadata.LanguageFontAssociations.Length > 0)
        {
            // Wait for CkFontLoader instance if necessary
            StartCoroutine(WaitForFontLoader());
        }

        BenchmarkEnd("RM.InitMeta");
    }

    /// <summary>
    /// Runs as a separate coroutine so Init does not wait for the font loader to appear.
    /// </summary>
    private IEnumerator WaitForFontLoader()
    {
        yield return new WaitUntil(CkFontLoader.HasInstance);

        // Load auxiliary font. `true` argument set here to unload unused assets
        CkFontLoader.Instance.LoadAuxiliaryLanguageFontAssociations(_metadata.LanguageFontAssociations, true);
    }

    /// <summary>
    /// Builds a RegionDefinition for each "region_N" child of the regions node, e.g. "region_3"
    /// gives id 3. A region with a data node but no metadata entry gets a new entry with its title
    /// key read from config; a region with neither is skipped.
    /// </summary>
    private void ParseConfig()
    {
        BenchmarkStart("RM.ParseConfig");
        TGConfigNode regionsNode;
        if (!TGConfig.TryGetNode(_regionsPath, out regionsNode))
        {
            RmLogError("Missing config regions node");
            return;
        }

        // creating RegionDefinitions from each region node in config, including all levels
        const string regionPrefix = "region_";
        foreach (var child in regionsNode)
        {
            var path = _regionsPath + "." + child.Name;

            var id = -1;
            if (!int.TryParse(child.Name.Replace(regionPrefix, string.Empty), out id))
            {
                RmLogError("Could not parse region id for path: " + path);
                continue;
            }

            // Null when the shared metadata has no entry for this id.
            RegionsMetadata.Metadata metadata = _metadata.GetMetadata(id);

            // check if new metadata content
            var dataPath = string.Format("{0}.data", path);
            TGConfigNode dataNode;
            if (TGConfig.TryGetNode(dataPath, out dataNode))
            {
                if (metadata == null)
                {
                    metadata = new RegionsMetadata.Metadata()
                    {
                        RegionId = id
                    };
                    _metadata.AddMetadata(id, metadata);
                }

                // The title key is reassigned on every pass for regions that have a data node,
                // with an empty string when config lacks it.
                if (!TGConfig.TryGetString(string.Format("{0}.title_loc_key", dataPath), out metadata.TitleLocalizationKey,
                        defval: string.Empty))
                {
                    RmLogError(string.Format("Missing title_loc_key for region: {0}", id));
                }
            }

            if (metadata == null)
            {
                RmLogError(string.Format("Missing metadata for region: {0}", id));
                continue;
            }

            // Existing ids are kept as they are, so a re-init adds only new regions; definitions
            // already present are not rebuilt and keep their parsed levels.
            if (!_regionDefinitions.Contains(id))
            {
                var newRegionDefinition = new RegionDefinition(path, id, metadata);
                _regionDefinitions.Add(newRegionDefinition);
            }
        }

        BenchmarkEnd("RM.ParseConfig");
    }

    #endregion Init

    #region Find Region

    /// <summary>
    /// Returns null with a warning, rather than throwing, for unknown ids.
    /// </summary>
    public RegionDefinition GetRegionDefinition(int id)
    {
        if (!_regionDefinitions.Contains(id))
        {
            RmLogWarning("Could not get region for ID: " + id);
            return null;
        }

        return _regionDefinitions[id];
    }

    public bool RegionExists(int id)
    {
        return _regionDefinitions.Contains(id);
    }

    /// <summary>
    /// Returns the given id when a definition exists, else -1.
    /// </summary>
    public int GetRegionId(int id)
    {
        var regionDefinition = GetRegionDefinition(id);
        return regionDefinition != null ? regionDefinition.Id : -1;
    }

    /// <summary>
    /// Returns the region ID that contains the given mainpath level
    /// </summary>
    public int GetRegionIdForLevel(int levelId)
    {
        // Returns the first region, in collection order, whose level set contains the id.
        var levelRegion =
            _regionDefinitions.FirstOrDefault(r => r.ContainsLevelId(levelId));
        if (levelRegion != null)
        {
            return levelRegion.Id;
        }

        var failToFindMsg = "Could not find region for level ID: " + levelId;
        var maxLevel = TotalLevelsCount();

        // A level past the total count is expected after the last region and only warns; a missing
        // level within the count is an error. With 500 levels in total, level 501 warns and level
        // 300 logs an error.
        if (levelId <= maxLevel)
        {
            RmLogError(failToFindMsg);
        }
        else
        {
            RmLogWarning(failToFindMsg);
        }

        return -1;
    }

    public int GetCurrentRegionId()
    {
        if (CurrentRegion == null)
        {
            RmLogWarning("CurrentRegion is not set. Using GetCurrentRegionForMainMap as a fallback");
            return GetCurrentRegionForMainMap();
        }

        return CurrentRegion.Id;
    }

    public int GetCurrentRegionForMainMap()
    {
        return GetRegionIdForLevel(MonoSingleton<ApiManager>.Instance.CurrentLevel);
    }

    /// <summary>
    /// Picks the region whose first level is closest to and not above the player's level. With
    /// LevelIdMin values 1, 21 and 41 and current level 30 the deltas are 29, 9 and MaxValue, so
    /// the second region wins. When every region starts above the level, all deltas are MaxValue
    /// and the stable sort keeps the first region.
    /// </summary>
    public int GetCurrentDisplayableRegionForMainMap()
    {
        var curLevel = MonoSingleton<ApiManager>.Instance.UserData.current_level;
        var lowestLevelDelta = _regionDefinitions.OrderBy(rd =>
        {
            var delta = curLevel - rd.LevelIdMin;
            if (delta < 0)
                delta = int.MaxValue;
            return delta;
        }).First();

        return lowestLevelDelta != null ? lowestLevelDelta.Id : -1;
    }

    #endregion Find Region

    #region Load & Unload

    /// <summary>
    /// Uses the API's current level, not CurrentRegion.
    /// </summary>
    public void LoadCurrentMainMapRegion(Action success = null)
    {
        LoadMainMapRegionForLevel(MonoSingleton<ApiManager>.Instance.CurrentLevel, success);
    }

    public void LoadCurrentRegion(Action success = null)
    {
        if (CurrentRegion == null)
        {
            RmLogError("LoadCurrentRegion : CurrentRegion == null. CurrentRegion property is not set. Did you mean to load current main map region");
            return;
        }
        
        LoadRegion(CurrentRegion, success, null);
    }

    public void LoadMainMapRegionForLevel(int level, Action success = null)
    {
        var loadId = GetRegionIdForLevel(level);
        // -1 from GetRegionIdForLevel means no region holds the level.
        if (loadId < 0)
        {
            RmLogError("Could not load current region ID: " + loadId);
            return;
        }

        LoadRegion(loadId, success, null);
    }

    public void LoadRegion(int id, Action onSuccess = null, Action onFail = null)
    {
        var regionDefinition = GetRegionDefinition(id);
        if (regionDefinition == null)
        {
            RmLogError("Can't load region, missing definition for ID: " + id);
            return;
        }

        LoadRegion(regionDefinition, onSuccess, onFail);
    }

    /// <summary>
    /// Loads the prefab if needed and instantiates it
    /// </summary>
    public void LoadRegion(RegionDefinition regionDefinition, Action onSuccess = null, Action onFail = null,
        bool preDisablePrefab = true, bool setChildActive = false)
    {
        BenchmarkStart($"LoadRegion: {regionDefinition?.Id}");

        if (regionDefinition == null)
        {
            RmLogError("Can't load region, regionDefinition is null");
            if (onFail != null)
            {
                onFail();
            }
            return;
        }

        if (!regionDefinition.DependenciesLoaded)
        {
            RmLogWarning("Dependencies are not loaded, initializing loading");
            regionDefinition.LoadAssetBundle(
                () => { LoadRegion(regionDefinition.Id, onSuccess, onFail); },
                onFail);

            return;
        }

        var regionPrefab = regionDefinition.GetPrefabFromAssetBundle();
        if (!regionPrefab)
        {
            RmLogError("Can't load region, missing prefab for ID: " + regionDefinition.Id);
            if (onFail != null)
            {
                onFail();
            }

            return;
        }

        // Set before instantiating, so code run during instantiation or from the UI spawn already
        // sees the new current region.
        CurrentRegion = regionDefinition;
        var go = _regionContainer.InstantiateChild(regionPrefab, preDisablePrefab, setChildActive);
        go.name = string.Format("region_{0}", regionDefinition.Id.ToString());
        // Puts the whole hierarchy on the region's layer, "Map" unless a derived definition
        // overrides it.
        go.SetLayerRecursively(regionDefinition.RegionSortingLayer);

        // Registering the instance is what makes IsRegionLoaded and the show and hide methods find
        // it.
        _loadedRegionGameObjectsDefinitions[regionDefinition] = go;
        RmLog(" regionDefinition " + regionDefinition + " " + regionDefinition.Id + " rgo " + go + " rgo != null " + (go != null));

        // Replaces the references to the current banner and stage button with new instances.
        LoadRegionUI(regionDefinition);

        if (onSuccess != null)
        {
            onSuccess();
        }

        BenchmarkEnd($"LoadRegion: {regionDefinition.Id}");
    }

    public void LoadRegionUI(RegionDefinition rd)
    {
        SpawnBannerUI(rd);
        SpawnRegionUIStageButton(rd);
    }

    /// <summary>
    /// True only once the current level is beyond the total number of levels across all regions.
    /// </summary>
    public bool IsAllLevelsCompleted()
    {
        return MonoSingleton<ApiManager>.Instance.CurrentLevel > TotalLevelsCount();
    }

    /// <summary>
    /// Completed means the current level is past the region's highest level id; unknown regions
    /// report false.
    /// </summary>
    public bool IsRegionCompleted(int regionId)
    {
        var regionDefinition = GetRegionDefinition(regionId);
        if (regionDefinition != null)
        {
            return MonoSingleton<ApiManager>.Instance.CurrentLevel > regionDefinition.LevelIdMax;
        }

        return false;
    }

    /// <summary>
    /// Prefers the skinned banner from the region's display data and otherwise loads the default
    /// banner from its bundle reference; the result is inserted into the map UI and kept as
    /// CurrentBannerUI.
    /// </summary>
    private void SpawnBannerUI(RegionDefinition rd)
    {
        var skinnedBannerUi = rd.GetSkinnedUiPrefabFromAssetBundle();
        GameObject finalPrefab = null;

        if (skinnedBannerUi != null)
        {
            finalPrefab = skinnedBannerUi;
            if (finalPrefab == null)
            {
                RmLogError("Can't spawn topUIprefab");
                return;
            }
        }
        else if (_defaultRegionUiBundleRef == null)
        {
            RmLogError("_defaultRegionUiBundleRef == null");
        }
        else
        {
            finalPrefab = ContentAssistant.main.LoadResource<GameObject>(_defaultRegionUiBundleRef);
            if (finalPrefab == null)
            {
                RmLogError("Can't spawn topUIPrefab");
                return;
            }
        }

        CurrentBannerUI = MapUI.main.InsertRegionUI(finalPrefab);
    }

    // Level stage button can be a default prefab or a region defined prefab
    private void SpawnRegionUIStageButton(RegionDefinition rd)
    {
        var skinnedLevelButtonUi = rd.GetSkinnedUiNodeFromAssetBundle();
        GameObject finalPrefab = null;

        // prefer defined prefab
        if (skinnedLevelButtonUi != null)
        {
            finalPrefab = skinnedLevelButtonUi;
            if (finalPrefab == null)
            {
                RmLogError("Can't spawn buttonUIPrefab");
                return;
            }
        }
        // fall back to the default prefab
        else
        {
            // check object exists
            if (_defaultRegionLevelButtonBundleRef == null)
            {
                RmLogError("_defaultRegionLevelButtonBundleRef == null");
                return;
            }

            // load and check
            finalPrefab = ContentAssistant.main.LoadResource<GameObject>(_defaultRegionLevelButtonBundleRef);
            if (finalPrefab == null)
            {
                RmLogError("Can't spawn buttonUIPrefab");
                return;
            }
        }

        // Stored so later show, hide and unload calls can reach the button.
        CurrentLevelButton = MapUI.main.InsertRegionButton(finalPrefab);
    }

    /// <summary>
    /// Unloads a GameObject if it is instantiated in the scene
    /// </summary>
    public void UnloadRegion(int id, bool unloadUnusedAssets = true)
    {
        GameObject regionToRemove = GetLoadedRegionGameObject(id, false);

        if (regionToRemove)
        {
            if (IsRegionLoaded(id))
            {
                var regionKvp = _loadedRegionGameObjectsDefinitions.First(region => region.Key.Id == id);
                UnloadRegion(regionKvp.Key, unloadUnusedAssets);
            }
            else
            {
                RmLogError("regionToRemove == null. Can't find region with id: " + id + "to be removed ");
            }
        }
    }

    /// <summary>
    /// Unloads a GameObject if it is instantiated in the scene
    /// </summary>
    public void UnloadRegion(RegionDefinition regionDefinition, bool unloadUnusedAssets = true)
    {
        GameObject regionToRemove = GetLoadedRegionGameObject(regionDefinition);

        if (regionToRemove)
        {
            // Deactivated first because Destroy only takes effect at the end of the frame, and the
            // region should disappear at once.
            regionToRemove.SetActive(false);
            Destroy(regionToRemove);
            _loadedRegionGameObjectsDefinitions.Remove(regionDefinition);

            // Clears the current UI and node system too, even when the region removed is not the
            // one they came from.
            UnloadCurrentRegionUI();

            _currentNodeSystem = null;

            if (unloadUnusedAssets)
            {
                Resources.UnloadUnusedAssets();
            }
        }
    }

    /// <summary>
    /// Unloads the current region
    /// </summary>
    public void UnloadCurrentRegion(bool unloadUnusedAssets = true)
    {
        UnloadRegion(GetCurrentRegionId(), unloadUnusedAssets);
    }

    /// <summary>
    /// Unloads all Regions
    /// </summary>
    public void UnloadPreviousRegions(bool unloadUnusedAssets = true)
    {
        // create list because unloadregionprefab will change the list while we loop it
        var loadedRegions = new List<RegionDefinition>();
        foreach (var region in _loadedRegionGameObjectsDefinitions)
        {
            loadedRegions.Add(region.Key);
        }

        foreach (var regionKvp in loadedRegions)
        {
            // Passes false so that UnloadUnusedAssets runs at most once, after every region is
            // gone.
            UnloadRegion(regionKvp, false);
        }

        if (unloadUnusedAssets)
            Resources.UnloadUnusedAssets();
    }

    #endregion Load & Unload

    #region Show & Hide

    /// <summary>
    /// Chooses which camera renders a region: a camera inside the region prefab (inactive ones
    /// included) wins, then the ultra-wide default if the definition asks for it, then the default
    /// camera. The chosen camera is stored as CurrentCamera and enabled or disabled as requested.
    /// </summary>
    private void SetCamera(RegionDefinition regionDefinition, GameObject region, bool enabled, 
        bool disablePreviousCamera = true)
    {
        // First disable camera usually from another scene, like main map
        if (disablePreviousCamera && CurrentCamera != null)
        {
            CurrentCamera.enabled = false;
        }

        // Then check for camera presence in new map and enable it
        var camera = region.GetComponentInChildren<Camera>(true);
        if (camera)
        {
            // Both fallback cameras are switched off so only the region's own camera renders.
            _defaultCamera.enabled = false;
            _defaultUltraWideCamera.enabled = false;
            CurrentCamera = camera;
        }
        else if (regionDefinition != null && regionDefinition.IsUseUltraWideCameraByDefault)
        {
            CurrentCamera = _defaultUltraWideCamera;
        }
        else
        {
            CurrentCamera = _defaultCamera;
        }

        // Setting enabled alone does not make the camera render if its GameObject is inactive,
        // hence the activation below.
        CurrentCamera.enabled = enabled;
        
        // Assigning camera.enabled = true does not guarantee that is active in hierarchy in Unity versions >5.?
        // (It was behavior in 5.1, but it's not after 5.3, manual page: https://docs.unity3d.com/ScriptReference/Camera-enabled.html )
        if (enabled && !CurrentCamera.gameObject.activeSelf)
        {
            CurrentCamera.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Shows (enables) an already loaded region if one is found
    /// </summary>
    public void ShowRegion(int id, bool loadIfNeeded = true)
    {
        // Ids are clamped into 1..MaxRegionId: with 12 regions, 0 becomes 1 and 15 becomes 12. Ids
        // inside the range that are missing from config are logged and ignored.
        if (id < 1)
        {
            RmLogWarning("ShowRegion with bad id=" + id + " defaulting to 1");
            id = 1;
        }
        
        if (id > MaxRegionId)
        {
            RmLogWarning("ShowRegion with greater than last region ID: " + id + ", defaulting to last: " + MaxRegionId);
            id = MaxRegionId;
        }

        var regionDefinition = GetRegionDefinition(id);
        if (regionDefinition == null)
        {
            RmLogError("Can't show region, missing definition for ID: " + id);
            return;
        }
        ShowRegion(regionDefinition, loadIfNeeded);
    }

    /// <summary>
    /// Loads the region if asked and needed, activates its instance, selects the camera, shows the
    /// region UI and starts the region's node system. Returns the instance, or null when it is not
    /// loaded; a load waiting on its bundle also gives null for this call.
    /// </summary>
    public GameObject ShowRegion(RegionDefinition regionDefinition, bool loadIfNeeded = true, bool setRegionActive = true)
    {
        bool benchmark = false;
        if (regionDefinition != null)
        {
            benchmark = true;
            BenchmarkStart($"ShowRegion: {regionDefinition.Id}");
        }

        // LoadRegion replaces CurrentRegion and the UI references, so the UI shown below belongs
        // to this region only when it was loaded here or last.
        if (loadIfNeeded && !IsRegionLoaded(regionDefinition))
        {
            LoadRegion(regionDefinition);
        }

        GameObject region = GetLoadedRegionGameObject(regionDefinition);

        if (!region)
        {
            RmLogError("Could not show region for ID: " + regionDefinition.Id);
            return null;
        }

        if (setRegionActive)
        {
            BenchmarkStart("RM.SetRegionActive");
            region.SetActive(true);
            BenchmarkEnd("RM.SetRegionActive");
        }

        // !!! Disable Previous Camera before executing rest of TriggerPooledObject.OnDequeue logic,
        // because some scripts reference CurrentCamera.
        SetCamera(regionDefinition, region, enabled: true);

        ShowCurrentRegionUI();

        if (regionDefinition.IsSupportNodeSystem)
        {
            // Searches inactive children too, so a node system under a disabled child is still
            // found.
            _currentNodeSystem = region.GetComponentInChildren<RegionNodeSystem>(true);
            if (_currentNodeSystem)
            {
                // Init needs CurrentCamera, which is why SetCamera runs first.
                _currentNodeSystem.Init(CurrentCamera);
                _currentNodeSystem.RequestNodeIcons();
            }
            else
            {
                RmLogError("Missing RegionNodeSystem");
            }
        }
        
        if (benchmark)
        {
            BenchmarkEnd($"ShowRegion: {regionDefinition.Id}");
        }

        return region;
    }

    public void ShowCurrentRegion(bool loadIfNeeded = true)
    {
        int regionId = GetCurrentRegionId();
        ShowRegion(regionId, loadIfNeeded);
    }

    /// <summary>
    /// Hides (disables) an already loaded region if one is found
    /// </summary>
    public void HideRegion(int id)
    {
        // Passes the instance without loading it; if the region is not loaded the private overload
        // does nothing.
        var regionDefinition = GetRegionDefinition(id);
        var region = GetLoadedRegionGameObject(id, false);
        HideRegion(regionDefinition, region);
    }

    /// <summary>
    /// Hides (disables) an already loaded region if one is found
    /// </summary>
    public void HideRegion(RegionDefinition regionDefinition)
    {
        var region = GetLoadedRegionGameObject(regionDefinition);
        HideRegion(regionDefinition, region);
    }

    /// <summary>
    /// Hiding disables the previous camera and the region's chosen camera as well, so no camera
    /// from this region stays on.
    /// </summary>
    private void HideRegion(RegionDefinition regionDefinition, GameObject region)
    {
        if (region)
        {
            region.SetActive(false);
            SetCamera(regionDefinition, region, enabled: false);
            HideCurrentRegionUI();
        }
    }

    /// <summary>
    /// Hides (disables) the current region
    /// </summary>
    public void HideCurrentRegion(bool isUnloadRegionUI = true)
    {
        // Hides the current UI even when no loaded region matched the current id.
        HideRegion(GetCurrentRegionId());
        HideCurrentRegionUI();
    }

    /// <summary>
    /// A region counts as showing only when its instance is active in the hierarchy, so an inactive
    /// region container also makes this false.
    /// </summary>
    public bool IsShowingRegion(int id)
    {
        if (IsRegionLoaded(id))
        {
            var region = GetLoadedRegionGameObject(id, false);
            return region && region.activeInHierarchy;
        }

        return false;
    }

    public bool IsShowingRegion(RegionDefinition regionDefinition)
    {
        if (_loadedRegionGameObjectsDefinitions.ContainsKey(regionDefinition))
        {
            var region = _loadedRegionGameObjectsDefinitions[regionDefinition];
            return region && region.activeInHierarchy;
        }

        return false;
    }

    #endregion Show & Hide

    #region Get Loaded Regions

    /// <summary>
    /// With loadIfNeeded, a missing region is loaded synchronously when its bundle is ready;
    /// otherwise the load starts in the background and this call returns null.
    /// </summary>
    public GameObject GetLoadedRegionGameObject(int id, bool loadIfNeeded = true)
    {
        if (loadIfNeeded && !IsRegionLoaded(id))
        {
            RmLog("Region prefab for region ID : " + id + " is not loaded trying to load it");
            LoadRegion(id);
        }

        if (!IsRegionLoaded(id))
        {
            RmLogWarning("Region prefab not loaded for ID: " + id);
            return null;
        }

        var region = _loadedRegionGameObjectsDefinitions.FindKeyValuePair(pair => pair.Key.Id == id);
        if (region != null)
        {
            // The pair is nullable, so Value unwraps it and the second Value is the GameObject.
            return region.Value.Value;
        }

        return null;
    }

    public GameObject GetLoadedRegionGameObject(RegionDefinition regionDefinition)
    {
        GameObject region;
        if (!_loadedRegionGameObjectsDefinitions.TryGetValue(regionDefinition, out region))
        {
            RmLogWarning("Region prefab not loaded for ID: " + regionDefinition.Id);
            return null;
        }

        return region;
    }

    #endregion Get Loaded Regions

    #region util

    /// <summary>
    /// Uses the level-based region, not CurrentRegion.
    /// </summary>
    public bool IsCurrentRegionLoaded()
    {
        int curRegionId = GetCurrentRegionForMainMap();
        return IsRegionLoaded(curRegionId);
    }

    public bool IsRegionLoaded(int id)
    {
        return _loadedRegionGameObjectsDefinitions.Any(region => region.Key.Id == id);
    }

    public bool IsRegionLoaded(RegionDefinition regionDefinition)
    {
        return _loadedRegionGameObjectsDefinitions.ContainsKey(regionDefinition);
    }

    public bool EventHasNode(LimitedTimeEventAssistant.EventBase eventOwner)
    {
        return _currentNodeSystem != null && _currentNodeSystem.EventHasNode(eventOwner);
    }

    /// <summary>
    /// Sums the level count of each region, so ids shared by two regions are counted twice.
    /// </summary>
    public int TotalLevelsCount()
    {
        return _regionDefinitions.Sum(r => r.LevelsCount);
    }

    #endregion util

    #region LevelsLeft

    /// <summary>
    /// Before the API is ready, returns the value cached in user data, or 0 when none exists.
    /// Otherwise subtracts the levels already finished: with 100 levels and current level 30 it
    /// gives 100 - 29 = 71, and current level 0 gives 100.
    /// </summary>
    public int GetLevelsLeftOnMainPath()
    {
        // if TGApi has not been init
        if (!TGApi.IsInit || !MonoSingleton<ApiManager>.HasInstance())
        {
            // if we've downloaded from the cloud but have not yet initialized, return the cached value
            if (MonoSingleton<ApiManager>.HasInstance() && MonoSingleton<ApiManager>.Instance.UserData != null)
                return MonoSingleton<ApiManager>.Instance.UserData.LevelsLeftOnMainPath;

            return 0;

        }

        var currentLevelForComparison = MonoSingleton<ApiManager>.Instance.CurrentLevel == 0 ? 0 : MonoSingleton<ApiManager>.Instance.CurrentLevel - 1;

        var levelsLeftToMainpath = TotalLevelsCount() - currentLevelForComparison;

        return levelsLeftToMainpath;
    }

    #endregion

    #region Merge UserData

    /// <summary>
    /// Marks cached values stale after cloud data replaces user data. On a map, shop, social or hub
    /// screen the refresh is queued as a flow operation on the main map state; in other states it
    /// runs at once; before Init it waits for Init to apply it. A level change also starts the new
    /// level's bundle and the look-ahead downloads.
    /// </summary>
    public void HandleUserDataMerge(int previousLevel)
    {
        _updateCachedValues = true;

        if (IsInit)
        {
            if (GameFlowAssistant.main.CurrentState is MainMapState ||
                GameFlowAssistant.main.CurrentState is ShopScreenState ||
                GameFlowAssistant.main.CurrentState is SocialScreenState ||
                GameFlowAssistant.main.CurrentState is TalesHubState)
            {
                // Wraps the coroutine so the main map state runs it in its own operation queue
                // instead of immediately.
                var requestUpdateMapStateFlowOp = new
                    CoroutineFlowOperation(RequestUpdateMapState(), CharmKing.Instance);

                Messenger.Broadcast<FlowOperationBase>("MessengerEvents.MainMapStateAddOperation", requestUpdateMapStateFlowOp);
            }
            else
            {
                // Mainmap controller will do it's update when the state changes
                UpdateCachedValues();
            }
        }

        var newLevel = MonoSingleton<ApiManager>.Instance.CurrentLevel;
        if (previousLevel != newLevel)
        {
            // when cloud data syncs up to a new level, load the bundle for it
            RmLog($"Loading asset bundle for new synced level: {newLevel}");
            LoadAssetRegionBundleForLevel(MonoSingleton<ApiManager>.Instance.CurrentLevel,
                () => { RmLog($"Loaded asset bundled for synced level: {newLevel}"); },
                () => { RmLog($"Failed to load asset bundled for synced level: {newLevel}"); });

            StartLoadingRequiredRegionAssetBundles();
        }
    }

    /// <summary>
    /// Refreshes cached values, then either asks for a UI refresh when the player stays within
    /// CurrentRegion, or waits until no dialog or animation is running and shows a progress sync
    /// dialog whose OK asks the main map state to reload.
    /// </summary>
    private IEnumerator RequestUpdateMapState()
    {
        UpdateCachedValues();

        // if the user keeps playing the level they were already on, only refresh the region UI
        if (CurrentRegion != null &&
            CurrentRegion.ContainsLevelId(MonoSingleton<ApiManager>.Instance.UserData.current_level))
        {
            Messenger.Broadcast(UpdateRegionUiEvent);
            yield break;
        }

        // wait for state ops, dialogs, and tweens
        yield return new WaitUntil(() =>
            UIAssistant.Instance.CurrentDialog == null && !UIAssistant.IsAnyTweenOrAnimations());

        var title = "Progress_Sync_Title";
        // The term key doubles as the fallback text when no translation exists, because the failed
        // lookup overwrites the out variable.
        if (!I2.Loc.LocalizationManager.TryGetTermTranslation(title, out title))
        {
            title = "Progress_Sync_Title";
        }

        var body = "Progress_Sync_Desc";
        if (!I2.Loc.LocalizationManager.TryGetTermTranslation(body, out body))
        {
            body = "Progress_Sync_Desc";
        }

        StandardDialog.ShowDialog(title,
            body, false, "OK",
            () => { Messenger.Broadcast("MessengerEvents.MainMapStateOnMapStateRequest"); }
        );
    }

    /// <summary>
    /// Stores the displayable region only when it is a positive id, then clears the dirty flag
    /// either way.
    /// </summary>
    private void UpdateCachedValues()
    {
        int currentDisplayableRegion = GetCurrentDisplayableRegionForMainMap();
        if (currentDisplayableRegion > 0)
        {
            MonoSingleton<ApiManager>.Instance.UserData.CachedRegionIdForDisplay = currentDisplayableRegion;
        }

        _updateCachedValues = false;
    }

    #endregion

    /// <summary>
    /// Regions up to this many ids past the current one are prefetched; it defaults to 3 when
    /// config lacks the value, and negative values become 0.
    /// </summary>
    private int _downloadRegionsAheadThreshold =>
        Mathf.Max(
            TGConfig.TryGetInt(_metadataPath + ".download_ahead_threshold", out var threshold, defval: 3)
            ? threshold
            : 3, 0);

    /// <summary>
    /// Read from config on every access, with 30 as the fallback.
    /// </summary>
    public int DownloadRetryTimeout
    {
        get
        {
            TGConfig.TryGetInt(_metadataPath + ".download_retry_timeout", out var timeout,
                defval: 30);
            return timeout;
        }
    }

    /// <summary>
    /// Loads the asset bundle for one region. 
    /// Currently, retrying after 30 seconds could be added for users with erratic connections.
    /// </summary>
    public void StartLoadingRequiredRegionAssetBundles()
    {
        // Requests the bundle for every region whose id is at most the current id plus the
        // threshold, so earlier regions are included. With current region 4 and threshold 3,
        // regions 1 to 7 are checked, and those already loaded are skipped.
        var curId = GetCurrentRegionId();

        var regionsToCheckAndLoad = _regionDefinitions.Where(d => d.Id <= curId + _downloadRegionsAheadThreshold);

        foreach (var rd in regionsToCheckAndLoad)
        {
            if (rd.DependenciesLoaded)
                continue;

            // Copied into a local so each callback logs its own region's id.
            var requiredRegionid = rd.Id;
            rd.LoadAssetBundle(
                () => { RmLog(String.Format("Auto loaded asset bundle for region: {0}", requiredRegionid)); },
                () => { RmLogError(String.Format("Failed to auto load asset bundle for region: {0}", requiredRegionid)); }
            );
        }
    }

    public void LoadAssetRegionBundleForLevel(int level, Action success, Action fail)
    {
        // Levels past the last region are clamped to that region's highest level; with a last
        // level of 500, level 520 loads the bundle holding level 500.
        int adjustedLevel = Mathf.Min(level, GetRegionDefinition(MaxRegionId).LevelIdMax);
        var id = GetRegionIdForLevel(adjustedLevel);
        var region = GetRegionDefinition(id);
        if (region != null)
        {
            if (region.DependenciesLoaded)
            {
                // Already loaded regions report success synchronously.
                success();
            }
            else
            {
                region.LoadAssetBundle(success, fail);
            }
        }
        else
        {
            RmLogError(String.Format("Can't load asset bundle because definition doesn't exist for level: {0}", level));
            fail();
        }
    }

    public void WaitForRegionAssetBundleLoad(RegionDefinition region, Action success, Action fail)
    {
        StartCoroutine(DoWaitForRegionAssetBundleLoad(region, success, fail));
    }

    private IEnumerator DoWaitForRegionAssetBundleLoad(RegionDefinition region, Action success, Action fail)
    {
        // Waits for the running download to clear LoadInProgress; the result is then taken from
        // DependenciesLoaded, not from the download's callbacks.
        yield return new WaitWhile(() => region.LoadInProgress);

        if (region.DependenciesLoaded)
        {
            RmLog(String.Format("Loaded single asset bundle for region: {0}", region.Id));
            success?.Invoke();
        }
        else
        {
            RmLogError(String.Format("Failed to load single asset bundle for region: {0}", region.Id));
            fail?.Invoke();
        }
    }

    /// <summary>
    /// Only waits; it does not start a load, so a region whose bundle is never requested keeps this
    /// coroutine waiting.
    /// </summary>
    public IEnumerator WaitUntilRegionAssetBundleLoaded(int id)
    {
        var region = GetRegionDefinition(id);
        yield return new WaitWhile(() => !region.DependenciesLoaded);
    }

    #region Debug

    /// <summary>
    /// Each log helper adds the manager's prefix so its messages can be filtered together.
    /// </summary>
    private static void RmLog(string msg)
    {
        Log.Message(string.Format("{0}{1}", _logPrefix, msg));
    }

    private static void RmLogWarning(string msg)
    {
        Log.Warning(string.Format("{0}{1}", _logPrefix, msg));
    }

    private static void RmLogError(string msg)
    {
        Log.Error(string.Format("{0}{1}", _logPrefix, msg));
    }

    #endregion Debug

    public static void BenchmarkStart(string id)
    {
    }

    public static void BenchmarkEnd(string id)
    {
    }
}
