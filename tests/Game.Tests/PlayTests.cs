using System.Collections;
using System.IO;
using System.Linq;
using SyleRex.UITestTools;
using UnityEngine;
using Xunit;
using Assert = Xunit.Assert;
using ServerState = GameServerStandIn.ServerState;
using State = SharedCore.FiniteStateMachine.State;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    /// <summary>
    /// From the map: the bottom bar's tabs, starting a level from its button with
    /// pre-game boosts, playing it with boosters, running out of moves, buying moves and winning.
    /// </summary>
    [Collection("The game")]
    public class PlayTests
    {
        private readonly TheGame game;

        public PlayTests(TheGame game)
        {
            this.game = game;
        }

        /// <summary>Runs one of the UI test tools' routines (as their suites do) to its end.</summary>
        private void Run(IEnumerator routine)
        {
            bool done = false;
            CharmKing.Instance.StartCoroutine(Then(routine, () => done = true));
            Assert.True(game.RunUntil(() => done, 60), "The routine did not end");
        }

        private static IEnumerator Then(IEnumerator routine, System.Action done)
        {
            yield return routine;
            done();
        }

        [Fact]
        public void APlayerStartsTheLevelWithABoostUsesABoosterBuysMovesForGoldAndWins()
        {
            game.BackOnMap();
            // The map shows the next level on the same region's button: a region's last level
            // (reached by the tests before this one) is won first.
            var map = MapConfig.Instance;
            if (ApiManager.Instance.CurrentLevel == map.LastRegionLevel(map.GetRegionNumberForLevel(ApiManager.Instance.CurrentLevel))) game.PlayLevel();
            int level = ApiManager.Instance.CurrentLevel;
            Run(Interact.SetBoostersAmount(Boost.Type.PGB3Moves, 2));
            Run(Interact.SetBoostersAmount(Boost.Type.IGBArrow, 2));
            int moves = 0;
            // Back on the map, its flow runs the level button's change (a map effect) before it
            // opens the next level's start dialog (a dialog, later by priority).
            string shownWithStart = null;
            System.Action<string> onShow = name => shownWithStart ??= name == "StartLevelDialog" ? game.Text("RegionLevelButton(Clone)/LevelLabel") : null;
            Assert.True(game.PlayLevel(() =>
            {
                // The +3 moves tile goes into the bag and is checked.
                game.Press("btn_PreGameBoost_Slot1/Btn_PreGameBoost_3Moves");
                Assert.NotNull(game.Find("Btn_PreGameBoost_3Moves/pgb_tile_checkmark"));
                // The dialog shows the level's targets: their number (the animator's state) and each one's icon.
                var targets = LevelProfile.Main.GetCollectionTargets();
                Assert.True(game.Find("StartLevel/Targets")?.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName(targets.Count + " Targets") == true, "The start dialog shows no targets");
                Assert.Equal(targets.Select(target => target.type.ToString()), targets.Select((target, i) => game.Find($"Targets/Target{i + 1}/Target{i + 1}").GetComponent<UnityEngine.UI.Image>().sprite?.name));
            }, () =>
            {
                // The boost was spent and added its moves before the first move.
                Assert.Equal(LevelProfile.Main.limit + 3, SessionAssistant.main.movesCount);
                Assert.Equal((LevelProfile.Main.limit + 3).ToString(), game.Text("moves/MovesCount"));
                Assert.Equal(1, ApiManager.Instance.GetItemQuantity(Boost.GetID(Boost.Type.PGB3Moves)));

                // The arrow booster's button, then the slot it strikes (the suites' scripted
                // booster use): the chip goes, no move is spent, the arrow is.
                game.Press("Boosts/Btn_Boost_Arrow");
                var struck = Slot.GetSlot(1, 1).chip;
                Run(Interact.ApplyIGBArrow(2, 2));
                Assert.True(game.RunUntil(() => SessionAssistant.main.IsWaitingForMove), "The board did not settle");
                Assert.True(struck == null, "The struck chip is still there");
                Assert.Equal(LevelProfile.Main.limit + 3, SessionAssistant.main.movesCount);
                Assert.Equal(1, ApiManager.Instance.GetItemQuantity(Boost.GetID(Boost.Type.IGBArrow)));

                // One move left: it is played, and the moves run out; moves are bought for gold
                // until the level is won.
                Interact.SetMovesCount(1);
                Interact.SetGold(100);
                SessionAssistant.main.isAutoplay = true;
                Assert.True(game.RunUntil(() => game.Find("OutOfMovesDialog") != null, 120), "The moves did not run out");
                int price = TGConfigPrice();
                Assert.Equal(price.ToString(), game.Text("Btn_PlayOn/Price"));
                while (game.Find("LevelSuccess") == null)
                {
                    int gold = ApiManager.Instance.CurrencyBalance;
                    game.Press("ICONS_GROUP/Btn_PlayOn");
                    moves++;
                    Assert.Equal(gold - price, ApiManager.Instance.CurrencyBalance);
                    Assert.True(game.RunUntil(() => game.Find("OutOfMovesDialog") != null || game.Find("LevelSuccess") != null, 300), "The level did not go on");
                }
                UIAssistant.onShowDialog += onShow;
            }));
            UIAssistant.onShowDialog -= onShow;
            Assert.True(moves > 0);
            // The map opens the next level's start dialog by itself while the Tales are locked.
            if (!TalesManager.Instance.IsLevelUnlocked()) Assert.Equal("Level " + (level + 1), shownWithStart);

            // The next level is saved and the map shows it.
            Assert.Equal(level + 1, ApiManager.Instance.CurrentLevel);
            Assert.True(UserData.GetStarCount(level) >= 1, "No star was earned");
            Assert.True(game.RunUntil(() => (int)ServerState.Load(Path.Combine(game.State, "server", "game-server.json")).Players[SyleRex.TG.TGApi.UserId].Vault["current_level"] == level + 1), "The next level was not saved");
            Assert.Equal("Level " + (level + 1), game.Text("RegionLevelButton(Clone)/LevelLabel"));
        }

        /// <summary>The piece at (x, y), or -1, with the pieces of a swap exchanged.</summary>
        private static int Piece(int x, int y, Berry.Utils.int2 a, Berry.Utils.int2 b)
        {
            if (x == a.x && y == a.y) (x, y) = (b.x, b.y);
            else if (x == b.x && y == b.y) (x, y) = (a.x, a.y);
            var slot = Slot.GetSlot(x, y);
            return slot && slot.chip ? slot.chip.id : -1;
        }

        /// <summary>Whether the swap of a and b lines up three pieces through either of them.</summary>
        private static bool Matches(Berry.Utils.int2 a, Berry.Utils.int2 b)
        {
            foreach (var at in new[] { a, b })
            {
                int id = Piece(at.x, at.y, a, b);
                foreach (var (dx, dy) in new[] { (1, 0), (0, 1) })
                {
                    int run = 1;
                    for (int i = 1; Piece(at.x + dx * i, at.y + dy * i, a, b) == id; i++) run++;
                    for (int i = 1; Piece(at.x - dx * i, at.y - dy * i, a, b) == id; i++) run++;
                    if (id >= 0 && run >= 3) return true;
                }
            }
            return false;
        }

        internal static Interact.SwipeCellClass.SwipeDirection Direction(Move move) =>
            move.to.x > move.from.x ? Interact.SwipeCellClass.SwipeDirection.Right : move.to.x < move.from.x ? Interact.SwipeCellClass.SwipeDirection.Left
            : move.to.y > move.from.y ? Interact.SwipeCellClass.SwipeDirection.Top : Interact.SwipeCellClass.SwipeDirection.Down;

        /// <summary>
        /// On the board: a swipe that matches clears its pieces, refills the board,
        /// scores and spends a move; one that matches nothing goes back and costs nothing. The
        /// pause dialog resumes the level or quits it (lost); the failed dialog's replay starts the
        /// level again (the game flow enters its state again from itself), and the lost level
        /// leads back to the map without a new level.
        /// </summary>
        [Fact]
        public void TheBoardTakesAMatchingSwipeRefusesOneThatMatchesNothingAndAQuitLevelIsReplayed()
        {
            game.BackOnMap();
            Interact.SetHearts(5);
            int level = ApiManager.Instance.CurrentLevel;
            Assert.False(game.PlayLevel(onPlay: () =>
            {
                int moves = SessionAssistant.main.movesCount;
                var match = SessionAssistant.main.FindMoves().First();
                Run(Interact.SwipeCell(match.from.x + 1, match.from.y + 1, Direction(match)));
                Assert.True(game.RunUntil(() => SessionAssistant.main.IsWaitingForMove), "The board did not settle");
                Assert.Equal(moves - 1, SessionAssistant.main.movesCount);
                Assert.True(SessionAssistant.main.score > 0);
                Assert.All(Slot.all, slot => Assert.True(slot.chip, slot.name + " was not refilled"));

                int score = SessionAssistant.main.score;
                var refused = Slot.all.Select(slot => new Move(slot.coord, new Berry.Utils.int2(slot.coord.x + 1, slot.coord.y)))
                    .First(move => Slot.GetSlot(move.to.x, move.to.y) && Piece(move.from.x, move.from.y, move.from, move.from) != Piece(move.to.x, move.to.y, move.to, move.to) && !Matches(move.from, move.to));
                var left = Slot.GetSlot(refused.from.x, refused.from.y).chip;
                var right = Slot.GetSlot(refused.to.x, refused.to.y).chip;
                Run(Interact.SwipeCell(refused.from.x + 1, refused.from.y + 1, Interact.SwipeCellClass.SwipeDirection.Right));
                Assert.True(game.RunUntil(() => SessionAssistant.main.IsWaitingForMove && !left.busy && !right.busy), "The swap did not go back");
                Assert.Same(left, Slot.GetSlot(refused.from.x, refused.from.y).chip);
                Assert.Same(right, Slot.GetSlot(refused.to.x, refused.to.y).chip);
                Assert.Equal(moves - 1, SessionAssistant.main.movesCount);
                Assert.Equal(score, SessionAssistant.main.score);

                game.Press("btn pause/Btn_Pause");
                game.Press("Paused/btn resume/Btn_Resume");
                Assert.True(game.RunUntil(() => game.Find("Paused") == null && SessionAssistant.main.IsWaitingForMove));
                game.QuitLevel();
                // The failed dialog's targets: each one's pass/fail icon is told whether it was reached.
                var passFail = LevelProfile.Main.GetCollectionTargets().Select((target, i) => (target, icon: game.Find("TargetsPassFail/CCBFile" + (i > 0 ? "_" + i : "") + "/Pass_Fail_Icons")?.GetComponent<Animator>()));
                Assert.True(game.RunUntil(() => passFail.All(p => p.icon && p.icon.GetBool("Init"))), "The targets' pass/fail icons were not set");
                Assert.All(passFail, p => Assert.Equal(SessionAssistant.main.GetCollectionCount(p.target.type) >= p.target.count, p.icon.GetBool("Complete")));
                game.Press("End_Failed/btn replay/Btn_Replay");
                game.Press("StartLevel/btn play/Btn_Play");
                game.Press("btn go/Btn_Go");
                Assert.True(game.RunUntil(() => SessionAssistant.main.IsWaitingForMove), "The level was not replayed");
                Assert.Equal(new[] { "LevelGameplayState", "LevelGameplayState" }, game.States.Skip(game.States.Count - 2));
                Assert.Equal(LevelProfile.Main.limit, SessionAssistant.main.movesCount);
                game.QuitLevel();
            }));
            Assert.Equal(level, ApiManager.Instance.CurrentLevel);
        }

        /// <summary>
        /// The storm is unlocked by the second level-up's reward (the config's upgrade, granted
        /// as its claim grants it) with its charges full. At the start of a level not tried
        /// before it strikes the board: the storm's backdrop flashes its lightning and puts its
        /// light back, its bolts strike, and the charges are spent; the level won at its first try
        /// charges it again, by the first try's multiplier (1 charge, twice).
        /// </summary>
        [Fact]
        public void TheFirstLevelUpUnlocksTheStormWhichStrikesAtTheLevelsStartAndAFirstTryWinChargesItTwice()
        {
            game.BackOnMap();
            // A level not tried before (the one after a won level) past level 5, whose win spends
            // the moves left (the storm charges at a level's end only once its moves are spent).
            bool won;
            do
            {
                Interact.SetHearts(5);
                won = game.PlayLevel();
            }
            while (!won || ApiManager.Instance.CurrentLevel <= 5);
            var storm = MonoService<SuperStormAssistant>.Instance;
            MonoService<RewardAssistant>.Instance.GrantRewards(MonoService<LevelUpManager>.Instance.GetConfigUpgrades().First(upgrade => upgrade.Id == "upgrade_2").Rewards, true, true);
            Assert.True(storm.IsSuperStormActive);
            bool flashed = false, bolts = false, lightBack = true;
            float? light = null;
            int raised = 0;
            IEnumerator Watch()
            {
                while (true)
                {
                    var backdrop = Object.FindObjectOfType<StormMode>();
                    if (backdrop)
                    {
                        // A flash may raise the light for a frame; it is put back at once.
                        light ??= backdrop.MyLight.intensity;
                        raised = backdrop.MyLight.intensity == light ? 0 : raised + 1;
                        lightBack &= raised <= 2;
                        flashed |= backdrop.flashObjects[0].activeSelf;
                        bolts |= backdrop.GetComponentInParent<DigitalRuby.ThunderAndLightning.LightningBoltScript>().Bolts.Count > 0;
                    }
                    yield return null;
                }
            }
            var watch = CharmKing.Instance.StartCoroutine(Watch());
            Assert.True(game.PlayLevel(onPlay: () =>
            {
                CharmKing.Instance.StopCoroutine(watch);
                Assert.True(flashed, "The storm's backdrop did not flash");
                Assert.True(lightBack, "The storm's light was not put back");
                Assert.True(bolts, "No bolt struck");
                Assert.Equal(0, storm.CurrentChargeCount);
                // Played on for gold until won.
                Interact.SetGold(100);
                SessionAssistant.main.isAutoplay = true;
                while (game.RunUntil(() => game.Find("OutOfMovesDialog") != null || game.Find("LevelSuccess") != null, 300) && game.Find("LevelSuccess") == null) game.Press("ICONS_GROUP/Btn_PlayOn");
            }));
            Assert.Equal(2, storm.CurrentChargeCount);
        }

        /// <summary>
        /// On the board: the charm bomb, the super volley and the super charm star (unlocked at
        /// levels 3, 5 and 6), each taken from its button and used on the board (the suites'
        /// scripted use where it wants a slot), are spent; the board settles after each and the
        /// level goes on to its end. A booster may meet the level's targets (the bomb clears a
        /// whole colour); those left are then used in the next level.
        /// </summary>
        [Fact]
        public void TheCharmBombSuperVolleyAndSuperCharmStarAreUsedOnTheBoardAndTheLevelEnds()
        {
            game.BackOnMap();
            while (ApiManager.Instance.CurrentLevel < 6)
            {
                Interact.SetHearts(5);
                game.PlayLevel();
            }
            var boosters = new[] { Boost.Type.IGBCharmBomb, Boost.Type.IGBSuperVolley, Boost.Type.IGBSuperCharmStar };
            foreach (var booster in boosters) Run(Interact.SetBoostersAmount(booster, 1));
            bool Left(Boost.Type booster) => ApiManager.Instance.GetItemQuantity(Boost.GetID(booster)) > 0;
            // Whether the board waits for a move again once the booster is done, or the level is over.
            bool Settled()
            {
                Assert.True(game.RunUntil(() => BoosterButton.boosterActiveLogic == null && (SessionAssistant.main.IsWaitingForMove || SessionAssistant.RecentlyPlayedLevelState != SessionAssistant.GameOverState.None)), "The board did not settle");
                return SessionAssistant.main.IsWaitingForMove;
            }
            // The bomb and the star aim at a piece the level does not target.
            Berry.Utils.int2 Aim() => Slot.all.First(slot => slot.chip && slot.chip.collectableChip && !LevelProfile.Main.IsTarget(slot.chip.collectableChip)).coord;
            for (int level = 0; level < 3 && boosters.Any(Left); level++)
            {
                Interact.SetHearts(5);
                game.PlayLevel(onPlay: () =>
                {
                    if (Left(Boost.Type.IGBCharmBomb))
                    {
                        game.Press("Boosts/Btn_Boost_CharmBomb");
                        Run(Interact.ApplyIGBCharmBomb(Aim().x + 1, Aim().y + 1));
                        if (!Settled()) return;
                    }
                    if (Left(Boost.Type.IGBSuperVolley))
                    {
                        game.Press("Boosts/Btn_Boost_SuperVolley");
                        if (!Settled()) return;
                    }
                    if (Left(Boost.Type.IGBSuperCharmStar))
                    {
                        game.Press("Boosts/Btn_Boost_SuperCharmStar");
                        Run(Interact.ApplyIGBSuperCharmStar(Aim().x + 1, Aim().y + 1));
                        Settled();
                    }
                });
            }
            Assert.All(boosters, booster => Assert.Equal(0, ApiManager.Instance.GetItemQuantity(Boost.GetID(booster))));
        }

        private static int TGConfigPrice() => SyleRex.TG.TGConfig.GetInt("general.item_prices.end_game_extra_moves");

        [Fact]
        public void TheShopTabEntersTheShopStateAndTheMapTabComesBack()
        {
            game.BackOnMap();
            game.Press("BarLayoutGroup/BtnShop");
            Assert.True(game.RunUntil(() => game.CurrentState is ShopScreenState && !GameFlowAssistant.main.TransitionInProgress));
            // The flow answers who asks for its state; the shop screen is not entered again.
            State answer = null;
            System.Action<State> listener = state => answer = state;
            SharedCore.Messenger.AddListener(MessengerEvents.GameFlowAssistant.CurrentStateResponce_State, listener);
            SharedCore.Messenger.Broadcast(MessengerEvents.GameFlowAssistant.CurrentStateRequested);
            SharedCore.Messenger.RemoveListener(MessengerEvents.GameFlowAssistant.CurrentStateResponce_State, listener);
            Assert.IsType<ShopScreenState>(answer);
            int entered = game.States.Count;
            game.Press("BarLayoutGroup/BtnShop");
            game.Wait(1);
            Assert.Equal(entered, game.States.Count);

            game.Press("BarLayoutGroup/BtnMap");
            game.BackOnMap();
            Assert.Equal(new[] { "ShopScreenState", "MainMapState" }, game.States.Skip(game.States.Count - 2));
        }
    }
}
