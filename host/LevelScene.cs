using System;
using System.Collections;
using System.Linq;
using TMPro;
using SharedCore;
using SharedCore.FiniteStateMachine;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;
using static Host.GameStart;

namespace Host
{
    /// <summary>
    /// What the "Game" scene holds for playing a level: the board's managers, the field's canvas,
    /// the board's prefabs and dialogs (art is a blank placeholder).
    /// </summary>
    internal static class LevelScene
    {
        static GameObject border, matchCount, streak, starParticle, superCharmStar;

        /// <summary>The prefabs and dialogs a level needs, registered before the scenes load.</summary>
        /// <summary>The area's part: its assets, and its objects in the Game scene.</summary>
        internal static void Build()
        {
            CreateAssets();
            InGameScene(Create);
        }

        static void CreateAssets()
        {
            // The board's prefabs, which ContentAssistant loads from Resources by category.
            var slot = Prefab<Slot>("Board/SlotEmpty");
            slot.gameObject.AddComponent<SlotGravity>();
            // The overlay that dims the slot while a booster aims at other slots (blank clips).
            var overlay = new GameObject("SlotOverlay").AddComponent<OverlayController>();
            overlay.transform.SetParent(slot.transform, false);
            overlay.overlay = new GameObject("Overlay", typeof(Animation));
            overlay.overlay.transform.SetParent(overlay.transform, false);
            overlay.overlay.SetActive(false);
            overlay.showAnimName = "Show";
            overlay.hideAnimName = "Hide";
            for (int id = 0; id < Chip.chipTypes.Length; id++)
            {
                var chip = Prefab<Chip>("Board/SimpleChip" + Chip.chipTypes[id]);
                chip.id = id;
                chip.gameObject.AddComponent<SimpleChip>();
                // A piece counts for its colour's target (Green is the bean, then Orange the
                // butterfly, White the cloud, Blue the crystal, ... as CollectionType lists them).
                if (id < (int)CollectionType.Bubble) chip.gameObject.AddComponent<CollectableChip>().type = (CollectionType)id;
                new GameObject("piece").transform.SetParent(chip.transform, false);
            }
            border = Prefab<SpriteRenderer>("Board/Border").gameObject;
            Prefab<SpriteRenderer>("Effects/ShuffleSmokeBurst");
            matchCount = Prefab<Transform>("Effects/MatchCountAnim").gameObject;
            new GameObject("Text", typeof(TextMeshPro)).transform.SetParent(matchCount.transform, false);
            // The match meter's effects: the streak its star shoots, the particle where it hits, the
            // super charm star.
            streak = Prefab<Animator>("Effects/MatchMeterStreak").gameObject;
            starParticle = Prefab<Transform>("Effects/BonusStarEnchantParticle").gameObject;
            superCharmStar = Prefab<Animator>("Effects/SuperCharmStar").gameObject;
            Dialogs.Add("ShuffleBanner");
            Prefab<BadgerAssistant>("BadgerAssistant");
            Bundle("ui_gameplay", "assets/ui/gamesuccessbanner.prefab", Prefab<RectTransform>("GameSuccessBanner").gameObject);

            // The field dialog holds the field's area and the level's targets.
            var field = Prefab<DialogPanel>("LazyLoadUI/FieldLazyPrefab", false);
            field.gameObject.AddComponent<RectTransform>();
            var fieldArea = new GameObject("FieldArea", typeof(RectTransform));
            fieldArea.transform.SetParent(field.transform, false);
            fieldArea.AddComponent<FieldArea>();
            var targets = new GameObject("TargetArea");
            targets.transform.SetParent(field.transform, false);
            var area = targets.AddComponent<TargetAreaInGame>();
            area.targetHolders = Enumerable.Range(0, 4).Select(i => new GameObject("Target" + i, typeof(Image), typeof(Animator))).ToList();
            area.targetHolders.ForEach(holder => holder.transform.SetParent(targets.transform, false));
            area.targetImages = area.targetHolders.Select(holder => holder.GetComponent<Image>()).ToList();
            area.targetTexts = area.targetHolders.Select(holder => Text(holder, "Count")).ToList();
            area.targetCompletedTexts = area.targetHolders.Select(holder => Text(holder, "Done")).ToList();

            // The level's end dialogs, each with the button the player takes: Next on the success
            // dialog and X on the failed one lead back to the map, Give up on out of moves ends
            // the level.
            EndDialog("LevelSuccess", "btn next/Btn_Next", button => button.SessionReturnToMap);
            EndDialog("OutOfMovesDialog", "Button_GiveUp", button => button.SessionContinue);
            EndDialog("End_Failed", "btn x/Btn_X", button => button.SessionReturnToMap);
        }

