/*
 * Builds the Game scene's parts for four limited-time events: game-flow states, bundled reminders,
 * map buttons, announcement and map prefabs, and two skin bundles. It then wires them into the
 * scene's assistants and state machine. Build runs CreateAssets at once and defers Create to the
 * Game scene through InGameScene. The static fields scc, sltle, ltle and rewardItem carry objects
 * from the first phase to the second, so CreateAssets must run first. PlayAsHost stands apart: it
 * listens for shown dialogs and clicks an announcement's X one second later.
 */
using System.Collections.Generic;
using System.Linq;
using SharedCore.FiniteStateMachine;
using UnityEngine;
using UnityEngine.UI;
using static Host.GameStart;
using static Host.ProgressionScene;
using EventType = LimitedTimeEventAssistant.EventType;

namespace Host
{
    /// <summary>
    /// What the "Game" scene holds for the event maps (Kings Challenge, Cloudy Climb, Skinnable
    /// Cloudy Climb, Skinnable LTLE): their buttons in the map's EventButtons, their announcement
    /// popups, the Kings Challenge and Cloudy Climb map screens with their level buttons, back
    /// button and timer, the skinnable events' skin bundles (their data, announcement, map canvas
    /// with its level nodes and top bar, map button), their bundled reminders, and the event-map
    /// states of the game flow with their transitions, handed to SessionAssistant and
    /// LimitedTimeEventAssistant (art is a blank placeholder).
    /// </summary>
    internal static class EventMapsScene
    {
        /// <summary>
        /// Each of these types receives a fresh GeneralGameEventData in Create.
        /// </summary>
        static readonly EventType[] types = { EventType.KingsChallenge, EventType.CloudyClimb, EventType.SkinnableCloudyClimb, EventType.SkinnableLimitedTimeLevelEvent };
        /// <summary>
        /// Panels that the popup dialogs list as IgnorePanels; the two map dialogs do not list
        /// them.
        /// </summary>
        static readonly string[] overMap = { "MapUI", "MainMenuTopBar", "MainMenuBottomBar" };
        /// <summary>
        /// Each name becomes a dialog whose single panel has the same name.
        /// </summary>
        static readonly string[] popups = { "LTLEAnnouncementPopup", "CloudyClimbAnnouncementPopup", "SCCannounceDialog", "SLTLEannounceDialog", "SCCresetProgressPopup", "LTLECompletedDialog", "CloudyClimbCompletedDialog", GameEventButtonMapUI.EventLevelNotReachedDialogName };
        /// <summary>
        /// The three map states are made in CreateAssets and then added to the machine, linked, and
        /// handed to the session in Create.
        /// </summary>
        static SCCMapState scc;
        static SLTLEMapState sltle;
        static LTLEMapState ltle;
        /// <summary>
        /// One published reward item is shared as the RewardPrefab of all four announcements.
        /// </summary>
        static GameObject rewardItem;
        /// <summary>
        /// The same bundle and asset names are used when the reminders are bundled and when Create
        /// hands this reference to LimitedTimeEventAssistant.
        /// </summary>
        static readonly AssetByGuidBundleReference notifications = new AssetByGuidBundleReference { AssetBundleName = "event_notifications", AssetName = "EventNotifications", AssetType = typeof(BundledNotificationsData) };

        /// <summary>The area's part: its assets, and its objects in the Game scene.</summary>
        internal static void Build()
        {
            CreateAssets();
            InGameScene(Create);
        }

