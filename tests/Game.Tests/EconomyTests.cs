using System;
using System.IO;
using System.Linq;
using Interact = SyleRex.UITestTools.Interact;
using UnityEngine.Purchasing.StandIn;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// From the map: the top bar's lives and gold, the lives refill, the
    /// settings, and the texts of the lives timer and of a notification.
    /// </summary>
    [Collection("The game")]
    public class EconomyTests
    {
        private const string Lives = "TopBarContainer/LivesCounter/IconLife/LivesAmountLabel";
        private const string LivesTimer = "TopBarContainer/LivesCounter/LivesCounterLabel";
        private const string Gold = "TopBarContainer/GoldCounter/GoldCounterLabel";
        /// <summary>The bookkeeper's gold item ("app:item"), which the server's packages give.</summary>
        private const string GoldItem = "b6805f06-c049-4475-88b8-100b580b3ba4:99f5061e-5bd8-6d30-2efa-ff1ff7de22cb";

        private readonly TheGame game;

        public EconomyTests(TheGame game)
        {
            this.game = game;
        }

        /// <summary>
        /// Lives: the top bar counts the lives left and the time to the next one; a refill needs
        /// the config's price in gold: without it the lives dialog's refill opens the gold shop,
        /// with it the refill fills the lives and spends the gold.
        /// </summary>
        [Fact]
        public void TheTopBarCountsTheLivesAndARefillIsBoughtForGold()
        {
            // From full lives, so that the next life is a whole period away.
            Interact.SetHearts(ApiManager.MaxLives);
            Interact.SetHearts(2);
            Interact.SetGold(5);
            Assert.Equal("2", game.Text(Lives));
            Assert.Equal("5", game.Text(Gold));
            Assert.Matches(@"^(29:5\d|30:00)$", game.Text(LivesTimer));

            Tap("TopBarContainer/LivesCounter");
            Shown("GetLives");
            Assert.Equal("12", game.Text("Btn_Refill/Price"));
            Tap("btn refill/Btn_Refill");
            Shown("ShopScreenModified");
            Assert.Equal("2", game.Text(Lives));
            Tap("ShopScreenModified/TitleArea/Btn_X");

            Interact.SetGold(50);
            Tap("btn refill/Btn_Refill");
            Assert.True(game.RunUntil(() => game.Find("GetLives") == null), "The lives dialog did not close");
            Assert.Equal("5", game.Text(Lives));
            Assert.Equal("38", game.Text(Gold));
            Assert.Equal("Full", game.Text(LivesTimer));
            Assert.True(ApiManager.IsLifeMaxedOut());
            game.BackOnMap();
        }

        /// <summary>
        /// Settings: the player switches music and sound off in the settings dialog (the top
        /// bar's button); they are off in the game, off when the dialog opens again, and still off
        /// at the next launch (the built host on a copy of the player's state).
        /// </summary>
        [Fact]
        public void MusicAndSoundSwitchedOffInTheSettingsStayOffAtTheNextLaunch()
        {
            Tap("TopBarContainer/Btn_Settings");
            Shown("Settings");
            var music = game.Find("CCBFile_1/SettingsSwitch").GetComponent<Toggle>();
            var sound = game.Find("CCBFile_2/SettingsSwitch").GetComponent<Toggle>();
            Assert.True(music.isOn);
            Assert.True(sound.isOn);
            Tap("CCBFile_1/SettingsSwitch");
            Tap("CCBFile_2/SettingsSwitch");
            Assert.True(AudioAssistant.main.mute_music);
            Assert.True(AudioAssistant.main.mute_sfx);
            Tap("Settings/CCBFile/Btn_X");
            game.BackOnMap();

            Tap("TopBarContainer/Btn_Settings");
            Shown("Settings");
            Assert.False(game.Find("CCBFile_1/SettingsSwitch").GetComponent<Toggle>().isOn);
            Assert.False(game.Find("CCBFile_2/SettingsSwitch").GetComponent<Toggle>().isOn);
            Assert.True(game.Find("CCBFile_3/SettingsSwitch").GetComponent<Toggle>().isOn);

            var copy = game.State + "-next";
            try
            {
                Copy(game.State, copy);
                var nextLaunch = TheGame.RunHost(copy);
                Assert.Contains("host: music off, sound off", nextLaunch);
            }
            finally
            {
                Directory.Delete(copy, true);
                Tap("CCBFile_1/SettingsSwitch");
                Tap("CCBFile_2/SettingsSwitch");
                Tap("Settings/CCBFile/Btn_X");
                game.BackOnMap();
            }
            Assert.False(AudioAssistant.main.mute_music);
        }

        /// <summary>
        /// The lives timer and its texts (data/I2Languages.json): with a life lost, the lives
        /// dialog tells the time to the next life and the lives-full notification is scheduled
        /// with its text; when the timer runs out the life is back on the top bar.
        /// </summary>
        [Fact]
        public void TheLivesTimerAndTheLivesFullNotificationCarryTheirTextsAndTheLifeComesBack()
        {
            Interact.SetHearts(ApiManager.MaxLives);
            Interact.SetHearts(ApiManager.MaxLives - 1);
            var notification = UTNotifications.Manager.Instance.Scheduled[4];
            Assert.Equal("Your lives are full again!", notification.Text);
            Assert.InRange((notification.FireTime - DateTime.Now).TotalSeconds, ApiManager.NextLifeInSeconds - 10, ApiManager.NextLifeInSeconds);

            Tap("TopBarContainer/LivesCounter");
            Shown("GetLives");
            Assert.Matches(@"^Next life in (29:5\d|30:00)$", game.Text("GetLives/LivesTimer"));
            Tap("GetLives/CCBFile/Btn_X");
            game.BackOnMap();

            // The timer ticks a second at a time, a frame late at most.
            game.Wait(ApiManager.NextLifeInSeconds * 1.05f);
            Assert.Equal("5", game.Text(Lives));
            Assert.Equal("Full", game.Text(LivesTimer));
        }

        /// <summary>
        /// Rewarded video: the config offers a video for gold on the map from level 1, but with no
        /// video loaded (the ad services have none) the map shows no video offer.
        /// </summary>
        [Fact]
        public void WithNoVideoLoadedTheMapShowsNoVideoOffer()
        {
            var ads = SharedCore.AdService.Instance;
            Assert.Equal(RewardType.gold, ads.GetMapOfferRewards()[0][0].Type);
            Assert.True(ads.IsFeatureEnabled());
            Assert.True(ApiManager.Instance.CurrentLevel >= ads.MapOfferUnlockLevel);
            Assert.False(ads.IsRewardedVideoAvailable(SharedCore.AdSource.map_offer));
            Assert.True(game.OnMap);
            Assert.Null(game.Find("MapOfferButton"));
        }

        /// <summary>
        /// Level pass offers: at a won level's end the success dialog shows the config's offer
        /// (an arrow for 15 gold, features.level_pass_offers); the player buys it, the gold is
        /// spent and the arrow granted.
        /// </summary>
        [Fact]
        public void AWonLevelShowsTheConfigsOfferAndItIsBoughtForGold()
        {
            Interact.SetHearts(ApiManager.MaxLives);
            Interact.SetGold(50);
            var arrows = Boost.GetQuantity(Boost.Type.IGBArrow);
            WinALevel();

            Shown("LevelPassOfferBanner(Clone)/RegularButton");
            Assert.Equal("An arrow", game.Text("LevelPassOfferBanner(Clone)/Title"));
            Assert.Equal("15", game.Text("LevelPassOfferBanner(Clone)/RegularButton/Cost"));
            Tap("LevelPassOfferBanner(Clone)/RegularButton");
            Assert.True(game.RunUntil(() => Boost.GetQuantity(Boost.Type.IGBArrow) == arrows + 1), "The arrow was not granted");
            Assert.Equal(35, ApiManager.Instance.CurrencyBalance);

            game.BackOnMap();
        }

        /// <summary>
        /// The gold shop and a sale, with the billing stand-in's own catalogue (data/packages.json's
        /// store ids at their packages' prices). The Shop tab lists the server's gold packs (in the
        /// config's order) at the store's prices; a pack bought is answered unpaid, no gold is granted
        /// and the pack stays for sale. The config's sale (features.persistent_sales, its skin served
        /// as data/sales/sale_1_skin, once per player), which the map showed at launch once the store
        /// had its price, stays on the map as its docked button: it opens the sale with its pack's gold
        /// and price; the offer taken is answered unpaid too (so is the sale that the Shop tab and the
        /// gold dialog list, taken from the shop). There the store is paid (the test's own call to
        /// the billing stand-in): the pack's gold and its deliveries.
        /// </summary>
        [Fact]
        public void AGoldPackFromTheShopIsAnsweredUnpaidAndASalePaidByTheStoreDeliversItsGold()
        {
            try
            {
                var gold = ApiManager.Instance.CurrencyBalance;
                Tap("BarLayoutGroup/BtnShop");
                Shown("ShopScreen/ScreenLayoutStretchFull (1)/SpaceItemParent/GoldItems/Container/BuyGold(Clone)2/BtnBuy");
                Assert.True(game.RunUntil(() => game.CurrentState is ShopScreenState && !GameFlowAssistant.main.TransitionInProgress));
                Assert.Equal("$4.99", game.Text("BuyGold(Clone)1/BtnBuy/Price"));
                Assert.Equal("500", game.Text("BuyGold(Clone)1/Amount"));
                Assert.Equal("$9.99", game.Text("BuyGold(Clone)2/BtnBuy/Price"));
                Assert.Equal("1200", game.Text("BuyGold(Clone)2/Amount"));

                Tap("BuyGold(Clone)1/BtnBuy");
                Unpaid();
                Assert.False(BerryStoreAssistant.main.InPurchaseFlow);
                Assert.Equal(gold, ApiManager.Instance.CurrencyBalance);
                Assert.Empty(SyleRex.TG.TGPayments.LocalPurchaseHistory);
                Shown("BuyGold(Clone)1/BtnBuy");
                // The sale is listed there, and in the gold dialog (the top bar's gold), with its price
                // and gold; taken from the shop, it is answered unpaid.
                Assert.Equal("$2.99", game.Text("Container/ShopSaleInsert _sale0/Product1/BtnBuy/Price"));
                Assert.Equal("800 gold", game.Text("Container/ShopSaleInsert _sale0/Product1/Gold"));
                Tap("ShopSaleInsert _sale0/Product1/BtnBuy");
                Unpaid();
                Assert.Equal(gold, ApiManager.Instance.CurrencyBalance);
                Tap("BarLayoutGroup/BtnMap");
                game.BackOnMap();
                Tap("TopBarContainer/GoldCounter");
                Shown("ShopScreenModified/ScreenLayoutStretchFull (1)/SpaceItemParent/GoldItems/Container/ModShopSaleInsert _sale0/Product1/BtnBuy");
                Assert.Equal("$2.99", game.Text("ModShopSaleInsert _sale0/Product1/BtnBuy/Price"));
                Assert.Equal("800 gold", game.Text("ModShopSaleInsert _sale0/Product1/Gold"));
                Tap("ShopScreenModified/TitleArea/Btn_X");
                game.BackOnMap();

                Tap("DockedEventIcons/IconsRight/SaleMapButton(Clone)");
                Shown("SkinnableSaleDialog/Layout/SaleSkin(Clone)/Product1/BtnBuy");
                Assert.Equal("$2.99", game.Text("Product1/BtnBuy/Price"));
                Assert.Equal("800 gold", game.Text("Product1/Gold"));
                Assert.Equal("50% off", game.Text("Product1/Off"));
                Tap("Product1/BtnBuy");
                Unpaid();
                Assert.Equal(gold, ApiManager.Instance.CurrencyBalance);
                Shown("SkinnableSaleDialog");
                Tap("SkinnableSaleDialog/TitleArea/Btn_X");
                game.BackOnMap();
                Assert.Null(game.Find("SkinnableSaleDialog"));

                Tap("DockedEventIcons/IconsRight/SaleMapButton(Clone)");
                Shown("SkinnableSaleDialog/Layout/SaleSkin(Clone)/Product1/BtnBuy");

                // Paid by the store (the test's own call to the billing stand-in): the server takes
                // the receipt and grants the pack, whose package delivers 100 gold a day; the first
                // delivery, due at once, docks its button on the map and is collected on the server.
                var held = game.Server.Held(GoldItem);
                StoreStandIn.Pay = true;
                Tap("Product1/BtnBuy");
                Shown("StandardDialog");
                Assert.Equal("The purchase went through.", game.Text("StandardDialog/CCLabelBMFontv2"));
                Tap("StandardDialog/CCBFile/Btn_Ok");
                Assert.Equal(gold + 800, ApiManager.Instance.CurrencyBalance);
                Assert.True(game.RunUntil(() => game.Server.Held(GoldItem) == held + 800), "The server did not grant the pack");
                Assert.Null(game.Find("SkinnableSaleDialog"));
                Tap("DockedEventIcons/IconsRight/DripMapButton(Clone)");
                Shown("RewardPopup/PopupContents/OnLetsGoButton/BtnOnLetsGoButton");
                Assert.True(game.RunUntil(() => game.Server.Held(GoldItem) == held + 900), "The delivery was not collected");
                // The reward shows the delivery collected, not tomorrow's too.
                Assert.Equal("x100", game.Text("RewardPopup/PopupContents/RewardRow0/RewardPopupItem/RewardContainer/Counter"));
                Tap("RewardPopup/PopupContents/OnLetsGoButton/BtnOnLetsGoButton");
                game.BackOnMap();
            }
            finally
            {
                StoreStandIn.Reset();
            }
        }

        /// <summary>The purchase's answer, unpaid, and its message closed.</summary>
        private void Unpaid()
        {
            Shown("StandardDialog");
            Assert.Equal("Oops!", game.Text("StandardDialog/CCLabelBMFontv2"));
            Assert.Equal("The purchase did not go through.", game.Text("StandardDialog/CCLabelBMFontv2_1"));
            Tap("StandardDialog/CCBFile/Btn_Ok");
        }

        /// <summary>Plays the current level from the map until one is won, up to the success dialog.</summary>
        private void WinALevel()
        {
            for (int attempt = 0; attempt < 3; attempt++)
            {
                if (PlayTheCurrentLevel() == "LevelSuccess") return;
                game.BackOnMap();
            }
            Assert.Fail("No level was won");
        }

        /// <summary>
        /// Plays the player's current level from the map (through a completed region's button to the
        /// next region first), up to its end dialog, whose name it returns.
        /// </summary>
        private string PlayTheCurrentLevel()
        {
            game.BackOnMap();
            SessionAssistant.main.isAutoplay = false;
            // A completed region's button leads to the next region first (the level button's
            // views hold the two buttons, or they stand beside them).
            var completed = game.Find("CompleteView/Completed") != null ? "CompleteView/Completed" : "RegionLevelButton(Clone)/Completed";
            if (game.Find(completed) != null)
            {
                Tap(completed);
                Assert.True(game.RunUntil(() => LevelButton() != null && game.OnMap, 60), "The next region was not shown");
            }
            Tap(LevelButton() ?? "RegionLevelButton(Clone)/Level");
            game.StartLevel();
            SessionAssistant.main.isAutoplay = true;
            string end = null;
            Assert.True(game.RunUntil(() => (end = TheGame.EndButtons.Keys.FirstOrDefault(panel => game.Find(panel) != null)) != null, 300), "The level did not end");
            return end;
        }

        private string LevelButton()
        {
            return new[] { "RegularView/Level", "RegionLevelButton(Clone)/Level" }.FirstOrDefault(path => game.Find(path) != null);
        }

        /// <summary>Taps the button at path once it is shown, a frame after the last tap (a button takes one tap a frame).</summary>
        private void Tap(string path)
        {
            game.Wait(0.1f);
            game.Press(path);
        }

        private void Shown(string path)
        {
            Assert.True(game.RunUntil(() => game.Find(path) != null), path + " is not shown");
            // Its Start runs in the next frame.
            game.Wait(0.1f);
        }

        private static void Copy(string from, string to)
        {
            foreach (var file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
            {
                var target = Path.Combine(to, Path.GetRelativePath(from, file));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }
        }
    }
}