        static void EndDialog(string panel, string path, Func<DialogButton, UnityEngine.Events.UnityAction> click)
        {
            var parent = Prefab<DialogPanel>("LazyLoadUI/" + panel + "LazyPrefab", false).transform;
            foreach (var name in path.Split('/'))
            {
                var child = new GameObject(name).transform;
                child.SetParent(parent, false);
                parent = child;
            }
            var dialogButton = parent.gameObject.AddComponent<DialogButton>();
            UnityEditor.Events.UnityEventTools.AddPersistentListener(parent.GetComponent<FrameGatedButton>().onClick, click(dialogButton));
        }

        /// <summary>
        /// The player's part where the game waits for one: on an end dialog it takes the button
        /// once the dialog is up (the game has no other way on from them).
        /// </summary>
        static IEnumerator Press(string button)
        {
            FrameGatedButton found = null;
            while (!found || !found.gameObject.activeInHierarchy || UIAssistant.animationCount > 0)
            {
                yield return null;
                found = UnityEngine.Object.FindObjectsOfType<FrameGatedButton>().FirstOrDefault(b => b.name == button);
            }
            yield return new WaitForSeconds(1f);
            Console.WriteLine("host: the player presses " + button);
            found.OnPointerClick(new PointerEventData(null) { button = PointerEventData.InputButton.Left });
        }

        /// <summary>
        /// Not the scene's but the host's part as the player: each level plays itself (the
        /// inspector's autoplay), and on the end dialogs it takes the button that leads on.
        /// </summary>
        internal static void PlayAsHost()
        {
            var endButtons = new System.Collections.Generic.Dictionary<string, string> { { "EndLevelPassedDialog", "Btn_Next" }, { "OutOfMovesDialog", "Button_GiveUp" }, { "EndLevelFailedDialog", "Btn_X" } };
            UIAssistant.onShowDialog += name =>
            {
                if (endButtons.TryGetValue(name, out var button)) CharmKing.Instance.StartCoroutine(Press(button));
            };
            Messenger.AddListener<State>(MessengerEvents.GameFlowAssistant.OnStateChanged_State, state =>
            {
                if (state is LevelGameplayState) SessionAssistant.main.isAutoplay = true;
            });
        }

        static TextMeshProUGUI Text(GameObject parent, string name)
        {
            var text = new GameObject(name).AddComponent<TextMeshProUGUI>();
            text.transform.SetParent(parent.transform, false);
            return text;
        }

