using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SharedCore;
using SharedCore.FiniteStateMachine;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Host.GameStart;
using static Host.ProgressionScene;

namespace Host
{
    /// <summary>
    /// What the "TutorialLoader-GameAsync" scene holds: TM with a step for each tutorial the code
    /// looks up (a blank prefab: a canvas group, its content, the step's button or pointer), and
    /// the "UITutorial" canvas that steps are shown on.
    /// </summary>
    internal static class TutorialScene
    {
        static readonly List<GameObject> steps = new List<GameObject>();
        static List<TM.Desc> preGame, inGame;
        static TM.Desc level1, cherryTreeMap, cherryTree, taleMap, taleTasks, collectionsMap, collectionsScreen, levelUp, challenge;

        /// <summary>The area's part: the steps' prefabs (the scene itself is Create).</summary>
        internal static void Build()
        {
            steps.Clear();
            // Level 1: a swap the pointer shows, then a tip its button closes.
            level1 = new TM.Desc { level = 1, steps = new List<TM.Step> { Step("1_1", TM.Interaction.Swap), Step("1_2", TM.Interaction.Button) } };
            // The boosts', at each one's unlock level (data/config.json's features.boosts): on the
            // start dialog the pre-game boost, then Play; on the board the booster, then its use.
            preGame = new List<TM.Desc> { BoostTutorial(2, 1, TM.Interaction.UIButton), BoostTutorial(3, 1, TM.Interaction.UIButton), BoostTutorial(4, 1, TM.Interaction.UIButton) };
            inGame = new List<TM.Desc> { level1, BoostTutorial(2, 3, TM.Interaction.UseBoost), BoostTutorial(3, 3, TM.Interaction.UseBoost), BoostTutorial(5, 1, TM.Interaction.UseBoost), BoostTutorial(6, 1, TM.Interaction.UseBoost) };
            cherryTreeMap = Desc(Step("CherryTree_1", TM.Interaction.Button, true));
            cherryTree = Desc(Step("CherryTreeShop_1", TM.Interaction.Button));
            // The Tales: a tip, then the Tales tab, then the tale's book; in the tale, its task,
            // then a tip.
            taleMap = Desc(Step("TaleMap_1", TM.Interaction.Button), Step("TaleMap_2", TM.Interaction.UIButton), Step("TaleMap_3", TM.Interaction.UIButton));
            taleTasks = Desc(Step("TaleTasks_1", TM.Interaction.UIButton), Step("TaleTasks_2", TM.Interaction.Button));
            // The Collections: the tab, then a tip and the new style on its shelf; the level-up
            // screen's block, its first card's claim, a tip on that card's progress and one on the next card's.
            collectionsMap = Desc(Step("CollectionsMap_1", TM.Interaction.UIButton, true));
            collectionsScreen = Desc(Step("CollectionsScreen_1", TM.Interaction.Button, true), Step("CollectionsScreen_2", TM.Interaction.UIButton, true));
            levelUp = Desc(Step("LevelUp_1", TM.Interaction.UIButton, true), Step("LevelUp_2", TM.Interaction.UIButton, true), Step("LevelUp_3", TM.Interaction.Button, true), Step("LevelUp_4", TM.Interaction.Button, true));
            // The level-up screen waits until each tip is hidden (src/LevelUpDialog.cs:456, 464): its OK hides it.
            foreach (var tip in levelUp.steps.Skip(2).Select(step => step.prefab))
            {
                tip.AddComponent<MessageListenDisable>().listenMessage = tip.name + ".Ok";
                var ok = tip.GetComponentInChildren<Button>(true);
                UnityEditor.Events.UnityEventTools.AddStringPersistentListener(ok.onClick, ok.gameObject.AddComponent<MessengerBroadcaster>().Broadcast, tip.name + ".Ok");
            }
            // The challenges: Claude, the tutorial's challenge tile, the challenge.
            challenge = Desc(Step("Challenge_1", TM.Interaction.UIButton, true), Step("Challenge_2", TM.Interaction.UIButton, true), Step("Challenge_3", TM.Interaction.UIButton, true));
        }

