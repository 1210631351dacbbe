using System.Linq;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Analytics: a level played from the map goes from the game's level monitor through
    /// DataAssistant to its processors (the log's line here); the SDK's own telemetry, a session
    /// start at each launch, reaches the server stand-in.
    /// </summary>
    [Collection("The game")]
    public class AnalyticsTests
    {
        private readonly TheGame game;

        public AnalyticsTests(TheGame game)
        {
            this.game = game;
        }

        [Fact]
        public void APlayedLevelIsReportedToTheProcessorsAndTheSdksTelemetryToTheServer()
        {
            int logged = game.Log.Count;
            var level = ApiManager.Instance.CurrentLevel;

            game.PlayLevel();

            var lines = game.Log.Skip(logged).Where(line => line.Contains("Logging analytics event ID") && line.Contains("with name: level")).ToList();
            Assert.NotEmpty(lines);
            Assert.Contains(lines, line => line.Contains("level : " + level));
            Assert.True(game.RunUntil(() => game.Server.AnalyticsEvents >= 2), "The SDK's session starts (the first launch's and this one's) did not reach the server");
        }
    }
}
