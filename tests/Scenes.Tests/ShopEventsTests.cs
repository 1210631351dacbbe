using static Game.Tests.EventScene;
using System;
using System.Collections.Generic;
using System.Reflection;
using AssetBundles;
using TMPro;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The shop-like event families (Traveling Trader, styles and level-up, challenges), each
    /// through the game's own classes in the stand-in's frame loop.
    /// </summary>
    [Collection("Unity stand-in")]
    public class ShopEventsTests : IDisposable
    {
        private readonly List<DialogPanel> _panels = new List<DialogPanel>();
        private UIAssistant _ui;
        private LimitedTimeEventAssistant.EventBase _event;

        public ShopEventsTests()
        {
            Player.Reset();
        }

        public void Dispose()
        {
            _event?.Cleanup();
            typeof(RegionManager).GetField("_isInit", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
            LevelProfile.Main = null;
            ContentAssistant.main = null;
            ApiManager.IsInit = false;
            SdkSession.Settle();
            Player.Reset();
        }

        /// <summary>
        /// Traveling Trader: with the event on its map node, a badge that rides on a chip is
        /// collected when the chip goes in the player's max level, and the won level adds it to
        /// the badges; the trader's shop, opened as its announcement does, then buys the chest they
        /// pay for and shows its gold, which the player gets.
        /// </summary>
        [Fact]
        public void BadgesWonInALevelBuyTheTradersChestInItsShop()
        {
            var player = new UserData { current_level = 30, currency_balance = 10 };
            player.TravelingTraderData[7401] = new TravelingTraderEvent.ProgressData { CurrentChestId = 1, CollectedBadges = 8 };
            EventsTests.SignIn(player);
            EventsTests.AddContent();
            Services();
            new GameObject("ChallengeEventAssistant").AddComponent<ChallengeEventAssistant>();
            // The default badge art the badgers take when the event brings none.
            var badgePrefab = new GameObject("Badge");
            Player.RegisterPrefab(badgePrefab);
            foreach (var type in new[] { typeof(Animator), typeof(SharedCore.RootTask), typeof(PieceBadge) }) badgePrefab.AddComponent(type);
            var badges = ScriptableObject.CreateInstance<BadgeCollection>();
            var list = (List<BadgeCollection.BadgePrefabNameAssociation>)typeof(BadgeCollection).GetField("Badges", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(badges);
            list.Add(new BadgeCollection.BadgePrefabNameAssociation { Name = "shell", BadgePrefab = badgePrefab });
            Player.RegisterAssetBundle(System.IO.Path.Combine(AssetBundleManager.GetStreamingAssetsPath(), "badges"), null,
                new AssetBundle(new Dictionary<string, UnityEngine.Object> { { "assets/badges/badges.asset", badges } }) { name = "badges" });
            new GameObject("BadgerAssistant").AddComponent<BadgerAssistant>().DefaultBadgeCollection =
                new AssetByGuidBundleReference { AssetBundleName = "badges", AssetName = "badges", AssetType = typeof(BadgeCollection) };
            var content = new Newtonsoft.Json.Linq.JObject { ["event_type"] = Node("text", "TravelingTrader"), ["region_node_id"] = Node("number", 3) };
            Put(content, "badges.0", new Newtonsoft.Json.Linq.JObject { ["name"] = Node("text", "shell"), ["point_value"] = Node("number", 5), ["spawn_chance"] = Node("number", 100), ["analytics_id"] = Node("number", 1) });
            Put(content, "rewards.1", new Newtonsoft.Json.Linq.JObject { ["cost"] = Node("number", 10), ["visual"] = Node("text", "chest") });
            Put(content, "rewards.1.0", new Newtonsoft.Json.Linq.JObject { ["reward_type"] = Node("text", "gold"), ["qty"] = Node("number", 50) });
            Put(content, "rewards.2", new Newtonsoft.Json.Linq.JObject { ["cost"] = Node("number", 20), ["visual"] = Node("text", "chest") });
            Put(content, "rewards.2.0", new Newtonsoft.Json.Linq.JObject { ["reward_type"] = Node("text", "gold"), ["qty"] = Node("number", 100) });
            var trader = (TravelingTraderEvent)(_event = ShowOnRegionNode(GameEvent(7401, content)));
            Assert.Same(trader, TravelingTraderEvent.GetEvent());

            // The player's max level: its board puts a badge on a chip, and the chip goes.
            Level.CurrentProgressionType = ProgressionType.MainMap;
            LevelProfile.Main = new LevelProfile { level = 30 };
            SharedCore.Messenger.Broadcast(SessionAssistantEvents.OnLevelStartedEarlyEvent);
            SharedCore.Messenger.Broadcast(SessionAssistantEvents.OnLevelStarted);
            var chip = new GameObject("SimpleChip").AddComponent<Chip>();
            chip.chipType = SimpleChip.key;
            var slot = new GameObject("Slot").AddComponent<Slot>();
            slot.chip = chip;
            SharedCore.Messenger.Broadcast("SlotGenerator.DecorateSlotRequest", slot);
            var badge = chip.GetComponentInChildren<PieceBadge>();
            Assert.NotNull(badge);
            chip.CheckBadgeToCollect();
            Player.RunFrames(1);
            // Its clearance animation ends in the Cleared state.
            badge.GetComponent<Animator>().Play(PieceBadge.AnimatorState_Cleared);
            Player.RunFrames(2);
            Assert.Equal(5, trader.GetPointsAmount());
            SharedCore.Messenger.Broadcast(CharmKing.OnNewLevelPassedEvent_Bool, true);
            Assert.Equal(13, trader.CurrentProgressData.CollectedBadges);

            // The shop, as the event's bundle holds it.
            var shopPrefab = new GameObject("TTshop");
            Player.RegisterPrefab(shopPrefab);
            var shop = shopPrefab.AddComponent<TTshop>();
            shop.currency = Child<TextMeshProUGUI>(shop, "Currency");
            shop.ModeNormal = Child<RectTransform>(shop, "Normal").gameObject;
            shop.ModeFree = Child<RectTransform>(shop, "Free").gameObject;
            shop.ProgressBar = Child<Scrollbar>(shop, "Progress");
            var chestVisual = new GameObject("ChestVisual", typeof(RectTransform), typeof(Image), typeof(TTchestChild));
            Player.RegisterPrefab(chestVisual);
            shop.ChestVisualPrefabs = new List<TTshop.ChestVisualData> { new TTshop.ChestVisualData { Key = "chest", Prefab = chestVisual } };
            foreach (var slotName in new[] { "currentChest", "nextChest", "freeChest" })
            {
                var chest = new GameObject(slotName, typeof(RectTransform), typeof(Button), typeof(TTchest));
                chest.transform.SetParent(shop.transform, false);
                chest.GetComponent<TTchest>().MyParentShop = shop;
                typeof(TTshop).GetField(slotName, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(shop, chest.GetComponent<TTchest>());
            }
            // What the event's bundle download hands on: its shop popup.
            typeof(TravelingTraderEvent).GetField("shopPopupPrefab", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(trader, shopPrefab);
            var container = Panel<TravelingTraderContainerDialog>(_panels, TravelingTraderEvent.UI_SHOW);
            container.gameObject.AddComponent<TTshopParentUi>();
            var reward = Panel<GenericRewardDialog>(_panels, "GenericRewardDialog");
            for (int i = 0; i < reward.Rows.Length; i++) reward.Rows[i] = new GameObject("Row" + i);
            reward.IconPrefab = new GameObject("RewardItem").AddComponent<GenericRewardItem>();
            reward.IconPrefab.AmountLabel = Child<TextMeshProUGUI>(reward.IconPrefab, "Amount");
            reward.IconPrefab.Icons = new RewardItemIcon[0];
            Panel<DarkenerUI>(_panels, DarkenerUI.DialogName);
            _ui = StartUi(_panels);

            EventAnnouncementsManager.ShowEventAnnouncement(trader, null);
            Assert.True(Player.RunUntil(() => reward.gameObject.activeInHierarchy, 200), "The shop did not buy the chest");
            var shown = container.GetComponentInChildren<TTshop>();
            Assert.Equal("10/10", shown.currency.text);
            Assert.Equal(60, ApiManager.Instance.CurrencyBalance);
            Assert.Equal(3, trader.CurrentProgressData.CollectedBadges);
            Assert.Equal(20, trader.GetCurrentChestData().Cost);
        }

        /// <summary>
        /// A running game event as the SDK hands it on (read from the event's config), with a board.
        /// </summary>
        private static SyleRex.TG.TGGameEvent GameEvent(int id, Newtonsoft.Json.Linq.JObject content)
        {
            var now = DateTime.UtcNow;
            var general = new Newtonsoft.Json.Linq.JObject
            {
                ["id"] = Node("number", id), ["name"] = Node("text", "event_" + id), ["useDeviceTime"] = Node("boolean", false),
                ["startDate"] = Node("text", now.AddDays(-1).ToString("o")), ["endDate"] = Node("text", now.AddDays(2).ToString("o"))
            };
            general["leaderboard"] = Node("text", Guid.NewGuid().ToString());
            var json = new Newtonsoft.Json.Linq.JObject { ["general"] = general, ["content"] = content };
            return new SyleRex.TG.TGGameEvent(new SyleRex.TG.Bundles.GameEventData(new SyleRex.TG.Json.JsonDotNetSerializer()
                .Deserialize<SyleRex.TG.Bundles.Events.GameEvent>(json.ToString())), null, null);
        }

        /// <summary>
        /// The services the shop paths reach for, as the game scene holds them.
        /// </summary>
        private static void Services()
        {
            new GameObject("AudioAssistant").AddComponent<AudioAssistant>();
            new GameObject("AnalyticsAssistant").AddComponent<AnalyticsAssistant>();
            new GameObject("DataAssistant").AddComponent<DataAssistant>();
            new GameObject("RewardAssistant").AddComponent<RewardAssistant>();
            new GameObject("DirectNavigationAssistant").AddComponent<DirectNavigationAssistant>();
            new GameObject("FacebookAssistant").AddComponent<FacebookAssistant>();
        }

        private static T Child<T>(Component parent, string name) where T : Component
        {
            var child = new GameObject(name).AddComponent<T>();
            child.transform.SetParent(parent.transform, false);
            return child;
        }
    }
}