        /// <summary>The scene's objects: TM and the tutorials' canvas.</summary>
        internal static void Create()
        {
            var tm = Add<TM>("TM");
            tm.inGameTutorials = inGame.ToList();
            tm.preGameTutorials = preGame.ToList();
            tm.cherryTreeTutorialMap = cherryTreeMap;
            tm.cherryTreeTutorial = cherryTree;
            tm.TaleMapTutorial = taleMap;
            tm.TaleTasksTutorial = taleTasks;
            tm.ClaudeMapTutorial = collectionsMap;
            tm.ClaudeCollectionScreenTutorial = collectionsScreen;
            tm.ClaudeLevelUpTutorial = levelUp;
            tm.ChallengeCloudTutorial = challenge;
            var canvas = Add<Canvas>("UITutorial");
            canvas.gameObject.tag = "UITutorial";
            // The UI's width scaler, which a Tales step is shown under.
            var scaler = Path<RectTransform>(GameObject.FindWithTag("UI").transform, "UI-WidthScaler");
            scaler.gameObject.tag = "UI-WidthScaler";
        }

        static TM.Desc Desc(params TM.Step[] steps)
        {
            return new TM.Desc { steps = steps.ToList() };
        }

        /// <summary>
        /// A boost's tutorial at level, its steps named LEVEL_N from N = first (as the suites name a
        /// level's steps): the boost selected, then the step that waits for its play or use.
        /// </summary>
        static TM.Desc BoostTutorial(int level, int first, TM.Interaction then)
        {
            return new TM.Desc { level = level, steps = new List<TM.Step> { Step(level + "_" + first, TM.Interaction.SelectBoost), Step(level + "_" + (first + 1), then) } };
        }

        /// <summary>
        /// A step's prefab, "NAME" with its content (and its animator) at CCBFile/NAME_content: the button a Button
        /// step waits for, the pointer of a swap, or the hand pointing at what the player is to tap;
        /// a step whose code spotlights its target also holds a BackgroundDarkener (darkened), blank:
        /// its hole and its four blockers, which the code moves and UIAssistant switches.
        /// </summary>
        static TM.Step Step(string name, TM.Interaction interaction, bool darkened = false)
        {
            var step = Blank<RectTransform>(name);
            step.gameObject.AddComponent<CanvasGroup>();
            var content = Path<RectTransform>(step, "CCBFile/" + name + "_content");
            content.gameObject.AddComponent<Animator>();
            Path<TMPro.TextMeshProUGUI>(content, "CCLabelBMFontv2");
            if (interaction == TM.Interaction.Swap) Path<Animator>(content, "pointer finger/SwipeAnim/pointer_finger");
            else if (interaction == TM.Interaction.Button) Path<Button>(content, "btn/Btn_Ok_Ftf");
            else Path<RectTransform>(content, "pointing finger/FtfPointingHandAnim/arrow_ftf");
            if (darkened)
            {
                var darkener = Path<BackgroundDarkener>(step, "BackgroundDarkener");
                darkener.holeRectTransform = Path<RectTransform>(darkener, "Hole");
                darkener.top = Path<RectTransform>(darkener, "Top");
                darkener.bottom = Path<RectTransform>(darkener, "Bottom");
                darkener.left = Path<RectTransform>(darkener, "Left");
                darkener.right = Path<RectTransform>(darkener, "Right");
            }
            steps.Add(Publish(step));
            return new TM.Step { prefab = step.gameObject, interaction = interaction };
        }

        /// <summary>
        /// Where the player taps for a step that points elsewhere than at a button of its own and
        /// holds the map up until then: the Collections tab; on the collections screen, the style
        /// whose icon shows its "new" mark, then the level-up block's button; on the level-up
        /// screen, the claim of the upgrade to claim; Claude on the map, then in his popup the
        /// tutorial challenge's Claim, then the tile's button (its Go, or Claim once a goal is reached).
        /// </summary>
        static readonly Dictionary<string, Func<GameObject>> targets = new Dictionary<string, Func<GameObject>>
        {
            { "CollectionsMap_1", () => GameObject.Find("BtnCollections") },
            { "CollectionsScreen_2", () => UnityEngine.Object.FindObjectsOfType<CollectionsClaudeStyleShelfItem>().FirstOrDefault(spot => spot.transform.Find("IconRoot/StyleIcon/NewStyle")?.gameObject.activeSelf == true)?.gameObject },
            { "LevelUp_1", () => GameObject.Find("UIMainMenus/CollectionsScreen/LevelUpBlock/BtnLevelUp") },
            { "LevelUp_2", () => UnityEngine.Object.FindObjectsOfType<LevelUpCard>().FirstOrDefault(card => card.Data != null && card.Data == LevelUpManager.Instance.GetCurrentThresholdData())?.transform.Find("ButtonClaim")?.gameObject },
            { "Challenge_1", () => GameObject.Find("Claude_holder")?.transform.Find("Btn_Claude")?.gameObject },
            { "Challenge_2", () => GameObject.Find("UnlockTutorialChallengeTile(Clone)")?.transform.Find("btn_claim/Btn_Claim")?.gameObject },
            { "Challenge_3", () => GameObject.Find("ClaudeChallenge_Insert(Clone)")?.GetComponentInChildren<Button>()?.gameObject },
        };

