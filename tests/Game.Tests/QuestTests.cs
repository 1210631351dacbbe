using System.Linq;
using Xunit;
using Interact = SyleRex.UITestTools.Interact;

namespace Game.Tests
{
    /// <summary>
    /// Quests: once the quest system is unlocked, the level chain's quest waits in the
    /// quest dialog; playing its level does it, its reward is claimed and the next one follows.
    /// </summary>
    [Collection("The game")]
    public class QuestTests
    {
        /// <summary>The shown quest tile (its path) whose text is the given one, or else with a claim offered.</summary>
        private string Tile(string text, bool claimable = false)
        {
            var tile = UnityEngine.Object.FindObjectsOfType<QuestTile>().FirstOrDefault(shown => shown.gameObject.activeInHierarchy
                && (claimable ? shown.descriptionText.text != text && shown.btnClaim.activeInHierarchy : shown.descriptionText.text == text));
            return tile == null ? null : "QuestDialog/scroll_area/Viewport/Content/" + tile.name;
        }
        private readonly TheGame game;

        public QuestTests(TheGame game)
        {
            this.game = game;
        }

        /// <summary>The quest dialog from its map button, its tiles shown.</summary>
        private void OpenQuests()
        {
            game.BackOnMap();
            game.Press("MapUI/TopRightBlock/TopRightBlock/LayoutComponent/ButtonQuests");
            Assert.True(game.RunUntil(() => UnityEngine.Object.FindObjectsOfType<QuestTile>().Any(tile => tile.gameObject.activeInHierarchy)), "No quest is shown");
            // The dialog takes taps once its tiles' intro (a done quest's, its successor's) is over.
            Assert.True(game.RunUntil(() => game.Find("QuestDialog").GetComponent<QuestDialog>().IsButtonsClickable()), "The quest dialog stays busy");
        }

        private void CloseQuests()
        {
            Assert.True(game.RunUntil(() => game.Find("QuestDialog").GetComponent<QuestDialog>().IsButtonsClickable()), "The quest dialog stays busy");
            game.Press("QuestDialog/btn_x/Btn_X");
            // With another quest done and unclaimed the game asks first (the next claim takes it).
            game.BackOnMap();
        }

        /// <summary>
        /// The chain's quest asks to pass the player's level (one level an objective, as the
        /// config says); playing it (again if lost) does it: its tile offers the claim, which pays
        /// the config's 5 gold and drops it, and the next quest asks for the next level.
        /// </summary>
        [Fact]
        public void ALevelsQuestIsDoneByPlayingItAndItsRewardClaimedThenTheNextFollows()
        {
            game.BackOnMap();
            int level = ApiManager.Instance.CurrentLevel;
            OpenQuests();
            // The chain started as the map first showed: a quest of a level passed since waits for its claim.
            string quest = "Pass level " + level, done;
            while ((done = Tile(quest, true)) != null)
            {
                game.Press(done + "/btn_claim/Btn_Quests_Claim(Clone)");
                CloseQuests();
                OpenQuests();
            }
            Assert.NotNull(Tile(quest));
            Assert.Equal("x5", game.Text(Tile(quest) + "/CCLabelBMFontv2_1"));
            Assert.Equal(Quest.State.IN_PROGRESS, QM.Instance.GetActiveQuests().First().GetState());
            CloseQuests();

            Interact.SetHearts(ApiManager.MaxLives);
            while (!game.PlayLevel())
            {
            }
            OpenQuests();
            Assert.NotNull(Tile(quest));
            int gold = ApiManager.Instance.CurrencyBalance;
            game.Press(Tile(quest) + "/btn_claim/Btn_Quests_Claim(Clone)");
            Assert.True(game.RunUntil(() => ApiManager.Instance.CurrencyBalance == gold + 5), "The reward was not paid");
            Assert.True(game.RunUntil(() => UnityEngine.Object.FindObjectsOfType<QuestTile>().Select(tile => tile.descriptionText.text).SequenceEqual(new[] { "Pass level " + (level + 1) })), "The next quest does not follow");
            Assert.Equal(new[] { level + 1 }, QM.Instance.GetActiveQuests().Where(quest => quest.type == QuestType.PassMaxLevel).Select(quest => quest.specialData));
            CloseQuests();
        }
    }
}
