using System.Linq;
using UnityEngine;
using static Host.GameStart;

namespace Host
{
    /// <summary>
    /// What the "Game" scene holds for the map: the region manager with the references the scene
    /// hands it, the map's config, its dialogs and bars, and the bundles they load: region 1
    /// baked into the build (baked_core), the region's banner (a tap lists the regions) and level
    /// button, the MapUI panel with the map's world (Map, its level dots and the avatar) (art is a
    /// blank placeholder).
    /// </summary>
    internal static class MapScene
    {
        static readonly AssetByGuidBundleReference mapUI = Ref("ui_map", "MapUI", typeof(GameObject));
        static readonly AssetByGuidBundleReference regionUI = Ref("ui_map_region_banner", "RegionTopBanner", typeof(GameObject));
        static readonly AssetByGuidBundleReference levelButton = Ref("ui_map_level_button", "RegionLevelButton", typeof(GameObject));
        static readonly AssetByGuidBundleReference starFly = Ref("map_operations", "MainMap_StarFly", typeof(GameObject));

        /// <summary>
        /// The regions' metadata (in its bundle, made by GameStart): the localization source of
        /// the regions' texts (a blank prefab) and region 1's metadata.
        /// </summary>
        internal static void Metadata(RegionsMetadata metadata)
        {
            var source = Blank<I2.Loc.LanguageSource>("RegionsLocalization");
            Publish(source);
            metadata.LocalizationSourcePrefab = source;
            Set(metadata, "_regions", new System.Collections.Generic.List<RegionsMetadata.Metadata> { new RegionsMetadata.Metadata { RegionId = 1, TitleLocalizationKey = "region_1_title" }, new RegionsMetadata.Metadata { RegionId = 2, TitleLocalizationKey = "region_2_title" }, new RegionsMetadata.Metadata { RegionId = 3, TitleLocalizationKey = "region_3_title" } });
        }

        /// <summary>The prefabs and dialogs the map needs, registered before the scenes load.</summary>
        /// <summary>The area's part: its assets, and its objects in the Game scene.</summary>
        internal static void Build()
        {
            CreateAssets();
            InGameScene(Create);
        }