        static void CreateAssets()
        {
            // The message becomes "GameFlow." plus the name, as in "GameFlow.SCCMapState".
            scc = State<SCCMapState>("SCCMapState");
            sltle = State<SLTLEMapState>("SLTLEMapState");
            ltle = State<LTLEMapState>("LTLEMapState");
            // Only the two skinnable states get these fields set by name; ltle gets neither.
            foreach (var state in new OffPathRegionBaseState[] { scc, sltle })
            {
                Set(state, "LevelGameplayState", levelGameplay);
                Set(state, "MainMapState", mainMap);
            }

            Notifications();

            // The events' buttons in the map's EventButtons (appended to the buttons already there).
            var buttons = EventButtons();
            // A null array counts as empty. The four new buttons are appended after any existing
            // ones, in the order Kings Challenge, Cloudy Climb, skinnable Cloudy Climb, skinnable
            // LTLE.
            buttons.EventButtons = (buttons.EventButtons ?? new GameEventButtonBase[0]).Concat(new GameEventButtonBase[]
            {
                MapButton<LTLEMapButton>(buttons, "Btn_KingsChallenge", EventType.KingsChallenge),
                MapButton<LTLEMapButton>(buttons, "Btn_CloudyClimb", EventType.CloudyClimb),
                MapButton<SCCmapButton>(buttons, "Btn_SkinableCloudyClimb-SCC", EventType.SkinnableCloudyClimb),
                MapButton<SLTLEMapButton>(buttons, "Btn_SkinableLimitedTimeLevelEvent-SLTLE", EventType.SkinnableLimitedTimeLevelEvent),
            }).ToArray();

            var item = Blank<GenericRewardItem>("RewardPopupItem");
            item.AmountLabel = Path<TMPro.TextMeshProUGUI>(item, "RewardContainer/Counter");
            item.Icons = new RewardItemIcon[0];
            rewardItem = Publish(item);

            // Kings Challenge: its announcement and its map (the level path, the prize boxes, back, timer).
            var kings = Panel<KingsChallengeAnnouncementDialog>("LTLEAnnouncementPopup");
            // The regular view shows the title and description, and the perfected view a separate
            // three-star title.
            kings.ActiveOnRegularView = new[] { Path<TMPro.TextMeshProUGUI>(kings, "EventTitle").gameObject, Path<TMPro.TextMeshProUGUI>(kings, "EventDescription").gameObject };
            kings.ActiveOnPerfectedView = new[] { Path<TMPro.TextMeshProUGUI>(kings, "EventTitle3Star").gameObject };
            kings.ActiveOnCompleteView = new GameObject[0];
            kings.CloseButtons = new GameObject[0];
            kings.RewardsRoot = Path<Transform>(kings, "RewardPreviewItems");
            kings.RewardPrefab = rewardItem;
            // The Timer helper sets the timer's event type and uses its own text as the label.
            kings.Timer = Timer(kings, "timer text", EventType.KingsChallenge);
            kings.LetsGoButton = Button(kings, "btn_LetsGo/Btn_LTLE_PrizeBox_LetsGo", kings.OnOkButtonClicked);
            kings.CloseButton = Button(kings, "btn_x/Btn_X", kings.OnCloseClick);

            var ltleMap = Panel<LTLEMapDialog>("LTLEMap");
            var ltleUI = Path<LTLEMapUI>(ltleMap, "LTLELevelScreen");
            Path<Image>(ltleUI, "Image");
            ltleUI.pathway = Path<Animator>(ltleMap, "pathway/LTLE_LevelSelectPathway_10Nodes").gameObject;
            // The two prize boxes are found under differently numbered circles, "prize box circle"
            // and "prize box circle_1".
            ltleUI.prizeBox = Path<Animator>(ltleUI.pathway.transform, "prize box circle/LTLE_PrizeBoxRewardCircle/prize_box").gameObject;
            ltleUI.prizeBox3Star = Path<Animator>(ltleUI.pathway.transform, "prize box circle_1/LTLE_PrizeBoxRewardCircle/prize_box").gameObject;
            // i = 0 gives "level icon", and 1 and 2 give "level icon_1" and "level icon_2", so the
            // map has three button holders.
            ltleUI.levelButtonHolders = Enumerable.Range(0, 3).Select(i => Path<Transform>(ltleUI.pathway.transform, i == 0 ? "level icon" : "level icon_" + i)).ToList();
            var ltleButton = LevelButton<LTLELevelButton>("LTLELevelButton", out var ltleLabel);
            ltleButton.levelLabels = new List<TMPro.TextMeshProUGUI> { ltleLabel };
            ltleButton.stars = Path<SELevelStars>(ltleButton, "yellow stars/LevelStars");
            ltleButton.stars.gameObject.AddComponent<Animator>();
            // The listener is stored as a persistent listener on the button's onClick, so it stays
            // on the prefab rather than being added at runtime.
            UnityEditor.Events.UnityEventTools.AddPersistentListener(ltleButton.GetComponent<Button>().onClick, ltleButton.OnClick);
            ltleUI.prefabLevelButton = Publish(ltleButton);
            ltleUI.HideDuringRewardSequence = new GameObject[0];
            // The map's timer follows the Kings Challenge event, the same type as its
            // announcement.
            Timer(ltleMap, "timer text", EventType.KingsChallenge);
            BackButton(ltleMap, "btn back/Btn_Back_SEGF");

            // Cloudy Climb: its announcement and its map.
            var cloudy = Panel<CloudyClimbAnnouncementDialog>("CloudyClimbAnnouncementPopup");
            // The chained assignment makes all three views share one empty array.
            cloudy.ActiveOnRegularView = cloudy.ActiveOnPerfectedView = cloudy.ActiveOnCompleteView = new GameObject[0];
            cloudy.RewardsRoot = Path<Transform>(cloudy, "RewardPreviewItems");
            cloudy.RewardPrefab = rewardItem;
            cloudy.AnnouncementTargetDescripion = Path<TMPro.TextMeshProUGUI>(cloudy, "EventDescription");
            cloudy.Timer = Timer(cloudy, "timer text", EventType.CloudyClimb);
            cloudy.LetsGoButton = Button(cloudy, "btn_LetsGo/Btn_LTLE_PrizeBox_LetsGo", cloudy.OnOkButtonClicked);
            cloudy.CloseButton = Button(cloudy, "btn_x/Btn_X", cloudy.OnCloseClick);

            var cloudyMap = Panel<CloudyClimbMapDialog>("CloudyClimbMap");
            cloudyMap.MapBackgroundImage = Path<Image>(cloudyMap, "Background");
            var cloudyUI = Path<CloudyClimbMapUI>(cloudyMap, "nodes");
            var cloudyPath = Path<Transform>(cloudyUI, "KOTH_LevelSelect_Pathway");
            // Cloudy Climb uses two holders, "level icon" and "level icon_1".
            cloudyUI.levelButtonHolders = Enumerable.Range(0, 2).Select(i => Path<Transform>(cloudyPath, i == 0 ? "level icon" : "level icon_" + i)).ToList();
            var cloudyButton = LevelButton<CloudyClimbLevelButton>("CloudyClimbLevelButton", out var cloudyLabel);
            cloudyButton.levelLabels = new List<TMPro.TextMeshProUGUI> { cloudyLabel };
            UnityEditor.Events.UnityEventTools.AddPersistentListener(cloudyButton.GetComponent<Button>().onClick, cloudyButton.OnClick);
            cloudyUI.prefabLevelButton = Publish(cloudyButton);
            cloudyUI.HideDuringRewardSequence = new GameObject[0];
            Timer(cloudyMap, "timer text", EventType.CloudyClimb);
            BackButton(cloudyMap, "btn back/Btn_Back_SEGF");

            foreach (var completed in new[] { "LTLECompletedDialog", "CloudyClimbCompletedDialog" })
            {
                var panel = Panel<DialogPanel>(completed);
                var close = Path<DialogButton>(Button(panel, "btn_x/Btn_X"), "");
                // The X's FrameGatedButton click calls the DialogButton's CloseDialog, so each
                // completed dialog closes itself.
                UnityEditor.Events.UnityEventTools.AddPersistentListener(close.GetComponent<FrameGatedButton>().onClick, close.CloseDialog);
            }
            // What a locked event's button shows: the level the event unlocks at (its term's text), X.
            var notReached = Panel<LevelNotReachedDialog>(GameEventButtonMapUI.EventLevelNotReachedDialogName);
            notReached.LevelStringStatic = Path<TMPro.TextMeshProUGUI>(notReached, "LevelStringStatic");
            notReached.LevelStringDynamic = Path<TMPro.TextMeshProUGUI>(notReached, "LevelStringDynamic");
            var closeNotReached = Path<DialogButton>(Button(notReached, "btn_x/Btn_X"), "");
            UnityEditor.Events.UnityEventTools.AddPersistentListener(closeNotReached.GetComponent<FrameGatedButton>().onClick, closeNotReached.CloseDialog);
            // The skinnable events' popups: containers for the popup their skin holds.
            foreach (var container in new[] { "SCCannounceDialog", "SLTLEannounceDialog", "SCCresetProgressPopup" })
            {
                // A UiGenericContainerDialog is made under each name, so each can be shown as a
                // dialog.
                Panel<UiGenericContainerDialog>(container);
            }

            // The skinnable events' skins, in the bundles the events' configs name.
            var gingerbread = Skin<SCCeventData, SCCAnnouncementDialog, SCCMapUI, SCCLevelButton>("event_scc_skin", "Gingerbread", EventType.SkinnableCloudyClimb);
            // The are-you-sure and progress-reset prefabs go into the same bundle, and the
            // returned references point back into it.
            gingerbread.Skin.MyBundledEventAreYouSurePopup = gingerbread.Add("AreYouSure", Blank<SCCAreYouSureDialog>("Gingerbread_AreYouSure"));
            var reset = Blank<SCCProgressResetDialog>("Gingerbread_ProgressReset");
            gingerbread.Skin.MyBundledEventProgressResetPopup = gingerbread.Add("ProgressReset", reset);
            var popup = gingerbread.Popup;
            popup.ActiveOnRegularView = popup.ActiveOnPerfectedView = popup.ActiveOnCompleteView = new GameObject[0];
            popup.RewardsRoot = Path<Transform>(popup, "PopupContents/FlavorImage");
            popup.RewardPrefab = rewardItem;
            popup.AnnouncementTargetDescripion = Path<TMPro.TextMeshProUGUI>(popup, "PopupContents/Description");
            // The description carries the disabled term that the dialog fills in.
            Term(popup.AnnouncementTargetDescripion, "SCC_Description_Progress");
            popup.Timer = Timer(popup, "PopupContents/BGGreen/ScrollBG/Timer", EventType.SkinnableCloudyClimb);
            popup.LetsGoButton = Button(popup, "PopupContents/BGGreen/BgRed/btn_Play On/Btn_CB_PlayOn", popup.OnOkButtonClicked);
            popup.CloseButton = Button(popup, "PopupContents/TitleArea/Btn_X/button_x", popup.OnCloseClick);
            var gingerbreadMap = gingerbread.Map;
            gingerbreadMap.levelButtonHolders = gingerbread.Holders;
            gingerbreadMap.prefabLevelButton = gingerbread.LevelButton;
            // This map has one reward node, the skin's PrizeNode1.
            gingerbreadMap.RewardNodeHolders = new List<RewardUiNode> { gingerbread.Prize };
            gingerbreadMap.HideDuringRewardSequence = new GameObject[0];
            gingerbreadMap.SCCSurfacingPointSignal = gingerbread.Signal;
            // Publish comes after every Add, since it walks the asset dictionary and hands it to
            // the new bundle.
            gingerbread.Publish();

            var sltleSkin = Skin<SLTLEventData, SLTLEAnnouncementDialog, SLTLEMapUI, SLTLELevelButton>("event_sltle_skin", "SLTLE", EventType.SkinnableLimitedTimeLevelEvent);
            var sltlePopup = sltleSkin.Popup;
            // All four fields share one empty array.
            sltlePopup.ActiveOnRegularView = sltlePopup.ActiveOnPerfectedView = sltlePopup.ActiveOnCompleteView = sltlePopup.CloseButtons = new GameObject[0];
            sltlePopup.RewardsRoot = Path<Transform>(sltlePopup, "PopupContents/FlavorImage");
            sltlePopup.RewardPrefab = rewardItem;
            sltlePopup.AnnouncementTargetDescripion = Path<TMPro.TextMeshProUGUI>(sltlePopup, "PopupContents/Description");
            Term(sltlePopup.AnnouncementTargetDescripion, "SLTLE_Description_Progress");
            sltlePopup.Timer = Timer(sltlePopup, "PopupContents/BGGreen/ScrollBG/Timer", EventType.SkinnableLimitedTimeLevelEvent);
            sltlePopup.LetsGoButton = Button(sltlePopup, "PopupContents/BGGreen/BgRed/btn_Play On/Btn_CB_PlayOn", sltlePopup.OnOkButtonClicked);
            sltlePopup.CloseButton = Button(sltlePopup, "PopupContents/TitleArea/Btn_X/button_x", sltlePopup.OnCloseClick);
            var sltleMap = sltleSkin.Map;
            sltleMap.levelButtonHolders = sltleSkin.Holders;
            sltleMap.prefabLevelButton = sltleSkin.LevelButton;
            // The node of the step reward (the config's reward reached at level index 1) and the final one.
            sltleSkin.Prize.UnlockAtReachedLevelIndex = 1;
            sltleMap.RewardNodeHolders = new List<RewardUiNode> { sltleSkin.Prize, Path<RewardUiNode>(sltleMap, "LevelNodes/Prizes/PrizeNode2") };
            sltleMap.HideDuringRewardSequence = new GameObject[0];
            sltleMap.SLTLESurfacingPointSignal = sltleSkin.Signal;
            sltleSkin.Publish();
        }

