using System.Linq;
using Xunit;
using Interact = SyleRex.UITestTools.Interact;

namespace Game.Tests
{
    /// <summary>
    /// J02, the map's world: the player's avatar stands on the current level's dot and, after a
    /// won level, walks the map's path to the next level's dot as the map shows again.
    /// </summary>
    [Collection("The game")]
    public class MapTests
    {
        private readonly TheGame game;

        public MapTests(TheGame game)
        {
            this.game = game;
        }

        /// <summary>
        /// Before the level the avatar stands on its dot (the active one); after the win it ends
        /// on the next level's dot, which is now the active one, while the won level's dot shows
        /// it passed.
        /// </summary>
        [Fact]
        public void AfterAWonLevelTheAvatarWalksToTheNextLevelsDot()
        {
            game.BackOnMap();
            Interact.SetHearts(ApiManager.MaxLives);
            int level = ApiManager.Instance.CurrentLevel;
            Assert.True(game.RunUntil(() => On(level)), "The avatar is not on the current level's dot");
            Assert.NotNull(game.Find("Buttons/" + level + "/LevelDot_Active(Clone)"));
            while (!game.PlayLevel())
            {
            }
            Assert.True(game.RunUntil(() => On(level + 1) && !MapAvatarMovement.Instance.IsAnimating, 60), "The avatar did not walk to the next level's dot");
            Assert.NotNull(game.Find("Buttons/" + (level + 1) + "/LevelDot_Active(Clone)"));
            Assert.NotNull(game.Find("Buttons/" + level + "/LevelDot_Unlocked(Clone)") ?? game.Find("Buttons/" + level + "/LevelDot_UnlockedGold(Clone)"));
            game.BackOnMap();
        }

        /// <summary>The player's avatar stands on the dot of level.</summary>
        private bool On(int level)
        {
            var avatar = UnityEngine.Object.FindObjectsOfType<MapAvatar>().SingleOrDefault(found => found.IsPlayer);
            var dot = game.Find("Buttons/" + level);
            return avatar != null && dot != null && (avatar.transform.position - dot.transform.position).magnitude < 0.01f;
        }
    }
}