        static void CreateAssets()
        {
            Dialogs.Add("MainMenuTopBar");
            Set(mainMap, "_mapUI_AssetBundleRerefence", mapUI);
            mainMap.SaleSurfacingPointSignal = Signal("MapSaleSurfacingPoint");
            mainMap.SurfacingPointPauseSignal = Signal("SurfacingPointPause");
            mainMap.SurfacingPointResumeSignal = Signal("SurfacingPointResume");

            // Region 1, baked; regions 2 and 3 each in its own bundle, which the server serves
            // (the file data/levels/region_N/regionN_bundle names it) and the game downloads when
            // the player gets there.
            // Each with the region's thumbnail (blank), which the regions' list shows.
            Bundle("baked_core", new System.Collections.Generic.Dictionary<string, Object> { { "assets/regions/region1_data.asset", Region(1) }, { "assets/regions/region1_thumbnail.jpg.bytes", new TextAsset(new byte[0]) } });
            UnityEngine.StandIn.Player.RegisterAssetBundle("region2_bundle", System.Text.Encoding.UTF8.GetBytes("region2_bundle"),
                new AssetBundle(new System.Collections.Generic.Dictionary<string, Object> { { "assets/regions/region2_data.asset", Region(2) }, { "assets/regions/region2_thumbnail.jpg.bytes", new TextAsset(new byte[0]) } }) { name = "region2_bundle" });
            UnityEngine.StandIn.Player.RegisterAssetBundle("region3_bundle", System.Text.Encoding.UTF8.GetBytes("region3_bundle"),
                new AssetBundle(new System.Collections.Generic.Dictionary<string, Object> { { "assets/regions/region3_data.asset", Region(3) }, { "assets/regions/region3_thumbnail.jpg.bytes", new TextAsset(new byte[0]) } }) { name = "region3_bundle" });

            // The region's banner and level button, and the MapUI panel they are spawned in.
            var banner = Blank<RegionTopBanner>("RegionTopBanner");
            banner._regionName = Child<TMPro.TextMeshProUGUI>(banner, "Name");
            banner._regionLevelsRange = Child<TMPro.TextMeshProUGUI>(banner, "Range");
            banner._progressScrollBar = Child<AnimatedProgressBar>(banner, "Progress");
            Set(banner._progressScrollBar, "_scrollbar", banner._progressScrollBar.gameObject.AddComponent<UnityEngine.UI.Scrollbar>());
            Set(banner, "_animation", banner.gameObject.AddComponent<Animation>());
            // A tap on the banner opens the list of the regions.
            UnityEditor.Events.UnityEventTools.AddPersistentListener(banner.gameObject.AddComponent<FrameGatedButton>().onClick, banner.OnBannerClicked);
            RegionList();
            Bundle(regionUI.AssetBundleName, "assets/ui/map/RegionTopBanner.prefab", Publish(banner));

            var button = Blank<RegionLevelButtonUI>("RegionLevelButton");
            // The level button is part of the regular view, the region's completed button of the
            // completed view: neither shows once every level is played (the no-levels view).
            var completeView = Child<Transform>(button, "CompleteView");
            var regularView = Child<Transform>(button, "RegularView");
            Set(button, "_levelButton", Child<UnityEngine.UI.Button>(regularView, "Level"));
            Set(button, "_regionCompletedButton", Child<UnityEngine.UI.Button>(completeView, "Completed"));
            Set(button, "_completeView", completeView.gameObject);
            Set(button, "_regularView", regularView.gameObject);
            Set(button, "_noLevelsView", Child<Transform>(button, "NoLevelsView").gameObject);
            // The label's text is its Localize's term with the level for {0}; the component is off,
            // so that it does not put the unfilled term back.
            var label = Child<TMPro.TextMeshProUGUI>(button, "LevelLabel");
            var term = label.gameObject.AddComponent<I2.Loc.Localize>();
            term.mTerm = "## Level {0} ##";
            term.enabled = false;
            Set(button, "_levelLabel", label);
            button.AnimationParent = button.transform;
            button.RegionFXSourceRoot = button.transform;
            button.m_Animation = button.gameObject.AddComponent<Animation>();
            // The level change clip shows the new level half way (its event).
            var levelChange = new AnimationClip { name = button.LevelButton_LevelChange, length = 0.5f };
            levelChange.AddEvent(new AnimationEvent { functionName = "OnAnimationTriggerUpdateLevelLabel", time = 0.25f });
            button.m_Animation.AddClip(levelChange, levelChange.name);
            Bundle(levelButton.AssetBundleName, "assets/ui/map/RegionLevelButton.prefab", Publish(button));

            var map = Blank<MapUI>("MapUI");
            map.gameObject.AddComponent<RectTransform>();
            map.gameObject.AddComponent<MapUITweenAnimation>();
            map.gameObject.AddComponent<RectTransformFlyInComponent>();
            Set(map, "_regionUiContainer", Child<Transform>(map, "RegionUI").gameObject);
            map.syncIcon = Child<Animator>(map, "SyncIcon").gameObject;
            World(map);
            Bundle(mapUI.AssetBundleName, "assets/ui/map/MapUI.prefab", Publish(map, false));
            // The operation that flies the stars of a won level to their targets on the map.
            Bundle(starFly.AssetBundleName, "assets/map/MainMap_StarFly.prefab", Publish(Blank<FlyingObjectOnSceneOperation>("MainMap_StarFly")));

            // The quit dialog that the back key shows on the map: quit (an Android device's only) and X.
            var quit = GameStart.Prefab<DialogPanel>("LazyLoadUI/QuitGameDialogLazyPrefab", false);
            var exit = Child<DialogButton>(Child<RectTransform>(quit, "btn quit"), "Btn_Quit");
            UnityEditor.Events.UnityEventTools.AddPersistentListener(exit.GetComponent<FrameGatedButton>().onClick, exit.ExitAppAndroid);
            var close = Child<DialogButton>(Child<RectTransform>(quit, "btn x"), "Btn_X");
            UnityEditor.Events.UnityEventTools.AddPersistentListener(close.GetComponent<FrameGatedButton>().onClick, close.CloseDialog);
        }

