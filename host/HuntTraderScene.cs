using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static Host.GameStart;
using static Host.ProgressionScene;

namespace Host
{
    /// <summary>
    /// What the "Game" scene holds for the Treasure Hunt and the Traveling Trader (the events
    /// data/events serves): their region nodes (17 and 18) and node icons, their buttons in the
    /// map's EventButtons, the Treasure Hunt's dialog with its tiles and its exit confirmation,
    /// the trader's shop dialog, and the trader's skin bundle (data/events/8302/trader_skin names
    /// it: its data, shop with its chests, map button, level-end toast and badges). Art is a blank
    /// placeholder; the badge's and the tile's animator controllers are <see cref="ClipEnd"/>.
    /// </summary>
    internal static class HuntTraderScene
    {
        const string TraderSkin = "trader_8302_skin";
        static GeneralGameEventData huntData, traderData;
        static System.Collections.Generic.Dictionary<string, Object> skin;

        /// <summary>The area's part: its assets, and its objects in the Game scene.</summary>
        internal static void Build()
        {
            CreateAssets();
            InGameScene(Create);
        }

        static void CreateAssets()
        {
            // The events' nodes in each region, and the icons they show there.
            foreach (var region in new[] { Region("baked_core", null, "region1_data"), Region("region2_bundle", "region2_bundle", "region2_data"), Region("region3_bundle", "region3_bundle", "region3_data") })
            {
                foreach (var id in new[] { 17, 18 })
                {
                    var node = Path<RegionNode>(region, "node_" + id);
                    Set(node, "_id", id);
                    Set(node, "_centralNodePivot", Path<Transform>(node, "Center"));
                    Set(node, "_topIconPivot", Path<Transform>(node, "TopIcon"));
                }
            }
            var huntIcon = Blank<RectTransform>("TreasureHuntNodeIcon");
            Path<RectTransform>(huntIcon, "Progress");
            huntIcon.gameObject.AddComponent<TreasureHuntNodeIconProgress>().Label = Path<TMPro.TextMeshProUGUI>(huntIcon, "Progress");
            huntData = EventData("treasure_hunt_node_icon", Publish(huntIcon));
            traderData = EventData("traveling_trader_node_icon", Publish(Blank<RectTransform>("TravelingTraderNodeIcon")));

            TreasureHunt();
            Trader();

            // The events' buttons in the map's EventButtons (the trader's shows once its event is
            // active, with its skin's button in it).
            var map = QuestScene.MapButtons().root;
            var buttons = Path<MapUIEventButtons>(map, "EventButtons");
            var hunt = EventButton<ChallengeEventMapButton>(buttons, "Btn_TreasureHunt", LimitedTimeEventAssistant.EventType.TreasureHunt);
            var trader = EventButton<GameEventButtonMapUI>(buttons, "Btn_TravelingTrader-TTE", LimitedTimeEventAssistant.EventType.TravelingTrader);
            trader.gameObject.SetActive(false);
            trader.gameObject.AddComponent<TTMapButton>();
            buttons.EventButtons = (buttons.EventButtons ?? new GameEventButtonBase[0]).Concat(new GameEventButtonBase[] { hunt, trader }).ToArray();
        }

