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
    /// The shop-like event families (styles and level-up, challenges, Royal
    /// Tournament), each through the game's own classes in the stand-in's frame loop.
    /// </summary>
    [Collection("Unity stand-in")]
    public class ShopEventsTests : IDisposable
    {

        public ShopEventsTests()
        {
            Player.Reset();
        }

        public void Dispose()
        {
            typeof(RegionManager).GetField("_isInit", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
            LevelProfile.Main = null;
            ContentAssistant.main = null;
            ApiManager.IsInit = false;
            SdkSession.Settle();
            Player.Reset();
        }

        /// <summary>
        /// Royal Tournament: a crown won in the tournament (granted through the reward system, as
        /// a won tournament level does) raises the player's score on the board and passes the
        /// stage; the stage button's title, redrawn by its animation, shows the next stage.
        /// </summary>
        [Fact]
        public void AWonCrownPassesTheStageThatTheStageButtonShows()
        {
            EventsTests.SignIn(new UserData { current_level = 40 });
            EventsTests.AddContent();
            Services();
            var events = new GameObject("LimitedTimeEventAssistant").AddComponent<LimitedTimeEventAssistant>();
            Assert.True(Player.RunUntil(() => events.localEvents != null, 10));
            var gameEvent = GameEvent(7101, new Newtonsoft.Json.Linq.JObject
            {
                ["event_type"] = Node("text", "RoyalTournamentEvent"), ["levels_range_start"] = Node("number", 11),
                ["levels_range_end"] = Node("number", 13), ["seed"] = Node("number", 3)
            });
            var tournament = (RoyalTournamentEvent)LimitedTimeEventAssistant.EventFactory(gameEvent);
            try
            {
                // What ParseAndTrackTGEvents does with each game event the SDK hands on.
                events.localEvents.Events[gameEvent.Id.ToString()] = tournament;
                Assert.Same(tournament, events.GetFirstActiveEvent(LimitedTimeEventAssistant.EventType.RoyalTournamentEvent));
                var language = new GameObject("Language").AddComponent<I2.Loc.LanguageSource>();
                language.mLanguages.Add(new I2.Loc.LanguageData { Name = "English", Code = "en" });
                language.mTerms.Add(new I2.Loc.TermData { Term = "RT_STAGE", Languages = new[] { "STAGE {0}" } });
                var buttonObject = new GameObject("RoyalTournamentStageButton");
                buttonObject.SetActive(false);
                var button = buttonObject.AddComponent<RoyalTournamentStageButton>();
                button.StageAnimator = buttonObject.AddComponent<Animator>();
                var text = Child<TextMeshProUGUI>(button, "Title");
                button.ButtonText = text.gameObject.AddComponent<LeaderboardMapButtonTitle>();
                var localize = text.gameObject.AddComponent<I2.Loc.Localize>();
                localize.mTerm = "RT_STAGE";
                localize.LocalizeCallBack = new I2.Loc.EventCallback { Target = button.ButtonText, MethodName = "OnLocalizeLevelNumber" };
                buttonObject.SetActive(true);
                Player.RunFrames(1);
                Assert.Equal("STAGE 1", text.text);

                RewardAssistant.Instance.GrantReward(new List<RewardData> { new RewardData(RewardType.crown, 1) }, true);
                Assert.Equal(1, tournament.GetLastPassedLevel());
                Assert.Equal(1, ApiManager.Instance.UserData.leaderboardEventProgress[gameEvent.Id].Score);
                // The stage button's animation redraws its title.
                button.OnUpdateText();
                Assert.Equal("STAGE 2", text.text);
                // The score goes to the tournament's board (how it ranks is the star tournament's test).
                Assert.True(SdkSession.RunUntil(() => tournament.CurrentRank == 1), "The score was not sent");
            }
            finally
            {
                tournament.Cleanup();
            }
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
