using System.Linq;
using UnityEngine;
using Xunit;
using Interact = SyleRex.UITestTools.Interact;

namespace Game.Tests
{
    /// <summary>
    /// The Collections tab: its screen's wardrobe of styles (a style bought with gold, then
    /// worn) and the level-up screen its level-up block leads to.
    /// </summary>
    [Collection("The game")]
    public class CollectionsTests
    {
        private const string Crown = "style_levels_crown";
        private readonly TheGame game;

        public CollectionsTests(TheGame game)
        {
            this.game = game;
        }

        /// <summary>The Collections tab, from the map, up to its screen.</summary>
        private void OpenCollections()
        {
            game.BackOnMap();
            game.Press("BarLayoutGroup/BtnCollections");
            Assert.True(game.RunUntil(() => game.CurrentState is CollectionScreenState && !GameFlowAssistant.main.TransitionInProgress && game.Find("CollectionsScreen/Wardrobe") != null), "The collections screen is not shown");
        }

        /// <summary>
        /// The crown's spot on the wardrobe's shelf opens its info popup, whose price is the
        /// config's; short of gold, the purchase opens the gold shop, and the screen is back once
        /// the shop is closed; bought with gold, its chest opens and its reward screen is taken:
        /// the gold is spent, the style owned and worn, and its spot shows it selected.
        /// </summary>
        [Fact]
        public void AStyleBoughtWithGoldIsOwnedAndWornOnceItsChestIsOpened()
        {
            Interact.SetGold(10);
            OpenCollections();
            Assert.False(StylesAssistant.Instance.IsStyleOwned(Crown));
            var spot = Object.FindObjectsOfType<CollectionsClaudeStyleShelfItem>().Single(item => item.m_Style?.Id == Crown);
            game.Press(spot.transform.parent.name + "/" + spot.name);
            Assert.True(game.RunUntil(() => game.Find("StyleInfoPopup/BtnPurchase/Price") != null), "No info popup");
            // Short of gold, the purchase opens the gold shop, which gives the screen back when closed.
            game.Press("StyleInfoPopup/BtnPurchase");
            game.Press("ShopScreenModified/TitleArea/Btn_X");
            Assert.True(game.RunUntil(() => game.Find("ShopScreenModified") == null && game.Find("CollectionsScreen/Wardrobe") != null && game.Find("StyleInfoPopup/BtnPurchase") != null), "The collections screen is not back");
            Interact.SetGold(100);
            Assert.Equal("Crown", game.Text("StyleInfoPopup/Title"));
            Assert.Equal("40", game.Text("StyleInfoPopup/BtnPurchase/Price"));

            game.Press("StyleInfoPopup/BtnPurchase");
            Assert.Equal(60, ApiManager.Instance.CurrencyBalance);
            game.Press("PrizeBoxChestBronze/LUC_PrizeBox_Appear/BtnClaim/BtnClaim");
            Assert.False(StylesAssistant.Instance.IsStyleOwned(Crown));
            game.Press("RewardPopup/PopupContents/OnLetsGoButton/BtnOnLetsGoButton");
            Assert.True(game.RunUntil(() => StylesAssistant.Instance.IsStyleOwned(Crown)), "The style was not granted");
            Assert.Equal(Crown, StylesAssistant.Instance.GetCurrentStyleId());
            Assert.Equal(60, ApiManager.Instance.CurrencyBalance);
            Assert.True(game.RunUntil(() => game.Find(spot.transform.parent.name + "/" + spot.name + "/SelectedTag") != null));

            game.Press("BarLayoutGroup/BtnMap");
            game.BackOnMap();
        }

        /// <summary>
        /// The config prices the cape in "Gold", not "gold": the styles are set up all the same,
        /// and the cape is on the wardrobe's shelf with the others.
        /// </summary>
        [Fact]
        public void AStyleWhoseCostTypeIsCasedOtherwiseIsOnTheShelfWithTheOthers()
        {
            OpenCollections();
            Assert.True(StylesAssistant.Instance.HasInitialized, "The styles were not set up");
            Assert.Contains("style_levels_cape", Object.FindObjectsOfType<CollectionsClaudeStyleShelfItem>().Select(item => item.m_Style?.Id));

            game.Press("BarLayoutGroup/BtnMap");
            game.BackOnMap();
        }