        /// <summary>
        /// Not the scene's but the host's part as the player: it takes each tutorial step (its
        /// button, or where it points), closes the quest dialog the map opens and the first try's
        /// tip, and goes back to the map from a tab a tutorial led it to (from the level-up screen,
        /// once its tutorial is over, by its back button to the collections screen), and from the
        /// challenges' popup the challenges' tutorial leaves open.
        /// </summary>
        internal static void PlayAsHost()
        {
            UIAssistant.onShowDialog += name =>
            {
                if (name == "QuestDialog") CharmKing.Instance.StartCoroutine(Tap("btn_x/Btn_X", () => GameObject.Find("QuestDialog")?.transform.Find("btn_x/Btn_X")?.gameObject));
                if (name == "FirstTry_FTUE") CharmKing.Instance.StartCoroutine(Tap("the first try's tip", () => GameObject.Find("FirstTry_FTUE")?.transform.Find("btn ok/Btn_Ok")?.gameObject));
            };
            Messenger.AddListener<State>(MessengerEvents.GameFlowAssistant.OnStateChanged_State, state =>
            {
                if (!taking) CharmKing.Instance.StartCoroutine(TakeSteps());
            });
        }

        static bool taking;

        static IEnumerator TakeSteps()
        {
            taking = true;
            float idle = 0f;
            while (true)
            {
                yield return null;
                // A shown step that waits for the player here (a step of a flow that goes on in
                // the background is left for later).
                var shown = steps.Where(step => step.GetComponentInChildren<Button>(true) || targets.ContainsKey(step.name)).Select(step => GameObject.Find(step.name + "(Clone)"))
                    .FirstOrDefault(step => step != null && step.GetComponent<CanvasGroup>().alpha >= 1f);
                var name = shown ? shown.name.Replace("(Clone)", "") : null;
                if (shown && shown.GetComponentInChildren<Button>())
                {
                    yield return Tap("the tutorial step " + name, () => shown.GetComponentInChildren<Button>().gameObject);
                }
                else if (shown && targets.ContainsKey(name))
                {
                    yield return Tap(name + "'s target", targets[name]);
                }
                else if (!shown && GameFlowAssistant.main.CurrentState is CollectionScreenState && !GameFlowAssistant.main.TransitionInProgress && (idle += Time.deltaTime) > 2f)
                {
                    yield return Tap("the Map tab", () => GameObject.Find("BtnMap"));
                    idle = 0f;
                }
                else if (!shown && GameFlowAssistant.main.CurrentState is LevelUpScreenState && !GameFlowAssistant.main.TransitionInProgress && !LevelUpManager.Instance.IsFTUE)
                {
                    yield return Tap("the level-up screen's back button", () => GameObject.Find("UIMainMenus/ClaudeUpgradesScreen/AnimationParent/BtnBack"));
                }
                else if (!shown && UIAssistant.main.CurrentDialogName == "ClaudeChallenge_Popup" && UIAssistant.main.CurrentPopup == null && !ChallengeSystem.ChallengeAssistant.isChallengeTutorialActive)
                {
                    yield return Tap("the challenges' X", () => GameObject.Find("ClaudeChallenge_Popup")?.transform.Find("btn_x/Btn_X")?.gameObject);
                }
            }
        }

        /// <summary>A tap a moment after the object shows (its click handlers, as a tap calls them).</summary>
        static IEnumerator Tap(string what, Func<GameObject> find)
        {
            yield return new WaitForSeconds(1f);
            var found = find();
            if (found == null) yield break;
            Console.WriteLine("host: the player takes " + what);
            foreach (var handler in found.GetComponents<IPointerClickHandler>())
            {
                handler.OnPointerClick(new PointerEventData(null) { button = PointerEventData.InputButton.Left });
            }
            yield return new WaitForSeconds(0.5f);
        }
    }
}
