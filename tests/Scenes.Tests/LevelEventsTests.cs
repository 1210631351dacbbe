using System;
using System.Collections.Generic;
using System.Reflection;
using SharedCore;
using SyleRex.TG;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using Json = Newtonsoft.Json.Linq.JObject;
using static Game.Tests.EventScene;

namespace Game.Tests
{
    /// <summary>
    /// The level-based live events (challenges, event maps, Treasure Hunt) and a feature's
    /// tutorial, each through the game's own classes in the stand-in's frame loop.
    /// </summary>
    [Collection("Unity stand-in")]
    public class LevelEventsTests : IDisposable
    {
        private LimitedTimeEventAssistant.EventBase gameEvent;
        private readonly List<DialogPanel> panels = new List<DialogPanel>();

        public LevelEventsTests()
        {
            Player.Reset();
        }

        public void Dispose()
        {
            gameEvent?.Cleanup();
            typeof(RegionManager).GetField("_isInit", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
            LevelProfile.Main = null;
            Level.CurrentProgressionType = ProgressionType.MainMap;
            ContentAssistant.main = null;
            ApiManager.IsInit = false;
            SdkSession.Settle();
            Player.Reset();
        }

        /// <summary>
        /// Sunshine Streak: with the event on its map node, each won level the player starts on
        /// the max level raises the streak the map shows, and a lost one ends it.
        /// </summary>
        [Fact]
        public void WonMaxLevelsRaiseTheSunshineStreakAndALossEndsIt()
        {
            EventsTests.SignIn(new UserData { current_level = 30 });
            EventsTests.AddContent();
            new GameObject("ChallengeEventAssistant").AddComponent<ChallengeEventAssistant>();
            var streak = (SunshineStreakEvent)(gameEvent = ShowOnRegionNode(GameEvent(7101, "SunshineStreak", new Json { ["unlock_level"] = Node("number", 10) })));
            Assert.Same(streak, SunshineStreakEvent.GetActiveEvent());

            PlayMaxLevel(true);
            PlayMaxLevel(true);
            Assert.Equal(2, SunshineStreakEvent.GetCurrentlyActiveStreak());
            PlayMaxLevel(false);
            Assert.Equal(0, SunshineStreakEvent.GetCurrentlyActiveStreak());
            Assert.Equal(0, ApiManager.Instance.SunshineStreakProgress[7101].Streak);
            Assert.Equal(32, ApiManager.Instance.CurrentLevel);
        }

        /// <summary>
        /// Treasure Hunt: a player who dug before wins a max level, which gives a dig; in the
        /// Treasure Hunt dialog the covered tiles are claimable, and tapping one digs it up and
        /// spends the dig; once uncovered, its chest gives the tile's reward.
        /// </summary>
        [Fact]
        public void AWonLevelGivesADigThatUncoversTheTappedTileAndItsReward()
        {
            var player = new UserData { current_level = 40, currency_balance = 10 };
            player.TreasureHuntProgress[7201] = new TreasureHuntEventData { DigsChancesAmmount = 1, DigsMadeAmount = 1 };
            player.TreasureHuntProgress[7201].UncoveredTiles[0] = true;
            EventsTests.SignIn(player);
            EventsTests.AddContent();
            new GameObject("AudioAssistant").AddComponent<AudioAssistant>();
            new GameObject("AdService").AddComponent<AdService>();
            new GameObject("AnalyticsAssistant").AddComponent<AnalyticsAssistant>();
            new GameObject("DataAssistant").AddComponent<DataAssistant>();
            new GameObject("RewardAssistant").AddComponent<RewardAssistant>();
            new GameObject("ChallengeEventAssistant").AddComponent<ChallengeEventAssistant>();
            var content = new Json();
            Put(content, "rewards.group_0.0.0.reward_type", Node("text", "gold"));
            Put(content, "rewards.group_0.0.0.qty", Node("number", 25));
            var hunt = (TreasureHuntEvent)(gameEvent = ShowOnRegionNode(GameEvent(7201, "TreasureHunt", content)));
            Messenger.Broadcast(CharmKing.OnNewLevelPassedEvent_Bool, true);
            Assert.True(hunt.IsDigActive);

            var view = Panel<TreasureHuntDialog>(panels, "TreasureHuntDialog");
            var tiles = new TreasureHuntTile[3];
            for (int i = 0; i < tiles.Length; i++)
            {
                var tile = new GameObject("Tile" + i);
                tile.transform.SetParent(view.transform, false);
                tile.AddComponent<Animator>();
                tile.AddComponent<FrameGatedButton>();
                tiles[i] = tile.AddComponent<TreasureHuntTile>();
                tiles[i].DigAnimationBundle = new AssetByGuidBundleReference { AssetBundleName = "map_nodes", AssetName = "nodeicon", AssetType = typeof(GameObject) };
            }
            view.Tiles = tiles;
            view.IconCollection = new GameObject("Charms").AddComponent<TreasureHuntIconsCollection>();
            view.IconCollection.GoldenCharmIcons = new List<TreasureHuntIconsCollection.Icon>();
            view.ChestCompleteCheckmark = new GameObject("Checkmark");
            view.CloseButtons = new[] { new GameObject("Close") };
            view.EnableForState = view.DisableForState = new TreasureHuntDialog.ViewGameObjects[0];
            view.Particles = new GameObject[0];
            var chest = Panel<PrizeBoxDialog>(panels, PrizeBoxType.PrizeBoxChestBronze.ToString());
            chest.ScreenAnimator = chest.gameObject.AddComponent<Animator>();
            var reward = Panel<GenericRewardDialog>(panels, "GenericRewardDialog");
            for (int i = 0; i < reward.Rows.Length; i++) reward.Rows[i] = new GameObject("Row" + i);
            reward.IconPrefab = new GameObject("RewardItem").AddComponent<GenericRewardItem>();
            reward.IconPrefab.AmountLabel = new GameObject("Amount").AddComponent<TMPro.TextMeshProUGUI>();
            reward.IconPrefab.Icons = new RewardItemIcon[0];
            Panel<DarkenerUI>(panels, DarkenerUI.DialogName);
            StartUi(panels);

            TreasureHuntDialog.Show(hunt);
            Assert.True(Player.RunUntil(() => view.gameObject.activeInHierarchy, 20), "No Treasure Hunt dialog");
            Assert.Equal(TreasureHuntState.Claimable, view.ViewState);
            Assert.True(tiles[2].TileAnimator.GetBool("Claimable"));

            tiles[2].ButtonScript.OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null));
            Assert.True(hunt.Progress.UncoveredTiles[2]);
            Assert.True(tiles[2].TileAnimator.GetBool("Collected"));
            Assert.False(hunt.IsDigActive);

