using System.Linq;
using Xunit;
using Interact = SyleRex.UITestTools.Interact;

namespace Game.Tests
{
    /// <summary>
    /// Tutorials: the steps TM holds show on the "UITutorial" canvas, wait for the player,
    /// and are recorded once done; the boosts' tutorials.
    /// </summary>
    [Collection("The game")]
    public class TutorialTests
    {
        private readonly TheGame game;

        public TutorialTests(TheGame game)
        {
            this.game = game;
        }

        /// <summary>
        /// The new player (the first launch) gets level 1's tutorial: its swap, which the level's
        /// move does, then its tip, whose button the player takes; back on the map, the Cherry
        /// Tree (unlocked at level 2) shows its map tutorial, which is recorded once taken, the
        /// Collections tab's step finds its darkener to spotlight the tab, and after the collections
        /// screen's steps the level-up tutorial is taken (the block, the first upgrade's claim, the
        /// tips on its progress and the next card's) and the upgrade received. Before the Cherry
        /// Tree's, the challenges' tutorial (unlocked at level 2) is taken through its three steps:
        /// Claude, the tutorial challenge's tile claimed, the region challenge's tile. At the next
        /// launch (this process) the game starts on the map and shows none of them.
        /// </summary>
        [Fact]
        public void TheFirstLevelsTutorialIsShownToANewPlayerAndNotAgainAtTheNextLaunch()
        {
            var first = game.FirstLaunch.Split('\n').Select(line => line.Trim()).ToList();
            int level = first.IndexOf("host: state LevelGameplayState"), tutorial = first.FindIndex(line => line.EndsWith("\tTutorial")),
                tip = first.IndexOf("host: the player takes the tutorial step 1_2"), map = first.IndexOf("host: state MainMapState"),
                tree = first.IndexOf("host: the player takes the tutorial step CherryTree_1");
            Assert.True(level >= 0 && level < tutorial && tutorial < tip && tip < map && map < tree, game.FirstLaunch);
            Assert.True(first.Contains("host: the player takes CollectionsMap_1's target") && !first.Contains("Error: Can't get darkenerComponent component"), game.FirstLaunch);
            int screen = first.IndexOf("host: the player takes CollectionsScreen_2's target"), block = first.IndexOf("host: the player takes LevelUp_1's target"),
                claim = first.IndexOf("host: the player takes LevelUp_2's target"), progress = first.IndexOf("host: the player takes the tutorial step LevelUp_3"),
                next = first.IndexOf("host: the player takes the tutorial step LevelUp_4");
            Assert.True(screen >= 0 && screen < block && block < claim && claim < progress && progress < next && LevelUpManager.Instance.ReceivedUpgrades.Contains("upgrade_1"), game.FirstLaunch);
            var challenge = new[] { 1, 2, 3 }.Select(step => first.IndexOf("host: the player takes Challenge_" + step + "'s target")).ToList();
            Assert.True(map < challenge[0] && challenge[0] < challenge[1] && challenge[1] < challenge[2] && challenge[2] < tree, game.FirstLaunch);

            Assert.Equal(new[] { "PreloadState", "MainMapState" }, game.States.Take(2));
            Assert.True(ApiManager.Instance.IsCherryModuleMapTutorialDisplayed);
            Assert.DoesNotContain(game.Log, line => line.Contains("Tutorial MAP show step") || line.EndsWith("\tTutorial"));
            game.BackOnMap();
            Assert.Empty(UnityEngine.GameObject.FindWithTag("UITutorial").transform.Cast<UnityEngine.Transform>());
        }

        /// <summary>
        /// Levels 2 and 3 each unlock a pre-game boost and a booster (features.boosts), and show
        /// their tutorials, which the player takes (TheGame.StartLevel): on the start dialog the
        /// boost, then Play; on the board the booster, then its use.
        /// </summary>
        [Fact]
        public void ThePreGameBoostsAndTheBoostersTutorialsShowAtTheirUnlockLevelsAndAreTaken()
        {
            while (ApiManager.Instance.CurrentLevel <= 3)
            {
                Interact.SetHearts(ApiManager.MaxLives);
                game.PlayLevel();
            }
            Assert.Equal(new[] { "2_1", "2_2", "2_3", "2_4", "3_1", "3_2", "3_3", "3_4" }, game.Steps.Where(step => step.StartsWith("2_") || step.StartsWith("3_")));
        }
    }
}
