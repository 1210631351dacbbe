using System.IO;
using Interact = SyleRex.UITestTools.Interact;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Content download: what the build does not hold comes from the server when the player
    /// gets there; a bundle comes with the bundles it depends on.
    /// </summary>
    [Collection("The game")]
    public class ContentTests
    {
        private readonly TheGame game;

        public ContentTests(TheGame game)
        {
            this.game = game;
        }

        /// <summary>
        /// The player plays up to level 4, the first of region 2, which only the server holds: the
        /// region's bundle is loaded with the shared bundle it depends on, and level 4's binary is
        /// downloaded into the device's file storage.
        /// </summary>
        [Fact]
        public void RegionTwoComesFromTheServerWithItsBundlesDependency()
        {
            for (int tries = 0; ApiManager.Instance.CurrentLevel < 4; tries++)
            {
                Assert.True(tries < 10, "The player did not reach level 4");
                Interact.SetHearts(ApiManager.MaxLives);
                game.PlayLevel();
            }
            Assert.True(game.RunUntil(() => ContentAssistant.main.IsAssetBundleLoaded("region2_bundle")), "Region 2's bundle was not loaded");
            Assert.True(ContentAssistant.main.IsAssetBundleLoaded("regions_common"));

            // The file storage holds only what was downloaded (the build's files stay in the build).
            Assert.True(File.Exists(Path.Combine(Player.PersistentDataPath, "fileStorage", "levels-region_2-level_4.zip")), "Level 4 was not downloaded");
        }
    }
}