        /// <summary>
        /// The Treasure Hunt's dialog: its tiles (a tap digs; the dig's clip uncovers the tile at
        /// its end), the charms' icons, the chest's checkmark and X, and its exit confirmation.
        /// </summary>
        static void TreasureHunt()
        {
            var dig = new AssetByGuidBundleReference { AssetBundleName = "treasure_hunt_dig", AssetName = "TreasureHuntDig", AssetType = typeof(GameObject) };
            Bundle(dig.AssetBundleName, "assets/events/TreasureHuntDig.prefab", Publish(Blank<RectTransform>("TreasureHuntDig")));
            var dialog = Panel<TreasureHuntDialog>("TreasureHuntDialog");
            dialog.Tiles = Enumerable.Range(0, 20).Select(i =>
            {
                var tile = Path<Animator>(dialog, "Tiles/Tile_" + i);
                tile.gameObject.AddComponent<FrameGatedButton>();
                var clip = tile.gameObject.AddComponent<ClipEnd>();
                clip.Trigger = "Tapped";
                clip.Length = 2.2f;
                clip.Event = nameof(TreasureHuntTile.OnTileUncovered);
                var script = tile.gameObject.AddComponent<TreasureHuntTile>();
                script.DigAnimationBundle = dig;
                return script;
            }).ToArray();
            dialog.IconCollection = Path<TreasureHuntIconsCollection>(dialog, "Charms");
            dialog.IconCollection.GoldenCharmIcons = RewardData.GoldenCharmTypes.Select(type => new TreasureHuntIconsCollection.Icon
            {
                IconType = type,
                HidenGameObject = Path<Transform>(dialog.IconCollection, type + "/Hidden").gameObject,
                ActiveGameObject = Path<Animation>(dialog.IconCollection, type + "/Active").gameObject
            }).ToList();
            dialog.ChestCompleteCheckmark = Path<Transform>(dialog, "Chest/Checkmark").gameObject;
            dialog.CloseButtons = new[] { Button(dialog, "btn_x/Btn_X", dialog.OnCloseClick).gameObject };
            dialog.EnableForState = dialog.DisableForState = new TreasureHuntDialog.ViewGameObjects[0];
            dialog.Particles = new GameObject[0];

            // Leaving with a dig to take asks first: stay (back to the hunt) or leave (the dig is lost).
            var confirm = Panel<DialogOnCloseCallback>("TreasureHuntConfirmExit");
            var stay = Button(confirm, "Btn_Stay", confirm.Close);
            UnityEditor.Events.UnityEventTools.AddPersistentListener(stay.onClick, stay.gameObject.AddComponent<DialogButton>().CloseDialog);
            var leave = Path<FrameGatedButton>(confirm, "Btn_Leave");
            var leaveButton = leave.gameObject.AddComponent<DialogButton>();
            UnityEditor.Events.UnityEventTools.AddStringPersistentListener(leave.onClick, leaveButton.CloseDialog, "TreasureHuntDialog");
            UnityEditor.Events.UnityEventTools.AddPersistentListener(leave.onClick, leaveButton.CloseDialog);
        }

        /// <summary>
        /// The trader's shop dialog (its container, which the skin's shop is put in) and the
        /// trader's skin bundle.
        /// </summary>
        static void Trader()
        {
            Panel<TravelingTraderContainerDialog>(TravelingTraderEvent.UI_SHOW).gameObject.AddComponent<TTshopParentUi>();

            // The shop: its balance, the current and next chest with the progress bar (normal
            // mode), the free chest (free mode, claimed by its tap), and X.
            var shop = Blank<TTshop>("TTshop");
            shop.gameObject.AddComponent<RectTransform>();
            shop.currency = Path<TMPro.TextMeshProUGUI>(shop, "Currency");
            shop.ModeNormal = Path<RectTransform>(shop, "ModeNormal").gameObject;
            shop.ModeFree = Path<RectTransform>(shop, "ModeFree").gameObject;
            shop.ProgressBar = Path<Scrollbar>(shop.ModeNormal.transform, "Progress");
            shop.CurveChestMoveSpeed = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
            shop.CurveChestYoffset = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 0f));
            var visual = Blank<TTchestChild>("TTchestVisual");
            visual.gameObject.AddComponent<RectTransform>();
            visual.gameObject.AddComponent<Image>();
            visual.anim = visual.gameObject.AddComponent<Animation>();
            shop.ChestVisualPrefabs = new System.Collections.Generic.List<TTshop.ChestVisualData> { new TTshop.ChestVisualData { Key = "chest", Prefab = Publish(visual) } };
            foreach (var (slot, mode) in new[] { ("currentChest", shop.ModeNormal), ("nextChest", shop.ModeNormal), ("freeChest", shop.ModeFree) })
            {
                var chest = Path<TTchest>(mode.transform, slot);
                chest.gameObject.AddComponent<RectTransform>();
                chest.MyAnimator = chest.gameObject.AddComponent<Animator>();
                chest.MyParentShop = shop;
                chest.title = Path<TMPro.TextMeshProUGUI>(chest, "Title");
                var button = chest.gameObject.AddComponent<FrameGatedButton>();
                if (slot == "freeChest") UnityEditor.Events.UnityEventTools.AddPersistentListener(button.onClick, shop.OnClaimFreeChest);
                // A chest to buy previews its rewards.
                else UnityEditor.Events.UnityEventTools.AddPersistentListener(button.onClick, chest.ShowRewardPreview);
                Set(shop, slot, chest);
            }
            var close = Path<FrameGatedButton>(shop, "btn_x/Btn_X");
            UnityEditor.Events.UnityEventTools.AddPersistentListener(close.onClick, close.gameObject.AddComponent<DialogButton>().CloseDialog);
            shop.myXbutton = close;

            // The map button's visual, with its progress label.
            var mapButton = Blank<RectTransform>("TTEMermaidMapButton");
            Path<TMPro.TextMeshProUGUI>(mapButton, "Progress");

