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
    /// The level-based live events (challenges, event maps) and a feature's
    /// tutorial, each through the game's own classes in the stand-in's frame loop.
    /// </summary>
    [Collection("Unity stand-in")]
    public class LevelEventsTests : IDisposable
    {
        private LimitedTimeEventAssistant.EventBase gameEvent;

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
        /// Skinnable event map (SLTLE): winning the event level that a step's reward waits for
        /// earns that reward, which the map then claims; the final reward stays for the last level.
        /// </summary>
        [Fact]
        public void AWonEventLevelEarnsTheRewardOfItsStepOnTheEventMap()
        {
            EventsTests.SignIn(new UserData { current_level = 30 });
            EventsTests.AddContent();
            new GameObject("RewardAssistant").AddComponent<RewardAssistant>();
            var events = new GameObject("LimitedTimeEventAssistant").AddComponent<LimitedTimeEventAssistant>();
            Assert.True(Player.RunUntil(() => events.localEvents != null, 10), "The events were not parsed");
            var content = new Json();
            for (int i = 1; i <= 3; i++)
                Put(content, "levels.level_" + i, new Json { ["Type"] = "binary", ["Value"] = new Json { ["FileID"] = i, ["Name"] = "level_" + i, ["Version"] = 1 } });
            Put(content, "rewards.0.0.reward_type", Node("text", "gold"));
            Put(content, "rewards.0.0.qty", Node("number", 50));
            Put(content, "rewards.0.reached_level_index", Node("number", 2));
            Put(content, "rewards.1.0.reward_type", Node("text", "gold"));
            Put(content, "rewards.1.0.qty", Node("number", 200));
            var passed = CharmKing.OnLevelPassedDetailed;
            try
            {
                var map = (SkinnableLimitedTimeLevelEvent)(gameEvent = LimitedTimeEventAssistant.EventFactory(GameEvent(7301, "SkinnableLimitedTimeLevelEvent", content)));
                events.localEvents.Events["7301"] = map;
                Assert.Equal(3, map.Levels.Count);

                // The win as SessionAssistant reports it: the event's current level moves on, then the level passed.
                Level.CurrentProgressionType = ProgressionType.SkinnableLimitedTimeLevelEvent;
                ApiManager.Instance.SetLTLECurrentLevel(7301, 3);
                CharmKing.OnLevelPassedDetailed(new LevelProfile { level = 2, LevelEventType = LimitedTimeEventAssistant.EventType.SkinnableLimitedTimeLevelEvent });

                var claim = map.NextClaimableReward;
                Assert.Equal(0, claim.Index);
                Assert.Equal(50, claim.Rewards[0].Amount);
                Assert.Equal(LTLE.LTLERewardState.STANDBY, map.GetRewardClaimedStatus(1));
                Assert.Same(claim.Rewards, ApiManager.Instance.ScheduledRewards["73010"]);
                Assert.False(map.IsEventCompleted());
            }
            finally
            {
                CharmKing.OnLevelPassedDetailed = passed;
            }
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
