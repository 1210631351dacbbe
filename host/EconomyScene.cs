using System;
using System.Linq;
using TMPro;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.UI;
using static Host.GameStart;

namespace Host
{
    /// <summary>
    /// What the "Game" scene holds for the player's economy: the top bar's lives and gold with
    /// the lives refill and the settings button, the gold shop (the Shop tab's screen and the
    /// GetGoldDialog, both StoreIAP lists of gold packs), the purchase's progress dialog, the
    /// settings dialog, the map's video offer with its dialogs, the level pass offers at a won
    /// level's end, and the sales with their dialog, skin and map button, docked in the map's
    /// DockedEventIcons with the buttons of a bought sale's deliveries (art is a blank placeholder).
    /// </summary>
    internal static class EconomyScene
    {
        /// <summary>
        /// The map's panels, which stay shown under the dialogs opened from it, and the message
        /// box, which stays over them.
        /// </summary>
        static readonly string[] mapPanels = { "MapUI", "MainMenuTopBar", "MainMenuBottomBar", "StandardDialog" };

        /// <summary>The area's part: its assets, and its objects in the Game scene.</summary>
        internal static void Build()
        {
            CreateAssets();
            InGameScene(Create);
        }

        static void CreateAssets()
        {
            // The lives dialog: the time to the next life and the refill bought with gold.
            var lives = Panel("GetLives");
            Counter(lives, "LivesTimer", ItemCounter.ItemType.LifeTimerBuyScreen);
            var refill = Child<Button>(lives, "btn refill/Btn_Refill").gameObject.AddComponent<CKPurchaser>();
            refill.purchaseButton = refill.GetComponent<Button>();
            refill.price = Child<TextMeshProUGUI>(refill, "Price");
            refill.goodId = "life";
            Close(lives, "CCBFile/Btn_X");

            // The gold shop: the Shop tab's screen and the dialog the game opens for gold.
            var buyGold = Blank<CKPurchaserIAP>("BuyGold");
            buyGold.gameObject.AddComponent<RectTransform>();
            buyGold.purchaseButton = Child<Button>(buyGold, "BtnBuy");
            buyGold.price = Child<TextMeshProUGUI>(buyGold.purchaseButton, "Price");
            buyGold.amount = Child<TextMeshProUGUI>(buyGold, "Amount");
            // Inactive: the shop shows each copy once it has its package.
            UnityEngine.StandIn.Player.RegisterPrefab(buyGold.gameObject);
            Shop("ShopScreen", buyGold.gameObject, false);
            Shop("ShopScreenModified", buyGold.gameObject, true);
            Panel("GetGoldInProgress");

            // The settings: music, sound and notifications.
            var settings = Panel("Settings").gameObject.AddComponent<SettingsDialog>();
            settings.musicToggle = Switch(settings, "CCBFile_1", settings.OnMusicToggleChanged);
            settings.soundToggle = Switch(settings, "CCBFile_2", settings.OnSoundToggleChanged);
            settings.notificationsToggle = Switch(settings, "CCBFile_3", settings.OnNotificationToggleChanged);
            settings.userIDtext = Child<TextMeshProUGUI>(settings, "UserId");
            settings.appVersionText = Child<TextMeshProUGUI>(settings, "Version");
            Close(settings, "CCBFile/Btn_X");

            // The map's video offer, a docked icon that AdService shows while a video can be
            // watched; the dialog shown when none can, and the one offering another video.
            var offer = Blank<MapOfferButton>("MapOfferButton");
            offer.gameObject.AddComponent<RectTransform>();
            offer.MyGoldButton = Child<Image>(offer, "Gold").gameObject;
            offer.MyScrollButton = Child<Image>(offer, "Scroll").gameObject;
            UnityEventTools.AddPersistentListener(offer.gameObject.AddComponent<FrameGatedButton>().onClick, offer.OnClick);
            RegisterPrefab(offer);
            Bundle(mapOffer.AssetBundleName, "assets/ui/map/MapOfferButton.prefab", offer.gameObject);
            Resources.Load<GameObject>("AdService").GetComponent<SharedCore.AdService>().MapOfferButtonAssetBundle = mapOffer;
            Close(Panel("AdsUnavailable"), "CCBFile/Btn_X");
            var watch = Panel<RewardedVideoWatchDialog>("RewardedVideo_Watch");
            watch.ButtonWatch = Child<FrameGatedButton>(watch, "Btn_Watch/Btn_Watch");
            UnityEventTools.AddPersistentListener(watch.ButtonWatch.onClick, watch.OnWatchButtonClick);
            watch.ButtonNoThanks = Child<FrameGatedButton>(watch, "Btn_NoThanks/Btn_NoThanks");
            UnityEventTools.AddPersistentListener(watch.ButtonNoThanks.onClick, watch.OnNoThanksButtonClick);
            watch.TitleText = Child<TextMeshProUGUI>(watch, "Title");
            watch.DescriptionText = Child<TextMeshProUGUI>(watch, "Description");

            LevelPassOffers();
            Sales();
        }

