using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static Host.GameStart;

namespace Host
{
    /// <summary>
    /// What the "Game" scene holds for rewards and progression: the reward assistant with the
    /// dialogs it shows (the reward screen, the darkener, the chests, a reward's preview), the
    /// styles assistant with its styles metadata bundle, the emotes, the level-up manager and the
    /// navigation targets (art is a blank placeholder).
    /// </summary>
    internal static class ProgressionScene
    {
        internal static readonly AssetByGuidBundleReference stylesMetadata = new AssetByGuidBundleReference { AssetBundleName = "styles", AssetName = "stylesmetadata", AssetType = typeof(StylesMetadata) };
        static StyleDefinition[] styles;

        /// <summary>The area's part: its assets, and its objects in the Game scene.</summary>
        internal static void Build()
        {
            CreateAssets();
            InGameScene(Create);
        }

        static void CreateAssets()
        {
            // The reward screen: its rows, the item it lays out in them, its button.
            var reward = Panel<GenericRewardDialog>("RewardPopup");
            for (int i = 0; i < reward.Rows.Length; i++)
            {
                reward.Rows[i] = Path<Transform>(reward, "PopupContents/RewardRow" + i).gameObject;
            }
            var item = Blank<GenericRewardItem>("RewardPopupItem");
            item.AmountLabel = Path<TMPro.TextMeshProUGUI>(item, "RewardContainer/Counter");
            item.Icons = new RewardItemIcon[0];
            reward.IconPrefab = Publish(item).GetComponent<GenericRewardItem>();
            // A golden charm's own item, which the screen loads from its bundle for that reward.
            for (int i = 0; i <= 6; i++)
            {
                var charm = Blank<GenericRewardItem>("golden_charm_" + i);
                charm.AmountLabel = Path<TMPro.TextMeshProUGUI>(charm, "RewardContainer/Counter");
                charm.Icons = new RewardItemIcon[0];
                Bundle(charm.name.ToLowerInvariant(), "assets/ui/rewards/" + charm.name + ".prefab", Publish(charm));
                Set(reward, charm.name, new AssetByGuidBundleReference { AssetBundleName = charm.name.ToLowerInvariant(), AssetName = charm.name, AssetType = typeof(GameObject) });
            }
            Button(reward, "PopupContents/OnLetsGoButton/BtnOnLetsGoButton", reward.OnLetsGoButtonClick);
            Panel<DarkenerUI>(DarkenerUI.DialogName);
            // The preview of a reward to come (a chest's, a challenge's): its title, its gold and
            // its other rewards' count, and X.
            var preview = Panel<GenericRewardPreviewDialog>(UIAssistantScreens.GenericRewardPreview);
            preview.DialogName = UIAssistantScreens.GenericRewardPreview;
            preview.DialogTitle = Path<TMPro.TextMeshProUGUI>(preview, "Title");
            preview.GoldBlock = Path<RectTransform>(preview, "Gold").gameObject;
            preview.GoldCounter = Path<TMPro.TextMeshProUGUI>(preview, "Gold/Counter");
            preview.AdditionalRewardBlock = Path<RectTransform>(preview, "Additional").gameObject;
            preview.AdditionalRewardTitle = Path<TMPro.TextMeshProUGUI>(preview, "Additional/Title");
            Button(preview, "btn x/Btn_X", preview.OnCloseButtonClick);
            foreach (var chest in new[] { PrizeBoxType.PrizeBoxChestBronze, PrizeBoxType.PrizeBoxChestSilver, PrizeBoxType.PrizeBoxChestGold })
            {
                Chest(chest.ToString(), "LUC_PrizeBox_Appear/BtnClaim/BtnClaim");
            }

            // The styles metadata (in the build's "styles" bundle) and the style definitions the
            // config's styles take.
            var metadata = ScriptableObject.CreateInstance<StylesMetadata>();
            metadata.LocalizationSourcePrefab = Publish(Blank<I2.Loc.LanguageSource>("StylesLocalization")).GetComponent<I2.Loc.LanguageSource>();
            metadata.StyleMetadata = new System.Collections.Generic.List<StyleMetadata>();
            styles = new[] { "style_levels_default", "style_levels_sunglasses", "style_levels_crown", "style_levels_bowtie", "style_levels_scarf", "style_levels_cape" }.Select(id =>
            {
                metadata.StyleMetadata.Add(new StyleMetadata { StyleId = id, LocalizationKeys = new StyleLocalization { Name = id.ToUpperInvariant(), UnlockMethod = "BUY", ReplacementKeys = new string[0] } });
                var definition = ScriptableObject.CreateInstance<StyleDefinition>();
                definition.Id = id;
                definition.name = id;
                // The style's Claude, dressed (in a bundle of its own): a blank with the animator the Claude views drive.
                definition.PrefabReference = new AssetByGuidBundleReference { AssetBundleName = id, AssetName = id, AssetType = typeof(GameObject) };
                Bundle(id, "assets/styles/" + id + ".prefab", Publish(Blank<Animator>(id)));
                return definition;
            }).ToArray();
            Bundle("styles", "assets/styles/stylesmetadata.asset", metadata);
        }