        /// <summary>
        /// The events' bundled reminders (the skinnable events', which have no schedule of their
        /// own in the code): 2 and 8 hours, 1 and 2 days before the event's end, each a language
        /// term with its time.
        /// </summary>
        static void Notifications()
        {
            // One data asset collects a NotificationCollection per skinnable event.
            var data = ScriptableObject.CreateInstance<BundledNotificationsData>();
            foreach (var (type, id, group, terms) in new[]
            {
                (EventType.SkinnableCloudyClimb, 700, 17, new[] { "LN_CC_1", "LN_CC_2", "LN_CC_3", "LN_CC_4" }),
                (EventType.SkinnableLimitedTimeLevelEvent, 750, 18, new[] { "LN_LTLE_2_HOUR", "LN_LTLE_8_HOUR", "LN_LTLE_24_HOUR", "LN_LTLE_48_HOUR" }),
            })
            {
                var collection = ScriptableObject.CreateInstance<NotificationCollection>();
                collection.EventType = type;
                collection.GroupId = group;
                // Each collection gets four entries. For the skinnable Cloudy Climb, i = 0 gives
                // Id 700, 120 minutes and LN_CC_1, and i = 3 gives Id 703, 2880 minutes and
                // LN_CC_4; the skinnable LTLE gets Ids 750 to 753 in group 18.
                collection.Collection = new[] { 120, 480, 1440, 2880 }.Select((minutes, i) => new NotificationCollection.NotificationData
                {
                    Id = id + i, Minutes = minutes, Group = group, LocKey = terms[i],
                    LocTimeReplaceChars = i < 2 ? "{[HOUR_COUNT]}" : "{[DAY_COUNT]}", DisplayInHours = i < 2, DisplayInDays = i >= 2,
                }).ToList();
                data.Notifications.Add(collection);
            }
            // The data is bundled under the reference's bundle name, and Create later passes that
            // same reference to LimitedTimeEventAssistant.
            Bundle(notifications.AssetBundleName, "assets/events/EventNotifications.asset", data);
        }