        /// <summary>
        /// The sales: the dialog a sale opens in, the sale's skin (the served bundle
        /// data/sales/sale_1_skin names: its product row with the buy button, and the rows the Shop
        /// tab and the gold dialog list it with), the sale's map
        /// button, and the map's surfacing point ("map"), where the config's trigger sale shows.
        /// </summary>
        static void Sales()
        {
            var dialog = Panel<SkinnableSaleDialog>("SkinnableSaleDialog");
            Set(dialog, "zipLayout", Child<RectTransform>(dialog, "ZipLayout").gameObject);
            Set(dialog, "assetBundleLayout", Child<RectTransform>(dialog, "Layout").gameObject);
            foreach (var (field, name) in new[] { ("_buyButtonText", "BuyText"), ("_salePriceText", "Price"), ("_originalPriceText", "OldPrice"), ("_priceDifferenceText", "Off"), ("_timeLeftText", "TimeLeft"), ("_titleText", "Title") })
            {
                Set(dialog, field, Child<TextMeshProUGUI>(dialog, name));
            }
            Set(dialog, "_layoutObjects", new GameObject[0]);
            Set(dialog, "_backgroundArtImageComponent", Child<Image>(dialog, "Background"));
            Close(dialog, "TitleArea/Btn_X");

            var skin = SaleProducts("SaleSkin", false);
            skin.gameObject.AddComponent<SaleMapIconReference>();
            var initializer = ScriptableObject.CreateInstance<GameEventBundleInitializer>();
            initializer.PrefabReference = new AssetByGuidBundleReference { AssetBundleName = "sale_1_skin", AssetName = "SaleSkin", AssetType = typeof(GameObject) };
            var saleData = ScriptableObject.CreateInstance<SkinnableSaleData>();
            saleData.DeliveryAssets = new AssetByGuidBundleReference { AssetBundleName = "sale_1_skin", AssetName = "DeliveryData", AssetType = typeof(SkinnableDeliveryData) };
            // The sale as the shops list it: the Shop tab's insert and the gold dialog's.
            saleData.PrefabMapShopSaleInsert = new AssetByGuidBundleReference { AssetBundleName = "sale_1_skin", AssetName = "ShopSaleInsert", AssetType = typeof(GameObject) };
            saleData.PrefabMapModShopSaleInsert = new AssetByGuidBundleReference { AssetBundleName = "sale_1_skin", AssetName = "ModShopSaleInsert", AssetType = typeof(GameObject) };
            initializer.AdditionalDataObject = saleData;
            UnityEngine.StandIn.Player.RegisterAssetBundle("sale_1_skin", System.Text.Encoding.UTF8.GetBytes("sale_1_skin"),
                new AssetBundle(new System.Collections.Generic.Dictionary<string, UnityEngine.Object> { { "BundleInitializer", initializer }, { "SaleSkin", skin.gameObject }, { "DeliveryData", Deliveries() },
                    { "ShopSaleInsert", SaleProducts("ShopSaleInsert", true).gameObject }, { "ModShopSaleInsert", SaleProducts("ModShopSaleInsert", true).gameObject } }) { name = "sale_1_skin" });

            var button = Blank<SaleMapButton>("SaleMapButton");
            button.gameObject.AddComponent<RectTransform>();
            Set(button, "ButtonImage", Child<Image>(button, "Icon"));
            Set(button, "_timeLeftText", Child<TextMeshProUGUI>(button, "TimeLeft"));
            Set(button, "ButtonLabel", Child<I2.Loc.Localize>(button, "Label").gameObject);
            UnityEventTools.AddPersistentListener(button.gameObject.AddComponent<FrameGatedButton>().onClick, button.OnButtonClick);
            RegisterPrefab(button);
            Bundle(saleButton.AssetBundleName, "assets/ui/map/SaleMapButton.prefab", button.gameObject);
            // The map's docked icons, where the sale's button is spawned (shared: find or create).
            var docked = ProgressionScene.Path<DockedEventIcons>(QuestScene.MapButtons().root, "DockedEventIcons");
            docked.IconsLeft = docked.IconsLeft ?? ProgressionScene.Path<RectTransform>(docked, "IconsLeft");
            docked.IconsRight = docked.IconsRight ?? ProgressionScene.Path<RectTransform>(docked, "IconsRight");

            // The map's surfacing point of sales, which names its placement.
            saleSurfacingPoint = ScriptableObject.CreateInstance<SharedCore.StringScriptableObjectSignal>();
            saleSurfacingPoint.name = "MapSaleSurfacingPoint";
            Set(saleSurfacingPoint, "ConstantValue", true);
            Set(saleSurfacingPoint, "ValueToBroadcast", "map");
            mainMap.SaleSurfacingPointSignal = saleSurfacingPoint;
            // The Tales hub's (SurfacePoint.Tales), which TalesScene gives TalesManager.
            talesSurfacingPoint = ScriptableObject.CreateInstance<SharedCore.StringScriptableObjectSignal>();
            talesSurfacingPoint.name = "TalesSaleSurfacingPoint";
            Set(talesSurfacingPoint, "ConstantValue", true);
            Set(talesSurfacingPoint, "ValueToBroadcast", "tales");
        }

