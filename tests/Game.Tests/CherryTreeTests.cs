using Interact = SyleRex.UITestTools.Interact;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The Cherry Tree: its button on the map opens the tree, whose first opening
    /// shows the tree's tutorial; a picked cherry goes to the balance; prize boxes are bought
    /// with cherries.
    /// </summary>
    [Collection("The game")]
    public class CherryTreeTests
    {
        private const string Tree = "CherryTree_Gamescreen";
        private const string Step = "CherryTreeShop_1(Clone)";
        private readonly TheGame game;

        public CherryTreeTests(TheGame game)
        {
            this.game = game;
        }

        /// <summary>A tap, a moment after the last one (a player's taps are frames apart).</summary>
        internal static void Tap(TheGame game, string path)
        {
            game.Wait(0.3f);
            game.Press(path);
        }

        /// <summary>
        /// The tree unlocked at level 2, and the player (who saw its map tutorial at the first
        /// launch) opens it for the first time: its tutorial's step shows until its button is
        /// taken, which records it. The tree is harvestable: the picked cherry (the day's first,
        /// worth 1) goes to the balance and the tree grows again. Closed and opened again, the
        /// tree shows no tutorial.
        /// </summary>
        [Fact]
        public void TheTreesFirstOpeningShowsItsTutorialThenAPickedCherryIsGrantedAndTheTreeGrowsAgain()
        {
            game.BackOnMap();
            Assert.True(ApiManager.Instance.IsCherryModuleMapTutorialDisplayed);
            Assert.False(ApiManager.Instance.IsCherryModuleTutorialDisplayed);
            int cherries = ApiManager.Instance.CherryBalance;

            Tap(game, "MapUI/TopRightBlock/TopRightBlock/LayoutComponent/ButtonCherryTree");
            Assert.True(game.RunUntil(() => game.Find(Tree + "/" + Step)?.GetComponent<CanvasGroup>().alpha == 1f), "No tutorial step");
            Assert.True(CherryTree.Instance.IsInTutorial);
            Tap(game, Step + "/CCBFile/CherryTreeShop_1_content/btn/Btn_Ok_Ftf");
            Assert.True(game.RunUntil(() => ApiManager.Instance.IsCherryModuleTutorialDisplayed), "The tutorial was not recorded");
            Assert.True(game.RunUntil(() => game.Find(Step) == null));
            Assert.False(CherryTree.Instance.IsInTutorial);

            Assert.Equal(CherryTree.State.Harvestable, CherryTree.Instance.ViewState);
            Tap(game, Tree + "/CherryTreeAnims_Harvestable/tree_resting_harvestable/CherryTree_NestedTree_HarvestableResting/cherry/Btn_CherryPick");
            Assert.True(game.RunUntil(() => ApiManager.Instance.CherryBalance == cherries + 1), "The pick was not granted");
            Assert.Equal(1, CherryTree.Instance.HarvestsToday);
            Assert.Equal(CherryTree.State.Growing, CherryTree.Instance.ViewState);
            Assert.InRange(CherryTree.Instance.CurrentTimerToNextHarvest, 1, 14400);
            // The player watches the pick's animation before closing the tree.
            game.Wait(3);

            Tap(game, Tree + "/btn_x/Btn_X");
            Assert.True(game.RunUntil(() => game.Find(Tree) == null && game.Find("MapUI") != null));
            Tap(game, "MapUI/TopRightBlock/TopRightBlock/LayoutComponent/ButtonCherryTree");
            Assert.True(game.RunUntil(() => game.Find(Tree) != null));
            game.Wait(2);
            Assert.Null(game.Find(Step));
            Assert.NotNull(game.Find(Tree + "/CherryTreeAnims_NonHarvestable/text- timer header"));
            Tap(game, Tree + "/btn_x/Btn_X");
            game.BackOnMap();
        }

        /// <summary>
        /// A won level's cherry flies from the level's button to the top bar's cherry counter,
        /// which shows the balance it was granted to.
        /// </summary>
        [Fact]
        public void AWonLevelsCherryReachesTheTopBarsCounter()
        {
            game.BackOnMap();
            int cherries = ApiManager.Instance.CherryBalance;
            while (!game.PlayLevel()) Interact.SetHearts(ApiManager.MaxLives);
            Assert.True(game.RunUntil(() => ApiManager.Instance.CherryBalance == cherries + 1), "No cherry for the won level");
            Assert.Equal((cherries + 1).ToString(), game.Text("TopBarContainer/CherryCounter/CherryCounterLabel"));
        }

        /// <summary>
        /// A player one cherry short of a bitty box's 20 wins a level (twenty won levels would earn
        /// them all): from the quest dialog (its button on the map), the player buys the box: its
        /// price in cherries is taken once its chest is opened and its reward screen taken, which
        /// grants the box's reward (10 gold or an arrow, as the config's sets say).
        /// </summary>
        [Fact]
        public void APrizeBoxIsBoughtWithCherriesAndGivesItsReward()
        {
            game.BackOnMap();
            Interact.SetCherries(19);
            while (!game.PlayLevel()) Interact.SetHearts(ApiManager.MaxLives);
            int gold = ApiManager.Instance.CurrencyBalance;
            long? arrows = Boost.GetQuantity(Boost.Type.IGBArrow);

            Tap(game, "MapUI/TopRightBlock/TopRightBlock/LayoutComponent/ButtonQuests");
            Assert.True(game.RunUntil(() => game.Find("QuestDialog/CCLabelBMFontv2_1") != null));
            // The dialog takes taps once its tiles' intro (a quest done by the levels played) is over.
            Assert.True(game.RunUntil(() => game.Find("QuestDialog").GetComponent<QuestDialog>().IsButtonsClickable()), "The quest dialog stays busy");
            Assert.Equal("20", game.Text("QuestDialog/CCLabelBMFontv2_1"));
            Assert.Equal("20", game.Text("QuestDialog/btn_buy_box_bitty/Btn_Quests_BuyBox/CCLabelBMFontv2"));
            Tap(game, "QuestDialog/btn_buy_box_bitty/Btn_Quests_BuyBox");
            Tap(game, "BuyBittyBoxDialog/Dialog/btn_buy_box_fancy/Btn_Quests_BuyBox");
            Tap(game, "PrizeBoxBuyBittyBox/BittyBox_PrizeBox_Appear/BtnClaim/BtnClaim");
            Assert.True(game.RunUntil(() => game.Find("RewardPopup/PopupContents/RewardRow0/RewardPopupItem") != null), "No reward screen");
            Assert.Equal(20, ApiManager.Instance.CherryBalance);
            Tap(game, "RewardPopup/PopupContents/OnLetsGoButton/BtnOnLetsGoButton");
            Assert.True(game.RunUntil(() => ApiManager.Instance.CherryBalance == 0), "The price was not taken");
            Assert.True(ApiManager.Instance.CurrencyBalance == gold + 10 || Boost.GetQuantity(Boost.Type.IGBArrow) == arrows + 1, "No reward");
            Assert.True(game.RunUntil(() => game.Find("BuyBittyBoxDialog") == null && game.Find("RewardPopup") == null));
            Assert.Equal("0", game.Text("QuestDialog/CCLabelBMFontv2_1"));

            Assert.True(game.RunUntil(() => game.Find("QuestDialog").GetComponent<QuestDialog>().IsButtonsClickable()), "The quest dialog stays busy");
            Tap(game, "QuestDialog/btn_x/Btn_X");
            // A quest done by the levels played and left unclaimed is warned of; the player closes anyway.
            Assert.True(game.RunUntil(() => game.Find("QuestDialog") == null || game.Find("StandardDialog") != null));
            if (game.Find("StandardDialog") != null) Tap(game, "StandardDialog/CCBFile/Btn_Ok");
            Assert.True(game.RunUntil(() => game.Find("QuestDialog") == null && game.Find("MapUI") != null));
            game.BackOnMap();
        }
    }
}