        /// <summary>
        /// Two more of the wardrobe's styles, rewarded (not the crown, which the other test buys),
        /// make the four owned styles of the second upgrade (the first launch's level-up tutorial
        /// claimed the first): the level-up block shows its level-up
        /// view, and its button takes the player to the level-up screen, whose list holds a
        /// card for each of the config's upgrades and is scrolled so that the current one (the
        /// first not owned) sits in the middle of the view and alone shows its claim, which gives its 5 cherries on the
        /// reward screen and unlocks the storm; the back button leads back to the collections screen, shown once the
        /// level-up screen is gone.
        /// </summary>
        [Fact]
        public void TheLevelUpScreenIsReachedFromTheCollectionsWithItsCurrentCardCentredAndLeftBack()
        {
            OpenCollections();
            foreach (var id in Object.FindObjectsOfType<CollectionsClaudeStyleShelfItem>().Select(spot => spot.m_Style?.Id).Where(id => id != null && id != Crown && !StylesAssistant.Instance.IsStyleOwned(id)).Take(2).ToList())
            {
                StylesAssistant.Instance.RewardStyle(id);
            }
            Assert.True(game.RunUntil(() => game.Find("CollectionsScreen/LevelUpBlock/LevelUpView") != null), "No level-up");
            game.Press("CollectionsScreen/LevelUpBlock/BtnLevelUp");
            Assert.True(game.RunUntil(() => game.CurrentState is LevelUpScreenState && !GameFlowAssistant.main.TransitionInProgress), "Not on the level-up screen");
            Assert.True(game.RunUntil(() => game.Find("CollectionsScreen") == null && game.Find("ClaudeUpgradesScreen") != null));
            game.Wait(1);
            var cards = Object.FindObjectsOfType<LevelUpCard>().Where(card => card.Data != null).ToList();
            Assert.Equal(new[] { "upgrade_1", "upgrade_2" }, cards.Select(card => card.Data.Id).OrderBy(id => id));
            var current = cards.Single(card => card.Data.Id == "upgrade_2");
            var view = current.GetComponentInParent<UnityEngine.UI.ScrollRect>().viewport;
            Assert.Equal(0f, view.InverseTransformPoint(current.transform.position).y, 1);
            int cherries = ApiManager.Instance.CherryBalance;
            // The cards go by one name: the received card shows no claim, the current card's is shown and tapped.
            Assert.Equal(new[] { false, true }, cards.OrderBy(card => card.Data.Id).Select(card => card.transform.Find("ButtonClaim").gameObject.activeInHierarchy));
            foreach (var handler in current.transform.Find("ButtonClaim").GetComponents<UnityEngine.EventSystems.IPointerClickHandler>()) handler.OnPointerClick(new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current));
            game.Press("RewardPopup/PopupContents/OnLetsGoButton/BtnOnLetsGoButton");
            // The screen takes taps again once it has moved on to the next card.
            Assert.True(game.RunUntil(() => !current.GetComponentInParent<LevelUpDialog>().PendingClaim && ApiManager.Instance.CherryBalance == cherries + 5 && LevelUpManager.Instance.ReceivedUpgrades.SequenceEqual(new[] { "upgrade_1", "upgrade_2" })), "The upgrade was not claimed");
            Assert.True(MonoService<SuperStormAssistant>.Instance.IsSuperStormActive, "The storm is not unlocked");

            game.Press("ClaudeUpgradesScreen/AnimationParent/BtnBack");
            Assert.True(game.RunUntil(() => game.CurrentState is CollectionScreenState && game.Find("CollectionsScreen") != null), "The collections screen is not back");
            Assert.Null(game.Find("ClaudeUpgradesScreen"));
            Assert.Equal(new[] { "CollectionScreenState", "LevelUpScreenState", "CollectionScreenState" }, game.States.Skip(game.States.Count - 3));

            game.Press("BarLayoutGroup/BtnMap");
            game.BackOnMap();
        }
    }
}