        /// <summary>The objects in the Game scene.</summary>
        static void Create()
        {
            // FindObjectOfType returns null when no such object is active, and the next line would
            // then throw.
            var events = Object.FindObjectOfType<LimitedTimeEventAssistant>();
            events.EventNotificationsDataAssetRef = notifications;
            foreach (var type in types)
            {
                events.AddGeneralEventData(type, ScriptableObject.CreateInstance<GeneralGameEventData>());
            }
            events.SCCState = scc;
            events.SLTLEState = sltle;

            // The event-map states, their transitions, handed to SessionAssistant.
            var machine = Object.FindObjectOfType<FiniteStateMachine>();
            // The states have to be in the machine's list as well as in the links made below.
            machine.States.AddRange(new State[] { scc, sltle, ltle });
            // Each skinnable state gets four links. The main map and level gameplay each lead into
            // the state, with TransitionTo set to its progression. The state leads back to
            // gameplay through a plain loading screen and to the main map through
            // OPEToMainMapTransition.
            foreach (var (state, progression) in new (State, ProgressionType)[] { (scc, ProgressionType.SkinnableCloudyClimb), (sltle, ProgressionType.SkinnableLimitedTimeLevelEvent) })
            {
                var toEvent = ScriptableObject.CreateInstance<LoadingScreenTransitionFromMainMapToOPE>();
                toEvent.TransitionTo = progression;
                Link(machine, mainMap, state, toEvent);
                var fromLevel = ScriptableObject.CreateInstance<LoadingScreenTransitionProgressionSet>();
                fromLevel.TransitionTo = progression;
                Link(machine, levelGameplay, state, fromLevel);
                Link(machine, state, levelGameplay, ScriptableObject.CreateInstance<LoadingScreenTransition>());
                Link(machine, state, mainMap, ScriptableObject.CreateInstance<OPEToMainMapTransition>());
            }
            // One transition instance, set to CloudyClimb, serves both links into ltle.
            var toCloudy = ScriptableObject.CreateInstance<LoadingScreenTransitionProgressionSet>();
            toCloudy.TransitionTo = ProgressionType.CloudyClimb;
            Link(machine, mainMap, ltle, toCloudy);
            Link(machine, levelGameplay, ltle, toCloudy);
            Link(machine, ltle, levelGameplay, ScriptableObject.CreateInstance<LoadingScreenTransition>());
            Link(machine, ltle, mainMap, ScriptableObject.CreateInstance<OPEToMainMapTransition>());
            var session = Object.FindObjectOfType<SessionAssistant>();
            session.SkinnableCloudyClimbState = scc;
            session.SkinnableLimitedTimeEventState = sltle;
            session.LimitedTimeEventState = ltle;

            // The events' map helpers: the Kings Challenge's and Cloudy Climb's chests.
            Add<LTLE>("LTLE");
            Add<CloudyClimb>("CloudyClimb");

            // Popup dialogs list the three over-map panels as IgnorePanels, while the map dialogs
            // name only their own panel.
            var ui = Object.FindObjectOfType<UIAssistant>();
            foreach (var name in popups)
            {
                ui.Dialogs.Add(new Dialog { Name = name, Panels = { name }, IgnorePanels = overMap.ToList() });
            }
            ui.Dialogs.Add(new Dialog { Name = "LTLEMap", Panels = { "LTLEMap" } });
            ui.Dialogs.Add(new Dialog { Name = "CloudyClimbMap", Panels = { "CloudyClimbMap" } });
        }

