using System.Linq;
using Xunit;
using Interact = SyleRex.UITestTools.Interact;

namespace Game.Tests
{
    /// <summary>
    /// Challenges: a tap on Claude on the map opens the challenges' popup, whose region
    /// challenge (the config's, run by the SDK's flow the build ships) counts the levels won.
    /// </summary>
    [Collection("The game")]
    public class ChallengeTests
    {
        private const string Tile = "ClaudeChallenge_Popup/scroll_area/Viewport/Content/ClaudeChallenge_Insert(Clone)";
        private readonly TheGame game;

        public ChallengeTests(TheGame game)
        {
            this.game = game;
        }

        /// <summary>
        /// The progress that a challenge's tile shows in Claude's popup (opened from Claude on the
        /// map, then closed): the open challenge's, or the closed one's whose reward is left to
        /// claim, told apart by their timer's text (its end).
        /// </summary>
        private int Progress(string timer)
        {
            game.BackOnMap();
            game.Press("ClaudeCloud(Clone)/Claude_holder/Btn_Claude");
            Assert.True(game.RunUntil(() => game.Find(Tile) != null), "No challenge is shown");
            var tile = UnityEngine.Object.FindObjectsOfType<ClaudeListInsert>().Single(insert => insert.titleSubTimerText.text.EndsWith(timer));
            Assert.Equal("Win Levels", tile.titleText.text);
            var meter = tile.meterCountText.text;
            game.Press("ClaudeChallenge_Popup/btn_x/Btn_X");
            Assert.True(game.RunUntil(() => game.Find("ClaudeChallenge_Popup") == null), "The popup did not close");
            game.BackOnMap();
            return int.Parse(meter.Split('/')[0]);
        }

        /// <summary>
        /// Up to a map entered in the region of levels 4 to 20: the first region's challenge is
        /// then closed (the win of its last level brings the player back to the map, which closes
        /// it) and the second region's is open.
        /// </summary>
        private void InTheSecondRegion()
        {
            Interact.SetHearts(ApiManager.MaxLives);
            while (ApiManager.Instance.CurrentLevel < 5) game.PlayLevel();
        }

        /// <summary>A won level adds one to the open region challenge's progress.</summary>
        [Fact]
        public void AWonLevelProgressesTheRegionsChallenge()
        {
            InTheSecondRegion();
            int progress = Progress("levels left in this region");
            while (!game.PlayLevel())
            {
            }
            Assert.Equal(progress + 1, Progress("levels left in this region"));
        }

        /// <summary>
        /// The challenges' flow goes on at the next launch where it stood: the first region's
        /// challenge holds the win of level 1 at the first launch beside that of level 2 (the
        /// flow, which the build ships, was started afresh at each launch, losing its count), as
        /// the game reports it when the challenge ends. (Its closed tile is not listed: its one
        /// reward in reach was claimed in the challenges' tutorial at the first launch.)
        /// </summary>
        [Fact]
        public void TheChallengesFlowKeepsItsCountFromTheFirstLaunch()
        {
            InTheSecondRegion();
            Assert.Contains(game.Log, line => line.Contains("with name: ChallengeAction") && line.Contains("action_type : 2\n") && line.Contains("challenge_id : re_1_1") && line.Contains("\nprogress : 2\n"));
        }
    }
}