        /// <summary>
        /// The map's world (Map with its camera, its regions' level dots and the avatar), part of
        /// the MapUI panel: it is shown with the map, and as it shows the quests start from the
        /// player's profile (Map) and the avatar walks to a won level's successor (MapAvatarMovement).
        /// Each region's path runs through its level buttons (baked as the editor's tool bakes it)
        /// and on to the next region's first button.
        /// </summary>
        static void World(Component mapUI)
        {
            var world = Child<Map>(mapUI, "Map");
            var camera = Child<Camera>(world, "MapCamera");
            camera.gameObject.AddComponent<Com.LuisPedroFonseca.ProCamera2D.ProCamera2D>();
            camera.gameObject.AddComponent<ProCamera2DPanAndZoomCK>();
            camera.gameObject.AddComponent<Com.LuisPedroFonseca.ProCamera2D.ProCamera2DCinematics>();
            var mapCamera = camera.gameObject.AddComponent<MapCamera>();
            Set(mapCamera, "_camera", camera);
            Set(world, "_mapCamera", mapCamera);
            Set(world, "_mapState", mainMap);
            var regions = Child<MapRegionAssistant>(world, "Regions");
            Set(world, "_mapRegionAssistant", regions);
            var third = MapRegion(regions, 3, 21, 40, null);
            var second = MapRegion(regions, 2, 4, 20, third.buttons[0].transform);
            MapRegion(regions, 1, 1, 3, second.buttons[0].transform);
            Set(world, "levelDotLockedPrefab", Dot("LevelDot_Locked"));
            Set(world, "levelDotActivePrefab", Dot("LevelDot_Active"));
            Set(world, "levelDotUnlockedPrefab", Dot("LevelDot_Unlocked"));
            Set(world, "levelDotUnlockedGoldPrefab", Dot("LevelDot_UnlockedGold"));
            Set(world, "levelDotActiveStreakPrefab", new AssetByGuidBundleReference[0]);

            var movement = Child<MapAvatarMovement>(world, "AvatarMovement");
            Set(world, "_mapAvatarMovement", movement);
            var avatar = Blank<MapAvatar>("MapAvatar");
            avatar.gameObject.AddComponent<AvatarSplineWalker>();
            avatar.gameObject.AddComponent<Animator>();
            Set(movement, "_avatarPrefab", Publish(avatar));
            var stack = Blank<MapAvatarStack>("MapAvatarStack");
            stack.avatars = Child<Transform>(stack, "Avatars");
            stack.expandBox = Child<Transform>(stack, "ExpandBox");
            Set(movement, "_avatarStackPrefab", Publish(stack));
            movement.prefablevelDotActivation = Dot("LevelDot_Activation");
            movement.prefablevelDotAwarded = Dot("LevelDot_Awarded");
            movement.prefablevelDotAwardedGold = Dot("LevelDot_AwardedGold");
            // The map's surfacing point (the sales'), with the map state's pause and resume requests.
            movement.MapSurfacingPointSignal = movement.gameObject.AddComponent<FlowSignalComponent>();
            Set(movement.MapSurfacingPointSignal, "RequestPauseInSequenceSignal", mainMap.SurfacingPointPauseSignal);
            Set(movement.MapSurfacingPointSignal, "RequestResumeSequenceSignal", mainMap.SurfacingPointResumeSignal);
            avatarSurfacingPoint = movement.MapSurfacingPointSignal;
        }

        static FlowSignalComponent avatarSurfacingPoint;

