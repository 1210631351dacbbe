using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using static Host.GameStart;

namespace Host
{
    /// <summary>
    /// What the "Game" scene holds around a level's play: the start dialog with its Play and X
    /// buttons, pre-game boost tiles and the level's targets, the challenge dialog the level opens with, and the first
    /// try multiplier's tutorial (art is a blank placeholder).
    /// </summary>
    internal static class PlayScene
    {
        /// <summary>The area's part: its assets, and its objects in the Game scene.</summary>
        internal static void Build()
        {
            CreateAssets();
            InGameScene(Create);
        }

        static void CreateAssets()
        {
            // The start dialog: X closes it, Play starts the level (or asks for lives), and the
            // tiles put the pre-game boosts into the bag.
            var start = Panel<StartLevelDialog>("StartLevel");
            var close = Button(start, "Btn_X");
            start.ButtonX = close;
            Click(close, close.gameObject.AddComponent<DialogButton>().CloseDialog);
            Click(close, start.OnXPressed);
            var play = Button(start, "btn play/Btn_Play");
            start.ButtonPlay = play;
            Click(play, play.gameObject.AddComponent<StarLevelButton>().OnClick);
            start.rewardDialogueBoosts = new System.Collections.Generic.List<Boost.Type>();
            Tile(start, "btn_PreGameBoost_Slot1/Btn_PreGameBoost_3Moves", Boost.Type.PGB3Moves);
            Tile(start, "btn_PreGameBoost_Slot2/Btn_PreGameBoost_EnchanterWand", Boost.Type.PGBMagicWand);
            Tile(start, "btn_PreGameBoost_Slot3/Btn_PreGameBoost_ArrowVolley", Boost.Type.PGBArrowVolley);
            Targets(start, "Targets", "Target{0}/Target{0}");

            // The challenge dialog that opens the level: Go closes it and the level begins.
            var challenge = Panel<ChallengeDetailsDialog>("ChallengeDetails");
            var go = Button(challenge, "LayoutObject/MainPopup/btn go/Btn_Go");
            var goButton = go.gameObject.AddComponent<DialogButton>();
            Set(challenge, "GoButton", goButton);
            Click(go, challenge.OnGoButtonClick);

            BoardItems();
            FieldTopUi();
            EndDialogs();
            Storm();

            // The first try multiplier's tutorial, which the map shows once it is unlocked: its
            // button closes it.
            var firstTry = Panel<DialogPanel>("FirstTry_FTUE");
            var gotIt = Button(firstTry, "btn ok/Btn_Ok");
            Click(gotIt, gotIt.gameObject.AddComponent<DialogButton>().CloseCurrentDialog);
        }

        /// <summary>The board items a pre-game boost or an in-game booster is, by the names ContentAssistant hands them out under.</summary>
        static readonly System.Collections.Generic.List<string> boardItems = new System.Collections.Generic.List<string>();

        static T BoardItem<T>(string name) where T : Component
        {
            boardItems.Add("Board/" + name);
            return Prefab<T>("Board/" + name);
        }

        /// <summary>A blank effect prefab in Resources/Effects with the component.</summary>
        static GameObject Effect<T>(string name) where T : Component => Prefab<T>("Effects/" + name).gameObject;