        /// <summary>
        /// A row of the sale's products (the sale dialog's skin, a shop's insert): its product
        /// with its prices, its gold and its buy button. The dialog shows its skin; an insert is
        /// shown as the shop takes it.
        /// </summary>
        static SkinnableSaleMultipleProductsCarousel SaleProducts(string name, bool shown)
        {
            var products = Blank<SkinnableSaleMultipleProductsCarousel>(name);
            products.gameObject.AddComponent<RectTransform>();
            var product = Child<SalePurchasableComponent>(products, "Product1");
            product._salePriceText = Child<TextMeshProUGUI>(product, "BtnBuy/Price");
            Set(product, "_originalPriceText", Child<TextMeshProUGUI>(product, "OldPrice"));
            Set(product, "_priceDifferenceText", Child<TextMeshProUGUI>(product, "Off"));
            Set(product, "_goldValue", Child<TextMeshProUGUI>(product, "Gold"));
            UnityEventTools.AddPersistentListener(Child<Button>(product, "BtnBuy").onClick, product.OnButtonClick);
            products.Products = new[] { product };
            UnityEngine.StandIn.Player.RegisterPrefab(products.gameObject);
            products.gameObject.SetActive(shown);
            return products;
        }

        /// <summary>The host's part as the player: the sale the map shows is closed.</summary>
        internal static void PlayAsHost()
        {
            UIAssistant.onShowDialog += name =>
            {
                if (name == "SkinnableSaleDialog") CharmKing.Instance.StartCoroutine(CloseSale());
            };
        }

