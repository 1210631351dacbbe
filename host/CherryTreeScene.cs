using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static Host.GameStart;
using static Host.ProgressionScene;

namespace Host
{
    /// <summary>
    /// What the "Game" scene holds for the Cherry Tree: its button on the map, the tree's dialog
    /// with its shop module and the texts that looks up, the prize boxes bought with cherries
    /// (their buy dialogs and chest dialogs), the object flying collectibles are placed under, and
    /// the top bar's cherry counter with the flight of a won level's cherry to it (art is a blank
    /// placeholder).
    /// </summary>
    internal static class CherryTreeScene
    {
        /// <summary>The area's part: its assets, and its objects in the Game scene.</summary>
        internal static void Build()
        {
            CreateAssets();
            InGameScene(Create);
        }

        static void CreateAssets()
        {
            // The tree: its pick button comes first among its buttons (the module enables the
            // first one while the tree is harvestable), then the cherries of the day, the texts
            // of each state (the unlock text's label is the format of the unlock level) and X.
            var tree = Panel<DialogPanel>("CherryTree_Gamescreen");
            var dialog = tree.gameObject.AddComponent<CherryTreeDialog>();
            var shop = tree.gameObject.AddComponent<CherryShopModule>();
            dialog.CherryShop = shop;
            shop.CTdialog = dialog;
            dialog.harvestable = Path<Transform>(tree, "CherryTreeAnims_Harvestable").gameObject;
            dialog.nonHarvestable = Path<Transform>(tree, "CherryTreeAnims_NonHarvestable").gameObject;
            Button(tree, "CherryTreeAnims_Harvestable/tree_resting_harvestable/CherryTree_NestedTree_HarvestableResting/cherry/Btn_CherryPick", dialog.OnPick);
            shop.icons = new Image[6];
            shop.BonusObjects = new GameObject[6];
            for (int i = 0; i < 6; i++)
            {
                shop.icons[i] = Path<Image>(tree, "CherryBonus/Cherry" + i);
                shop.BonusObjects[i] = shop.icons[i].gameObject;
            }
            shop.AmountText = new TMPro.TextMeshProUGUI[0];
            shop.TextStates = new[] { "CherryTreeAnims_NonHarvestable/text- timer header", "CherryTreeAnims_Harvestable/text- pick", "CherryTreeAnims_NonHarvestable/text- come back tomorrow", "text- pass to unlock", "text- collecting" }
                .Select(path => Path<Transform>(tree, path).gameObject).ToArray();
            Path<TMPro.TextMeshProUGUI>(shop.TextStates[(int)CherryShopModule.ModuleState.passToUnlock].transform, "CCLabelBMFontv2").text = "Pass level {0} to unlock the Cherry Tree";
            shop.CherryTimerText = Path<TMPro.TextMeshProUGUI>(tree, "CherryTreeAnims_NonHarvestable/text- timer number");
            shop.CherryBumpPrefab = Publish(Blank<RectTransform>("CherryBump"));
            var close = Button(tree, "btn_x/Btn_X", dialog.Close);
            UnityEditor.Events.UnityEventTools.AddPersistentListener(close.onClick, close.gameObject.AddComponent<DialogButton>().CloseCurrentDialog);

            // The prize boxes bought with cherries: each box's buy dialog (whose button buys it)
            // and its chest.
            foreach (var (name, box) in new[] { ("BuyBittyBoxDialog", "BittyBox"), ("BuyFancyBoxDialog", "FancyBox") })
            {
                var buy = Panel<PrizeBoxes>(name);
                Button(buy, "Dialog/btn_buy_box_fancy/Btn_Quests_BuyBox", box == "BittyBox" ? buy.OnBittyButtonBuy : buy.OnFancyButtonBuy);
                Button(buy, "Dialog/btn_x/Btn_X", buy.Close);
                Chest("PrizeBoxBuy" + box, box + "_PrizeBox_Appear/BtnClaim/BtnClaim");
            }

            // The Cherry Tree's button in the map's UI.
            var layout = QuestScene.MapButtons();
            var treeButton = Path<CherryTreeMapButton>(layout, "ButtonCherryTree");
            Button(treeButton, "", treeButton.OnButtonClick);

            // A won level's cherry, flying from the level's button to the top bar's cherry counter.
            var fly = Blank<FlyingObjectOnSceneOperation>("CherryFlyOperation");
            Bundle("cherry_icon", "assets/cherrytree/cherryicon.prefab", Publish(Blank<RectTransform>("CherryIcon")));
            Set(fly, "flyingIconPrefabRef", new AssetByGuidBundleReference { AssetBundleName = "cherry_icon", AssetName = "cherryicon", AssetType = typeof(GameObject) });
            Bundle("cherry_fly", "assets/cherrytree/cherryflyoperation.prefab", Publish(fly));
        }

        /// <summary>The objects in the Game scene.</summary>
        static void Create()
        {
            var ui = Object.FindObjectOfType<UIAssistant>();
            // The tree shows over the map and its bars (the picked cherry flies to the top bar's counter).
            ui.Dialogs.Add(new Dialog { Name = CherryTree.DialogName, Panels = { "CherryTree_Gamescreen" }, IgnorePanels = { "MapUI", "MainMenuTopBar", "MainMenuBottomBar" } });
            // A box's buy dialog shows over the map (and the quest dialog it is bought from), its chest over that.
            foreach (var name in new[] { "BuyBittyBoxDialog", "BuyFancyBoxDialog" })
            {
                ui.Dialogs.Add(new Dialog { Name = name, Panels = { name }, IgnorePanels = { "QuestDialog", "MapUI", "MainMenuTopBar", "MainMenuBottomBar" } });
            }
            foreach (var name in new[] { PrizeBoxType.PrizeBoxBuyBittyBox.ToString(), PrizeBoxType.PrizeBoxBuyFancyBox.ToString() })
            {
                ui.Dialogs.Add(new Dialog { Name = name, Panels = { name } });
            }
            // Where collectibles fly from (the cherry's bump when it is picked).
            Add<RectTransform>("FlyingCollectible_parent").transform.SetParent(GameObject.FindWithTag("UI").transform, false);

            // The top bar's cherry counter: the balance, and its icon, where a won level's cherry
            // flies to (the tree's flying target) and a picked one is bumped.
            var counter = Path<CherryCounterTopBar>(Path<RectTransform>(Resources.Load<GameObject>("LazyLoadUI/MainMenuTopBarLazyPrefab").transform, "TopBarContainer"), "CherryCounter");
            counter.CherryIconTransform = Path<Image>(counter, "IconCherry").transform;
            Path<TMPro.TextMeshProUGUI>(counter, "CherryCounterLabel").gameObject.AddComponent<ItemCounter>().itemType = ItemCounter.ItemType.Cherry;
            var tree = Object.FindObjectOfType<CherryTree>();
            tree.CherryFlyOperation = new AssetByGuidBundleReference { AssetBundleName = "cherry_fly", AssetName = "cherryflyoperation", AssetType = typeof(GameObject) };
            tree.FlyingTargetName = "CherryCounter";
            counter.CherryIconTransform.gameObject.AddComponent<FlyingTarget>().FlyingTargetName = tree.FlyingTargetName;
        }
    }
}