        /// <summary>
        /// The pre-game boosts (named by their item ids, as the start dialog's bag holds them) and
        /// the in-game boosters' logic (named as the booster buttons' logic content), with their
        /// effects; the charm bomb booster's powerup piece, in each colour.
        /// </summary>
        static void BoardItems()
        {
            var arrow = Effect<Animator>("Arrow");
            var overlay = Effect<SpriteRenderer>("SlotOverlay");
            BoardItem<PGB3Moves>("pgb_3moves").prefabEffect = Effect<Animator>("3MovesEffect");
            var wand = BoardItem<PGBMagicWand>("pgb_magic_wand");
            wand.prefabEffect = Effect<Animator>("MagicWandEffect");
            wand.prefabSlotOverlay = overlay;
            BoardItem<PGBArrowVolley>("pgb_arrow_volley").arrowPrefab = arrow;
            BoardItem<IGBArrowLogic>("IGBArrow").arrowPrefab = arrow;
            BoardItem<IGBSuperVolleyLogic>("IGBSuperVolley").arrowPrefab = arrow;
            BoardItem<IGBCharmBomb>("IGBCharmBomb");
            BoardItem<IGBSuperCharmStarLogic>("IGBSuperCharmStar");

            var spawn = Effect<Transform>("CharmBombSpawn");
            Node(spawn.transform, "bomb");
            Node(spawn.transform, "GAME PIECE");
            var streak = Effect<Transform>("CharmBombStreak");
            Node(streak.transform, "ColorBomb_streak/sprite").gameObject.AddComponent<SpriteRenderer>();
            var bombVisual = Effect<Animator>("CharmBombVisual");
            for (int id = 0; id < Chip.chipTypes.Length; id++)
            {
                var bomb = BoardItem<Chip>("CharmBomb" + Chip.chipTypes[id]);
                bomb.id = id;
                var charmBomb = bomb.gameObject.AddComponent<CharmBomb>();
                charmBomb.bombPrefab = bombVisual;
                charmBomb.spawnEffect = spawn;
                charmBomb.streakEffect = streak;
                charmBomb.destroyEffect = Effect<Transform>("CharmBombDestroy");
                // A piece as the board's simple pieces are (after the bomb, its logic): its
                // SimpleChip and its "piece" visual, which the bomb's streaks reach.
                bomb.gameObject.AddComponent<SimpleChip>();
                new GameObject("piece").transform.SetParent(bomb.transform, false);
            }
        }

        /// <summary>
        /// The field's top bar: the moves counter, the pause button, the booster buttons (each
        /// shown from its unlock level) over their overlay, and the storm meter.
        /// </summary>
        static void FieldTopUi()
        {
            var field = Resources.Load<GameObject>("LazyLoadUI/FieldLazyPrefab").transform;
            var top = Node(field, "top ui/Gamescreen_TopUi").gameObject.AddComponent<FieldUI>();
            var moves = Node(top, "moves").gameObject.AddComponent<MovesArea>();
            moves.gameObject.AddComponent<Animator>();
            moves.useController = true;
            moves.movesCount = Node(moves, "MovesCount").gameObject.AddComponent<TMPro.TextMeshProUGUI>();
            var pause = Button(top, "btn pause/Btn_Pause");
            UnityEditor.Events.UnityEventTools.AddStringPersistentListener(pause.onClick, pause.gameObject.AddComponent<DialogButton>().ShowDialog, "PausedDialog");

            top.boostOverlay = Node(top, "Boosts/BoostOverlay").gameObject.AddComponent<CanvasGroup>();
            top.boostOverlay.gameObject.SetActive(false);
            top.boostButtonArrow = Booster(top, "Btn_Boost_Arrow", Boost.Type.IGBArrow, "IGBArrow");
            top.boostButtonCharmBomb = Booster(top, "Btn_Boost_CharmBomb", Boost.Type.IGBCharmBomb, "IGBCharmBomb");
            top.boostButtonSuperVolley = Booster(top, "Btn_Boost_SuperVolley", Boost.Type.IGBSuperVolley, "IGBSuperVolley");
            top.boostButtonSuperCharmStar = Booster(top, "Btn_Boost_SuperCharmStar", Boost.Type.IGBSuperCharmStar, "IGBSuperCharmStar");

            var meter = Node(top, "storm meter").gameObject.AddComponent<ClaudeStormyAbilityMeterUI>();
            meter.Meter = Node(meter, "Meter").gameObject.AddComponent<UnityEngine.UI.Scrollbar>();
            meter.MeterLabel = Node(meter, "Label").gameObject.AddComponent<TMPro.TextMeshProUGUI>();
        }

        /// <summary>A booster button: it creates the booster's logic (logic) for the item it spends, and shows how many the player holds.</summary>
        static GameObject Booster(Component top, string name, Boost.Type type, string logic)
        {
            var button = Button(top, "Boosts/" + name).gameObject.AddComponent<BoosterButton>();
            button.boosterItemId = Boost.GetID(type);
            button.logic_content = logic;
            var label = Node(button, "CCLabelBMFontv2").gameObject;
            label.AddComponent<TMPro.TextMeshProUGUI>();
            var counter = label.AddComponent<ItemCounter>();
            counter.itemType = ItemCounter.ItemType.Boost;
            counter.boostType = type;
            return button.gameObject;
        }