        /// <summary>The objects in the Game scene.</summary>
        static void Create()
        {
            var ui = Object.FindObjectOfType<UIAssistant>();
            ui.Dialogs.Add(new Dialog { Name = "GenericRewardDialog", Panels = { "RewardPopup" } });
            ui.Dialogs.Add(new Dialog { Name = DarkenerUI.DialogName, Panels = { DarkenerUI.DialogName } });
            // Shown over the map and the dialog it is opened from (the trader's shop), which stay.
            ui.Dialogs.Add(new Dialog { Name = UIAssistantScreens.GenericRewardPreview, Panels = { UIAssistantScreens.GenericRewardPreview }, IgnorePanels = { "MapUI", "MainMenuTopBar", "MainMenuBottomBar", TravelingTraderEvent.UI_SHOW } });
            foreach (var chest in new[] { PrizeBoxType.PrizeBoxChestBronze, PrizeBoxType.PrizeBoxChestSilver, PrizeBoxType.PrizeBoxChestGold })
            {
                ui.Dialogs.Add(new Dialog { Name = chest.ToString(), Panels = { chest.ToString() } });
            }

            Add<RewardAssistant>("RewardAssistant");
            Add<EmoteAssistant>("EmoteAssistant");
            Add<DirectNavigationAssistant>("DirectNavigationAssistant");
            var stylesObject = new GameObject("StylesAssistant");
            stylesObject.SetActive(false);
            var stylesAssistant = stylesObject.AddComponent<StylesAssistant>();
            stylesAssistant.StyleDefinitions = styles;
            Set(stylesAssistant, "_metadataBundleRef", stylesMetadata);
            stylesObject.SetActive(true);
            Add<LevelUpManager>("LevelUpManager");
        }

        /// <summary>
        /// Not the scene's but the host's part as the player: it claims a chest a reward shows and
        /// takes the reward screen's button.
        /// </summary>
        internal static void PlayAsHost()
        {
            var buttons = new[] { PrizeBoxType.PrizeBoxChestBronze, PrizeBoxType.PrizeBoxChestSilver, PrizeBoxType.PrizeBoxChestGold }
                .ToDictionary(chest => chest.ToString(), chest => chest + "/LUC_PrizeBox_Appear/BtnClaim/BtnClaim");
            buttons["GenericRewardDialog"] = "RewardPopup/PopupContents/OnLetsGoButton/BtnOnLetsGoButton";
            UIAssistant.onShowPopup += name =>
            {
                if (buttons.TryGetValue(name, out var button)) CharmKing.Instance.StartCoroutine(Tap(button));
            };
        }

