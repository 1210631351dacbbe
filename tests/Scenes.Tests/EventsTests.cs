using System;
using System.Collections.Generic;
using System.Reflection;
using AssetBundles;
using SharedCore;
using SyleRex.TG;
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
        /// Map: a region's level markers become its spline path, and the avatar walks it from
        /// level 1 to level 2.
        /// </summary>
        [Fact]
        public void AvatarWalksTheRegionPathToTheNextLevel()
        {
            var region = new GameObject("Region1");
            region.AddComponent<SplineTools>();
            var markers = region.AddComponent<RegionMarkerList>();
            var positions = new[] { new Vector3(0f, 0f, 0f), new Vector3(3f, 1f, 0f), new Vector3(6f, 0f, 0f) };
            for (int i = 0; i < positions.Length; i++)
            {
                var level = new GameObject("Level" + (i + 1));
                level.AddComponent<MapLevelButton>();
                level.transform.SetParent(region.transform, false);
                level.transform.localPosition = positions[i];
            }
            markers.AutoInitMarkers();
            Assert.Equal(7, markers.WaySpline.ControlPointCount);

            var avatar = new GameObject("Avatar").AddComponent<AvatarSplineWalker>();
            bool done = false;
            avatar.StartCoroutine(Walk(avatar, markers.WaySpline, () => done = true));
            Player.RunFrames(15);
            Assert.False(done);
            Assert.InRange(avatar.transform.position.x, 0.1f, 2.9f);
            Assert.True(Player.RunUntil(() => done, 120));
            Assert.Equal(3f, avatar.transform.position.x, 3);
            Assert.Equal(1f, avatar.transform.position.y, 3);
        }

        private static System.Collections.IEnumerator Walk(AvatarSplineWalker avatar, BezierSpline spline, Action done)
        {
            yield return avatar.Walk(spline, 1, 2, Vector3.zero, Vector3.zero, 1f);
            done();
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