        /// <summary>
        /// The end dialogs' buttons beside the ones the level's part gives them: out of moves buys
        /// five moves for gold (or asks for gold), the failed dialog replays the level.
        /// </summary>
        static void EndDialogs()
        {
            var outOfMoves = Resources.Load<GameObject>("LazyLoadUI/OutOfMovesDialogLazyPrefab").AddComponent<BuyMovesDialog>();
            outOfMoves.priceLabel = Node(outOfMoves, "ICONS_GROUP/Btn_PlayOn/Price").gameObject.AddComponent<TMPro.TextMeshProUGUI>();
            Click(Button(outOfMoves, "ICONS_GROUP/Btn_PlayOn"), outOfMoves.OnBuy);
            var failed = Resources.Load<GameObject>("LazyLoadUI/End_FailedLazyPrefab").transform;
            var replay = Button(failed, "btn replay/Btn_Replay");
            Click(replay, replay.gameObject.AddComponent<DialogButton>().SessionRestart);
            // The failed level's targets, each with its pass/fail icon (its animator told whether the target was reached).
            Targets(failed, "CCBFile/TargetsPassFail", "Target{0}").targetPassFailIcons = new[] { "", "_1", "_2", "_3" }
                .Select(n => Node(failed, "CCBFile/TargetsPassFail/CCBFile" + n + "/Pass_Fail_Icons").gameObject.AddComponent<Animator>().gameObject).ToList();

            // The pause dialog: resume, quit (the level is lost), options.
            var paused = Panel<PausedDialog>("Paused");
            Click(Button(paused, "btn resume/Btn_Resume"), paused.OnResumeButtonClick);
            Click(Button(paused, "btn quit/Btn_Quit"), paused.OnQuitButtonClick);
            Click(Button(paused, "btn options/Btn_Options"), paused.OnSettingsButtonClick);
            // Asked on quit while an event has points at stake: its icons, play on, or quit.
            var sure = Panel<ChallengeAreYouSureDialog>(ChallengeAreYouSureDialog.AreYouSureDialogName);
            var icon = ProgressionScene.Blank<AreYouSureIconObject>("AreYouSureIcon");
            Set(icon, "IconSprite", ProgressionScene.Path<UnityEngine.UI.Image>(icon, "Icon"));
            Set(icon, "Counter", ProgressionScene.Path<TMPro.TextMeshProUGUI>(icon, "Counter"));
            Set(icon, "EventNameLabel", ProgressionScene.Path<TMPro.TextMeshProUGUI>(icon, "EventName"));
            Set(sure, "_areYouSureIconPrefab", ProgressionScene.Publish(icon));
            Set(sure, "_areYouSureIconGridParent", ProgressionScene.Path<Transform>(sure, "Icons"));
            Set(sure, "_layoutRectTransforms", new RectTransform[0]);
            Click(Button(sure, "btn play/Btn_Play"), sure.OnPlayOnClick);
            Click(Button(sure, "btn quit/Btn_Quit"), sure.OnCloseClick);
        }

        static GameObject storm, slotOverlay;

        /// <summary>
        /// The super storm that strikes when its charges are full: its prefab (the storm with its
        /// lightning backdrop, StormMode's flashes and light) and the enchant overlay.
        /// </summary>
        static void Storm()
        {
            var superStorm = Prefab<SuperStorm>("Effects/SuperStorm");
            superStorm.gameObject.AddComponent<DigitalRuby.ThunderAndLightning.LightningBoltScript>();
            superStorm.LightningNodes = new[] { Node(superStorm, "LightningNode") };
            superStorm.ClaudeNode = Node(superStorm, "ClaudeNode");
            var backdrop = Node(superStorm, "StormBackdrop").gameObject.AddComponent<StormMode>();
            backdrop.MyLight = backdrop.gameObject.AddComponent<Light>();
            var flash = Node(backdrop, "Lightning").gameObject;
            flash.SetActive(false);
            backdrop.flashObjects = new[] { flash };
            storm = superStorm.gameObject;
            slotOverlay = Effect<SpriteRenderer>("EnchantSlotOverlay");
        }

        /// <summary>A pre-game boost tile under PreGameBoosts, with its check mark.</summary>
        static void Tile(Component start, string path, Boost.Type type)
        {
            var tile = Button(start, "PreGameBoosts/" + path).gameObject.AddComponent<PreGameBoostButton>();
            tile.boostType = type;
            tile.checkmark = Node(tile, "pgb_tile_checkmark").gameObject;
        }

