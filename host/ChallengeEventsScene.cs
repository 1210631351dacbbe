using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ApiCommunication;
using UnityEngine;
using UnityEngine.UI;
using static Host.GameStart;
using static Host.ProgressionScene;
using EventType = LimitedTimeEventAssistant.EventType;

namespace Host
{
    /// <summary>
    /// What the "Game" scene holds for the level-based challenge events (Star Challenge, Charm
    /// Bracelet, Level Up Challenge, Sunshine Streak): their general event data (the region
    /// node icon), a node of their own in each region, their buttons in the map's shared
    /// EventButtons, and their dialogs (the streak popup, the Level Up Challenge's dialog and
    /// chest preview, the Charm Bracelet's dialog and level-end toast, the Star Challenge's
    /// dialog) with what their code reads (art is a blank placeholder).
    /// </summary>
    internal static class ChallengeEventsScene
    {
        /// <summary>The events' types, each with the id of its served event (data/events), which is also its region node's.</summary>
        static readonly Dictionary<EventType, int> events = new Dictionary<EventType, int>
        {
            { EventType.StarChallenge, 8500 }, { EventType.CharmBracelet, 8501 }, { EventType.LevelUpChallenge, 8502 }, { EventType.SunshineStreak, 8503 },
        };

        static GameObject charmCount;
        static CharmBraceletLevelEndTask charmsLevelEnd;

        static readonly AssetByGuidBundleReference nodeIcon = new AssetByGuidBundleReference { AssetBundleName = "challenge_event_node", AssetName = "ChallengeEventNode", AssetType = typeof(GameObject) };

        /// <summary>The popups the map shows for these events, with the button a player closes each with.</summary>
        internal static readonly Dictionary<string, string> Popups = new Dictionary<string, string>
        {
            { "StreakEventPopup", "StreakUI/StreakEventPopup/Btn_X" }, { "StarChallengeDialog", "StarChallengeDialog/Btn_X" },
            { "CharmBraceletDialog", "CharmBraceletDialog/Btn_X" }, { "LevelUpChallengeDialog", "LevelUpChallengeDialog/Btn_X" },
            { "LevelUpChallengeRewardPreview", "LevelUpChallengeRewardPreview/btn_LetsGo" },
        };

        /// <summary>The area's part: its assets, and its objects in the Game scene.</summary>
        internal static void Build()
        {
            CreateAssets();
            InGameScene(Create);
        }

