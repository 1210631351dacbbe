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
        /// Rewarded video: after a cherry is picked the Cherry Tree offers a video for one more;
        /// with no video loaded (the ad services have none) the offer does not show and nothing
        /// more is granted.
        /// </summary>
        [Fact]
        public void WithNoVideoLoadedTheCherryTreeOffersNoVideo()
        {
            EventsTests.SignIn(new UserData { current_level = 30, cherry_balance = 4, is_cherry_shop_module_tutorial_displayed = true, is_cherry_map_tutorial_displayed = true });
            new GameObject("ControlAssistant").AddComponent<ControlAssistant>();
            var panelObject = SceneDialogs("RewardedVideoWatchDialog")[0];
            var ads = new GameObject("AdService").AddComponent<SharedCore.AdService>();
            EventsTests.AddContent();
            var tree = new GameObject("CherryTree").AddComponent<CherryTree>();
            Assert.True(Player.RunUntil(() => CherryTree.instance == tree, 10));
            Player.RunFrames(2);
            Assert.True(ads.IsFeatureEnabled());

            // As the Cherry Tree dialog does once a pick has flown to the counter.
            tree.OnHarvestedShowAdvDialog();
            Player.RunFrames(30);
            Assert.False(panelObject.activeSelf);
            Assert.Equal(4, ApiManager.Instance.CherryBalance);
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
        /// Level pass offers: after a won main-map level on level 12, the end dialog's offer
        /// display shows the config's arrow offer (unlocked from level 10) for 15 gold; the player
        /// buys it, the gold is spent and the arrow granted, and the purchase starts the offer's
        /// cooldown.
        /// </summary>
        [Fact]
        public void AWonLevelShowsTheConfigsLevelPassOfferAndBuyingItGrantsTheReward()
        {
            var player = new UserData { current_level = 12, currency_balance = 50 };
            EventsTests.SignIn(player);
            Texts(new[] { "English" }, "LPO_ARROW", "An arrow!");
            new GameObject("AnalyticsAssistant").AddComponent<AnalyticsAssistant>();
            new GameObject("DataAssistant").AddComponent<DataAssistant>();
            new GameObject("RewardAssistant").AddComponent<RewardAssistant>();
            new GameObject("AdService").AddComponent<SharedCore.AdService>();
            var offers = ScriptableObject.CreateInstance<LevelPassOfferDisplayClientData>();
            offers.RequestOffersForDisplay = "LevelPassOffers.RequestOffersForDisplay";
            offers.OfferBannerTemplate = new AssetByGuidBundleReference { AssetBundleName = "ui_common", AssetName = "levelpassofferbanner", AssetType = typeof(GameObject) };
            offers.OfferCostTypeList = new RewardIconDataMap.KeySprite[0];
            offers.MaterialList = new LevelPassOfferDisplayClientData.KeyMaterial[0];
            BannerContent(OfferBanner());
            var client = new LevelPassOfferDisplayClient(offers);
            try
            {
                client.Init();

                // As SessionAssistant reports the main-map level's start and its win.
                Level.CurrentProgressionType = ProgressionType.MainMap;
                SharedCore.Messenger.Broadcast(SessionAssistantEvents.OnLevelStarted);
                SharedCore.Messenger.Broadcast("SessionAssistantEvents.WinLossDeterminedEvent", SessionAssistant.GameOverState.Succeeded);
                var endDialog = new GameObject("LevelSuccessDialog");
                endDialog.SetActive(false);
                endDialog.AddComponent<OfferDisplay>().RequestOffersForDisplay = offers.RequestOffersForDisplay;
                endDialog.SetActive(true);

                var banner = endDialog.GetComponentsInChildren<RewardOfferBanner>().Single();
                Assert.True(banner.gameObject.activeInHierarchy);
                Assert.Equal("An arrow!", banner.Title.text);
                Assert.Equal("15", banner.RegularOfferButton.CostLabel.text);

                var arrows = Boost.GetQuantity(Boost.Type.IGBArrow);
                banner.RegularOfferButton.OfferButton.onClick.Invoke();
                Assert.True(Player.RunUntil(() => Boost.GetQuantity(Boost.Type.IGBArrow) == arrows + 1, 120), "The arrow was not granted");
                Assert.Equal(35, ApiManager.Instance.CurrencyBalance);
                Assert.Equal(player.LevelPassCounter, player.LevelPassOfferCooldownVaultData["1"].LastLevelPurchased);
            }
            finally
            {
                // What the client's finalizer does, which never runs while the Messenger holds it.
                typeof(LevelPassOfferDisplayClient).GetMethod("RemoveListeners", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(client, null);
                ContentAssistant.main = null;
            }
        }

        /// <summary>
        /// The level pass offer's banner, as its prefab holds it.
        /// </summary>
        private static GameObject OfferBanner()
        {
            var banner = new GameObject("LevelPassOfferBanner");
            banner.SetActive(false);
            banner.AddComponent<Animator>();
            var view = banner.AddComponent<RewardOfferBanner>();
            view.RewardIcon = Child<Image>(banner, "RewardIcon");
            view.RewardIcon.gameObject.AddComponent<Button>();
            view.Title = Child<TextMeshProUGUI>(banner, "Title");
            view.RewardLabel = Child<TextMeshProUGUI>(banner, "RewardLabel");
            view.TimerLabel = Child<TextMeshProUGUI>(Child<RectTransform>(banner, "Timer").gameObject, "TimerLabel");
            view.DiscountLabelCallout = Child<RectTransform>(banner, "Discount").gameObject;
            view.RarityLabelCallout = Child<RectTransform>(banner, "Rarity").gameObject;
            view.BannerBackgrounds = new Image[0];
            foreach (var name in new[] { "Regular", "Double" })
            {
                var button = Child<RewardOfferBannerButton>(banner, name + "Button");
                button.OfferButton = button.gameObject.AddComponent<Button>();
                button.CostLabel = Child<TextMeshProUGUI>(button.gameObject, "Cost");
                button.CostIcon = Child<Image>(button.gameObject, "CostIcon");
                if (name == "Regular") view.RegularOfferButton = button; else view.DoubleOfferButton = button;
            }
            return banner;
        }

        private static T Child<T>(GameObject parent, string name) where T : Component
        {
            var child = new GameObject(name, typeof(RectTransform));
            child.transform.SetParent(parent.transform, false);
            return child.GetComponent<T>() ?? child.AddComponent<T>();
        }

        /// <summary>
        /// ContentAssistant with the common UI bundle holding the reward icons and the banner.
        /// </summary>
        private static void BannerContent(GameObject banner)
        {
            ContentAssistant.main = null;
            var icons = ScriptableObject.CreateInstance<RewardIconDataMap>();
            icons.RewardIconsList = new[] { new RewardIconDataMap.KeySprite { key = "igb_arrow" } };
            icons.RewardPrefabsList = new RewardIconDataMap.KeyPrefab[0];
            Player.RegisterAssetBundle(System.IO.Path.Combine(AssetBundles.AssetBundleManager.GetStreamingAssetsPath(), "ui_common"), null,
                new AssetBundle(new Dictionary<string, UnityEngine.Object> { { "assets/ui/rewardicons.asset", icons }, { "assets/ui/levelpassofferbanner.prefab", banner } }) { name = "ui_common" });
            Player.RegisterAssetBundle(System.IO.Path.Combine(AssetBundles.AssetBundleManager.GetStreamingAssetsPath(), AssetBundles.Utility.GetPlatformName()), null,
                new AssetBundle(new Dictionary<string, UnityEngine.Object> { { "AssetBundleManifest", new AssetBundleManifest(new Dictionary<string, string[]> { { "ui_common", new string[0] } }) } }) { name = AssetBundles.Utility.GetPlatformName() });
            var content = new GameObject("ContentAssistant");
            content.AddComponent<AssetBundles.AssetBundleManager>();
            var rewardIcons = content.AddComponent<ContentRewardIcons>();
            rewardIcons.rewardIconsAssetBundle = new AssetByGuidBundleReference { AssetBundleName = "ui_common", AssetName = "rewardicons", AssetType = typeof(RewardIconDataMap) };
            var assistant = content.AddComponent<ContentAssistant>();
            typeof(ContentAssistant).GetField("RewardIcons", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(assistant, rewardIcons);
            Player.RunFrames(1);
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