            // The level-end toast: its bar fills once it is in, and it goes at its clip's end.
            var toast = Blank<TravelingTraderToast>("TTToast");
            toast.gameObject.AddComponent<RectTransform>();
            toast.label = Path<TMPro.TextMeshProUGUI>(toast, "Label");
            toast.ProgressBar = Path<Scrollbar>(toast, "Progress");
            toast.gameObject.AddComponent<ChipAnimationEvent>();
            var toastClip = new AnimationClip { name = "TTToast", length = 2f };
            toastClip.AddEvent(new AnimationEvent { functionName = nameof(TravelingTraderToast.StartAnimating), time = 0.1f });
            toastClip.AddEvent(new AnimationEvent { functionName = "DestroySelf", time = 1.9f });
            toast.gameObject.AddComponent<Animation>().clip = toastClip;
            var levelEnd = ScriptableObject.CreateInstance<TTBadgeCollectionLevelEndTask>();
            levelEnd.BadgeCollectionToastReference = Ref("TTToast", typeof(GameObject));

            // The badge a chip carries: cleared with its chip, its clip ends in the Cleared state.
            var badge = Blank<PieceBadge>("shell");
            badge.gameObject.AddComponent<Animator>();
            badge.gameObject.AddComponent<SharedCore.RootTask>();
            var clear = badge.gameObject.AddComponent<ClipEnd>();
            clear.Trigger = PieceBadge.AnimatorTrigger_StartClearance;
            clear.Length = 0.5f;
            clear.State = PieceBadge.AnimatorState_Cleared;
            var badges = ScriptableObject.CreateInstance<BadgeCollection>();
            Set(badges, "Badges", new System.Collections.Generic.List<BadgeCollection.BadgePrefabNameAssociation> { new BadgeCollection.BadgePrefabNameAssociation { Name = "shell", BadgePrefab = Publish(badge) } });