        static void CreateAssets()
        {
            // The events' icon on their region node, and the charm count a match of the current
            // charm pops up on the board.
            Bundle(nodeIcon.AssetBundleName, "assets/map/ChallengeEventNode.prefab", Publish(Blank<RectTransform>("ChallengeEventNode")));
            charmCount = Blank<Transform>("MatchCountCharmBraceletAnim").gameObject;
            Path<TMPro.TextMeshPro>(charmCount.transform, "Text");
            Publish(charmCount.transform);
            RegionNodes();
            MapButtons();

            // The Sunshine Streak's popup (UI/StreakUI/StreakEventPopup): the streak's text, its
            // sunshine (spawned in its flavour area), X and Let's Go.
            var streak = Panel<SunshineStreakDialog>("StreakUI");
            streak.TitleText = Path<TMPro.TextMeshProUGUI>(streak, "StreakEventPopup/Title");
            streak.DescripText = Path<TMPro.TextMeshProUGUI>(streak, "StreakEventPopup/Description");
            Path<Image>(streak, "StreakEventPopup/BackboxGreen");
            var sunshine = Blank<SunshineWindow>("StreakEventFlavorArea");
            sunshine.animator = sunshine.gameObject.AddComponent<Animator>();
            streak.GuidObjectSpawner = Path<AssetByGuidSpawnObject>(streak, "StreakEventPopup/FlavorArea");
            streak.GuidObjectSpawner.NodeForObject = streak.GuidObjectSpawner.transform;
            streak.GuidObjectSpawner.TempObjectNotGuid = Publish(sunshine);
            Close(streak, "StreakEventPopup/Btn_X");
            Button(streak, "StreakEventPopup/btn_LetsGo", streak.OnLetsGoPressed);

            // The Star Challenge's and the Level Up Challenge's dialogs: timer, progress meter, X.
            var star = MapDialog<StarChallengeDialog>("StarChallengeDialog", EventType.StarChallenge);
            star.ProgressMeter = Meter(star, EventType.StarChallenge);
            Button(star, "Btn_X", star.OnCloseClick);
            var levelUp = MapDialog<LevelUpChallengeDialog>("LevelUpChallengeDialog", EventType.LevelUpChallenge);
            levelUp.ProgressMeter = Meter(levelUp, EventType.LevelUpChallenge);
            levelUp.TextTargetsToReward = Path<TMPro.TextMeshProUGUI>(levelUp, "TextTargetsToReward");
            levelUp.TextTargetsToRewardCompleted = Path<TMPro.TextMeshProUGUI>(levelUp, "TextTargetsToRewardCompleted");
            levelUp.I2TargetPluralKey = "LevelUpChallenge_TargetPlural";
            levelUp.I2TargetSingularKey = "LevelUpChallenge_TargetSingular";
            Button(levelUp, "Btn_X", levelUp.OnCloseClick);

            // The Level Up Challenge's chest preview: the level to reach, the chest, Let's Go.
            var preview = Panel<LevelUpRewardPreviewDialog>("LevelUpChallengeRewardPreview");
            preview.ReachLevelLabel = Path<TMPro.TextMeshProUGUI>(preview, "ReachLevelLabel");
            preview.ChestPlaceholder = Path<Image>(preview, "Chest");
            preview.BronzeSprite = QuestScene.Icon("BronzeChest");
            preview.SilverSprite = QuestScene.Icon("SilverChest");
            preview.GoldSprite = QuestScene.Icon("GoldChest");
            Button(preview, "btn_LetsGo", preview.OnLetsGoClicked);

            // The Charm Bracelet's dialog: the current charm's progress, the bracelet's slots
            // (a charm each, whose animator shows its state), the texts of each state, X.
            var charms = Panel<CharmBraceletChallengeDialog>("CharmBraceletDialog");
            charms.defaultDescription = Path<Transform>(charms, "defaultDescription").gameObject;
            charms.rewardDescription = Path<Transform>(charms, "rewardDescription").gameObject;
            charms.completedDescription = Path<Transform>(charms, "completedDescription").gameObject;
            charms.claimButton = Path<Transform>(charms, "claimButton").gameObject;
            charms.progressUI = Path<Transform>(charms, "progressUI").gameObject;
            charms.counterAmount = Path<TMPro.TextMeshProUGUI>(charms, "progressUI/counterAmount");
            charms.counterTarget = Path<TMPro.TextMeshProUGUI>(charms, "progressUI/counterTarget");
            charms.progressBar = Path<Image>(charms, "progressUI/progressBar");
            charms.charmIcon = Path<Image>(charms, "progressUI/charmIcon");
            charms.prizeBoxIcon = Path<Animator>(charms, "progressUI/prizeBoxIcon");
            charms.TimerBlockOn = Path<Transform>(charms, "TimerBlockOn").gameObject;
            charms.TimerBlockOff = Path<Transform>(charms, "TimerBlockOff").gameObject;
            var close = Button(charms, "Btn_X", charms.CloseButton);
            charms.CloseButtons = new[] { close.gameObject };
            charms.CloseFrameGatedButtons = new[] { close };
            charms.CharmSlots = charms.CharmSlotContents.Select((slot, i) => Path<Transform>(charms, "Bracelet/Slot" + i)).ToList();
            foreach (var slot in charms.CharmSlotContents)
            {
                slot.icon = QuestScene.Icon(slot.target);
                slot.prefab = Publish(Blank<Animator>(slot.target));
            }

            // The level-end task of the charms a won level brought, with its toast over the
            // canvas (their count, the bracelet's progress): it fills at its clip's start and
            // goes at its end.
            var toast = Blank<CharmBraceletToast>("CharmBraceletToast");
            toast.gameObject.AddComponent<RectTransform>();
            toast.icon = Path<Image>(toast, "Icon");
            toast.progressBar = Path<Slider>(toast, "ProgressBar");
            toast.label = Path<TMPro.TextMeshProUGUI>(toast, "Label");
            toast.calloutNumber = Path<TMPro.TextMeshProUGUI>(toast, "CalloutNumber");
            toast.gameObject.AddComponent<ChipAnimationEvent>();
            var toastClip = new AnimationClip { name = "CharmBraceletToast", length = 2f };
            toastClip.AddEvent(new AnimationEvent { functionName = nameof(CharmBraceletToast.StartAnimating), time = 0.1f });
            toastClip.AddEvent(new AnimationEvent { functionName = "DestroySelf", time = 1.9f });
            toast.gameObject.AddComponent<Animation>().clip = toastClip;
            Bundle("charm_bracelet_toast", "assets/events/CharmBraceletToast.prefab", Publish(toast));
            charmsLevelEnd = ScriptableObject.CreateInstance<CharmBraceletLevelEndTask>();
            charmsLevelEnd.CharmBraceletToastReference = new AssetByGuidBundleReference { AssetBundleName = "charm_bracelet_toast", AssetName = "CharmBraceletToast", AssetType = typeof(GameObject) };
        }