        /// <summary>
        /// A level's targets at path under the dialog (TargetArea, whose animator's "N Targets" state
        /// shows the first N): the four targets' icons at image ({0} the target's number), blank
        /// until the level's targets set them; no pass/fail icons.
        /// </summary>
        static TargetArea Targets(Component dialog, string path, string image)
        {
            var area = Node(dialog, path).gameObject.AddComponent<TargetArea>();
            area.gameObject.AddComponent<Animator>();
            area.targetImages = Enumerable.Range(1, 4).Select(i => Node(area, string.Format(image, i)).gameObject.AddComponent<UnityEngine.UI.Image>()).ToList();
            area.targetPassFailIcons = new System.Collections.Generic.List<GameObject>();
            return area;
        }

        /// <summary>A dialog panel in Resources/LazyLoadUI with the component.</summary>
        static T Panel<T>(string name) where T : Component
        {
            var panel = Prefab<T>("LazyLoadUI/" + name + "LazyPrefab", false);
            if (!panel.GetComponent<DialogPanel>()) panel.gameObject.AddComponent<DialogPanel>();
            return panel;
        }

        /// <summary>The object at path under parent ("a/b/c"), made as needed.</summary>
        internal static Transform Node(Component parent, string path)
        {
            var at = parent.transform;
            foreach (var name in path.Split('/'))
            {
                var child = at.Find(name);
                if (child == null)
                {
                    child = new GameObject(name).transform;
                    child.SetParent(at, false);
                }
                at = child;
            }
            return at;
        }

        /// <summary>A button (FrameGatedButton) at path under parent.</summary>
        internal static FrameGatedButton Button(Component parent, string path)
        {
            return Node(parent, path).gameObject.AddComponent<FrameGatedButton>();
        }

        /// <summary>A call of the button's On Click, as the editor sets it.</summary>
        internal static void Click(FrameGatedButton button, UnityAction call)
        {
            UnityEditor.Events.UnityEventTools.AddPersistentListener(button.onClick, call);
        }

        /// <summary>The dialogs in the Game scene: the start dialog shows over the map and its bars, the challenge dialog over the field.</summary>
        static void Create()
        {
            var ui = UnityEngine.Object.FindObjectOfType<UIAssistant>();
            ui.Dialogs.Add(new Dialog { Name = "StartLevelDialog", Panels = { "StartLevel" }, IgnorePanels = { "MapUI", "MainMenuTopBar", "MainMenuBottomBar" } });
            // The challenge dialog loads when the level shows it and goes when it closes: the level
            // waits for it to be shown, which it hears of only once the panel has loaded.
            ui.Dialogs.Add(new Dialog { Name = "PausedDialog", Panels = { "Paused" }, IgnorePanels = { "Field" } });
            ui.Dialogs.Add(new Dialog { Name = ChallengeAreYouSureDialog.AreYouSureDialogName, Panels = { ChallengeAreYouSureDialog.AreYouSureDialogName }, IgnorePanels = { "Field" } });
            var content = UnityEngine.Object.FindObjectOfType<ContentAssistant>();
            boardItems.ForEach(item => content.ResourceItems.Add(new ContentAssistant.ContentAssistantItem(item, "Board")));
            UnityEngine.Object.FindObjectOfType<SessionAssistant>().chipInfos.Add(new SessionAssistant.ChipInfo { name = "CharmBomb", contentName = "CharmBomb" });

            // The managers a level looks up: the storm's, the buffs' and the first try's.
            var superStorm = Add<SuperStormAssistant>("SuperStormAssistant");
            superStorm.StormUiPrefabForTest = storm;
            superStorm.PrefabEnchantSlotOverlay = slotOverlay;
            superStorm.GameCam = UnityEngine.Object.FindObjectOfType<GameCamera>().GetComponent<Camera>();
            superStorm.UiParentContainer = superStorm.transform;
            Add<BuffAssistant>("BuffAssistant");
            Add<FirstTryMultiplierAssistant>("FirstTryMultiplierAssistant");
            ui.Dialogs.Add(new Dialog { Name = "FirstTry_FTUE", Panels = { "FirstTry_FTUE" }, IgnorePanels = { "MapUI", "MainMenuTopBar", "MainMenuBottomBar" } });
            ui.Dialogs.Add(new Dialog { Name = ChallengeDetailsDialog.DetailsDialogName, Panels = { "ChallengeDetails" }, IgnorePanels = { "Field" }, LoadingType = UIAssistant.LoadingType.MANUAL, UnloadType = UIAssistant.UnloadBehaviour.ON });
        }
    }
}