            // The tile's and then the chest's animators call these.
            tiles[2].OnTileUncovered();
            Assert.True(Player.RunUntil(() => chest.gameObject.activeInHierarchy, 20), "No chest");
            chest.OnClaimButtonClick();
            chest.OnShowRewardAnimation();
            chest.OnHideChestScreen();
            Assert.True(Player.RunUntil(() => reward.gameObject.activeInHierarchy, 20), "No reward screen");
            reward.OnLetsGoButtonClick();
            Assert.True(Player.RunUntil(() => view.CloseButtons[0].activeSelf, 20), "The reward flow did not end");
            Assert.Equal(35, ApiManager.Instance.CurrencyBalance);
            Assert.Equal(2, hunt.GetCollected());
        }

        /// <summary>
        /// A main-map level on the player's max level as SessionAssistant reports it: started,
        /// then ended; a win moves the player on.
        /// </summary>
        private static void PlayMaxLevel(bool won)
        {
            Level.CurrentProgressionType = ProgressionType.MainMap;
            LevelProfile.Main = new LevelProfile { level = ApiManager.Instance.CurrentLevel };
            Messenger.Broadcast(SessionAssistantEvents.OnLevelStarted);
            if (won) ApiManager.Instance.CurrentLevel++;
            Messenger.Broadcast("SessionAssistant.LevelEndedEvent", won);
        }

        /// <summary>
        /// A running game event as the SDK hands it on (read from the event's config), of the
        /// given type, on region node 3.
        /// </summary>
        private static TGGameEvent GameEvent(int id, string type, Json content)
        {
            var now = DateTime.UtcNow;
            var general = new Json
            {
                ["id"] = Node("number", id), ["name"] = Node("text", type + id), ["useDeviceTime"] = Node("boolean", false),
                ["startDate"] = Node("text", now.AddDays(-1).ToString("o")), ["endDate"] = Node("text", now.AddDays(2).ToString("o"))
            };
            content["event_type"] = Node("text", type);
            content["region_node_id"] = Node("number", 3);
            var json = new Json { ["general"] = general, ["content"] = content };
            return new TGGameEvent(new SyleRex.TG.Bundles.GameEventData(new SyleRex.TG.Json.JsonDotNetSerializer()
                .Deserialize<SyleRex.TG.Bundles.Events.GameEvent>(json.ToString())), null, null);
        }
    }
}