        /// <summary>The level's objects in the Game scene.</summary>
        static void Create()
        {
            var ui = UnityEngine.Object.FindObjectOfType<UIAssistant>();
            ui.Dialogs.Add(new Dialog { Name = "Field", Panels = { "Field" } });
            ui.Dialogs.Add(new Dialog { Name = "EndLevelPassedDialog", Panels = { "LevelSuccess" } });
            ui.Dialogs.Add(new Dialog { Name = "OutOfMovesDialog", Panels = { "OutOfMovesDialog" } });
            ui.Dialogs.Add(new Dialog { Name = "EndLevelFailedDialog", Panels = { "End_Failed" } });
            ui.GameSuccessBannerRef = new AssetByGuidBundleReference { AssetBundleName = "ui_gameplay", AssetName = "gamesuccessbanner", AssetType = typeof(GameObject) };
            var content = UnityEngine.Object.FindObjectOfType<ContentAssistant>();
            content.ResourceItems.Add(new ContentAssistant.ContentAssistantItem("Board/SlotEmpty", "Board"));
            content.ResourceItems.Add(new ContentAssistant.ContentAssistantItem("Effects/ShuffleSmokeBurst", "Effects"));
            foreach (var type in Chip.chipTypes)
            {
                content.ResourceItems.Add(new ContentAssistant.ContentAssistantItem("Board/SimpleChip" + type, "Board"));
            }

            // The pools the level takes its effects from, children of the pool manager.
            foreach (var (name, prefab) in new[] { ("MatchCountAnim", matchCount), ("Streak", streak), ("SuperstarStreak", streak), ("BonusStarEnchantParticle", starParticle) })
            {
                var pool = new GameObject(name).AddComponent<ObjectPool>();
                pool.prefab = prefab;
                pool.transform.SetParent(UnityEngine.Object.FindObjectOfType<ObjectPoolManager>().transform, false);
            }

            var session = Add<SessionAssistant>("SessionAssistant");
            session.LevelGameplayState = levelGameplay;
            session.MainMapState = mainMap;
            session.chipInfos.Add(new SessionAssistant.ChipInfo { name = LevelLayoutParser.SimpleChip, contentName = LevelLayoutParser.SimpleChip });
            var field = Add<FieldAssistant>("FieldAssistant");
            field.GameBoardResourceCategories = new[] { "Board" };
            foreach (var art in typeof(FieldAssistant).GetFields().Where(f => f.FieldType == typeof(GameObject)))
            {
                art.SetValue(field, border);
            }
            Add<Level>("Level");
            Add<ProjectParameters>("ProjectParameters");
            Add<ChallengeEventAssistant>("ChallengeEventAssistant");
            // The tales' manager, which a level's end asks whether it grants a scroll.
            var talesOffer = ScriptableObject.CreateInstance<TalesOfferDisplayClientData>();
            talesOffer.RequestOffersForDisplay = "Tales.RequestOffersForDisplay";
            Set(Add<TalesManager>("TalesManager"), "offerDisplayData", talesOffer);
            // The cherry tree, whose cherry a won level's record counts.
            Add<CherryTree>("CherryTree");
            Add<OutOfMovesAssistant>("OutOfMovesAssistant");
            Add<Camera>("GameCamera").gameObject.AddComponent<GameCamera>();
            Add<TargetAreaIcons>("TargetAreaIcons").icons = Enum.GetValues(typeof(CollectionType)).Cast<CollectionType>().Select(type => new TargetAreaIconData { type = type, sprite = QuestScene.Icon(type.ToString()) }).ToList();

            // The field's canvas: its background and the match meter.
            var canvas = new GameObject("UIField");
            canvas.SetActive(false);
            var fieldLoad = canvas.AddComponent<DynamicFieldLoadHelper>();
            fieldLoad.ourCanvas = canvas.AddComponent<Canvas>();
            fieldLoad.fieldBackgroundImage = new GameObject("Background", typeof(RectTransform), typeof(Image)).GetComponent<Image>();
            fieldLoad.fieldBackgroundImage.transform.SetParent(canvas.transform, false);
            var meter = canvas.AddComponent<MatchMeter>();
            meter.slider = canvas.AddComponent<Slider>();
            // The meter counts to 100, full.
            meter.slider.maxValue = 100f;
            meter.StarHoverParent = meter.StarBurst = new GameObject("Star", typeof(RectTransform)).GetComponent<RectTransform>();
            meter.StarBurst.SetParent(canvas.transform, false);
            // Its animator, and its star (a super charm star takes its place while the booster
            // aims), from where the streaks fly.
            canvas.AddComponent<Animator>();
            meter.starHolder = meter.star = meter.StarBurst.gameObject;
            meter.star.AddComponent<Animator>();
            meter.superCharmStarPrefab = superCharmStar;
            meter.streakHolder = canvas;
            canvas.SetActive(true);
        }
    }
}
