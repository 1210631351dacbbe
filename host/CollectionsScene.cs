using System.Collections.Generic;
using System.Linq;
using SharedCore.FiniteStateMachine;
using UnityEngine;
using UnityEngine.UI;
using static Host.GameStart;
using static Host.ProgressionScene;

namespace Host
{
    /// <summary>
    /// What the "Game" scene holds for the Collections tab: its screen (the styles' wardrobe with
    /// its shelves, and the level-up block), the style's info popup that buys it, the map's popup
    /// of a style for sale from the player's level, the question
    /// asked on leaving while an upgrade waits, the level-up screen with its cards and its state,
    /// and the bundles of their prefabs (art is a blank placeholder). The tab's button and
    /// CollectionScreenState are the bar's.
    /// </summary>
    internal static class CollectionsScene
    {
        const string MainMenus = "UIMainMenus";
        static LevelUpScreenState levelUp;
        static LevelUpDialog upgrades;
        static readonly List<LevelUpgradeRewardData> upgradeData = new List<LevelUpgradeRewardData>();

        /// <summary>The area's part: its assets, and its objects in the Game scene.</summary>
        internal static void Build()
        {
            CreateAssets();
            InGameScene(Create);
        }

        static AssetByGuidBundleReference Bundled(string bundle, GameObject prefab)
        {
            Bundle(bundle, "assets/ui/collections/" + prefab.name + ".prefab", prefab);
            return new AssetByGuidBundleReference { AssetBundleName = bundle, AssetName = prefab.name, AssetType = typeof(GameObject) };
        }

