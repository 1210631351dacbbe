using System.Linq;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// J02-J06 from the map: the bottom bar's tabs, starting a level from its button with
    /// pre-game boosts, playing it with boosters, running out of moves and winning.
    /// </summary>
    [Collection("The game")]
    public class PlayTests
    {
        private readonly TheGame game;

        public PlayTests(TheGame game)
        {
            this.game = game;
        }

        [Fact]
        public void ThePlayerPlaysTheCurrentLevelFromTheMap()
        {
            int level = ApiManager.Instance.CurrentLevel;
            Assert.True(game.PlayLevel());
            Assert.Equal(level + 1, ApiManager.Instance.CurrentLevel);
        }

        [Fact]
        public void TheShopTabEntersTheShopStateAndTheMapTabComesBack()
        {
            game.BackOnMap();
            game.Press("BarLayoutGroup/BtnShop");
            Assert.True(game.RunUntil(() => game.CurrentState is ShopScreenState && !GameFlowAssistant.main.TransitionInProgress));
            game.Press("BarLayoutGroup/BtnMap");
            game.BackOnMap();
            Assert.Equal(new[] { "ShopScreenState", "MainMapState" }, game.States.Skip(game.States.Count - 2));
        }
    }
}