        static System.Collections.IEnumerator CloseSale()
        {
            yield return new WaitForSeconds(1f);
            var close = GameObject.Find("SkinnableSaleDialog")?.transform.Find("TitleArea/Btn_X");
            if (close == null || !close.gameObject.activeInHierarchy) yield break;
            Console.WriteLine("host: the player closes SkinnableSaleDialog");
            close.GetComponent<FrameGatedButton>().onClick.Invoke();
        }

        /// <summary>
        /// The deliveries of a bought sale's package (its drips), as the sale's bundle holds them:
        /// the map button each package docks, claimable once a drip is due, else opening the info
        /// dialog (in the DripInfoDialog container) with the time to the next.
        /// </summary>
        static SkinnableDeliveryData Deliveries()
        {
            var button = Blank<DeliveryMapButton>("DripMapButton");
            button.gameObject.AddComponent<RectTransform>();
            button.ButtonViewsList = new[]
            {
                new DeliveryMapButton.ButtonStateToGameObject { state = DeliveryState.Claimable, go = Child<RectTransform>(button, "Claimable").gameObject },
                new DeliveryMapButton.ButtonStateToGameObject { state = DeliveryState.Claimed, go = Child<RectTransform>(button, "Waiting").gameObject },
            };
            button.UIComponents = new ModularUIComponent[] { Timer(button) };
            UnityEventTools.AddPersistentListener(button.gameObject.AddComponent<FrameGatedButton>().onClick, button.OnButtonClick);
            RegisterPrefab(button);

            var info = Blank<DeliveryInfoDialog>("DripInfo");
            info.gameObject.AddComponent<RectTransform>();
            info.UIComponents = new ModularUIComponent[] { Timer(info) };
            UnityEventTools.AddPersistentListener(Child<FrameGatedButton>(info, "Btn_X").onClick, info.CloseDialog);
            RegisterPrefab(info);
            Panel<UiGenericContainerDialog>(UIAssistantScreens.DripInfoDialog);

            var deliveries = ScriptableObject.CreateInstance<SkinnableDeliveryData>();
            deliveries.PrefabDripMapButton = button.gameObject;
            deliveries.PrefabDripInfoDialog = info.gameObject;
            return deliveries;
        }

        static DeliveryTimer Timer(Component parent)
        {
            var timer = Child<DeliveryTimer>(parent, "Timer");
            Set(timer, "_timer", Child<TextMeshProUGUI>(timer, "Text"));
            return timer;
        }

        static SharedCore.StringScriptableObjectSignal saleSurfacingPoint;
        internal static SharedCore.StringScriptableObjectSignal talesSurfacingPoint;
        static readonly AssetByGuidBundleReference saleButton = new AssetByGuidBundleReference { AssetBundleName = "ui_sale_button", AssetName = "SaleMapButton", AssetType = typeof(GameObject) };

