using System;
using System.Collections.Generic;
using System.Linq;
using SyleRex.TG;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The player's services around the game (lives, notifications, settings, language, ads,
    /// Facebook, analytics, level pass offers), each through the game's own classes in the
    /// stand-in's frame loop.
    /// </summary>
    [Collection("Unity stand-in")]
    public class ServicesTests : IDisposable
    {
        public ServicesTests()
        {
            Player.Reset();
        }

        public void Dispose()
        {
            ApiManager.OnLivesUpdated = () => { };
            UTNotifications.Manager.Instance.CancelAllNotifications();
            ApiManager.IsInit = false;
            SdkSession.Settle();
            Player.Reset();
        }

        /// <summary>
        /// Notifications: once the game's modules start, a player at full lives who loses one on
        /// starting a level is told, by a local notification, when the lives are full again.
        /// </summary>
        [Fact]
        public void ALifeLostAtLevelStartSchedulesTheLivesFullNotification()
        {
            var player = new UserData { current_level = 12, lives = ApiManager.MaxLives, next_life_at = -1 };
            EventsTests.SignIn(player);
            Texts(new[] { "English" }, "LN_LIFE_REFILLED", "Your lives are full again!");
            new GameObject("SEM").AddComponent<SEM>();
            new GameObject("AdService").AddComponent<SharedCore.AdService>();
            new GameObject("SessionsDaysPlanningTracking").AddComponent<SessionsDaysPlanningTracking>();
            LocalNotificationManager.Init();
            Assert.False(UTNotifications.Manager.Instance.Scheduled.ContainsKey(4));

            // As the level's start spends a life (FieldAssistant).
            ApiManager.Instance.ConsumeLife();
            Assert.Equal(4, ApiManager.Instance.Lives);
            var notification = UTNotifications.Manager.Instance.Scheduled[4];
            Assert.Equal("Your lives are full again!", notification.Text);
            Assert.InRange((notification.FireTime - DateTime.Now).TotalSeconds, ApiManager.NextLifeInSeconds - 5, ApiManager.NextLifeInSeconds);
        }

        /// <summary>
        /// Facebook: on the Social tab a player not signed in to Facebook sees the connect view
        /// and no Send Lives button; connecting fails (the SDK never signs in) with the Facebook
        /// error, and the player stays signed out with no friends.
        /// </summary>
        [Fact]
        public void ConnectingToFacebookFromTheSocialTabFailsAndLeavesNoFriends()
        {
            EventsTests.SignIn(new UserData { current_level = 12 });
            Texts(new[] { "English" }, "COMMON_OOPS", "Oops!", "ASK_FRIENDS_TIMEOUT_ERROR_TEXT", "Facebook could not be reached.");
            new GameObject("AnalyticsAssistant").AddComponent<AnalyticsAssistant>();
            var facebook = new GameObject("FacebookAssistant").AddComponent<FacebookAssistant>();
            new GameObject("FBBridge").AddComponent<FBBridge>();
            facebook.DoInit(null);
            var standardDialog = SceneDialogs("StandardDialog")[0];
            var message = standardDialog.AddComponent<StandardDialog>();
            message.titleText = new GameObject("Title").AddComponent<TextMeshProUGUI>();
            message.messageText = new GameObject("Message").AddComponent<TextMeshProUGUI>();
            message.buttonText = new GameObject("ButtonText").AddComponent<TextMeshProUGUI>();
            message.closeButton = new GameObject("Close").AddComponent<Button>();

            var socialObject = new GameObject("SocialScreenDialog");
            socialObject.SetActive(false);
            var social = socialObject.AddComponent<SocialScreenDialog>();
            social.MessagesCounter = new GameObject("Counter").AddComponent<TextMeshProUGUI>();
            social.NoMessagesNoFBRoot = new GameObject("ConnectView");
            social.MessagesOrConnectedRoot = new GameObject("Messages");
            social.NoMessagesConnectedFB = new GameObject("NoMessages");
            social.AcceptAllButton = new GameObject("AcceptAll");
            social.SendLivesButton = new GameObject("SendLives");
            var connect = new GameObject("ConnectButton").AddComponent<DialogButton>();
            connect.transform.SetParent(social.NoMessagesNoFBRoot.transform, false);
            socialObject.SetActive(true);
            Assert.True(social.NoMessagesNoFBRoot.activeSelf);
            Assert.False(social.MessagesOrConnectedRoot.activeSelf);
            Assert.False(social.SendLivesButton.activeSelf);

            connect.FBSignInNoDialog(0);
            Assert.True(Player.RunUntil(() => standardDialog.activeSelf, 30), "No error was shown");
            Assert.Equal("Oops!", message.titleText.text);
            Assert.Equal("Facebook could not be reached.", message.messageText.text);
            Assert.False(facebook.IsInitializedAndLoggedIn());
            Assert.Empty(facebook.GetAllFriends());
            Assert.True(social.NoMessagesNoFBRoot.activeSelf);
        }

        /// <summary>
        /// Analytics: a level the player finished is reported through the SDK's analytics
        /// (TGAnalytics, the level event) and reaches Vortex on the game server.
        /// </summary>
        [Fact]
        public void APlayedLevelIsReportedToTheGameServersAnalytics()
        {
            var session = EventsTests.Synced();
            Assert.True(SdkSession.RunUntil(SdkSession.Idle), "A request of the SDK is still in flight");
            var before = session.Server.AnalyticsEvents;

            TGAnalytics.SubmitLevel(new TGAnalytics.LevelData { Level = 12, LevelPassed = 1, TotalScore = 4200, MovesTaken = 17 });
            Assert.True(SdkSession.RunUntil(() => session.Server.AnalyticsEvents > before), "The level event did not reach the server");
            Assert.True(SdkSession.RunUntil(SdkSession.Idle), "The analytics sender did not finish");
            Assert.Equal(before + 1, session.Server.AnalyticsEvents);
        }

        /// <summary>
        /// UIAssistant with dialogs that are hidden scene objects under the UI canvas; returns the dialogs' objects.
        /// </summary>
        private static GameObject[] SceneDialogs(params string[] names)
        {
            var panels = new List<DialogPanel>();
            foreach (var name in names) EventScene.Panel<DialogPanel>(panels, name);
            EventScene.StartUi(panels);
            return panels.Select(panel => panel.gameObject).ToArray();
        }

        /// <summary>
        /// The game's texts, as the region metadata's language source holds them: each term
        /// followed by its text in each language.
        /// </summary>
        private static void Texts(string[] languages, params string[] termsAndTexts)
        {
            var source = new GameObject("I2Languages").AddComponent<I2.Loc.LanguageSource>();
            foreach (var language in languages)
            {
                source.mLanguages.Add(new I2.Loc.LanguageData { Name = language, Code = language.Substring(0, 2).ToLowerInvariant() });
            }
            for (int i = 0; i < termsAndTexts.Length; i += 1 + languages.Length)
            {
                source.mTerms.Add(new I2.Loc.TermData { Term = termsAndTexts[i], Languages = termsAndTexts.Skip(i + 1).Take(languages.Length).ToArray() });
            }
        }
    }
}
