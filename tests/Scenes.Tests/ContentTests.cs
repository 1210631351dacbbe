using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using AssetBundles;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    /// <summary>
    /// Content download: bundles asked for through ContentAssistant are found by the
    /// AssetBundleManager beside it in the streaming assets, with the dependencies that the
    /// platform's manifest names.
    /// </summary>
    [Collection("Unity stand-in")]
    public class ContentTests : IDisposable
    {
        private static string BundlePath(string name)
        {
            return Path.Combine(AssetBundleManager.GetStreamingAssetsPath(), name);
        }

        private static void RegisterBundle(string name, string assetPath, Object asset)
        {
            var bundle = new AssetBundle(new Dictionary<string, Object> { { assetPath, asset } }) { name = name };
            Player.RegisterAssetBundle(BundlePath(name), null, bundle);
        }

        public ContentTests()
        {
            Player.Reset();
            ContentAssistant.main = null;
            var icons = ScriptableObject.CreateInstance<RewardIconDataMap>();
            icons.RewardIconsList = new[] { new RewardIconDataMap.KeySprite { key = "gold" } };
            icons.RewardPrefabsList = new RewardIconDataMap.KeyPrefab[0];
            RegisterBundle("ui_common", "assets/ui/rewardicons.asset", icons);
            RegisterBundle("region_1", "assets/regions/region_1.txt", new TextAsset("region one"));
            RegisterBundle("shared_art", "assets/art/palette.txt", new TextAsset("palette"));
            RegisterBundle(AssetBundles.Utility.GetPlatformName(), "AssetBundleManifest", new AssetBundleManifest(new Dictionary<string, string[]>
            {
                { "region_1", new[] { "shared_art" } }, { "shared_art", new string[0] }, { "ui_common", new string[0] }
            }));

            var content = new GameObject("ContentAssistant");
            content.AddComponent<AssetBundleManager>();
            var rewardIcons = content.AddComponent<ContentRewardIcons>();
            rewardIcons.rewardIconsAssetBundle = new AssetByGuidBundleReference { AssetBundleName = "ui_common", AssetName = "rewardicons", AssetType = typeof(RewardIconDataMap) };
            var assistant = content.AddComponent<ContentAssistant>();
            typeof(ContentAssistant).GetField("RewardIcons", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(assistant, rewardIcons);
        }

        public void Dispose()
        {
            ContentAssistant.main = null;
            Player.Reset();
        }

        [Fact]
        public void ABundleAskedForThroughContentAssistantComesWithItsDependencyAndGoesAgain()
        {
            Player.RunFrames(1);
            Assert.True(ContentAssistant.main.HasRewardIcon("gold"));

            bool failed = false;
            Assert.Null(ContentAssistant.main.LoadResource<TextAsset>("region_9", "region_9", () => failed = true));
            Assert.True(failed);

            TextAsset region = null;
            ContentAssistant.main.LoadResourceAsync<TextAsset>("region_1", "region_1", asset => region = asset);
            Assert.True(Player.RunUntil(() => region != null, 10));
            Assert.Equal("region one", region.text);
            Assert.True(ContentAssistant.main.IsAssetBundleLoaded("shared_art"));
            Assert.Equal("palette", ContentAssistant.main.LoadResource<TextAsset>("shared_art", "palette").text);

            ContentAssistant.main.RequestUnloadAssetBundle("region_1");
            Assert.False(ContentAssistant.main.IsAssetBundleLoaded("region_1"));
            Assert.False(ContentAssistant.main.IsAssetBundleLoaded("shared_art"));
        }
    }
}