        /// <summary>
        /// The offers at a passed level's end: their display data (its banner in the "ui_offers"
        /// bundle) and the place on the success dialog that shows them.
        /// </summary>
        static void LevelPassOffers()
        {
            levelPassOffers = ScriptableObject.CreateInstance<LevelPassOfferDisplayClientData>();
            levelPassOffers.RequestOffersForDisplay = "LevelPassOffers.RequestOffersForDisplay";
            levelPassOffers.OfferBannerTemplate = new AssetByGuidBundleReference { AssetBundleName = "ui_offers", AssetName = "LevelPassOfferBanner", AssetType = typeof(GameObject) };
            levelPassOffers.OfferCostTypeList = new RewardIconDataMap.KeySprite[0];
            levelPassOffers.MaterialList = new LevelPassOfferDisplayClientData.KeyMaterial[0];

            var banner = Blank<RewardOfferBanner>("LevelPassOfferBanner");
            banner.gameObject.AddComponent<RectTransform>();
            banner.gameObject.AddComponent<Animator>();
            banner.RewardIcon = Child<Image>(banner, "RewardIcon");
            banner.RewardIcon.gameObject.AddComponent<Button>();
            banner.Title = Child<TextMeshProUGUI>(banner, "Title");
            banner.RewardLabel = Child<TextMeshProUGUI>(banner, "RewardLabel");
            banner.TimerLabel = Child<TextMeshProUGUI>(banner, "Timer/TimerLabel");
            banner.DiscountLabelCallout = Child<RectTransform>(banner, "Discount").gameObject;
            Child<TextMeshProUGUI>(banner, "Discount/Label");
            banner.RarityLabelCallout = Child<RectTransform>(banner, "Rarity").gameObject;
            Child<TextMeshProUGUI>(banner, "Rarity/Label");
            banner.BannerBackgrounds = new Image[0];
            banner.RegularOfferButton = OfferButton(banner, "RegularButton");
            banner.DoubleOfferButton = OfferButton(banner, "DoubleButton");
            UnityEngine.StandIn.Player.RegisterPrefab(banner.gameObject);
            Bundle("ui_offers", "assets/ui/LevelPassOfferBanner.prefab", banner.gameObject);

            var success = Resources.Load<GameObject>("LazyLoadUI/LevelSuccessLazyPrefab");
            Child<OfferDisplay>(success.transform, "OfferDisplay").RequestOffersForDisplay = levelPassOffers.RequestOffersForDisplay;
        }

        static LevelPassOfferDisplayClientData levelPassOffers;

        static RewardOfferBannerButton OfferButton(Component banner, string name)
        {
            var button = Child<RewardOfferBannerButton>(banner, name);
            button.OfferButton = button.gameObject.AddComponent<Button>();
            button.CostLabel = Child<TextMeshProUGUI>(button, "Cost");
            button.CostIcon = Child<Image>(button, "CostIcon");
            return button;
        }

        static readonly AssetByGuidBundleReference mapOffer = new AssetByGuidBundleReference { AssetBundleName = "ui_map_offer_button", AssetName = "MapOfferButton", AssetType = typeof(GameObject) };

        /// <summary>
        /// A gold shop panel: its StoreIAP list of the BuyGold packs in its container (with the
        /// sale's insert, the dialog's the modified shop's), the
        /// spinner shown while the store connects and the close button. A dialog closes after a
        /// purchase; the tab's screen stays and shows why it could not connect.
        /// </summary>
        static void Shop(string name, GameObject template, bool dialog)
        {
            DialogPanel panel;
            if (dialog) panel = Panel(name);
            else
            {
                // The tab's screen flies in as the bottom bar changes tabs.
                var screen = Panel<DialogPanelTweenAnimation>(name);
                screen.Tween = screen.gameObject.AddComponent<RectTransformFlyInComponent>();
                screen.Tween.Animation = AnimationCurve.Linear(0, 0, 1, 1);
                Child<RectTransform>(screen, "BGArt");
                panel = screen;
            }
            var store = panel.gameObject.AddComponent<StoreIAP>();
            var layout = Child<RectTransform>(panel, "ScreenLayoutStretchFull (1)");
            store.scroller = layout.gameObject.AddComponent<ScrollRect>();
            store.SaleInsertParent = Child<RectTransform>(layout, "SpaceItemParent/GoldItems/Container");
            store.SaleInsertParent.parent.gameObject.AddComponent<RectTransform>();
            store.IapTemplatePrefabs = new[] { template };
            if (dialog) store.SaleInjectType = SkinnableSaleAssistant.InjectType.ModShop;
            store.LoadingSpinnerContainer = Child<RectTransform>(panel, "Connecting").gameObject;
            store.ConnectingText = Child<TextMeshProUGUI>(store.LoadingSpinnerContainer.transform, "ConnectingText");
            store.ShowPreviousOnSuccessOrFail = dialog;
            store.RemainOnFailure = !dialog;
            if (dialog) Close(panel, "TitleArea/Btn_X");
        }

