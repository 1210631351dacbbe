using System;
using System.Collections.Generic;
using System.Reflection;
using AssetBundles;
using TMPro;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The shop-like event families (Traveling Trader, styles and level-up, challenges, Royal
    /// Tournament), each through the game's own classes in the stand-in's frame loop.
    /// </summary>
    [Collection("Unity stand-in")]
    public class ShopEventsTests : IDisposable
    {
        private readonly List<DialogPanel> _panels = new List<DialogPanel>();
        private UIAssistant _ui;

        public ShopEventsTests()
        {
            Player.Reset();
        }

        public void Dispose()
        {
            ContentAssistant.main = null;
            ApiManager.IsInit = false;
            Player.Reset();
        }

        /// <summary>
        /// Styles: the player opens a style's info popup (as a shelf item does), buys it with gold,
        /// opens the chest and closes the reward screen; the gold is spent and the style is owned
        /// and worn.
        /// </summary>
        [Fact]
        public void AStyleBoughtWithGoldIsOwnedAndWornOnceItsChestIsOpened()
        {
            const string id = "style_levels_sunglasses";
            EventsTests.SignIn(new UserData { current_level = 20, currency_balance = 100 });
            EventsTests.AddContent();
            var metadata = ScriptableObject.CreateInstance<StylesMetadata>();
            metadata.StyleMetadata = new List<StyleMetadata> { new StyleMetadata { StyleId = id, LocalizationKeys = new StyleLocalization { Name = "STYLE_SUNGLASSES", UnlockMethod = "BUY", ReplacementKeys = new string[0] } } };
            Player.RegisterAssetBundle(System.IO.Path.Combine(AssetBundleManager.GetStreamingAssetsPath(), "styles"), null,
                new AssetBundle(new Dictionary<string, UnityEngine.Object> { { "assets/styles/stylesmetadata.asset", metadata } }) { name = "styles" });
            Services();
            var stylesObject = new GameObject("StylesAssistant");
            stylesObject.SetActive(false);
            var styles = stylesObject.AddComponent<StylesAssistant>();
            var definition = ScriptableObject.CreateInstance<StyleDefinition>();
            definition.Id = id;
            styles.StyleDefinitions = new[] { definition };
            typeof(StylesAssistant).GetField("_metadataBundleRef", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(styles,
                new AssetByGuidBundleReference { AssetBundleName = "styles", AssetName = "stylesmetadata", AssetType = typeof(StylesMetadata) });
            stylesObject.SetActive(true);
            Assert.True(Player.RunUntil(() => styles.HasInitialized, 20), "The styles were not read");

            var info = Panel<CollectionsStyleInfoPopup>("StyleInfoPopup");
            info.StyleTitleLabel = Child<TextMeshProUGUI>(info, "Title");
            info.StyleDescriptionLabel = Child<TextMeshProUGUI>(info, "Description");
            info.LockedDisplay = new GameObject("Locked");
            info.StyleIcon = Child<Image>(info, "Icon");
            info.PurchaseCostPrice = Child<TextMeshProUGUI>(info, "Price");
            info.PurchaseCostTypeIcon = Child<Image>(info, "CostType");
            info.PurchasableButton = new GameObject("Buy");
            info.NonPurchasableButton = new GameObject("Go");
            info.GoCalloutMap = ScriptableObject.CreateInstance<StringKeyIconMap>();
            info.CalloutObj = new GameObject("Callout");
            var chest = Panel<PrizeBoxDialog>(PrizeBoxType.PrizeBoxChestBronze.ToString());
            chest.ScreenAnimator = chest.gameObject.AddComponent<Animator>();
            var reward = Panel<GenericRewardDialog>("GenericRewardDialog");
            for (int i = 0; i < reward.Rows.Length; i++) reward.Rows[i] = new GameObject("Row" + i);
            reward.IconPrefab = new GameObject("RewardItem").AddComponent<GenericRewardItem>();
            reward.IconPrefab.AmountLabel = Child<TextMeshProUGUI>(reward.IconPrefab, "Amount");
            reward.IconPrefab.Icons = new RewardItemIcon[0];
            Panel<DarkenerUI>(DarkenerUI.DialogName);
            StartUi();

            Style style = styles.GetStyleById(id);
            Assert.Equal(id, style.Id);
            Assert.False(styles.IsStyleOwned(id));
            bool purchased = false;
            _ui.ShowDialog("StyleInfoPopup", style, (Action)(() => purchased = true));
            Player.RunFrames(2);
            Assert.True(info.gameObject.activeInHierarchy);
            Assert.Equal("STYLE_SUNGLASSES", info.StyleTitleLabel.text);
            Assert.Equal("30", info.PurchaseCostPrice.text);
            Assert.True(info.PurchasableButton.activeSelf);

            info.OnButtonClick_Purchase();
            Assert.Equal(70, ApiManager.Instance.CurrencyBalance);
            Assert.True(purchased);
            Assert.True(Player.RunUntil(() => chest.gameObject.activeInHierarchy, 20), "No chest");
            Assert.False(info.gameObject.activeInHierarchy);
            // The chest's animator calls these when the player taps it.
            chest.OnClaimButtonClick();
            chest.OnShowRewardAnimation();
            chest.OnHideChestScreen();
            Assert.True(Player.RunUntil(() => reward.gameObject.activeInHierarchy, 20), "No reward screen");
            Assert.False(styles.IsStyleOwned(id));

            reward.OnLetsGoButtonClick();
            Assert.True(Player.RunUntil(() => styles.IsStyleOwned(id), 20), "The style was not granted");
            Assert.Equal(id, styles.GetCurrentStyleId());
            Assert.Equal(id, styles.GetCurrentStyle().Id);
            Assert.Equal(70, ApiManager.Instance.CurrencyBalance);
        }

        /// <summary>
        /// The services the shop paths reach for, as the game scene holds them.
        /// </summary>
        private static void Services()
        {
            new GameObject("AudioAssistant").AddComponent<AudioAssistant>();
            new GameObject("AnalyticsAssistant").AddComponent<AnalyticsAssistant>();
            new GameObject("DataAssistant").AddComponent<DataAssistant>();
            new GameObject("RewardAssistant").AddComponent<RewardAssistant>();
            new GameObject("DirectNavigationAssistant").AddComponent<DirectNavigationAssistant>();
        }

        /// <summary>
        /// A dialog panel of the scene, hidden under the UI canvas until UIAssistant shows it.
        /// </summary>
        private T Panel<T>(string name) where T : DialogPanel
        {
            var canvas = GameObject.FindWithTag("UI") ?? new GameObject("UI") { tag = "UI" };
            var panelObject = new GameObject(name);
            panelObject.transform.SetParent(canvas.transform, false);
            panelObject.SetActive(false);
            var panel = panelObject.AddComponent<T>();
            panel.show = panel.hide = string.Empty;
            panel.specialAnimationList = new List<SpecialDialogClipPair>();
            _panels.Add(panel);
            return panel;
        }

        private static T Child<T>(Component parent, string name) where T : Component
        {
            var child = new GameObject(name).AddComponent<T>();
            child.transform.SetParent(parent.transform, false);
            return child;
        }

        /// <summary>
        /// UIAssistant with the panels as scene dialogs, handed to it by the scene's ManualDialogLoader.
        /// </summary>
        private void StartUi()
        {
            var uiObject = new GameObject("UIAssistant");
            uiObject.SetActive(false);
            _ui = uiObject.AddComponent<UIAssistant>();
            foreach (var panel in _panels)
                _ui.Dialogs.Add(new Dialog { Name = panel.name, Panels = { panel.name }, LoadingType = UIAssistant.LoadingType.MANUAL_SCENE_OBJECT });
            uiObject.SetActive(true);
            var loader = new GameObject("ManualDialogLoader");
            loader.SetActive(false);
            loader.AddComponent<ManualDialogLoader>().Panels = _panels;
            loader.SetActive(true);
            Player.RunFrames(1);
        }
    }
}
