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
    /// The player's services around the game (lives, settings, language, ads, analytics, level
    /// pass offers), each through the game's own classes in the stand-in's frame loop.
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
        /// Lives: a player on 1 life, waiting for the next, buys the life refill for gold; the
        /// price comes from the config, the top bar shows full lives and the gold left, and no
        /// life is waited for any more.
        /// </summary>
        [Fact]
        public void ALifeRefillBoughtWithGoldFillsTheLivesForTheConfigPrice()
        {
            var player = new UserData { current_level = 12, currency_balance = 50, lives = 1, next_life_at = Utility.TimeUnixCurrent() + 600 };
            EventsTests.SignIn(player);
            new GameObject("UIAssistant").AddComponent<UIAssistant>();
            new GameObject("AnalyticsAssistant").AddComponent<AnalyticsAssistant>();
            new GameObject("DataAssistant").AddComponent<DataAssistant>();
            new GameObject("BerryStoreAssistant").AddComponent<BerryStoreAssistant>();
            var lives = Counter(ItemCounter.ItemType.Life);
            var gold = Counter(ItemCounter.ItemType.Gold);
            Assert.Equal("1", lives.text);

            var refill = new GameObject("LifeRefill");
            refill.SetActive(false);
            var purchaser = refill.AddComponent<CKPurchaser>();
            purchaser.goodId = "life";
            purchaser.isPopup = true;
            purchaser.price = new GameObject("Price").AddComponent<TextMeshProUGUI>();
            purchaser.purchaseButton = new GameObject("Buy").AddComponent<Button>();
            refill.SetActive(true);
            Player.RunFrames(1);
            Assert.Equal("12", purchaser.price.text);

            purchaser.purchaseButton.onClick.Invoke();
            Player.RunFrames(1);
            Assert.Equal("5", lives.text);
            Assert.Equal("38", gold.text);
            Assert.Equal(-1, player.next_life_at);
            Assert.True(ApiManager.IsLifeMaxedOut());
        }

        /// <summary>
        /// Lives refill over time: a player who left with 1 life, the next due 2000 s ago, comes
        /// back to the map; the top bar counts a life per 1800 s away and waits for the next.
        /// </summary>
        [Fact]
        public void LivesRefillForTheTimeAwayWhenTheMapShowsThem()
        {
            var now = Utility.TimeUnixCurrent();
            var player = new UserData { current_level = 12, lives = 1, next_life_at = now - 2000 };
            EventsTests.SignIn(player);
            var topBar = new GameObject("LifeAndGold");
            topBar.SetActive(false);
            var lifeUi = topBar.AddComponent<MapLifeAndGoldUI>();
            var lives = Counter(ItemCounter.ItemType.Life);
            lifeUi.LifeCounter = lives.gameObject;
            lifeUi.LifeUnlimitedSign = new GameObject("Unlimited");
            topBar.SetActive(true);

            Assert.Equal("3", lives.text);
            Assert.False(lifeUi.LifeUnlimitedSign.activeSelf);
            Assert.InRange(player.next_life_at, now + 1600, now + 1602);
            Assert.InRange(ApiManager.Instance.GetSecondsForTimer(), 1598, 1600);
        }

        /// <summary>
        /// Settings: the player switches music and sound off in the settings dialog; the map's
        /// music stops and stays off, a button's sound plays muted, and the dialog shows both off
        /// when opened again.
        /// </summary>
        [Fact]
        public void MusicAndSoundSwitchedOffInSettingsStayOff()
        {
            EventsTests.SignIn(new UserData { current_level = 12 });
            var audioObject = new GameObject("AudioAssistant");
            audioObject.SetActive(false);
            var audio = audioObject.AddComponent<AudioAssistant>();
            var bank = new AudioAssistant.SoundBank();
            bank.MusicTracks.Add(new AudioAssistant.Track { ClipName = "Menu", Clips = { AudioClip.Create("Menu", 441000, 2, 44100, false) } });
            bank.Sounds.Add(new AudioAssistant.Track { ClipName = "Button", Clips = { AudioClip.Create("Button", 22050, 2, 44100, false) } });
            audio.SoundBanks.Add(bank);
            audioObject.SetActive(true);
            var music = audioObject.GetComponentsInChildren<AudioSource>().Single();
            Player.RunFrames(1);
            audio.PlayMusic("Menu");
            Assert.True(music.isPlaying);

            var dialogObject = new GameObject("SettingsDialog");
            dialogObject.SetActive(false);
            var dialog = dialogObject.AddComponent<SettingsDialog>();
            dialog.musicToggle = SettingsToggle(dialog.OnMusicToggleChanged);
            dialog.soundToggle = SettingsToggle(dialog.OnSoundToggleChanged);
            dialog.notificationsToggle = SettingsToggle(dialog.OnNotificationToggleChanged);
            dialog.userIDtext = new GameObject("UserId").AddComponent<TextMeshProUGUI>();
            dialog.appVersionText = new GameObject("Version").AddComponent<TextMeshProUGUI>();
            dialogObject.SetActive(true);
            Assert.True(dialog.musicToggle.isOn);
            Assert.True(dialog.soundToggle.isOn);

            dialog.musicToggle.OnPointerClick(new PointerEventData(null) { button = PointerEventData.InputButton.Left });
            dialog.soundToggle.OnPointerClick(new PointerEventData(null) { button = PointerEventData.InputButton.Left });
            Player.RunFrames(1);
            Assert.False(music.isPlaying);
            AudioAssistant.Shot("Button");
            Assert.True(audioObject.GetComponentsInChildren<AudioSource>().Single(source => source.name == "Button").mute);

            dialogObject.SetActive(false);
            audio.PlayMusic("Menu");
            Player.RunFrames(1);
            Assert.False(music.isPlaying);
            dialogObject.SetActive(true);
            Assert.False(dialog.musicToggle.isOn);
            Assert.False(dialog.soundToggle.isOn);
            Assert.True(dialog.notificationsToggle.isOn);
        }

        private static Toggle SettingsToggle(UnityEngine.Events.UnityAction<bool> changed)
        {
            var toggle = new GameObject("Toggle").AddComponent<Toggle>();
            toggle.gameObject.AddComponent<Animator>();
            toggle.onValueChanged.AddListener(changed);
            return toggle;
        }

        /// <summary>
        /// Language: the player switches to French; the map's top bar shows its lives and a
        /// localized button its label in French.
        /// </summary>
        [Fact]
        public void SwitchingTheLanguageRetranslatesTheMapTexts()
        {
            EventsTests.SignIn(new UserData { current_level = 12, lives = ApiManager.MaxLives, next_life_at = -1 });
            Texts(new[] { "English", "French" }, "COMMON_FULL", "Full", "Plein", "MAP_PLAY", "Play", "Jouer");
            I2.Loc.LocalizationManager.CurrentLanguage = "English";
            var topBar = new GameObject("LifeAndGold");
            topBar.SetActive(false);
            var lives = topBar.AddComponent<MapLifeAndGoldUI>();
            lives.LifeCounter = Counter(ItemCounter.ItemType.LifeTimerWithText).gameObject;
            lives.LifeCounter.transform.SetParent(topBar.transform, false);
            lives.LifeUnlimitedSign = new GameObject("Unlimited");
            topBar.SetActive(true);
            var play = new GameObject("PlayLabel");
            play.AddComponent<TextMeshProUGUI>();
            play.AddComponent<I2.Loc.Localize>().Term = "MAP_PLAY";
            var timer = lives.LifeCounter.GetComponent<TMP_Text>();
            Assert.Equal("Full", timer.text);
            Assert.Equal("Play", play.GetComponent<TMP_Text>().text);

            try
            {
                CkLocalizationManager.ChangeLanguage("French");
                Assert.Equal("Plein", timer.text);
                Assert.Equal("Jouer", play.GetComponent<TMP_Text>().text);
            }
            finally
            {
                CkLocalizationManager.ChangeLanguage("English");
            }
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

        /// <summary>
        /// A top bar counter of the item, as the map's top bar holds it.
        /// </summary>
        private static TMP_Text Counter(ItemCounter.ItemType type)
        {
            var counter = new GameObject(type + "Counter");
            counter.SetActive(false);
            var text = counter.AddComponent<TextMeshProUGUI>();
            counter.AddComponent<ItemCounter>().itemType = type;
            counter.SetActive(true);
            return text;
        }
    }
}