        static void CreateAssets()
        {
            levelUp = ScriptableObject.CreateInstance<LevelUpScreenState>();
            levelUp.name = "LevelUpScreenState";
            levelUp.Data.Message = "GameFlow.LevelUpScreenState";
            // Its id, fixed as the asset holds it (the screens that request it hold copies of its data).
            levelUp.Data.UniqueId.ToString();

            // A style's icon on its shelf spot: the style, or its locked look, its price tag and its "new" mark.
            var icon = Blank<CollectionsClaudeStyleIcon>("StyleIcon");
            icon.gameObject.AddComponent<RectTransform>();
            icon.StyleIcon = Path<Image>(icon, "Icon");
            icon.LockedStyleIcon = Path<Image>(icon, "LockedIcon");
            icon.LockedStyleTagDarkener = Path<Image>(icon, "Tag/Darkener");
            icon.CurrencySprite = Path<Image>(icon, "Tag/Currency");
            icon.CurrencyPriceLabel = Path<TMPro.TextMeshProUGUI>(icon, "Tag/Price");
            icon.PurchasableTimerView = new GameObject[0];
            icon.PurchasableCurrencyView = new[] { Path<Transform>(icon, "Tag").gameObject };
            icon.NewStyleView = new GameObject[0];
            icon.NewStyleObjects = new[] { Path<Transform>(icon, "NewStyle").gameObject };
            var iconRef = Bundled("collections_style_icon", Publish(icon));
            var selectedRef = Bundled("collections_style_selected", Publish(Blank<RectTransform>("SelectedStyle")));

            // The shelves: four spots each (a spot shows its style's state and tag, and buys or
            // wears it when tapped); the first of a category carries its title.
            GameObject Shelf<T>(string name) where T : CollectionClaudeStylesShelf
            {
                var shelf = Blank<T>(name);
                shelf.gameObject.AddComponent<RectTransform>();
                shelf.StyleSpots = Enumerable.Range(0, 4).Select(i =>
                {
                    var spot = Path<CollectionsClaudeStyleShelfItem>(shelf, "Spot" + i);
                    spot.gameObject.AddComponent<RectTransform>();
                    Button(spot, "", spot.OnButtonClick);
                    spot.States = new[] { CollectionsClaudeStyleShelfItem.ShelfItemState.Default, CollectionsClaudeStyleShelfItem.ShelfItemState.Locked, CollectionsClaudeStyleShelfItem.ShelfItemState.Unlocked }
                        .Select(state => new CollectionsClaudeStyleShelfItem.ShelStateGameObjectAssociation { State = state, Prefab = Path<Transform>(spot, state.ToString()).gameObject }).ToList();
                    spot.Tags = new[] { CollectionsClaudeStyleShelfItem.ShelfItemStateTags.NoTag, CollectionsClaudeStyleShelfItem.ShelfItemStateTags.NewTag, CollectionsClaudeStyleShelfItem.ShelfItemStateTags.SelectedTag }
                        .Select(tag => new CollectionsClaudeStyleShelfItem.ShelfTagsGameObjectAssociation { Tags = tag, Prefab = Path<Transform>(spot, tag.ToString()).gameObject }).ToList();
                    spot.SelectedStylePrefab = selectedRef;
                    Set(spot, "_iconStylePrefab", iconRef);
                    Set(spot, "_iconRoot", Path<RectTransform>(spot, "IconRoot"));
                    return spot;
                }).ToList();
                if (shelf is CollectionClaudeStylesTitleShelf title)
                {
                    title.CategoryNameLabel = Path<TMPro.TextMeshProUGUI>(title, "Title/Name");
                    title.CategoryStatus = Path<TMPro.TextMeshProUGUI>(title, "Title/Status");
                }
                return Publish(shelf);
            }

            // The Collections tab's screen: the wardrobe's shelves in their scroll list, and the
            // level-up block whose button opens the level-up screen.
            var screen = Panel<CollectionsScreen>("CollectionsScreen");
            screen.Tween = screen.gameObject.AddComponent<RectTransformFlyInComponent>();
            screen.Tween.Animation = AnimationCurve.Linear(0, 0, 1, 1);
            var wardrobe = Path<CollectionClaudeStylesWardrobe>(screen, "Wardrobe");
            wardrobe.gameObject.AddComponent<RectTransform>();
            screen.StylesWardrobe = wardrobe;
            wardrobe.ShelvesScroll = screen._scrollRect = Scroll(wardrobe, "ScrollArea");
            wardrobe.ShelvesRoot = wardrobe.ShelvesScroll.content;
            wardrobe.ShelfWithTitlePrefab = Bundled("collections_shelf_title", Shelf<CollectionClaudeStylesTitleShelf>("ShelfWithTitle"));
            wardrobe.ShelfPrefab = Bundled("collections_shelf", Shelf<CollectionClaudeStylesShelf>("Shelf"));
            wardrobe.ShelfLastItemPrefab = Bundled("collections_shelf_last", Publish(Blank<RectTransform>("ShelfLastItem")));
            var levelUpBlock = Path<CollectionClaudeLevelUpBlock>(screen, "LevelUpBlock");
            levelUpBlock.ClaudeLevel = Path<TMPro.TextMeshProUGUI>(levelUpBlock, "Level");
            levelUpBlock.ClaudeDisplayLevel = Path<TMPro.TextMeshProUGUI>(levelUpBlock, "DisplayLevel");
            levelUpBlock.ClaudeStyleProgressLabel = Path<TMPro.TextMeshProUGUI>(levelUpBlock, "Progress");
            levelUpBlock.StyleMeter = Path<Scrollbar>(levelUpBlock, "Meter");
            levelUpBlock.RegularView = Path<Transform>(levelUpBlock, "RegularView").gameObject;
            levelUpBlock.LevelUpView = Path<Transform>(levelUpBlock, "LevelUpView").gameObject;
            levelUpBlock.ClaudeLevelUpStateData = levelUp.Data;
            Button(levelUpBlock, "BtnLevelUp", levelUpBlock.OnButtonClick_LevelUp);

            // A style's info popup: its texts, its price and the button that buys it (or Go, while it is not for sale).
            var info = Panel<CollectionsStyleInfoPopup>("StyleInfoPopup");
            info.StyleTitleLabel = Path<TMPro.TextMeshProUGUI>(info, "Title");
            info.StyleDescriptionLabel = Path<TMPro.TextMeshProUGUI>(info, "Description");
            info.LockedDisplay = Path<Transform>(info, "Locked").gameObject;
            info.StyleIcon = Path<Image>(info, "Icon");
            info.PurchasableButton = Button(info, "BtnPurchase", info.OnButtonClick_Purchase).gameObject;
            info.PurchaseCostPrice = Path<TMPro.TextMeshProUGUI>(info.PurchasableButton.transform, "Price");
            info.PurchaseCostTypeIcon = Path<Image>(info.PurchasableButton.transform, "CostType");
            info.NonPurchasableButton = Button(info, "BtnGo", info.OnButtonClick_Go).gameObject;
            info.GoCalloutMap = ScriptableObject.CreateInstance<StringKeyIconMap>();
            info.CalloutObj = Path<Transform>(info, "Callout").gameObject;
            info.CalloutInjectionImage = Path<Image>(info, "Callout/Image");
            var close = Button(info, "btn_x/Btn_X");
            UnityEditor.Events.UnityEventTools.AddStringPersistentListener(close.onClick, close.gameObject.AddComponent<DialogButton>().CloseDialog, "StyleInfoPopup");

            // A style for sale from the player's level, shown on the map: its icon and texts, Go
            // (to the Collections tab) and X.
            var newStyle = Panel<NewStyleAvailablePopup>("NewStyleAvailablePopup");
            Set(newStyle, "_styleIcon", Path<Image>(newStyle, "Icon"));
            Set(newStyle, "_styleTitleLabel", Path<TMPro.TextMeshProUGUI>(newStyle, "Title"));
            Set(newStyle, "_styleDescriptionLabel", Path<TMPro.TextMeshProUGUI>(newStyle, "Description"));
            Button(newStyle, "BtnGo", newStyle.OnButtonClick_Go);
            Button(newStyle, "btn_x/Btn_X", newStyle.OnButtonClick_X);

            // The question a tab's button asks on the way out while an upgrade waits: level up, or leave.
            var sure = Panel<CollectionsAreYouSure>("CollectionsAreYouSure");
            sure.IsTakeUserToLevelUpState = true;
            var reference = new GuidReference();
            Set(reference, "_guid", levelUp.Data.UniqueId.ToString());
            Set(sure, "_levelUpUpgradeScreen", reference);
            Button(sure, "BtnLevelUp", sure.OnButtonClick_LevelUp);
            Button(sure, "BtnNoThanks", sure.OnButtonClick_NoThanks);

            // The level-up screen: a card for each upgrade the config names in its scroll list
            // (found there by the tutorial's path), and its back button.
            upgrades = Panel<LevelUpDialog>(LevelUpScreenState.DialogName);
            upgrades.Tween = upgrades.gameObject.AddComponent<RectTransformFlyInComponent>();
            upgrades.Tween.Animation = AnimationCurve.Linear(0, 0, 1, 1);
            Set(upgrades, "_scrollRect", Scroll(upgrades, "AnimationParent/UpgradesList/UpgradesItems/Container/ScrollArea"));
            var card = Card("ComingSoon");
            Set(upgrades, "_comingSoonPrefab", card.gameObject);
            foreach (var chest in new[] { "_bronzeChestSprite", "_silverChestSprite", "_goldChestSprite", "_cloudChestSprite" })
            {
                Set(upgrades, chest, QuestScene.Icon(chest));
            }
            Button(upgrades, "AnimationParent/BtnBack", upgrades.ReturnToCollectionsScreen);
            var cardRef = Bundled("levelup_card", Card("LevelUpCard").gameObject);
            foreach (var id in new[] { "upgrade_1", "upgrade_2" })
            {
                var data = ScriptableObject.CreateInstance<LevelUpgradeRewardData>();
                data.Id = id;
                Set(data, "DisplayPrefab", cardRef);
                upgradeData.Add(data);
            }
        }