        /// <summary>The scene's objects: the top bar's content and the dialogs.</summary>
        static void Create()
        {
            // The top bar: lives (the count, the unlimited sign, the time to the next life; a tap
            // opens the lives dialog), gold (a tap opens the gold shop) and the settings button.
            var topBar = Child<RectTransform>(Resources.Load<GameObject>("LazyLoadUI/MainMenuTopBarLazyPrefab").transform, "TopBarContainer");
            var lifeAndGold = topBar.gameObject.AddComponent<MapLifeAndGoldUI>();
            var livesButton = Child<DialogButton>(topBar, "LivesCounter");
            UnityEventTools.AddStringPersistentListener(livesButton.GetComponent<FrameGatedButton>().onClick, livesButton.ShowDialog, "GetLives");
            lifeAndGold.LifeCounter = Counter(livesButton, "IconLife/LivesAmountLabel", ItemCounter.ItemType.Life).gameObject;
            lifeAndGold.LifeUnlimitedSign = Child<RectTransform>(livesButton, "IconLife/UnlimitedSign").gameObject;
            Counter(livesButton, "LivesCounterLabel", ItemCounter.ItemType.LifeTimer);
            var goldButton = Child<DialogButton>(topBar, "GoldCounter");
            UnityEventTools.AddPersistentListener(goldButton.GetComponent<FrameGatedButton>().onClick, goldButton.OpenInGameGoldStore);
            Child<Image>(goldButton, "IconGold");
            Counter(goldButton, "GoldCounterLabel", ItemCounter.ItemType.Gold);
            var settingsButton = Child<DialogButton>(topBar, "Btn_Settings");
            UnityEventTools.AddStringPersistentListener(settingsButton.GetComponent<FrameGatedButton>().onClick, settingsButton.ShowDialog, "SettingsDialog");

            // The ads service, in the scene from the start (so the map's docked icons find it when
            // they ask for their icons), with the map's video offer button.
            var ads = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("AdService"));
            ads.name = "AdService";
            // The level pass offers, whose client the game starts with its modules.
            UnityEngine.Object.FindObjectOfType<CharmKing>().LevelPassOfferData = levelPassOffers;

            // The sales, which the shop lists and the map shows; the map's flow pauses for them.
            var sales = Add<SkinnableSaleAssistant>("SkinnableSaleAssistant");
            sales.SurfacingPointSignals = new[] { saleSurfacingPoint, talesSurfacingPoint };
            sales.ButtonBundle = saleButton;
            sales.RequestSequencePause = mainMap.SurfacingPointPauseSignal;
            sales.RequestSequenceResume = mainMap.SurfacingPointResumeSignal;

            var ui = UnityEngine.Object.FindObjectOfType<UIAssistant>();
            ui.Dialogs.Add(MapDialog("GetLives", "GetLives"));
            // The gold shop opens where gold is short and keeps that screen under it, shown as it
            // closes: the Collections tab's style popup, the lives refill, the start dialog, the field.
            var getGold = MapDialog("GetGoldDialog", "ShopScreenModified");
            getGold.IgnorePanels.AddRange(new[] { "CollectionsScreen", "StyleInfoPopup", "GetLives", "StartLevel", "Field", "OutOfMovesDialog" });
            ui.Dialogs.Add(getGold);
            // The settings open from the map and from the paused level too, which stays under them.
            var settings = MapDialog("SettingsDialog", "Settings");
            settings.IgnorePanels.AddRange(new[] { "Field", "Paused" });
            ui.Dialogs.Add(settings);
            ui.Dialogs.Add(MapDialog("AdsUnavailable", "AdsUnavailable"));
            ui.Dialogs.Add(MapDialog(SkinnableSaleAssistant.SkinnableSaleDialogName, "SkinnableSaleDialog"));
            ui.Dialogs.Add(MapDialog(UIAssistantScreens.DripInfoDialog, UIAssistantScreens.DripInfoDialog));
            ui.Dialogs.Add(MapDialog("RewardedVideoWatchDialog", "RewardedVideo_Watch"));
            // The Shop tab's screen is shown with the bars; the purchase's progress over the shop.
            if (GameObject.Find("/" + MainMenus) == null)
            {
                Add<Canvas>(MainMenus).gameObject.tag = MainMenus;
            }
            ui.Dialogs.Add(new Dialog { Name = "ShopScreen", Panels = { "ShopScreen" }, UIRootTag = MainMenus, IgnorePanels = { "MainMenuTopBar", "MainMenuBottomBar", "StandardDialog" } });
            var progress = MapDialog("GetGoldInProgressDialog", "GetGoldInProgress");
            progress.IgnorePanels.AddRange(new[] { "ShopScreen", "ShopScreenModified" });
            ui.Dialogs.Add(progress);
        }

