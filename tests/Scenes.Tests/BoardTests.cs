using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using SyleRex.TG;
using SyleRex.UITestTools;
using TMPro;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using Assert = Xunit.Assert;
using Swipe = SyleRex.UITestTools.Interact.SwipeCellClass.SwipeDirection;

namespace Game.Tests
{
    /// <summary>
    /// Playing a level (J04) from its start with pre-game boosts (J03) to its end (J06), with
    /// in-game boosters (J05): level 1 comes from the TG config (the server stand-in's zipped
    /// plist) through Level, FieldAssistant builds its board from the chip prefabs, and
    /// SessionAssistant's game routine takes the swap that ControlAssistant hands it (the game's
    /// scripted swipe, TestControllAssistance). The "Game" scene's objects are those the board
    /// needs; its art is blank.
    /// </summary>
    [Collection("Unity stand-in")]
    public class BoardTests : IDisposable
    {
        private readonly List<string> _exceptions = new List<string>();

        public BoardTests()
        {
            Player.Reset();
            _ = SdkSession.Shared;
            Assert.True(SdkSession.RunUntil(() => TGConfig.CheckConfigUpdates() || TGConfig.TryGetNode("levels.core_path.region_1", out _)), "The config was not applied");
            Application.logMessageReceived += OnLog;
            SessionAssistant.UseSeededRandom = true;
            Level.showChallengeDialog = Level.showTutorial = false;
            CreateGameScene();
        }

        public void Dispose()
        {
            Application.logMessageReceived -= OnLog;
            SessionAssistant.UseSeededRandom = false;
            Level.showChallengeDialog = Level.showTutorial = true;
            PreGameBoostButton.bag.Clear();
            SdkSession.Settle();
            Player.Reset();
        }

        private void OnLog(string message, string stackTrace, LogType type)
        {
            if (type == LogType.Exception) _exceptions.Add(message);
        }

        private static GameObject Prefab(string path, params Type[] components)
        {
            var prefab = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
            prefab.SetActive(false);
            foreach (var component in components) prefab.AddComponent(component);
            Player.RegisterResource(path, prefab);
            prefab.SetActive(true);
            return prefab;
        }

