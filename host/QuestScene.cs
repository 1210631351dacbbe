using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static Host.GameStart;
using static Host.ProgressionScene;

namespace Host
{
    /// <summary>
    /// What the "Game" scene holds for quests and challenges: the quest dialog with its tile and
    /// its button on the map (art is a blank placeholder).
    /// </summary>
    internal static class QuestScene
    {
        /// <summary>The area's part: its assets, and its objects in the Game scene.</summary>
        internal static void Build()
        {
            CreateAssets();
            InGameScene(Create);
        }

        static void CreateAssets()
        {
            // A quest's tile: its texts, icons and its Go and Claim buttons.
            var tile = Blank<QuestTile>("QuestTile");
            tile.gameObject.AddComponent<Animator>();
            tile.gameObject.AddComponent<RectTransform>().sizeDelta = new Vector2(600f, 150f);
            tile.descriptionText = Path<TMPro.TextMeshProUGUI>(tile, "CCLabelBMFontv2");
            tile.rewardAmountText = Path<TMPro.TextMeshProUGUI>(tile, "CCLabelBMFontv2_1");
            tile.counterText = Path<TMPro.TextMeshProUGUI>(tile, "CCLabelBMFontv2_2");
            tile.timerText = Path<TMPro.TextMeshProUGUI>(tile, "timer");
            tile.questIcons = Path<Transform>(tile, "icons/QuestIcons").gameObject;
            tile.QuestTypeIcon = Path<Image>(tile, "icons/QuestIcons/quest_icon_generic");
            tile.QuestCollectionTargetIcon = Path<Image>(tile, "icons/QuestIcons/collection_target_icon");
            tile.rewardIcons = Path<Transform>(tile, "rewards icons/QuestTile_RewardsIcons").gameObject;
            tile.cherryClaimIcon = Path<Image>(tile, "rewards icons/QuestTile_RewardsIcons/icon_cherry_quests").gameObject;
            tile.btnGo = Path<Transform>(tile, "btn_go").gameObject;
            Button(tile.btnGo.transform, "Btn_Quests_Ok(Clone)", tile.OnGo);
            tile.btnClaim = Path<Transform>(tile, "btn_claim").gameObject;
            Button(tile.btnClaim.transform, "Btn_Quests_Claim(Clone)", tile.OnClaim);
            tile.QuestIconCollection = Icon("QuestIconCollection");
            tile.QuestIconChallenges = Icon("QuestIconChallenges");
            tile.QuestIconHarvest = Icon("QuestIconHarvest");
            tile.QuestIconMaxLevel = Icon("QuestIconMaxLevel");
            tile.QuestIconSendLives = Icon("QuestIconSendLives");
            tile.QuestIconRegionalStars = Icon("QuestIconRegionalStars");
            tile.pieceTypeSprites = Enum.GetNames(typeof(CollectionType)).Select(Icon).ToList();
            tile.pieceTypeNames = Enum.GetNames(typeof(CollectionType)).ToList();

            // The dialog: the list of tiles, the cherry balance, the prize boxes' buttons, X.
            var quests = Panel<DialogPanel>("QuestDialog");
            var dialog = quests.gameObject.AddComponent<QuestDialog>();
            dialog.scrollArea = Scroll(quests, "scroll_area");
            dialog.scrollArea.content.gameObject.AddComponent<VerticalLayoutGroup>();
            dialog.scrollArea.content.gameObject.AddComponent<ContentSizeFitter>();
            dialog.questTile = dialog.QuestTileTemplate = Publish(tile);
            dialog.cherryCounterIcon = Path<Image>(quests, "icon_cherry_quests").gameObject;
            dialog.cherryCounterText = Path<TMPro.TextMeshProUGUI>(quests, "CCLabelBMFontv2_1").gameObject.AddComponent<ItemCounter>();
            dialog.cherryCounterText.itemType = ItemCounter.ItemType.Cherry;
            dialog.bittyBoxPriceText = Path<TMPro.TextMeshProUGUI>(Button(quests, "btn_buy_box_bitty/Btn_Quests_BuyBox", dialog.BuyBittyBox), "CCLabelBMFontv2");
            dialog.fancyBoxPriceText = Path<TMPro.TextMeshProUGUI>(Button(quests, "btn_buy_box_fancy/Btn_Quests_BuyBox", dialog.BuyFancyBox), "CCLabelBMFontv2");
            Button(quests, "btn_x/Btn_X", dialog.OnDialogClose);

            // The quests' button in the map's UI, beside the Cherry Tree's.
            var button = Button(MapButtons(), "ButtonQuests");
            UnityEditor.Events.UnityEventTools.AddStringPersistentListener(button.onClick, button.gameObject.AddComponent<DialogButton>().ShowDialog, "QuestDialog");
        }

        /// <summary>The objects in the Game scene.</summary>
        static void Create()
        {
            var ui = UnityEngine.Object.FindObjectOfType<UIAssistant>();
            // Shown over the map and its bars.
            ui.Dialogs.Add(new Dialog { Name = "QuestDialog", Panels = { "QuestDialog" }, IgnorePanels = { "MapUI", "MainMenuTopBar", "MainMenuBottomBar" } });
        }

        /// <summary>A blank sprite of that name (animator parameters are named after the quest icons).</summary>
        internal static Sprite Icon(string name)
        {
            var sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0f, 0f, 1f, 1f), Vector2.zero);
            sprite.name = name;
            return sprite;
        }

        /// <summary>The layout of the map's top right buttons, in the MapUI prefab (from the bundle MapScene makes).</summary>
        internal static Transform MapButtons()
        {
            var bundle = AssetBundle.LoadFromFile(System.IO.Path.Combine(AssetBundles.AssetBundleManager.GetStreamingAssetsPath(), "ui_map"));
            var map = bundle.LoadAsset<GameObject>("MapUI").transform;
            bundle.Unload(false);
            return Path<Transform>(map, "TopRightBlock/TopRightBlock/LayoutComponent");
        }
    }
}
