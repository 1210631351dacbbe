using System.Collections;
using System.IO;
using System.Linq;
using SyleRex.UITestTools;
using UnityEngine;
using Xunit;
using Assert = Xunit.Assert;
using ServerState = GameServerStandIn.ServerState;

namespace Game.Tests
{
    /// <summary>
    /// J02-J06 from the map: the bottom bar's tabs, starting a level from its button with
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
            int level = ApiManager.Instance.CurrentLevel;
            Run(Interact.SetBoostersAmount(Boost.Type.PGB3Moves, 2));
            Run(Interact.SetBoostersAmount(Boost.Type.IGBArrow, 2));
            int moves = 0;
            Assert.True(game.PlayLevel(() =>
            {
                // The +3 moves tile goes into the bag and is checked.
                game.Press("btn_PreGameBoost_Slot1/Btn_PreGameBoost_3Moves");
                Assert.NotNull(game.Find("Btn_PreGameBoost_3Moves/pgb_tile_checkmark"));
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
            }));
            Assert.True(moves > 0);

            // The next level is saved and the map shows it.
            Assert.Equal(level + 1, ApiManager.Instance.CurrentLevel);
            Assert.True(game.RunUntil(() => (int)ServerState.Load(Path.Combine(game.State, "server", "game-server.json")).Players[SyleRex.TG.TGApi.UserId].Vault["current_level"] == level + 1), "The next level was not saved");
            Assert.Equal((level + 1).ToString(), game.Text("RegionLevelButton(Clone)/LevelLabel"));
        }

        private static int TGConfigPrice() => SyleRex.TG.TGConfig.GetInt("general.item_prices.end_game_extra_moves");

        [Fact]
        public void TheShopTabEntersTheShopStateAndTheMapTabComesBack()
        {
            game.BackOnMap();
            game.Press("BarLayoutGroup/BtnShop");
            Assert.True(game.RunUntil(() => game.CurrentState is ShopScreenState && !GameFlowAssistant.main.TransitionInProgress));
            game.Press("BarLayoutGroup/BtnMap");
            game.BackOnMap();
            Assert.Equal(new[] { "ShopScreenState", "MainMapState" }, game.States.Skip(game.States.Count - 2));
        }
    }
}