        /// <summary>The canvas of the bottom bar's tab screens (UIMainMenus/ShopScreen/...).</summary>
        const string MainMenus = "UIMainMenus";

        static Dialog MapDialog(string name, string panel)
        {
            var dialog = new Dialog { Name = name, Panels = { panel } };
            dialog.IgnorePanels.AddRange(mapPanels);
            return dialog;
        }

        /// <summary>A dialog's panel, a blank prefab in Resources/LazyLoadUI that UIAssistant loads.</summary>
        static DialogPanel Panel(string name)
        {
            return Panel<DialogPanel>(name);
        }

        static T Panel<T>(string name) where T : DialogPanel
        {
            var panel = Prefab<T>("LazyLoadUI/" + name + "LazyPrefab", false);
            panel.gameObject.AddComponent<RectTransform>();
            return panel;
        }

        /// <summary>The dialog's close button: back to the previous dialog.</summary>
        static void Close(Component panel, string path)
        {
            var button = Child<DialogButton>(panel, path);
            UnityEventTools.AddPersistentListener(button.GetComponent<FrameGatedButton>().onClick, button.CloseDialog);
        }

        /// <summary>A settings switch, whose change goes to the dialog.</summary>
        static Toggle Switch(Component dialog, string path, UnityEngine.Events.UnityAction<bool> changed)
        {
            var toggle = Child<Toggle>(dialog, path + "/SettingsSwitch");
            toggle.gameObject.AddComponent<Animator>();
            UnityEventTools.AddPersistentListener(toggle.onValueChanged, changed);
            return toggle;
        }

        static TMP_Text Counter(Component parent, string path, ItemCounter.ItemType type)
        {
            var text = Child<TextMeshProUGUI>(parent, path);
            text.gameObject.AddComponent<ItemCounter>().itemType = type;
            return text;
        }

        /// <summary>A prefab (not in Resources) with the component, inactive until RegisterPrefab.</summary>
        static T Blank<T>(string name) where T : Component
        {
            var prefab = new GameObject(name);
            prefab.SetActive(false);
            return prefab.AddComponent<T>();
        }

        static void RegisterPrefab(Component prefab)
        {
            UnityEngine.StandIn.Player.RegisterPrefab(prefab.gameObject);
            prefab.gameObject.SetActive(true);
        }

        /// <summary>The object at the path of names under parent (made where missing), with the component.</summary>
        static T Child<T>(Component parent, string path) where T : Component
        {
            var at = parent.transform;
            foreach (var name in path.Split('/'))
            {
                var child = at.Cast<Transform>().FirstOrDefault(found => found.name == name);
                if (child == null)
                {
                    child = new GameObject(name).transform;
                    child.SetParent(at, false);
                }
                at = child;
            }
            return at.GetComponent<T>() ?? at.gameObject.AddComponent<T>();
        }
    }
}