        /// <summary>
        /// The regions' list that the banner opens (Resources/LazyLoadUI): its scroll of region
        /// rows (a row: the region's name, its levels, its number, its icon and a view for each
        /// state) and X.
        /// </summary>
        static void RegionList()
        {
            var panel = GameStart.Prefab<RegionListDialogUI>("LazyLoadUI/RegionListDialogLazyPrefab", false);
            panel.gameObject.AddComponent<RectTransform>();
            var view = Child<RectTransform>(panel, "Scroll");
            view.gameObject.SetActive(false);
            var scroll = view.gameObject.AddComponent<RegionListInfiniteScroll>();
            scroll.viewport = Child<RectTransform>(scroll, "Viewport");
            scroll.viewport.sizeDelta = new Vector2(600f, 1000f);
            scroll.content = Child<RectTransform>(scroll.viewport, "Content");
            scroll.content.gameObject.AddComponent<UnityEngine.UI.VerticalLayoutGroup>();
            var row = Blank<RegionListItemGeneral>("RegionListItem");
            var height = row.GetComponent<UnityEngine.UI.LayoutElement>();
            height.preferredHeight = 200f;
            Set(row, "_layoutElement", height);
            row.gameObject.AddComponent<JpegBytesGenericLoader>();
            row.RegionIcons = new[] { Child<UnityEngine.UI.Image>(row, "Icon") };
            Set(row, "_regionNames", new TMPro.TMP_Text[] { Child<TMPro.TextMeshProUGUI>(row, "Name") });
            Set(row, "_regionLevelsRanges", new TMPro.TMP_Text[] { Child<TMPro.TextMeshProUGUI>(row, "Range") });
            Set(row, "_regionNumbers", new TMPro.TMP_Text[] { Child<TMPro.TextMeshProUGUI>(row, "Number") });
            row.Views = System.Enum.GetValues(typeof(RegionState)).Cast<RegionState>()
                .Select(state => new RegionListItemGeneral.RegionViewStateToGameObject { State = state, View = Child<RectTransform>(row, state.ToString()).gameObject }).ToList();
            Set(scroll, "template", Publish(row).GetComponent<RegionListItemGeneral>());
            Set(panel, "leaderboardInfiniteScroll", scroll);
            view.gameObject.SetActive(true);
            var close = Child<DialogButton>(Child<RectTransform>(panel, "btn x"), "Btn_X");
            UnityEditor.Events.UnityEventTools.AddPersistentListener(close.GetComponent<FrameGatedButton>().onClick, close.CloseDialog);
        }