        /// <summary>
        /// A node of each event in each region's prefab (region 1 in the build, regions 2 and 3 in
        /// their bundles), whose id the event's config names.
        /// </summary>
        static void RegionNodes()
        {
            var core = AssetBundle.LoadFromFile(System.IO.Path.Combine(AssetBundles.AssetBundleManager.GetStreamingAssetsPath(), "baked_core"));
            var region2 = AssetBundle.LoadFromMemory(System.Text.Encoding.UTF8.GetBytes("region2_bundle"));
            var region3 = AssetBundle.LoadFromMemory(System.Text.Encoding.UTF8.GetBytes("region3_bundle"));
            foreach (var region in new[] { core.LoadAsset<RegionDisplayData>("region1_data"), region2.LoadAsset<RegionDisplayData>("region2_data"), region3.LoadAsset<RegionDisplayData>("region3_data") })
            {
                foreach (var id in events.Values)
                {
                    var node = Path<Transform>(region.RegionPrefab.transform, "node_" + id);
                    if (node.GetComponent<RegionNode>()) continue;
                    var regionNode = node.gameObject.AddComponent<RegionNode>();
                    Set(regionNode, "_id", id);
                    Set(regionNode, "_centralNodePivot", Path<Transform>(node, "Center"));
                    Set(regionNode, "_topIconPivot", Path<Transform>(node, "TopIcon"));
                }
            }
            core.Unload(false);
            region2.Unload(false);
            region3.Unload(false);
        }

        /// <summary>
        /// The events' buttons in the MapUI prefab's shared EventButtons (UIMap/MapUI/EventButtons/Btn_...),
        /// appended to its buttons; a tap shows the event's dialog.
        /// </summary>
        static void MapButtons()
        {
            var bundle = AssetBundle.LoadFromFile(System.IO.Path.Combine(AssetBundles.AssetBundleManager.GetStreamingAssetsPath(), "ui_map"));
            var map = bundle.LoadAsset<GameObject>("MapUI").transform;
            bundle.Unload(false);
            var container = Path<MapUIEventButtons>(map, "EventButtons");
            var buttons = (container.EventButtons ?? new GameEventButtonBase[0]).ToList();
            foreach (var type in events.Keys)
            {
                var path = "EventButtons/Btn_" + type;
                Path<FrameGatedButton>(map, path);
                Path<DialogButton>(map, path);
                var button = Path<ChallengeEventMapButton>(map, path);
                button.EventType = type;
                if (!buttons.Contains(button)) buttons.Add(button);
            }
            container.EventButtons = buttons.ToArray();
        }

        /// <summary>A challenge's dialog over the map: its timer and X (the only close button).</summary>
        static T MapDialog<T>(string name, EventType type) where T : GameEventMapDialog
        {
            var dialog = Panel<T>(name);
            dialog.Timer = Path<EventTimer>(dialog, "Timer");
            dialog.Timer.EventType = type;
            dialog.Timer.timerLabel = Path<TMPro.TextMeshProUGUI>(dialog, "Timer/Timer");
            dialog.CloseButtons = new[] { Path<Transform>(dialog, "Btn_X").gameObject };
            return dialog;
        }