        private static void CreateGameScene()
        {
            // The board's prefabs, which ContentAssistant loads from Resources by category.
            var content = new List<ContentAssistant.ContentAssistantItem> { new ContentAssistant.ContentAssistantItem("Board/SlotEmpty", "Board") };
            Prefab("Board/SlotEmpty", typeof(Slot), typeof(SlotGravity));
            for (int id = 0; id < Chip.chipTypes.Length; id++)
            {
                var chip = Prefab("Board/SimpleChip" + Chip.chipTypes[id], typeof(Chip), typeof(SimpleChip));
                chip.GetComponent<Chip>().id = id;
                if (id < Match3Editor.CharmKingLevel.StandardPieceNames.Count) chip.AddComponent<CollectableChip>().type = (CollectionType)id;
                new GameObject("piece").transform.SetParent(chip.transform, false);
                content.Add(new ContentAssistant.ContentAssistantItem("Board/SimpleChip" + Chip.chipTypes[id], "Board"));
            }
            var border = Prefab("Board/Border", typeof(SpriteRenderer));
            // The +3 moves pre-game boost, with its flying effect.
            Prefab("Board/pgb_3moves", typeof(PGB3Moves)).GetComponent<PGB3Moves>().prefabEffect = Prefab("Board/3MovesEffect", typeof(Animator));
            content.Add(new ContentAssistant.ContentAssistantItem("Board/pgb_3moves", "Board"));
            // The arrow in-game booster's logic, which its button creates.
            Prefab("Board/IGBArrow", typeof(IGBArrowLogic)).GetComponent<IGBArrowLogic>().arrowPrefab = Prefab("Board/Arrow", typeof(Animator));
            content.Add(new ContentAssistant.ContentAssistantItem("Board/IGBArrow", "Board"));

            var game = new GameObject("Game");
            game.SetActive(false);
            game.AddComponent<AssetBundles.AssetBundleManager>();
            var contentAssistant = game.AddComponent<ContentAssistant>();
            contentAssistant.ResourceItems = content;
            var rewardIcons = game.AddComponent<ContentRewardIcons>();
            rewardIcons.rewardIconsAssetBundle = new AssetByGuidBundleReference { AssetBundleName = "ui_common", AssetName = "rewardicons", AssetType = typeof(RewardIconDataMap) };
            typeof(ContentAssistant).GetField("RewardIcons", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(contentAssistant, rewardIcons);
            var field = game.AddComponent<FieldAssistant>();
            field.GameBoardResourceCategories = new[] { "Board" };
            foreach (var art in typeof(FieldAssistant).GetFields().Where(f => f.FieldType == typeof(GameObject)))
                art.SetValue(field, border);
            game.AddComponent<SessionAssistant>().chipInfos.Add(new SessionAssistant.ChipInfo { name = LevelLayoutParser.SimpleChip, contentName = LevelLayoutParser.SimpleChip });
            // The SDK is logged in by SdkSession (one TGApi.Init per process): ApiManager's own
            // start stays off and it holds a new player's data.
            var api = game.AddComponent<ApiManager>();
            api.enabled = false;
            api.UserData = new UserData();
            game.AddComponent<JALDATIX.Config>();
            foreach (var manager in new[] { typeof(ProjectParameters), typeof(Level), typeof(RegionManager), typeof(ControlAssistant), typeof(CharmKing), typeof(AudioAssistant), typeof(GraphicsHelper), typeof(ChallengeEventAssistant), typeof(SessionsDaysPlanningTracking), typeof(AnalyticsAssistant), typeof(DataAssistant), typeof(LimitedTimeEventAssistant), typeof(TalesManager), typeof(BadgerAssistant), typeof(CherryTree) })
                game.AddComponent(manager);
            game.SetActive(true);

            // The UI canvas, UIAssistant and the level's end dialogs (blank panels in
            // Resources/LazyLoadUI); the success banner comes from the common UI bundle.
            new GameObject("UI", typeof(Canvas)).tag = "UI";
            var banner = new GameObject("GameSuccessBanner", typeof(RectTransform));
            banner.SetActive(false);
            Player.RegisterAssetBundle(System.IO.Path.Combine(AssetBundles.AssetBundleManager.GetStreamingAssetsPath(), "ui_common"), null,
                new AssetBundle(new Dictionary<string, UnityEngine.Object> { { "assets/ui/gamesuccessbanner.prefab", banner } }) { name = "ui_common" });
            var uiObject = new GameObject("UIAssistant");
            uiObject.SetActive(false);
            var ui = uiObject.AddComponent<UIAssistant>();
            ui.GameSuccessBannerRef = new AssetByGuidBundleReference { AssetBundleName = "ui_common", AssetName = "gamesuccessbanner", AssetType = typeof(GameObject) };
            foreach (var name in new[] { "EndLevelPassedDialog", "EndLevelFailedDialog" })
            {
                var panel = Prefab("LazyLoadUI/" + name + "LazyPrefab", typeof(DialogPanel)).GetComponent<DialogPanel>();
                panel.gameObject.SetActive(false);
                ui.Dialogs.Add(new Dialog { Name = name, Panels = { name } });
            }
            uiObject.SetActive(true);

            // The pooled pop-up that shows how many pieces a match collected.
            var pools = new GameObject("ObjectPoolManager");
            pools.SetActive(false);
            var pool = new GameObject("MatchCountAnim").AddComponent<ObjectPool>();
            pool.transform.SetParent(pools.transform, false);
            pool.prefab = Prefab("Board/MatchCountAnim");
            new GameObject("Count", typeof(TextMeshPro)).transform.SetParent(pool.prefab.transform, false);
            pools.AddComponent<ObjectPoolManager>();
            pools.SetActive(true);

            new GameObject("GameCamera", typeof(Camera), typeof(GameCamera));
            var canvas = new GameObject("UIField", typeof(RectTransform), typeof(Canvas));
            canvas.SetActive(false);
            var fieldArea = new GameObject("FieldArea", typeof(RectTransform));
            fieldArea.transform.SetParent(canvas.transform, false);
            fieldArea.AddComponent<FieldArea>();
            var moves = new GameObject("MovesArea", typeof(RectTransform), typeof(Animator));
            moves.transform.SetParent(canvas.transform, false);
            var movesArea = moves.AddComponent<MovesArea>();
            movesArea.useController = true;
            movesArea.movesCount = new GameObject("Count", typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
            var loader = canvas.AddComponent<DynamicFieldLoadHelper>();
            loader.ourCanvas = canvas.GetComponent<Canvas>();
            loader.fieldBackgroundImage = new GameObject("Background", typeof(RectTransform), typeof(Image)).GetComponent<Image>();
            var meter = canvas.AddComponent<MatchMeter>();
            meter.slider = canvas.AddComponent<Slider>();
            meter.StarHoverParent = meter.StarBurst = new GameObject("Star", typeof(RectTransform)).GetComponent<RectTransform>();
            canvas.SetActive(true);
            new GameObject("TargetAreaIcons").AddComponent<TargetAreaIcons>().icons = Enum.GetValues(typeof(CollectionType)).Cast<CollectionType>().Select(type => new TargetAreaIconData { type = type }).ToList();

            // RegionManager's own init waits for the regions' metadata bundle, which no server
            // serves; the region it would define from the config (ParseConfig) is added here.
            var regions = (System.Collections.ObjectModel.Collection<RegionManager.RegionDefinition>)typeof(RegionManager).GetField("_regionDefinitions", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(RegionManager.Instance);
            regions.Add(new RegionManager.RegionDefinition("levels.core_path.region_1", 1, null));
            SessionsDaysPlanningTracking.Instance.Init(false);
            Player.RunFrames(1);
        }

        /// <summary>
        /// The board steps of LevelGameplayState's entry, then the game routine that the field's
        /// loading starts, up to the first wait for a move.
        /// </summary>
        private static void StartLevel(int level)
        {
            Level.LoadMainMapLevel(level);
            SessionAssistant.Reset();
            SessionAssistant.main.InitializeRandomGenerator();
            var targets = new GameObject("TargetArea");
            targets.SetActive(false);
            var area = targets.AddComponent<TargetAreaInGame>();
            area.targetHolders = Enumerable.Range(0, 4).Select(i => new GameObject("Target" + i, typeof(Image))).ToList();
            area.targetImages = area.targetHolders.Select(holder => holder.GetComponent<Image>()).ToList();
            area.targetTexts = area.targetHolders.Select(holder => new GameObject("Count", typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>()).ToList();
            area.targetCompletedTexts = area.targetHolders.Select(holder => new GameObject("Done", typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>()).ToList();
            targets.SetActive(true);

            bool built = false;
            CharmKing.Instance.StartCoroutine(Then(FieldAssistant.main.CreateField(), () => built = true));
            Assert.True(Player.RunUntil(() => built, 300), "The field was not built");
            SessionAssistant.main.StartSession(LevelProfile.Main.target, LevelProfile.Main.limitation);
            CharmKing.Instance.StartCoroutine(FieldAssistant.main.ContinueLevelLoadingAfterLoadingScreen());
            Assert.True(Player.RunUntil(() => SessionAssistant.main.IsWaitingForMove, 600), "The game does not wait for a move");
        }

        private static IEnumerator Then(IEnumerator routine, Action done)
        {
            yield return routine;
            done();
        }

        /// <summary>
        /// Level 1's bottom row is Green Green Blue Green Yellow Green Orange White (the plist's
        /// last layout row); moving the Blue right lines up three Greens.
        /// </summary>
        [Fact]
        public void ASwapThatMatchesClearsTheChipsRefillsTheBoardScoresAndSpendsAMove()
        {
            StartLevel(1);
            Assert.Equal(20, SessionAssistant.main.movesCount);
            Assert.Equal(64, Slot.all.Count);
            Assert.Equal(0, SessionAssistant.main.score);
            var greens = new[] { 0, 1, 3 }.Select(x => Slot.GetSlot(x, 0).chip).ToList();
            var blue = Slot.GetSlot(2, 0).chip;
            Assert.All(greens, chip => Assert.Equal(Chip.GetChipId(Chip.Green), chip.id));

            TestControllAssistance.SetNextMove(2, 0, Swipe.Right);
            Assert.True(Player.RunUntil(() => !SessionAssistant.main.IsWaitingForMove, 60), "The swap was not taken");
            Assert.True(Player.RunUntil(() => SessionAssistant.main.IsWaitingForMove, 600), "The board did not settle");

            Assert.All(greens, chip => Assert.True(chip == null, "A matched chip is still there"));
            Assert.Same(blue, Slot.GetSlot(3, 0).chip);
            Assert.Equal(64, Slot.all.Count);
            Assert.All(Slot.all, slot => Assert.True(slot.chip && slot.chip.transform.localPosition == Vector3.zero, slot.name + " was not refilled"));
            Assert.Equal(0, SessionAssistant.busyCount);
            Assert.True(SessionAssistant.main.score > 0);
            Assert.Equal(19, SessionAssistant.main.movesCount);
            Assert.Empty(_exceptions);
        }

        [Fact]
        public void ASwapThatMatchesNothingIsRefusedAndCostsNoMove()
        {
            StartLevel(1);
            Slot left = Slot.GetSlot(6, 0), right = Slot.GetSlot(7, 0);
            Chip orange = left.chip, white = right.chip;

            TestControllAssistance.SetNextMove(6, 0, Swipe.Right);
            Assert.True(Player.RunUntil(() => Vector3.Distance(orange.transform.position, left.transform.position) > 0.3f, 60), "The swap did not start");
            Assert.True(Player.RunUntil(() => !orange.busy && !white.busy, 120), "The swap did not end");

            Assert.Same(orange, left.chip);
            Assert.Same(white, right.chip);
            Assert.Equal(left.transform.position, orange.transform.position);
            Assert.Equal(right.transform.position, white.transform.position);
            Assert.Equal(20, SessionAssistant.main.movesCount);
            Assert.Equal(0, SessionAssistant.main.score);
            Assert.True(SessionAssistant.main.IsWaitingForMove);
            Assert.Empty(_exceptions);
        }

        /// <summary>
        /// Level 1 with one target, as a level file could set it: the three Greens (beans) that
        /// the first swap collects. Meeting it wins the level: the passed dialog shows, the stars
        /// are earned and the player moves on to level 2.
        /// </summary>
        [Fact]
        public void MeetingTheTargetsWinsTheLevelWithStarsAndTheNextLevelSaved()
        {
            StartLevel(1);
            LevelProfile.Main.collectionTargets.RemoveAll(target => target.type != CollectionType.Bean);
            LevelProfile.Main.collectionTargets[0].count = 3;
            int passed = 0;
            Action<int, bool> onPassed = (level, highest) => passed = level;
            CharmKing.OnLevelPassed += onPassed;
            try
            {
                TestControllAssistance.SetNextMove(2, 0, Swipe.Right);
                Assert.True(Player.RunUntil(() => UIAssistant.main.CurrentDialogName == "EndLevelPassedDialog", 3000), "The level was not won");
            }
            finally
            {
                CharmKing.OnLevelPassed -= onPassed;
            }

            Assert.False(SessionAssistant.main.isPlaying);
            Assert.Equal(1, passed);
            Assert.Equal(2, ApiManager.Instance.CurrentLevel);
            Assert.True(UserData.GetStarCount(1) >= 1, "No star was earned");
            Assert.Empty(_exceptions);
        }

        /// <summary>
        /// The +3 moves boost chosen on the start dialog's tile is spent from the inventory when
        /// the level starts and adds its moves to the counter.
        /// </summary>
        [Fact]
        public void APreGameBoostChosenBeforeTheLevelIsSpentAndAddsItsMoves()
        {
            ApiManager.Instance.SetItemQuantity(Boost.GetID(Boost.Type.PGB3Moves), 2);
            var tile = new GameObject("PGB3Moves", typeof(Button));
            tile.AddComponent<PreGameBoostButton>().boostType = Boost.Type.PGB3Moves;
            tile.GetComponent<Button>().onClick.Invoke();

            StartLevel(1);

            Assert.Equal(23, SessionAssistant.main.movesCount);
            Assert.Equal("23", MovesArea.main.movesCount.text);
            Assert.Equal(1, ApiManager.Instance.GetItemQuantity(Boost.GetID(Boost.Type.PGB3Moves)));
            Assert.Empty(PreGameBoostButton.bag);
            Assert.Empty(_exceptions);
        }

        /// <summary>
        /// The arrow booster's button, then the slot (7, 1) struck through the game's scripted
        /// booster use (Interact.ApplyIGBArrow): its chip is crushed and the board refilled, no
        /// move is spent and the arrow is taken from the inventory.
        /// </summary>
        [Fact]
        public void AnArrowBoosterCrushesTheStruckChipCostsNoMoveAndIsSpent()
        {
            StartLevel(1);
            ApiManager.Instance.SetItemQuantity(Boost.GetID(Boost.Type.IGBArrow), 2);
            var button = new GameObject("IGBArrowButton", typeof(Button)).AddComponent<BoosterButton>();
            button.boosterItemId = Boost.GetID(Boost.Type.IGBArrow);
            button.logic_content = "IGBArrow";
            Chip orange = Slot.GetSlot(6, 0).chip;

            button.GetComponent<Button>().onClick.Invoke();
            bool struck = false;
            CharmKing.Instance.StartCoroutine(Then(Interact.ApplyIGBArrow(7, 1), () => struck = true));
            Assert.True(Player.RunUntil(() => struck, 600), "The arrow did not strike");
            Assert.True(Player.RunUntil(() => SessionAssistant.main.IsWaitingForMove, 600), "The board did not settle");

            Assert.True(orange == null, "The struck chip is still there");
            Assert.All(Slot.all, slot => Assert.True(slot.chip, slot.name + " was not refilled"));
            Assert.Equal(20, SessionAssistant.main.movesCount);
            Assert.Equal(1, ApiManager.Instance.GetItemQuantity(Boost.GetID(Boost.Type.IGBArrow)));
            Assert.True(BoosterButton.boosterActiveLogic == null, "The booster was not released");
            Assert.Empty(_exceptions);
        }
    }
}