        /// <summary>
        /// The host's part as the player: the events' announcements the map shows (at launch,
        /// after a level) are closed with their X.
        /// </summary>
        internal static void PlayAsHost()
        {
            // The handler only starts a coroutine, so the click happens after Close's one-second
            // wait. The skinnable popups and the older announcements keep their X at different
            // paths.
            UIAssistant.onShowDialog += name =>
            {
                if (name == "SCCannounceDialog" || name == "SLTLEannounceDialog") CharmKing.Instance.StartCoroutine(Close(name, "PopupContents/TitleArea/Btn_X/button_x"));
                if (name == "LTLEAnnouncementPopup" || name == "CloudyClimbAnnouncementPopup") CharmKing.Instance.StartCoroutine(Close(name, "btn_x/Btn_X"));
            };
        }

        /// <summary>
        /// The term of an announcement's description, held by its Localize, which the dialog reads
        /// and fills with the event's level count; the component itself is off, so that it does not
        /// put the unfilled term back when the popup shows.
        /// </summary>
        static void Term(TMPro.TextMeshProUGUI description, string term)
        {
            // Leaving the component disabled keeps it from writing the unfilled term back over the
            // text.
            var localize = description.gameObject.AddComponent<I2.Loc.Localize>();
            localize.mTerm = term;
            localize.enabled = false;
        }