        /// <summary>A challenge's progress meter: its bar, a chest on it for each of the event's intervals, its counter.</summary>
        static ChallengeEventProgressMeter Meter(Component dialog, EventType type)
        {
            var meter = Path<ChallengeEventProgressMeter>(dialog, "ProgressMeter");
            var bar = Path<Scrollbar>(meter, "ProgressBar");
            bar.gameObject.AddComponent<RectTransform>();
            Set(meter, "ProgressBar", bar);
            Set(meter, "ProgressBarFillCurve", AnimationCurve.Linear(0f, 0f, 1f, 1f));
            meter.ChestAnimators = Enumerable.Range(0, 3).Select(i => Path<Animator>(meter, "ProgressBar/Chest" + i)).ToArray();
            // The counter's term for each challenge it may show (the dialogs share their event).
            meter.TitleTypeToLocalizationKey = new[] { EventType.StarChallenge, EventType.LevelUpChallenge }.Select(challenge => new ChallengeTypePair { ChallengeType = challenge, value = challenge + "_Counter" }).ToList();
            meter.TargetsCounter = Path<TMPro.TextMeshProUGUI>(meter, "TargetsCounter");
            return meter;
        }

        /// <summary>The dialog's close button: back to the previous dialog.</summary>
        static void Close(Component panel, string path)
        {
            var button = Path<DialogButton>(panel, path);
            UnityEditor.Events.UnityEventTools.AddPersistentListener(Path<FrameGatedButton>(panel, path).onClick, button.CloseDialog);
        }

        /// <summary>The objects in the Game scene: the events' general data, the charm count's pool, the field's level-end task and the dialogs over the map.</summary>
        static void Create()
        {
            var assistant = Object.FindObjectOfType<LimitedTimeEventAssistant>();
            var data = ScriptableObject.CreateInstance<GeneralGameEventData>();
            data.RegionNodeIcon = nodeIcon;
            foreach (var type in events.Keys)
            {
                assistant.AddGeneralEventData(type, data);
            }
            var pool = new GameObject("MatchCountCharmBraceletAnim").AddComponent<ObjectPool>();
            pool.prefab = charmCount;
            pool.transform.SetParent(Object.FindObjectOfType<ObjectPoolManager>().transform, false);
            Object.FindObjectOfType<FieldAssistant>().LevelEndDialogTasks.Add(charmsLevelEnd);
            var ui = Object.FindObjectOfType<UIAssistant>();
            foreach (var (name, panel) in new[] { ("StreakEventPopup", "StreakUI"), ("StarChallengeDialog", "StarChallengeDialog"), ("LevelUpChallengeDialog", "LevelUpChallengeDialog"),
                ("LevelUpChallengeRewardPreview", "LevelUpChallengeRewardPreview"), ("CharmBraceletDialog", "CharmBraceletDialog") })
            {
                ui.Dialogs.Add(new Dialog { Name = name, Panels = { panel }, IgnorePanels = { "MapUI", "MainMenuTopBar", "MainMenuBottomBar" } });
            }
        }

        /// <summary>
        /// The host's part as the player: it closes these events' popups when the map shows them.
        /// </summary>
        internal static void PlayAsHost()
        {
            UIAssistant.onShowDialog += name =>
            {
                if (Popups.TryGetValue(name, out var button)) CharmKing.Instance.StartCoroutine(Tap(button));
            };
        }

        static IEnumerator Tap(string path)
        {
            var names = path.Split('/');
            GameObject target = null;
            // Pressed in the frame it is seen shown: a dialog shown over it in between hides it.
            do yield return null;
            while ((target = GameObject.Find(names[0])?.transform.Find(string.Join("/", names.Skip(1)))?.gameObject) == null || !target.activeInHierarchy || UIAssistant.animationCount > 0);
            System.Console.WriteLine("host: the player presses " + path);
            target.GetComponent<Button>().onClick.Invoke();
        }
    }
}
