using System;
using TMPro;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The player's services around the game (lives, analytics, notifications, settings,
    /// language, ads, Facebook), each through the game's own classes in the stand-in's frame loop.
    /// </summary>
    [Collection("Unity stand-in")]
    public class ServicesTests : IDisposable
    {
        public ServicesTests()
        {
            Player.Reset();
        }

        public void Dispose()
        {
            ApiManager.IsInit = false;
            Player.Reset();
        }

        /// <summary>
        /// Lives: a player on 1 life, waiting for the next, buys the life refill for gold; the
        /// price comes from the config, the top bar shows full lives and the gold left, and no
        /// life is waited for any more.
        /// </summary>
        [Fact]
        public void ALifeRefillBoughtWithGoldFillsTheLivesForTheConfigPrice()
        {
            var player = new UserData { current_level = 12, currency_balance = 50, lives = 1, next_life_at = Utility.TimeUnixCurrent() + 600 };
            EventsTests.SignIn(player);
            new GameObject("UIAssistant").AddComponent<UIAssistant>();
            new GameObject("AnalyticsAssistant").AddComponent<AnalyticsAssistant>();
            new GameObject("DataAssistant").AddComponent<DataAssistant>();
            new GameObject("BerryStoreAssistant").AddComponent<BerryStoreAssistant>();
            var lives = Counter(ItemCounter.ItemType.Life);
            var gold = Counter(ItemCounter.ItemType.Gold);
            Assert.Equal("1", lives.text);

            var refill = new GameObject("LifeRefill");
            refill.SetActive(false);
            var purchaser = refill.AddComponent<CKPurchaser>();
            purchaser.goodId = "life";
            purchaser.isPopup = true;
            purchaser.price = new GameObject("Price").AddComponent<TextMeshProUGUI>();
            purchaser.purchaseButton = new GameObject("Buy").AddComponent<Button>();
            refill.SetActive(true);
            Player.RunFrames(1);
            Assert.Equal("12", purchaser.price.text);

            purchaser.purchaseButton.onClick.Invoke();
            Player.RunFrames(1);
            Assert.Equal("5", lives.text);
            Assert.Equal("38", gold.text);
            Assert.Equal(-1, player.next_life_at);
            Assert.True(ApiManager.IsLifeMaxedOut());
        }

        /// <summary>
        /// A top bar counter of the item, as the map's top bar holds it.
        /// </summary>
        private static TMP_Text Counter(ItemCounter.ItemType type)
        {
            var counter = new GameObject(type + "Counter");
            counter.SetActive(false);
            var text = counter.AddComponent<TextMeshProUGUI>();
            counter.AddComponent<ItemCounter>().itemType = type;
            counter.SetActive(true);
            return text;
        }
    }
}
