using System.IO;
using System.Linq;
using SyleRex.TG;
using Xunit;
using ServerState = GameServerStandIn.ServerState;

namespace Game.Tests
{
    /// <summary>
    /// The start: the game's first launch (the built host in a child process, a new
    /// player) and the next one (the host's game in this process, on the same state folder).
    /// </summary>
    [Collection("The game")]
    public class LaunchTests
    {
        private readonly TheGame game;

        public LaunchTests(TheGame game)
        {
            this.game = game;
        }

        [Fact]
        public void ANewPlayerPlaysLevelOneThenASavedPlayerStartsOnTheMap()
        {
            Assert.Contains("host: state LevelGameplayState", game.FirstLaunch);
            Assert.Contains("host: state MainMapState", game.FirstLaunch);

            Assert.Equal(new[] { "PreloadState", "MainMapState" }, game.States.Take(2));
            Assert.False(Preloader.IsFtue);
            Assert.True(game.OnMap);
        }

        /// <summary>
        /// The new player's first map shows the served sale (the host closes it), as the next
        /// launches do: the store was started again once the server's packages came in.
        /// </summary>
        [Fact]
        public void ANewPlayersFirstMapShowsTheSale()
        {
            var map = game.FirstLaunch.IndexOf("host: state MainMapState");
            Assert.True(map >= 0 && game.FirstLaunch.IndexOf("host: the player closes SkinnableSaleDialog", map) > map, game.FirstLaunch);
        }

        [Fact]
        public void TheSamePlayerSignsInAgainWithTheSaveAndTheServersConfig()
        {
            // Sign-in: the device's id found the player that the first launch made.
            var saved = ServerState.Load(Path.Combine(game.State, "server", "game-server.json"));
            var player = Assert.Single(saved.Players.Values);
            Assert.Equal(player.Id, TGApi.UserId);
            Assert.NotNull(saved.FindBySecondaryId("lin:" + TGApi.DeviceId));

            // Save: level 1 won at the first launch, saved on the server and read back (or a later
            // level, once a test has won one and the game has saved it).
            Assert.True(ApiManager.Instance.CurrentLevel >= 2);
            Assert.True(game.RunUntil(() => (int)ServerState.Load(Path.Combine(game.State, "server", "game-server.json")).Players[player.Id].Vault["current_level"] == ApiManager.Instance.CurrentLevel), "The save is not the game's level");

            // Config: the server's (data/config.json) came in over the build's older default.
            Assert.True(game.RunUntil(() => TGConfig.ConfigVersion == 1), "The server's config was not applied");
            Assert.Equal(12, TGConfig.GetInt("general.item_prices.life_refill"));
        }
    }
}
