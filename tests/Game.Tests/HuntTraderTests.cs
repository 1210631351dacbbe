using System.Linq;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The live events data/events serves from the start: the Treasure Hunt (a won
    /// level gives a dig, and a dug tile its reward) and the Traveling Trader (badges won in a
    /// level buy its chests in its shop). Both unlock at level 3.
    /// </summary>
    [Collection("The game")]
    public class HuntTraderTests
    {
        private const string Hunt = "TreasureHuntDialog";
        private const string Shop = "TTEshopDialog/TTshop(Clone)";
        private const string LetsGo = "RewardPopup/PopupContents/OnLetsGoButton/BtnOnLetsGoButton";
        private readonly TheGame game;

        public HuntTraderTests(TheGame game)
        {
            this.game = game;
        }

        /// <summary>
        /// Once the hunt is unlocked, a won level gives a dig: the map shows the hunt with its
        /// covered tiles claimable. The tapped tile is dug up (the dig is spent) and its chest
        /// gives the tile's reward, 25 gold; the hunt then waits for the next dig.
        /// </summary>
        [Fact]
        public void AWonLevelGivesADigAndTheDugTileGivesItsReward()
        {
            Assert.True(Enumerable.Range(0, 4).Any(_ => PlayLevelTo(Hunt)), "No dig was given");
            var hunt = (TreasureHuntEvent)LimitedTimeEventAssistant.Instance.GetFirstActiveEvent(LimitedTimeEventAssistant.EventType.TreasureHunt);
            var dialog = game.Find(Hunt).GetComponent<TreasureHuntDialog>();
            Assert.True(game.RunUntil(() => dialog.ViewState == TreasureHuntState.Claimable), "The tiles are not claimable");
            Assert.True(hunt.IsDigActive);
            int tile = System.Array.IndexOf(hunt.Progress.UncoveredTiles, false), dug = hunt.GetCollected();
            int gold = ApiManager.Instance.CurrencyBalance;

            CherryTreeTests.Tap(game, Hunt + "/Tiles/Tile_" + tile);
            Assert.True(hunt.Progress.UncoveredTiles[tile]);
            Assert.False(hunt.IsDigActive);
            CherryTreeTests.Tap(game, "PrizeBoxChestBronze/LUC_PrizeBox_Appear/BtnClaim/BtnClaim");
            CherryTreeTests.Tap(game, LetsGo);
            Assert.True(game.RunUntil(() => ApiManager.Instance.CurrencyBalance == gold + 25), "The tile's reward was not granted");
            Assert.Equal(dug + 1, hunt.GetCollected());
            Assert.True(game.RunUntil(() => game.Find(Hunt + "/btn_x/Btn_X") != null && dialog.ViewState == TreasureHuntState.Idle));

            CherryTreeTests.Tap(game, Hunt + "/btn_x/Btn_X");
            game.BackOnMap();
            // The hunt showed over the map and its bars, which stay.
            Assert.NotNull(game.Find("MainMenuTopBar"));
            Assert.NotNull(game.Find("MainMenuBottomBar"));
        }

        /// <summary>
        /// The hunt's ask before leaving with a dig to take (shown, as the hunt shows it, with what
        /// to do on its close): Stay closes it and that is done once, not again when it hides.
        /// </summary>
        [Fact]
        public void StayingAtTheHuntsLeaveAskRunsItsCloseOnce()
        {
            game.BackOnMap();
            int closes = 0;
            UIAssistant.Instance.ShowDialog("TreasureHuntConfirmExit", new System.Action(() => closes++));
            CherryTreeTests.Tap(game, "TreasureHuntConfirmExit/Btn_Stay");
            Assert.True(game.RunUntil(() => game.Find("TreasureHuntConfirmExit") == null), "The ask is still shown");
            Assert.Equal(1, closes);
            game.BackOnMap();
        }

        /// <summary>
        /// A player whose save is at the hunt's unlock level (3) without having met it on the map
        /// (a new player's save set to it on the server) meets it at the next launch: with the 20
        /// main-path levels left that its tiles need, the hunt is on and the map shows it (the
        /// host's run, as the player, closes it and the other events' popups, and settles on the
        /// map). (The shared player met the hunt on the map after winning level 2, where its
        /// unlock gives a dig whatever the levels left.)
        /// </summary>
        [Fact]
        public void ASavedPlayerAtTheUnlockLevelMeetsTheHunt()
        {
            var state = game.State + "-hunt";
            try
            {
                Assert.Contains("host: at state MainMapState, exit", TheGame.RunHost(state));
                var saved = GameServerStandIn.ServerState.Load(System.IO.Path.Combine(state, "server", "game-server.json"));
                saved.Players.Values.Single().Vault["current_level"] = 3;
                saved.Save();
                var log = TheGame.RunHost(state);
                Assert.Contains("host: the player presses TreasureHuntDialog/btn_x/Btn_X", log);
                Assert.Contains("host: at state MainMapState, exit", log);
            }
            finally
            {
                System.IO.Directory.Delete(state, true);
            }
        }

        /// <summary>
        /// Once the trader is unlocked, the player claims its free chest in its shop (its map
        /// button) and so takes part: the badges a won level's chips carry then pay for the next
        /// chest, which the shop the map shows buys, giving its 50 gold; the one after is shown
        /// as not yet affordable, and its tap previews its rewards.
        /// </summary>
        [Fact]
        public void BadgesWonInALevelBuyTheTradersChest()
        {
            game.BackOnMap();
            for (int i = 0; i < 4 && TravelingTraderEvent.GetEvent() == null; i++) game.PlayLevel();
            var trader = TravelingTraderEvent.GetEvent();
            Assert.True(trader != null && trader.IsPreEnrollState, "The trader is not on");
            CherryTreeTests.Tap(game, "MapUI/EventButtons/Btn_TravelingTrader-TTE");
            CherryTreeTests.Tap(game, Shop + "/ModeFree/freeChest");
            CherryTreeTests.Tap(game, LetsGo);
            Assert.True(game.RunUntil(() => !trader.IsPreEnrollState && game.Find(Shop + "/ModeNormal") != null), "The free chest was not claimed");
            CherryTreeTests.Tap(game, Shop + "/btn_x/Btn_X");

            Assert.True(Enumerable.Range(0, 4).Any(_ => PlayLevelTo(Shop)), "No badges bought the chest");
            int gold = ApiManager.Instance.CurrencyBalance;
            CherryTreeTests.Tap(game, LetsGo);
            Assert.True(game.RunUntil(() => ApiManager.Instance.CurrencyBalance == gold + 50), "The chest's gold was not granted");
            // Closed while the next chest flies to the current slot, and opened again, the shop shows the next chest.
            Assert.True(game.RunUntil(() => game.Find(Shop + "/ModeNormal/nextChest/TTchestVisual(Clone)(Clone)") != null), "No chest flies");
            game.Press(Shop + "/btn_x/Btn_X");
            CherryTreeTests.Tap(game, "MapUI/EventButtons/Btn_TravelingTrader-TTE");
            Assert.True(game.RunUntil(() => game.Find(Shop + "/ModeNormal/nextChest/TTchestVisual(Clone)") != null), "The next chest is not shown");
            Assert.Equal(2, trader.CurrentProgressData.CurrentChestId);
            Assert.True(game.RunUntil(() => game.Text(Shop + "/Currency") == trader.CurrentProgressData.CollectedBadges + "/1000"), "The shop does not show the next chest");
            Assert.Equal("Disabled", game.Find(Shop + "/ModeNormal/currentChest").GetComponent<TTchest>().currentState);
            // The chest previews its rewards (its 100 gold, told as a range), back to the shop.
            CherryTreeTests.Tap(game, Shop + "/ModeNormal/currentChest");
            Assert.True(game.RunUntil(() => game.Find("GenericRewardPreviewPopup/Gold/Counter") != null), "No preview");
            Assert.Equal("95-105", game.Text("GenericRewardPreviewPopup/Gold/Counter"));
            CherryTreeTests.Tap(game, "GenericRewardPreviewPopup/btn x/Btn_X");
            Assert.True(game.RunUntil(() => game.Find("GenericRewardPreviewPopup") == null && game.Find(Shop + "/btn_x/Btn_X") != null), "Not back in the shop");
            CherryTreeTests.Tap(game, Shop + "/btn_x/Btn_X");
            game.BackOnMap();
        }

        /// <summary>
        /// Plays the player's level as TheGame.PlayLevel does, up to the map: true once the map
        /// shows the panel (left open), false once it settles without it (the other dialogs it
        /// shows are closed as PlayLevel closes them).
        /// </summary>
        private bool PlayLevelTo(string panel)
        {
            game.BackOnMap();
            SessionAssistant.main.isAutoplay = false;
            if (game.Find("CompleteView/Completed") != null)
            {
                game.Press("CompleteView/Completed");
                Assert.True(game.RunUntil(() => game.Find("RegularView/Level") != null && game.OnMap, 60), "The next region was not shown");
            }
            game.Press("RegionLevelButton(Clone)/RegularView/Level");
            game.StartLevel();
            SessionAssistant.main.isAutoplay = true;
            bool ended = false, shown = false;
            Close(() => (ended |= game.Find("LevelSuccess") != null || game.Find("End_Failed") != null) && (shown = game.Find(panel) != null), 300);
            if (!shown) game.BackOnMap();
            return shown;
        }

        /// <summary>
        /// Closes the dialogs the map shows (as PlayLevel closes them) until the condition holds or
        /// the map is settled.
        /// </summary>
        private void Close(System.Func<bool> until, int seconds = 120)
        {
            Assert.True(game.RunUntil(() =>
            {
                if (until()) return true;
                var open = TheGame.EndButtons.Keys.FirstOrDefault(dialog => game.Find(dialog) != null);
                if (open == null) return game.OnMap;
                game.Press(TheGame.EndButtons[open]);
                // Until it goes, or leads to another.
                game.RunUntil(() => game.Find(TheGame.EndButtons[open]) == null || TheGame.EndButtons.Keys.Any(other => other != open && game.Find(other) != null), 10);
                return false;
            }, seconds), "The map did not settle");
        }
    }
}