        /// <summary>
        /// A region of the map's world: its level buttons (Buttons/1, ...) in a row, each opening
        /// its level when tapped, the path through them (to next, the next region's first button)
        /// and a blank background.
        /// </summary>
        static MapRegion MapRegion(Component regions, int id, int first, int last, Transform next)
        {
            // Active while its path is baked (the tool walks the active buttons).
            var region = new GameObject("Region" + id);
            region.transform.localPosition = new Vector3(2f * (first - 1), 0f, 0f);
            var buttons = new System.Collections.Generic.List<MapLevelButton>();
            var row = Child<Transform>(region.transform, "Buttons");
            for (int level = first; level <= last; level++)
            {
                var button = Child<MapLevelButton>(row, level.ToString());
                button.transform.localPosition = new Vector3(2f * (level - first), level % 2, 0f);
                button.level = level;
                button.AvatarPosition = button.gameObject;
                // A tap on the dot: the map's touch sends the dot OnTouchUp.
                UnityEditor.Events.UnityEventTools.AddStringPersistentListener(button.gameObject.AddComponent<UnityEngine.UI.Button>().onClick, button.SendMessage, "OnTouchUp");
                buttons.Add(button);
            }
            region.AddComponent<SplineTools>();
            var markers = region.AddComponent<RegionMarkerList>();
            markers.NextRegionFirstNode = next;
            markers.AutoInitMarkers();
            region.SetActive(false);
            region.transform.SetParent(regions.transform, true);
            var map = region.AddComponent<MapRegion>();
            map.id = id;
            map.buttons = buttons;
            map.markers = markers;
            // Wide enough that the camera never hides it (its blank background is never unloaded).
            map.leftLimit = -1000f;
            map.rightLimit = 1000f;
            map.centerPos = buttons[buttons.Count / 2].transform.position;
            map.backgroundSpriteRenderer = Child<SpriteRenderer>(region.transform, "Background");
            map.backgroundSpriteRenderer.sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0f, 0f, 1f, 1f), Vector2.zero);
            region.SetActive(true);
            return map;
        }

        /// <summary>A level dot (its number, its stars) in a bundle of its own.</summary>
        static AssetByGuidBundleReference Dot(string name)
        {
            var dot = Blank<LevelDotHelper>(name);
            dot.LevelNodeNumber = Child<TMPro.TextMeshPro>(dot, "Number");
            // Its charms' previews (none), which a level of the Charm Bracelet looks up.
            dot.Data = ScriptableObject.CreateInstance<LevelDotHelperData>();
            Child<ScoreStarFromMemory>(Child<Transform>(dot, "stars node"), "LevelStars").gameObject.AddComponent<Animator>();
            Bundle("map_" + name.ToLower(), "assets/map/" + name + ".prefab", Publish(dot));
            return Ref("map_" + name.ToLower(), name, typeof(GameObject));
        }

        /// <summary>
        /// A region's display data: the region prefab (a world-space canvas with its node system
        /// and a node) and the gameplay background.
        /// </summary>
        static RegionDisplayData Region(int id)
        {
            var region = Blank<RegionNodeSystem>("region_" + id);
            region.gameObject.AddComponent<Canvas>();
            var node = new GameObject("node_1");
            node.SetActive(false);
            var regionNode = node.AddComponent<RegionNode>();
            Set(regionNode, "_id", 1);
            Set(regionNode, "_centralNodePivot", Child<Transform>(regionNode, "Center"));
            Set(regionNode, "_topIconPivot", Child<Transform>(regionNode, "TopIcon"));
            node.transform.SetParent(region.transform, false);
            node.SetActive(true);
            // Claude's node, a target of the stars that a won level shoots on the map.
            var claude = Child<ClaudeNode>(region, "ClaudeNode");
            Set(claude, "_bubbleAnchor", Child<Transform>(claude, "BubbleAnchor"));
            Publish(region);
            var display = ScriptableObject.CreateInstance<RegionDisplayData>();
            display.RegionPrefab = region.gameObject;
            display.GameplayBackground = new TextAsset(new byte[0]);
            return display;
        }

        /// <summary>The map's objects in the Game scene.</summary>
        static void Create()
        {
            var regions = Add<RegionManager>("RegionManager");
            regions.MainMap_StarFly = starFly;
            Set(regions, "_regionContainer", new GameObject("Regions"));
            Set(regions, "_defaultCamera", new GameObject("MapCamera").AddComponent<Camera>());
            Set(regions, "_defaultUltraWideCamera", new GameObject("MapCameraUltraWide").AddComponent<Camera>());
            Set(regions, "_metadataBundleRef", new AssetByGuidBundleReference { AssetBundleName = "regions_metadata", AssetName = "regions_metadata", AssetType = typeof(RegionsMetadata) });
            Set(regions, "_defaultRegionUiBundleRef", regionUI);
            Set(regions, "_defaultRegionLevelButtonBundleRef", levelButton);
            // The map flow's priorities: each operation type's own value.
            var priorities = ScriptableObject.CreateInstance<MapFlowPriorityData>();
            Set(priorities, "_priorities", System.Enum.GetValues(typeof(MapFlowPriorityType)).Cast<MapFlowPriorityType>().Distinct().Select(type => new MapFlowPriorityData.Data { Type = type, Priority = (int)type }).ToList());
            Set(regions, "_flowPriorityData", priorities);
            Add<MapConfig>("MapConfig");
            // The avatar's surfacing point is the map's sale surfacing point.
            Set(avatarSurfacingPoint, "_signal", mainMap.SaleSurfacingPointSignal);

            // The MapUI dialog's panel comes from its bundle (MainMapState loads it). The map and
            // its two bars are shown together: none of them hides the others.
            var ui = Object.FindObjectOfType<UIAssistant>();
            ui.Dialogs.Add(new Dialog { Name = "MapUI", Panels = { "MapUI" }, BundledAssetReference = mapUI, LoadingType = UIAssistant.LoadingType.MANUAL_ASSETBUNDLE });
            ui.Dialogs.Add(new Dialog { Name = "RegionListDialog", Panels = { "RegionListDialog" }, IgnorePanels = { "MapUI", "MainMenuTopBar", "MainMenuBottomBar" } });
            ui.Dialogs.Add(new Dialog { Name = "QuitGameDialog", Panels = { "QuitGameDialog" }, IgnorePanels = { "MapUI", "MainMenuTopBar", "MainMenuBottomBar" } });
            var map = new[] { "MapUI", "MainMenuTopBar", "MainMenuBottomBar" };
            foreach (var dialog in ui.Dialogs.Where(dialog => map.Contains(dialog.Name)))
            {
                dialog.IgnorePanels.AddRange(map.Where(name => name != dialog.Name));
            }
        }

        /// <summary>
        /// Not the scene's but the host's part as the player: on the map it takes the message
        /// box's OK (a served config that adds levels asks so before the map reloads).
        /// </summary>
        internal static void PlayAsHost()
        {
            UIAssistant.onShowDialog += name =>
            {
                if (name == "StandardDialog" && GameFlowAssistant.main.CurrentState is MainMapState) CharmKing.Instance.StartCoroutine(TakeOk());
            };
        }

        static System.Collections.IEnumerator TakeOk()
        {
            UnityEngine.UI.Button ok = null;
            while (ok == null || !ok.gameObject.activeInHierarchy || UIAssistant.animationCount > 0)
            {
                yield return null;
                ok = GameObject.Find("StandardDialog")?.transform.Find("CCBFile/Btn_Ok")?.GetComponent<UnityEngine.UI.Button>();
            }
            System.Console.WriteLine("host: the player presses OK on the message box");
            ok.OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null) { button = UnityEngine.EventSystems.PointerEventData.InputButton.Left });
        }

        /// <summary>What the map's region UI shows: its banner's region and levels, and its level button.</summary>
        internal static string Shown()
        {
            var regions = MonoService<RegionManager>.Instance;
            string Text(GameObject parent, string path) => parent?.transform.Find(path)?.GetComponent<TMPro.TMP_Text>().text;
            var level = regions.CurrentLevelButton?.transform.Find("RegularView/Level");
            return "the region banner '" + Text(regions.CurrentBannerUI, "Name") + "' (" + Text(regions.CurrentBannerUI, "Range") + "), "
                + (level != null && level.gameObject.activeInHierarchy ? "the level button '" + Text(regions.CurrentLevelButton, "LevelLabel") + "'" : "no level button");
        }

        /// <summary>A signal asset (the map state's surfacing point and its pause and resume requests).</summary>
        static SharedCore.ScriptableObjectSignal Signal(string name)
        {
            var signal = ScriptableObject.CreateInstance<SharedCore.ScriptableObjectSignal>();
            signal.name = name;
            return signal;
        }

        static AssetByGuidBundleReference Ref(string bundle, string name, System.Type type)
        {
            return new AssetByGuidBundleReference { AssetBundleName = bundle, AssetName = name, AssetType = type };
        }

        /// <summary>A prefab (not in Resources) with the component, inactive until Publish.</summary>
        static T Blank<T>(string name) where T : Component
        {
            var prefab = new GameObject(name);
            prefab.SetActive(false);
            return prefab.AddComponent<T>();
        }

        /// <summary>The prefab made by Blank, made a prefab (out of every scene), active or not.</summary>
        static GameObject Publish(Component prefab, bool active = true)
        {
            UnityEngine.StandIn.Player.RegisterPrefab(prefab.gameObject);
            prefab.gameObject.SetActive(active);
            return prefab.gameObject;
        }

        /// <summary>A child object of the prefab with the component.</summary>
        static T Child<T>(Component parent, string name) where T : Component
        {
            var child = new GameObject(name);
            child.transform.SetParent(parent.transform, false);
            return child.GetComponent<T>() ?? child.AddComponent<T>();
        }
    }
}