        static System.Collections.IEnumerator Tap(string path)
        {
            var names = path.Split('/');
            GameObject target;
            while ((target = GameObject.Find(names[0])?.transform.Find(string.Join("/", names.Skip(1)))?.gameObject) == null || !target.activeInHierarchy || UIAssistant.animationCount > 0)
            {
                yield return null;
            }
            // A moment after it shows, as a player reads it (the challenges' tutorial, which waits
            // for its tile's reward screen to close, misses one closed within 0.7 s of the claim:
            // src/ChallengeSystem/ChallengeAssistant.cs:613-628).
            yield return new WaitForSeconds(1f);
            System.Console.WriteLine("host: the player presses " + path);
            target.GetComponent<Button>().onClick.Invoke();
        }

        /// <summary>A chest dialog: its claim button does what the chest's opening animation does (claim, show the reward, hide).</summary>
        internal static PrizeBoxDialog Chest(string name, string claim)
        {
            var chest = Panel<PrizeBoxDialog>(name);
            chest.ScreenAnimator = chest.gameObject.AddComponent<Animator>();
            Button(chest, claim, chest.OnClaimButtonClick, chest.OnShowRewardAnimation, chest.OnHideChestScreen);
            return chest;
        }

        /// <summary>A dialog panel in Resources/LazyLoadUI, inactive until UIAssistant shows it.</summary>
        internal static T Panel<T>(string name) where T : DialogPanel
        {
            var panel = Prefab<T>("LazyLoadUI/" + name + "LazyPrefab", false);
            if (!panel.GetComponent<RectTransform>()) panel.gameObject.AddComponent<RectTransform>();
            return panel;
        }

        /// <summary>A prefab (not in Resources) with the component, inactive until Publish.</summary>
        internal static T Blank<T>(string name) where T : Component
        {
            var prefab = new GameObject(name);
            prefab.SetActive(false);
            return prefab.GetComponent<T>() ?? prefab.AddComponent<T>();
        }

        /// <summary>The prefab made by Blank, made a prefab (out of every scene), active or not.</summary>
        internal static GameObject Publish(Component prefab, bool active = true)
        {
            UnityEngine.StandIn.Player.RegisterPrefab(prefab.gameObject);
            prefab.gameObject.SetActive(active);
            return prefab.gameObject;
        }

        /// <summary>The object at path under parent ("a/b/c", each made when missing), with the component.</summary>
        internal static T Path<T>(Component parent, string path) where T : Component
        {
            var at = parent.transform;
            foreach (var name in path.Split('/').Where(name => name.Length > 0))
            {
                var child = at.Find(name);
                if (child == null)
                {
                    child = new GameObject(name).transform;
                    child.SetParent(at, false);
                }
                at = child;
            }
            return at.GetComponent<T>() ?? at.gameObject.AddComponent<T>();
        }

        /// <summary>A scroll list at path: its view, its viewport and the content it scrolls.</summary>
        internal static ScrollRect Scroll(Component parent, string path)
        {
            var view = Path<RectTransform>(parent, path);
            view.sizeDelta = new Vector2(600f, 1000f);
            var scroll = view.gameObject.AddComponent<ScrollRect>();
            scroll.viewport = Path<RectTransform>(view, "Viewport");
            scroll.viewport.sizeDelta = view.sizeDelta;
            scroll.content = Path<RectTransform>(scroll.viewport, "Content");
            scroll.content.sizeDelta = new Vector2(600f, 2000f);
            return scroll;
        }

        /// <summary>A button at path whose On Click calls the methods, as the editor sets it.</summary>
        internal static FrameGatedButton Button(Component parent, string path, params UnityAction[] calls)
        {
            var button = Path<FrameGatedButton>(parent, path);
            foreach (var call in calls)
            {
                UnityEditor.Events.UnityEventTools.AddPersistentListener(button.onClick, call);
            }
            return button;
        }
    }
}