        /// <summary>A level-up card: its labels, its progress slider, its chest, claim button and state clips.</summary>
        static LevelUpCard Card(string name)
        {
            var card = Blank<LevelUpCard>(name);
            card.gameObject.AddComponent<RectTransform>().sizeDelta = new Vector2(600f, 300f);
            Set(card, "_thresholdLabel", Path<TMPro.TextMeshProUGUI>(card, "Threshold"));
            Set(card, "_levelLabel", Path<TMPro.TextMeshProUGUI>(card, "Level"));
            var slider = Path<Slider>(card, "Progress");
            slider.handleRect = Path<RectTransform>(slider, "Handle");
            Set(card, "_slider", slider);
            Set(card, "_sliderHandleLabel", Path<TMPro.TextMeshProUGUI>(slider, "Handle/Value"));
            Set(card, "_tapMessageLabel", Path<TMPro.TextMeshProUGUI>(card, "TapMessage"));
            Set(card, "_chestVisual", Path<Image>(card, "Chest"));
            var animation = card.gameObject.AddComponent<Animation>();
            Set(card, "_animations", animation);
            // Its clips (blank, of no length) by the names that it plays: its claim is shown while it is claimable (its
            // idle, and the end of the transition from in progress), hidden in its other states and the transition from
            // claimable (the claim's); the intro and the tap leave it, hidden at first (the coming-soon card plays only its intro).
            Button(card, "ButtonClaim", card.ClaimUpgrade).gameObject.SetActive(false);
            foreach (var field in new[] { "_intro_Anim", "_locked_Idle", "_inProgress_Idle", "_inProgress_Transition", "_claimable_Idle", "_claimable_Transition", "_completed_Idle", "_tap_Anim" })
            {
                var clip = new AnimationClip { name = field.Trim('_') };
                if (!field.EndsWith("_Anim")) clip.SetCurve("ButtonClaim", typeof(GameObject), "m_IsActive", new AnimationCurve(new Keyframe(0f, field == "_claimable_Idle" || field == "_inProgress_Transition" ? 1f : 0f)));
                animation.AddClip(clip, clip.name);
                Set(card, field, clip.name);
            }
            return Publish(card).GetComponent<LevelUpCard>();
        }