        static System.Collections.IEnumerator Close(string dialog, string path)
        {
            yield return new WaitForSeconds(1f);
            // The match uses the path's last segment and that object's parent name. "btn_x/Btn_X"
            // finds an object named Btn_X whose parent is btn_x, and the longer path finds
            // button_x under Btn_X. GameObject.Find returns only an active object, and any miss
            // ends the coroutine without a click.
            var close = GameObject.Find(dialog)?.GetComponentsInChildren<Transform>().FirstOrDefault(found => found.name == path.Split('/').Last() && found.parent.name == path.Split('/').Reverse().Skip(1).First());
            if (close == null) yield break;
            System.Console.WriteLine("host: the player closes " + dialog);
            foreach (var handler in close.GetComponents<UnityEngine.EventSystems.IPointerClickHandler>())
            {
                // Every click handler on the X receives a synthetic left-button event with no
                // EventSystem.
                handler.OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null) { button = UnityEngine.EventSystems.PointerEventData.InputButton.Left });
            }
        }

        static T State<T>(string name) where T : State
        {
            var state = ScriptableObject.CreateInstance<T>();
            state.name = name;
            state.Data.Message = "GameFlow." + name;
            return state;
        }

        /// <summary>
        /// Transitions are appended, so a pair linked twice gets two entries.
        /// </summary>
        static void Link(FiniteStateMachine machine, State from, State to, CoroutineTransition transition)
        {
            machine.Transitions.Add(new FiniteStateMachine.TransitionLink { From = from, To = to, Transition = transition });
        }

        /// <summary>The map's EventButtons in the MapUI prefab (made when missing), with MapUIEventButtons.</summary>
        static MapUIEventButtons EventButtons()
        {
            // The MapUI prefab is read from the ui_map bundle in streaming assets. Unload(false)
            // drops the bundle but leaves the loaded MapUI usable, so the buttons added to it stay
            // with it.
            var bundle = AssetBundle.LoadFromFile(System.IO.Path.Combine(AssetBundles.AssetBundleManager.GetStreamingAssetsPath(), "ui_map"));
            var map = bundle.LoadAsset<GameObject>("MapUI").transform;
            bundle.Unload(false);
            return Path<MapUIEventButtons>(map, "EventButtons");
        }

        /// <summary>An event's button in EventButtons.</summary>
        static T MapButton<T>(Component buttons, string name, EventType type) where T : GameEventButtonBase
        {
            // Each event button gets a DialogButton and the event's script, and its TimerText
            // child becomes the event's timer.
            var button = Path<FrameGatedButton>(buttons, name);
            button.gameObject.AddComponent<DialogButton>();
            var script = button.gameObject.AddComponent<T>();
            script.EventType = type;
            Timer(button, "TimerText", type);
            return script;
        }

        /// <summary>An event's timer, its own text.</summary>
        static EventTimer Timer(Component parent, string path, EventType type)
        {
            var timer = Path<EventTimer>(parent, path);
            timer.EventType = type;
            timer.timerLabel = Path<TMPro.TextMeshProUGUI>(timer, "");
            return timer;
        }

        /// <summary>A map screen's back button: back to the map (the map state's request, as the map's buttons send it).</summary>
        static void BackButton(Component parent, string path)
        {
            var broadcaster = Path<MessengerBroadcaster>(Button(parent, path), "");
            // A click broadcasts the main map's state request message, the same string the map's
            // own buttons send.
            UnityEditor.Events.UnityEventTools.AddStringPersistentListener(broadcaster.GetComponent<FrameGatedButton>().onClick, broadcaster.Broadcast, "MessengerEvents.MainMapStateOnMapStateRequest");
        }

        /// <summary>A level button prefab: its animator, button and level label.</summary>
        static T LevelButton<T>(string name, out TMPro.TextMeshProUGUI label) where T : Component
        {
            var button = Blank<Button>(name);
            button.gameObject.AddComponent<Animator>();
            // The label sits under the child "CCLabelBMFontv2".
            label = Path<TMPro.TextMeshProUGUI>(button, "CCLabelBMFontv2");
            // The specific button script is added last, after the Animator and label already
            // exist.
            return button.gameObject.AddComponent<T>();
        }

        /// <summary>
        /// A skinnable event's skin bundle: its data (SkinnedEventData) and the prefabs it names:
        /// the map button, the announcement, the map canvas (its map UI with the level nodes and a
        /// prize node, its surfacing point, the top bar with back and timer), the prize node.
        /// </summary>
        sealed class SkinBundle<TData, TPopup, TMap, TButton> where TData : SLTLEventData where TPopup : Component where TMap : Component where TButton : Component
        {
            public string Name;
            public TData Skin;
            public TPopup Popup;
            public TMap Map;
            public List<Transform> Holders;
            public GameObject LevelButton;
            public RewardUiNode Prize;
            public FlowSignalComponent Signal;
            /// <summary>
            /// Assets maps each asset name in the bundle to its object. A repeated name overwrites,
            /// and Publish later adds the skin data under "SkinnedEventData".
            /// </summary>
            public readonly Dictionary<string, Object> Assets = new Dictionary<string, Object>();

            public AssetByGuidBundleReference Add(string asset, Component prefab)
            {
                // The dictionary stores the prefab's GameObject, and the returned reference names
                // this bundle, the given asset name and GameObject as its type.
                Assets[asset] = prefab.gameObject;
                return new AssetByGuidBundleReference { AssetBundleName = Name, AssetName = asset, AssetType = typeof(GameObject) };
            }

            public void Publish()
            {
                // Only GameObject entries are published; the skin data is added after this loop.
                foreach (var prefab in Assets.Values.OfType<GameObject>())
                {
                    ProgressionScene.Publish(prefab.transform);
                }
                Assets["SkinnedEventData"] = Skin;
                // The bundle is registered under its name, with the name's UTF-8 bytes passed
                // along as its data.
                UnityEngine.StandIn.Player.RegisterAssetBundle(Name, System.Text.Encoding.UTF8.GetBytes(Name), new AssetBundle(Assets) { name = Name });
            }
        }

        static SkinBundle<TData, TPopup, TMap, TButton> Skin<TData, TPopup, TMap, TButton>(string bundle, string skin, EventType type) where TData : SLTLEventData where TPopup : Component where TMap : Component where TButton : Component
        {
            var result = new SkinBundle<TData, TPopup, TMap, TButton> { Name = bundle, Skin = ScriptableObject.CreateInstance<TData>() };
            result.Skin.SoundBank = new AudioAssistant.SoundBank();
            result.Skin.MyBundledButtonPrefab = result.Add("MapButton", Blank<Button>(skin + "MapButton"));
            result.Popup = Blank<TPopup>(skin + "_Announcement");
            result.Skin.MyBundledEventAnnouncePopup = result.Add("Announcement", result.Popup);
            result.Skin.MyBundledMapPrizeNode = result.Add("PrizeNode", Blank<Animator>(skin + "PrizeNode"));

            var canvas = Blank<Canvas>(skin + "Canvas");
            result.Map = Path<TMap>(canvas, "EventMap");
            Path<Image>(result.Map, "Backdrop");
            // Range(1, 2) yields NodeIcon1 and NodeIcon2, the skin map's two level holders.
            result.Holders = Enumerable.Range(1, 2).Select(i => Path<Transform>(result.Map, "LevelNodes/Nodes/NodeIcon" + i)).ToList();
            result.Prize = Path<RewardUiNode>(result.Map, "LevelNodes/Prizes/PrizeNode1");
            var node = LevelButton<TButton>(skin + "Node", out var label);
            Set(node, "levelLabels", new List<TMPro.TextMeshProUGUI> { label });
            Path<Transform>(node, "ActiveNode");
            // Only an SLTLE button gets its private animator and button fields set by name, plus
            // stars; an SCC button only gets its click listener.
            if (node is SLTLELevelButton sltleNode)
            {
                Set(sltleNode, "animator", node.GetComponent<Animator>());
                Set(sltleNode, "_myButton", node.GetComponent<Button>());
                sltleNode.stars = Path<SELevelStars>(node, "Stars");
                sltleNode.stars.gameObject.AddComponent<Animator>();
                UnityEditor.Events.UnityEventTools.AddPersistentListener(node.GetComponent<Button>().onClick, sltleNode.OnClick);
            }
            else if (node is SCCLevelButton sccNode)
            {
                UnityEditor.Events.UnityEventTools.AddPersistentListener(node.GetComponent<Button>().onClick, sccNode.OnClick);
            }
            result.LevelButton = ProgressionScene.Publish(node);
            var signal = Path<FlowSignalComponent>(canvas, "SurfacingPoint");
            var surfacing = ScriptableObject.CreateInstance<SharedCore.ScriptableObjectSignal>();
            surfacing.name = skin + "SurfacingPoint";
            Set(signal, "_signal", surfacing);
            // The surfacing point pauses and resumes the main map's sequence through the main map
            // state's own signals.
            Set(signal, "RequestPauseInSequenceSignal", mainMap.SurfacingPointPauseSignal);
            Set(signal, "RequestResumeSequenceSignal", mainMap.SurfacingPointResumeSignal);
            result.Signal = signal;

            // The skin's top bar (in the bars' container while the map shows): back to the map, the timer.
            var top = Blank<TopUi>(skin + "opUI");
            // A RectTransform is added to the top bar object.
            top.gameObject.AddComponent<RectTransform>();
            var back = Button(top, "BackButton", top.OnBackToMapButton);
            Timer(top, "EventTimer/TimerText", type);
            // The canvas's TopUI child holds the published top bar as its prefab.
            Path<MyTopUi>(canvas, "TopUI").MyTopUiPrefab = ProgressionScene.Publish(top);
            // The canvas goes into the bundle last, after its map, nodes, signal and top bar are
            // all set up.
            result.Skin.MyBundledEventCanvas = result.Add("Canvas", canvas);
            return result;
        }
    }
}
