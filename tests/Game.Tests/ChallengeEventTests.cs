using System.Collections;
using System.Linq;
using SyleRex.UITestTools;
using UnityEngine.UI;
using Xunit;
using Assert = Xunit.Assert;

namespace Game.Tests
{
    /// <summary>
    /// The level-based challenge events that data/events serves (unlocked at level 3): their
    /// buttons on the map show their dialogs, with the progress a won level brings.
    /// </summary>
    [Collection("The game")]
    public class ChallengeEventTests
    {
        private readonly TheGame game;

        public ChallengeEventTests(TheGame game)
        {
            this.game = game;
        }

        /// <summary>
        /// Each level won in a row on the player's max level raises the Sunshine Streak its popup
        /// shows; a lost (quit) level ends it. The popup closes back to the map with its bars.
        /// </summary>
        [Fact]
        public void WonLevelsRaiseTheSunshineStreakOnItsPopupAndALossEndsIt()
        {
            game.BackOnMap();
            Interact.SetHearts(ApiManager.MaxLives);
            while (ApiManager.Instance.CurrentLevel < 3) game.PlayLevel();

            Assert.False(game.PlayLevel(onPlay: () =>
            {
                game.QuitLevel();
            }));
            Assert.Equal(0, Streak());
            Interact.SetHearts(ApiManager.MaxLives);
            while (!game.PlayLevel()) Interact.SetHearts(ApiManager.MaxLives);
            Assert.Equal(1, Streak());
            Interact.SetHearts(ApiManager.MaxLives);
            Assert.Equal(game.PlayLevel() ? 2 : 0, Streak());
        }

        /// <summary>
        /// The stars of a won level go to the Star Challenge (through ChallengeEventAssistant),
        /// whose dialog, opened from its map button, fills its meter with them.
        /// </summary>
        [Fact]
        public void AWonLevelsStarsFillTheStarChallengesMeter()
        {
            game.BackOnMap();
            Interact.SetHearts(ApiManager.MaxLives);
            while (ApiManager.Instance.CurrentLevel < 3) game.PlayLevel();
            var before = Meter();
            while (!game.PlayLevel()) Interact.SetHearts(ApiManager.MaxLives);
            Assert.True(Meter() > before, "The meter did not fill");
        }

        /// <summary>
        /// The charms of the bracelet's current charm (a target of the player's first levels,
        /// which every level holds) that a won level's board brings (the player first matches
        /// them, since the game's autoplay goes for the level's own targets) go to the Charm
        /// Bracelet at the level's end (the field's level-end task), whose toast counts them: the
        /// bracelet's dialog, opened from its map button, then counts them too.
        /// </summary>
        [Fact]
        public void AWonLevelsCharmsProgressTheCharmBracelet()
        {
            game.BackOnMap();
            Interact.SetHearts(ApiManager.MaxLives);
            while (ApiManager.Instance.CurrentLevel < 3) game.PlayLevel();
            var before = Bracelet();
            string callout = null;
            IEnumerator Watch()
            {
                while (true)
                {
                    callout = UnityEngine.Object.FindObjectOfType<CharmBraceletToast>()?.calloutNumber.text ?? callout;
                    yield return null;
                }
            }
            var watch = CharmKing.Instance.StartCoroutine(Watch());
            for (int i = 0; i < 4 && callout == null; i++)
            {
                Interact.SetHearts(ApiManager.MaxLives);
                game.PlayLevel(onPlay: MatchTheCharm);
            }
            CharmKing.Instance.StopCoroutine(watch);
            Assert.True(callout != null, "No won level's charms were counted");
            Assert.Equal((before.charm, before.count + int.Parse(callout.TrimStart('+'))), Bracelet());
        }

        /// <summary>
        /// The player's own swipes: one that matches the bracelet's charm where the board has one
        /// (else any), until a charm is counted.
        /// </summary>
        private void MatchTheCharm()
        {
            for (int i = 0; i < 5 && SessionAssistant.TemporaryCharmCollectionCount == 0; i++)
            {
                var moves = SessionAssistant.main.FindMoves();
                var move = moves.FirstOrDefault(m => m.solution.id == (int)SessionAssistant.CurrentBraceletCharmType) ?? moves.First();
                bool swiped = false;
                IEnumerator Swipe()
                {
                    yield return Interact.SwipeCell(move.from.x + 1, move.from.y + 1, PlayTests.Direction(move));
                    swiped = true;
                }
                CharmKing.Instance.StartCoroutine(Swipe());
                Assert.True(game.RunUntil(() => swiped && SessionAssistant.main.IsWaitingForMove), "The board did not settle");
            }
        }

        /// <summary>
        /// The Charm Bracelet's current charm and count, on its dialog opened from its map button
        /// (once its bar has filled), which is closed.
        /// </summary>
        private (string charm, int count) Bracelet()
        {
            game.Press("EventButtons/Btn_CharmBracelet");
            Assert.True(game.RunUntil(() => game.Find("CharmBraceletDialog/Btn_X") != null && UIAssistant.animationCount == 0), "The bracelet's dialog did not show its X");
            var shown = (game.Find("progressUI/charmIcon").GetComponent<Image>().sprite.name, int.Parse(game.Text("progressUI/counterAmount")));
            game.Press("CharmBraceletDialog/Btn_X");
            Assert.True(game.RunUntil(() => game.Find("CharmBraceletDialog") == null && game.OnMap), "The dialog did not close");
            return shown;
        }

        /// <summary>The Star Challenge's meter, on its dialog opened from its map button (once the meter has filled), which is closed.</summary>
        private float Meter()
        {
            game.Press("EventButtons/Btn_StarChallenge");
            game.Wait(2);
            var size = game.Find("StarChallengeDialog/ProgressMeter/ProgressBar").GetComponent<Scrollbar>().size;
            game.Press("StarChallengeDialog/Btn_X");
            Assert.True(game.RunUntil(() => game.Find("StarChallengeDialog") == null && game.OnMap), "The dialog did not close");
            return size;
        }

        /// <summary>The streak the Sunshine Streak's popup shows (none: its text asks for a win), opened from its map button and closed.</summary>
        private int Streak()
        {
            game.Press("EventButtons/Btn_SunshineStreak");
            var text = game.Text("StreakEventPopup/Description");
            game.Press("StreakEventPopup/Btn_X");
            Assert.True(game.RunUntil(() => game.Find("StreakUI") == null && game.OnMap), "The popup did not close");
            Assert.NotNull(game.Find("MainMenuTopBar"));
            Assert.NotNull(game.Find("MainMenuBottomBar"));
            var number = new string(text.Reverse().TakeWhile(char.IsDigit).Reverse().ToArray());
            return number.Length == 0 ? 0 : int.Parse(number);
        }
    }
}