        /// <summary>The objects in the Game scene: the dialogs, the level-up state and its transitions.</summary>
        static void Create()
        {
            if (GameObject.Find("/" + MainMenus) == null)
            {
                Add<Canvas>(MainMenus).gameObject.tag = MainMenus;
            }
            var ui = Object.FindObjectOfType<UIAssistant>();
            var bars = new[] { "MainMenuBottomBar", "MainMenuTopBar" };
            ui.Dialogs.Add(new Dialog { Name = "CollectionsScreen", Panels = { "CollectionsScreen" }, UIRootTag = MainMenus, IgnorePanels = bars.ToList() });
            ui.Dialogs.Add(new Dialog { Name = LevelUpScreenState.DialogName, Panels = { LevelUpScreenState.DialogName }, UIRootTag = MainMenus, IgnorePanels = bars.ToList() });
            // The popup shows over the screen it is opened from.
            ui.Dialogs.Add(new Dialog { Name = "StyleInfoPopup", Panels = { "StyleInfoPopup" }, IgnorePanels = bars.Append("CollectionsScreen").ToList() });
            ui.Dialogs.Add(new Dialog { Name = "NewStyleAvailablePopup", Panels = { "NewStyleAvailablePopup" }, IgnorePanels = bars.Append("MapUI").ToList() });
            ui.Dialogs.Add(new Dialog { Name = "CollectionsAreYouSure", Panels = { "CollectionsAreYouSure" }, IgnorePanels = bars.Concat(new[] { "CollectionsScreen", LevelUpScreenState.DialogName }).ToList() });

            Set(Object.FindObjectOfType<LevelUpManager>(), "_rewardUpgrades", upgradeData);

            // The level-up screen's state, entered from the collections' screen and left back to it.
            var machine = Object.FindObjectOfType<FiniteStateMachine>();
            var collections = machine.States.OfType<CollectionScreenState>().First();
            collections.LevelUpScreenState = levelUp;
            Set(upgrades, "CollectionsStateData", collections.Data);
            machine.States.Add(levelUp);
            var transition = ScriptableObject.CreateInstance<LevelUpScreenTransition>();
            machine.Transitions.Add(new FiniteStateMachine.TransitionLink { From = collections, To = levelUp, Transition = transition });
            machine.Transitions.Add(new FiniteStateMachine.TransitionLink { From = levelUp, To = collections, Transition = transition });
        }
    }
}
