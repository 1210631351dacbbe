using System;
using Interact = SyleRex.UITestTools.Interact;
using UTNotifications;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// From the map: the Social tab and its Facebook sign-in (the SDK never signs in),
    /// and the local notification that tells the player the lives are full again.
    /// </summary>
    [Collection("The game")]
    public class SocialTests
    {
        private readonly TheGame game;

        public SocialTests(TheGame game)
        {
            this.game = game;
        }

        /// <summary>
        /// On the Social tab a player not signed in to Facebook presses Login: the SDK's log-in
        /// fails, the game's error dialog says so, and the player stays signed out with no friends
        /// and the Login button still shown; a life then won at full lives is listed as sent by the King.
        /// </summary>
        [Fact]
        public void ConnectingToFacebookFromTheSocialTabFailsAndLeavesNoFriends()
        {
            game.BackOnMap();
            game.Press("BarLayoutGroup/BtnSocial");
            Assert.True(game.RunUntil(() => game.CurrentState is SocialScreenState && !GameFlowAssistant.main.TransitionInProgress), "The Social tab did not open");

            // The connect prompt's Login, or the messages list's (when the player has messages).
            game.Press("LoginButton/Btn_Login");
            Assert.True(game.RunUntil(() => game.Find("StandardDialog") != null, 10), "No error was shown");
            Assert.Equal("Oops!", game.Text("StandardDialog/CCLabelBMFontv2"));
            Assert.Equal("Facebook did not answer. Try again later.", game.Text("StandardDialog/CCLabelBMFontv2_1"));
            Assert.False(FacebookAssistant.Instance.IsInitializedAndLoggedIn());
            Assert.Empty(FacebookAssistant.Instance.GetAllFriends());

            game.Press("StandardDialog/CCBFile/Btn_Ok");
            Assert.True(game.RunUntil(() => game.Find("StandardDialog") == null, 10), "The error did not close");
            Assert.NotNull(game.Find("LoginButton/Btn_Login"));
            Assert.Null(game.Find("SocialScreen/Messages/ButtonArea/BtnSendLives"));

            // A life won at full lives waits in the messages, under the Login row, as the King's gift.
            Interact.SetHearts(ApiManager.MaxLives);
            MonoService<RewardAssistant>.Instance.GrantRewards(new[] { new RewardData(RewardType.life, 1) });
            Assert.True(game.RunUntil(() => game.Find("scroll_area/1/Description") != null, 10), "The gift is not listed");
            Assert.Equal("King sent you a life!", game.Text("scroll_area/1/Description"));

            game.Press("BarLayoutGroup/BtnMap");
            game.BackOnMap();
        }

        /// <summary>
        /// A player at full lives starts a level, which takes a life: the lives-full notification
        /// is scheduled, with its text, for when the next life comes (a life's time from now).
        /// </summary>
        [Fact]
        public void ALifeLostAtLevelStartSchedulesTheLivesFullNotification()
        {
            game.BackOnMap();
            Interact.SetHearts(ApiManager.MaxLives);
            Assert.False(Manager.Instance.Scheduled.ContainsKey(4));
            Manager.ScheduledNotification livesFull = null;
            DateTime lost = default;
            Action scheduled = () =>
            {
                if (livesFull == null && Manager.Instance.Scheduled.TryGetValue(4, out livesFull)) lost = DateTime.Now;
            };
            ApiManager.OnLivesUpdated += scheduled;
            try
            {
                game.PlayLevel();
            }
            finally
            {
                ApiManager.OnLivesUpdated -= scheduled;
            }

            Assert.NotNull(livesFull);
            Assert.Equal("Your lives are full again!", livesFull.Text);
            Assert.InRange((livesFull.FireTime - lost).TotalSeconds, ApiManager.NextLifeInSeconds - 2, ApiManager.NextLifeInSeconds);
        }
    }
}
