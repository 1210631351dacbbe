using System;
using System.Collections.Generic;
using System.Reflection;
using AssetBundles;
using SharedCore;
using SyleRex.TG;
using SyleRex.TG.Core.Model.Responses.Clerk;
using TMPro;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The live events and progression classes that run so far, each through the game's own code
    /// in the stand-in's frame loop.
    /// </summary>
    [Collection("Unity stand-in")]
    public class EventsTests : IDisposable
    {
        public EventsTests()
        {
            Player.Reset();
        }

        public void Dispose()
        {
            ContentAssistant.main = null;
            ApiManager.IsInit = false;
            SdkSession.Settle();
            Player.Reset();
        }

        /// <summary>
        /// Star Tournament: the tournament's leaderboard (the game's wrapper over the SDK's
        /// TGStarTournamentLeaderboard, made from the event as the SDK hands it on) sends the
        /// player's score to Clerk on the game server, which ranks it among the players already
        /// on the board; the page around the player shows the rank.
        /// </summary>
        [Fact]
        public void ATournamentScoreIsSentAndRankedAmongThePlayers()
        {
            var session = Synced();
            var leaderboardId = Guid.NewGuid();
            var gameEvent = GameEvent(7001, "star_tournament", leaderboardId.ToString());
            PostRivalScore(session, leaderboardId, "7001", 12);

            var leaderboard = new StarTournamentEvent.StarTournamentLeaderboardWrapper(gameEvent);
            leaderboard.UpdateScore(9);
            Assert.True(leaderboard.HaveUnsubmitedResult);
            Assert.True(SdkSession.RunUntil(() => !leaderboard.HaveUnsubmitedResult), "The score was not sent");

            TGLeaderboardUsersResponse<StarTournamentEvent.StarTournamentLeaderboardWrapper.UserData> page = null;
            leaderboard.GetScores(scores => page = scores, exception => throw exception);
            Assert.True(SdkSession.RunUntil(() => page != null), "No standings");
            Assert.Equal(2, page.KeyUser.Rank);
            Assert.Equal(9, page.KeyUser.Score);
            Assert.Equal(new[] { 12, 9 }, page.Others.ConvertAll(user => user.Score));
            Assert.Equal(2, leaderboard.GetCachedScores().KeyUser.Rank);
        }

        /// <summary>
        /// A running game event as the SDK hands it on (read from the event's config).
        /// </summary>
        private static TGGameEvent GameEvent(int id, string name, string leaderboardId)
        {
            var now = DateTime.UtcNow;
            var general = new Newtonsoft.Json.Linq.JObject
            {
                ["id"] = Node("number", id), ["name"] = Node("text", name), ["useDeviceTime"] = Node("boolean", false),
                ["startDate"] = Node("text", now.AddDays(-1).ToString("o")), ["endDate"] = Node("text", now.AddDays(2).ToString("o"))
            };
            general["leaderboard"] = Node("text", leaderboardId);
            var json = new Newtonsoft.Json.Linq.JObject { ["general"] = general };
            return new TGGameEvent(new SyleRex.TG.Bundles.GameEventData(new SyleRex.TG.Json.JsonDotNetSerializer()
                .Deserialize<SyleRex.TG.Bundles.Events.GameEvent>(json.ToString())), null, null);
        }

        private static Newtonsoft.Json.Linq.JObject Node(string type, object value) =>
            new Newtonsoft.Json.Linq.JObject { ["Type"] = type, ["Value"] = Newtonsoft.Json.Linq.JToken.FromObject(value) };

        /// <summary>
        /// Another player, on another device, signs in to the game server and sends a score to the board.
        /// </summary>
        private static void PostRivalScore(SdkSession session, Guid leaderboardId, string eventId, int score)
        {
            using (var http = new System.Net.Http.HttpClient { BaseAddress = new Uri(session.Server.BaseUrl) })
            {
                var signIn = new Newtonsoft.Json.Linq.JObject { ["data"] = new Newtonsoft.Json.Linq.JObject { ["id"] = "lin:rival-" + Guid.NewGuid() }, ["applicationId"] = session.Settings.AppId };
                var answer = http.PostAsync("identities", new System.Net.Http.StringContent(signIn.ToString())).Result.Content.ReadAsStringAsync().Result;
                var request = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Post, "scores/" + leaderboardId + "?event=" + eventId + "&segment=&score=" + score) { Content = new System.Net.Http.StringContent("{}") };
                request.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", (string)Newtonsoft.Json.Linq.JObject.Parse(answer)["jwt"]);
                Assert.True(http.SendAsync(request).Result.IsSuccessStatusCode);
            }
        }

        /// <summary>
        /// The SDK's session once the sign-in has synced everything (save, bookkeeper) and the
        /// queued scores are sent: a test that ends while that is under way would cut it off.
        /// </summary>
        internal static SdkSession Synced()
        {
            var session = SdkSession.Shared;
            Assert.True(SdkSession.RunUntil(() => SyleRex.TG.Mediator.BackendController.State == SyleRex.TG.Mediator.BackendControllerStateEnum.CompletelySynced), "Not synced");
            return session;
        }

        /// <summary>
        /// The game after sign-in (the SDK's one session): the ApiManager holds the player's
        /// data, and the Config has read the downloaded config.
        /// </summary>
        internal static void SignIn(UserData player)
        {
            Synced();
            Assert.True(SdkSession.RunUntil(() => TGConfig.CheckConfigUpdates() || TGConfig.TryGetNode("features.cherry_tree", out _)), "No config");
            var api = new GameObject("ApiManager");
            api.SetActive(false);
            // Its own start would init the SDK a second time.
            var apiManager = api.AddComponent<ApiManager>();
            apiManager.enabled = false;
            apiManager.UserData = player;
            api.SetActive(true);
            var config = new GameObject("Config").AddComponent<JALDATIX.Config>();
            ApiManager.IsInit = true;
            Assert.True(Player.RunUntil(() => config.passMaxLevel.rewards.Count > 0, 10), "The config was not read");
        }

        /// <summary>
        /// ContentAssistant with the common UI bundle that holds the reward icons.
        /// </summary>
        internal static void AddContent()
        {
            ContentAssistant.main = null;
            var icons = ScriptableObject.CreateInstance<RewardIconDataMap>();
            icons.RewardIconsList = new[] { new RewardIconDataMap.KeySprite { key = "gold" } };
            icons.RewardPrefabsList = new RewardIconDataMap.KeyPrefab[0];
            Player.RegisterAssetBundle(System.IO.Path.Combine(AssetBundleManager.GetStreamingAssetsPath(), "ui_common"), null,
                new AssetBundle(new Dictionary<string, UnityEngine.Object> { { "assets/ui/rewardicons.asset", icons } }) { name = "ui_common" });
            Player.RegisterAssetBundle(System.IO.Path.Combine(AssetBundleManager.GetStreamingAssetsPath(), AssetBundles.Utility.GetPlatformName()), null,
                new AssetBundle(new Dictionary<string, UnityEngine.Object> { { "AssetBundleManifest", new AssetBundleManifest(new Dictionary<string, string[]> { { "ui_common", new string[0] } }) } }) { name = AssetBundles.Utility.GetPlatformName() });
            var content = new GameObject("ContentAssistant");
            content.AddComponent<AssetBundleManager>();
            var rewardIcons = content.AddComponent<ContentRewardIcons>();
            rewardIcons.rewardIconsAssetBundle = new AssetByGuidBundleReference { AssetBundleName = "ui_common", AssetName = "rewardicons", AssetType = typeof(RewardIconDataMap) };
            var assistant = content.AddComponent<ContentAssistant>();
            typeof(ContentAssistant).GetField("RewardIcons", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(assistant, rewardIcons);
            Player.RunFrames(1);
        }
    }
}