            skin = new System.Collections.Generic.Dictionary<string, Object>
            {
                { "TTshop", Publish(shop) }, { "TTEMermaidMapButton", Publish(mapButton) }, { "TTToast", Publish(toast) },
                { "TTBadgeLevelEnd", levelEnd }, { "BadgeCollection", badges }
            };
        }

        /// <summary>
        /// The trader's skin bundle, with its data (made with the scene: loading it adds its sounds
        /// to the AudioAssistant).
        /// </summary>
        static void TraderSkinBundle()
        {
            if (skin.ContainsKey("TTdata")) return;
            var data = ScriptableObject.CreateInstance<TTdata>();
            data.MyBundledButtonPrefab = Ref("TTEMermaidMapButton", typeof(GameObject));
            data.MyBundledEventPopup = Ref("TTshop", typeof(GameObject));
            data.MyBundledToastPopup = Ref("TTToast", typeof(GameObject));
            data.MyTTbadgeLevelEndData = Ref("TTBadgeLevelEnd", typeof(TTBadgeCollectionLevelEndTask));
            data.BadgeCollection = Ref("BadgeCollection", typeof(BadgeCollection));
            data.EventNameLocalizationKey = "TTE_NAME";
            data.GeneralEventData = traderData;
            skin["TTdata"] = data;
            UnityEngine.StandIn.Player.RegisterAssetBundle(TraderSkin, System.Text.Encoding.UTF8.GetBytes(TraderSkin), new AssetBundle(skin) { name = TraderSkin });
        }

        /// <summary>The objects in the Game scene.</summary>
        static void Create()
        {
            // The events' dialogs show over the map and its bars.
            var ui = Object.FindObjectOfType<UIAssistant>();
            var map = new[] { "MapUI", "MainMenuTopBar", "MainMenuBottomBar" };
            ui.Dialogs.Add(new Dialog { Name = "TreasureHuntDialog", Panels = { "TreasureHuntDialog" }, IgnorePanels = map.ToList() });
            ui.Dialogs.Add(new Dialog { Name = "TreasureHuntConfirmExit", Panels = { "TreasureHuntConfirmExit" }, IgnorePanels = map.Append("TreasureHuntDialog").ToList() });
            ui.Dialogs.Add(new Dialog { Name = TravelingTraderEvent.UI_SHOW, Panels = { TravelingTraderEvent.UI_SHOW }, IgnorePanels = map.ToList() });

            var events = Object.FindObjectOfType<LimitedTimeEventAssistant>();
            events.AddGeneralEventData(LimitedTimeEventAssistant.EventType.TreasureHunt, huntData);
            events.AddGeneralEventData(LimitedTimeEventAssistant.EventType.TravelingTrader, traderData);
            // The trader's entry in the events' public data, which a quit level's are-you-sure asks for.
            var challenges = Object.FindObjectOfType<ChallengeEventAssistant>();
            var publicData = ScriptableObject.CreateInstance<EventsPublicData>();
            Set(publicData, "_eventType", LimitedTimeEventAssistant.EventType.TravelingTrader);
            var field = typeof(ChallengeEventAssistant).GetField("_eventsData", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            field.SetValue(challenges, ((EventsPublicData[])field.GetValue(challenges)).Append(publicData).ToArray());
            TraderSkinBundle();
        }

        /// <summary>
        /// The host's part as the player: it closes the events' dialogs the map shows (a Treasure
        /// Hunt dig left, which asks first, is left).
        /// </summary>
        internal static void PlayAsHost()
        {
            var close = new System.Collections.Generic.Dictionary<string, string> { { "TreasureHuntDialog", "btn_x/Btn_X" }, { "TreasureHuntConfirmExit", "Btn_Leave" }, { TravelingTraderEvent.UI_SHOW, "TTshop(Clone)/btn_x/Btn_X" } };
            UIAssistant.onShowDialog += name =>
            {
                if (close.TryGetValue(name, out var button)) CharmKing.Instance.StartCoroutine(Tap(name, button));
            };
        }

        static System.Collections.IEnumerator Tap(string dialog, string path)
        {
            GameObject target;
            // Pressed in the frame it is seen shown: a dialog shown over it in between hides it.
            do yield return null;
            while ((target = GameObject.Find(dialog)?.transform.Find(path)?.gameObject) == null || !target.activeInHierarchy || UIAssistant.animationCount > 0);
            System.Console.WriteLine("host: the player presses " + dialog + "/" + path);
            target.GetComponent<Button>().onClick.Invoke();
        }

        /// <summary>A region's prefab, from its bundle (in the streaming assets, or served: by its bytes).</summary>
        static Transform Region(string bundleName, string served, string asset)
        {
            var bundle = served == null ? AssetBundle.LoadFromFile(System.IO.Path.Combine(AssetBundles.AssetBundleManager.GetStreamingAssetsPath(), bundleName))
                : AssetBundle.LoadFromMemory(System.Text.Encoding.UTF8.GetBytes(served));
            var region = bundle.LoadAsset<RegionDisplayData>(asset).RegionPrefab.transform;
            bundle.Unload(false);
            return region;
        }

        /// <summary>An event type's general data: its node icon, in a bundle of its own.</summary>
        static GeneralGameEventData EventData(string bundle, GameObject icon)
        {
            Bundle(bundle, "assets/events/" + bundle + ".prefab", icon);
            var data = ScriptableObject.CreateInstance<GeneralGameEventData>();
            data.RegionNodeIcon = new AssetByGuidBundleReference { AssetBundleName = bundle, AssetName = bundle, AssetType = typeof(GameObject) };
            return data;
        }

        static T EventButton<T>(Component buttons, string name, LimitedTimeEventAssistant.EventType type) where T : GameEventButtonBase
        {
            var button = Path<FrameGatedButton>(buttons, name);
            button.gameObject.AddComponent<RectTransform>();
            button.gameObject.AddComponent<DialogButton>();
            Path<TMPro.TextMeshProUGUI>(button, "CCLabelBMFontv2");
            var script = button.gameObject.AddComponent<T>();
            script.EventType = type;
            return script;
        }

        static AssetByGuidBundleReference Ref(string asset, System.Type type) =>
            new AssetByGuidBundleReference { AssetBundleName = TraderSkin, AssetName = asset, AssetType = type };
    }

    /// <summary>
    /// A blank prefab's animator controller (art; the Unity stand-in's Animator holds no state
    /// machine): once its trigger is set, its clip plays for its length and ends in its state
    /// and with its event.
    /// </summary>
    internal sealed class ClipEnd : MonoBehaviour
    {
        public string Trigger, State, Event;
        public float Length;
        float end = -1f;

        void Update()
        {
            var animator = GetComponent<Animator>();
            if (end < 0f && animator.GetBool(Trigger))
            {
                animator.ResetTrigger(Trigger);
                end = Time.time + Length;
            }
            else if (end >= 0f && Time.time >= end)
            {
                end = -1f;
                if (!string.IsNullOrEmpty(State)) animator.Play(State, 0);
                if (!string.IsNullOrEmpty(Event)) SendMessage(Event);
            }
        }
    }
}
