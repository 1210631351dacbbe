using System.Collections.Generic;
using System.Linq;
using SharedCore.FiniteStateMachine;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using static Host.GameStart;
using static Host.ProgressionScene;

namespace Host
{
    /// <summary>
    /// What the "Game" scene holds for the Tales: the tale's gameplay state with its transitions
    /// to and from the hub and out to the tabs (over the tale's screenshot, which the screenshot
    /// helper's bundle renders), the hub's dialog with its books, the loading screen, the tale's
    /// task UI (Resources/TalesUI) with the earn-scrolls dialog, the stay-tuned dialog, the
    /// tutorials' manager, the flight of a won level's scroll, the tale's
    /// bundles as config.json's features.tales names them (its data: the tale, its chapter and the
    /// chapter's tasks; its assets: the chapter's cutscene) (art is a blank placeholder). The Tales
    /// tab's button and TalesHubState are the bar's.
    /// </summary>
    internal static class TalesScene
    {
        const string MainMenus = "UIMainMenus";
        static TaleGameplayState taleGameplay;
        static TalesSceneUI sceneUI;
        static readonly AssetByGuidBundleReference screenshootHelper = new AssetByGuidBundleReference { AssetBundleName = "tales_screenshoot_helper", AssetName = "screenshoothelper", AssetType = typeof(GameObject) };

        /// <summary>The area's part: its assets, and its objects in the Game scene.</summary>
        internal static void Build()
        {
            CreateAssets();
            InGameScene(Create);
        }

        static void CreateAssets()
        {
            taleGameplay = ScriptableObject.CreateInstance<TaleGameplayState>();
            taleGameplay.name = "TaleGameplayState";
            taleGameplay.Data.Message = "GameFlow.TaleGameplayState";
            // The Tales tab stands for the tale too (the bar's toggle on the way out of it).
            MenuScene.talesButton.States.Add(taleGameplay);

            // The hub: a shelf of two books in its scroll list (a tale's book is the one at its
            // hub position), and a template for more shelves.
            var hub = Panel<TalesHubScreen>("TalesHub");
            hub.gameObject.AddComponent<CanvasGroup>();
            hub.Tween = hub.gameObject.AddComponent<RectTransformFlyInComponent>();
            hub.Tween.Animation = AnimationCurve.Linear(0, 0, 1, 1);
            hub.scrollArea = Scroll(hub, "ScrollArea");
            hub.scrollCurve = AnimationCurve.Linear(0, 0, 1, 1);
            GameObject Shelf(string name)
            {
                var shelf = Path<RectTransform>(hub.scrollArea.content, name);
                for (int i = 0; i < 2; i++)
                {
                    var book = Path<TalesHubBook>(shelf, "Book" + i);
                    book.gameObject.AddComponent<FrameGatedButton>();
                    Set(book, "_bookImage", book.gameObject.AddComponent<Image>());
                    Set(book, "_bookGoldImage", Path<Image>(book, "Gold"));
                    Set(book, "_bookGoldScroll", Path<scrollMaterialSheen>(book, "Gold"));
                    Set(book, "_animator", book.gameObject.AddComponent<Animator>());
                    Set(book, "_downloadMeter", Path<Image>(book, "DownloadMeter"));
                }
                return shelf.gameObject;
            }
            hub.Shelves = new List<GameObject> { Shelf("Shelf0") };
            hub.ShelfTemplate = Shelf("Shelf_template");
            hub.ShelfTemplate.SetActive(false);
            hub.ShelvesFooter = Path<RectTransform>(hub.scrollArea.content, "Footer");
            // The loading screen (its show clips blank), which the Tales tab slides in on its way
            // into a started tale.
            var loading = Panel<LoadingTalesDialog>("LoadingTales");
            loading.gameObject.AddComponent<Animation>();
            loading.Tween = loading.gameObject.AddComponent<RectTransformFlyInComponent>();
            loading.Tween.Animation = AnimationCurve.Linear(0, 0, 1, 1);
            // A task without the scrolls it costs: X back to the tale, Let's Go to the map to
            // earn them; every tale done: Stay Tuned, closed by either button.
            var earn = Panel<EarnScrollsDialog>("EarnScrollsDialog");
            Button(earn, "btn x/Btn_X", earn.OnCloseButtonClick);
            Button(earn, "btn lets go/Btn_LetsGo", earn.OnLetsGoButtonClick);
            var stayTuned = Panel<StayTunedDialog>("StayTunedDialog");
            Button(stayTuned, "btn x/Btn_X", stayTuned.OnCloseButtonClick);
            Button(stayTuned, "btn lets go/Btn_LetsGo", stayTuned.OnLetsGoButtonClick);

            // The tale's task UI: its texts, the scrolls and progress, the chapter's task buttons
            // (the current task's spends its scrolls) and the way back to the hub.
            var ui = Prefab<TalesUI>("TalesUI", false);
            ui.gameObject.AddComponent<Canvas>();
            ui.TaskUI = Path<RectTransform>(ui, "TaskUI").gameObject;
            // The task UI's hide animation ends by disabling the UI, which the sequence's state
            // shows again, refreshed.
            ui.TaskUiAnimation = ui.gameObject.AddComponent<Animation>();
            var hide = new AnimationClip { name = "TalesTaskUIHide", length = 0.25f };
            hide.AddEvent(new AnimationEvent { functionName = nameof(TalesSceneUI.OnDisableDialog), time = 0.2f });
            ui.TaskUiAnimation.AddClip(hide, hide.name);
            ui.DialogAnimator = Path<Animator>(ui, "Dialog");
            ui.NarrationAnimator = Path<Animator>(ui, "Narration");
            ui.CharacterName = Path<TMPro.TextMeshProUGUI>(ui, "Dialog/CharacterName");
            ui.DialogText = Path<TMPro.TextMeshProUGUI>(ui, "Dialog/Text");
            ui.NarrationText = Path<TMPro.TextMeshProUGUI>(ui, "Narration/Text");
            ui.CaratGameObjects = new GameObject[0];
            sceneUI = ui.gameObject.AddComponent<TalesSceneUI>();
            sceneUI.ScrollsAmount = Path<TMPro.TextMeshProUGUI>(ui, "TopBar/Scrolls");
            sceneUI.TaleProgress = Path<Scrollbar>(ui, "TopBar/Progress");
            sceneUI.TaleProgressPercentLabel = Path<TMPro.TextMeshProUGUI>(ui, "TopBar/Progress/Percent");
            sceneUI.NextChapterLabel = Path<TMPro.TextMeshProUGUI>(ui, "TopBar/NextChapter");
            var back = Button(ui, "TopBar/Btn_BackToTalesHub", sceneUI.OnGoToTalesHubClicked);
            ui.BackButton = back.gameObject.AddComponent<DialogButton>();
            sceneUI.BackToHubButton = back.transform;
            sceneUI.TaskButtonsRoot = Path<RectTransform>(ui.TaskUI.transform, "Tasks").gameObject;
            sceneUI.ButtonGroup = sceneUI.TaskButtonsRoot.AddComponent<FrameGatedButtonGroup>();
            sceneUI.Tooltip = Path<RectTransform>(ui.TaskUI.transform, "Tooltip").gameObject;
            sceneUI.TooltipText = Path<TMPro.TextMeshProUGUI>(sceneUI.Tooltip.transform, "Text");
            sceneUI.TaskButtons = Enumerable.Range(0, 4).Select(i =>
            {
                var task = Path<TaleTaskButton>(sceneUI.TaskButtonsRoot.transform, "TaskButton_" + i);
                task.TileButton = task.GetComponent<FrameGatedButton>();
                UnityEditor.Events.UnityEventTools.AddPersistentListener(task.TileButton.onClick, task.OnButtonClick);
                task.ButtonAnimator = task.gameObject.AddComponent<Animator>();
                task.ScrollsAmount = Path<TMPro.TextMeshProUGUI>(task, "Scrolls");
                task.TaskIcon = Path<Image>(task, "Icon");
                task.Tooltip = Path<RectTransform>(task, "Tooltip").gameObject;
                return task;
            }).ToArray();
            ui.gameObject.SetActive(true);
            // A task's scroll, flying from the scrolls' counter to the task's button.
            foreach (var fx in new[] { "TaleUIScrollIcon", "TaleUISpawnFx", "TaleUIImpactFx" })
            {
                Prefab<RectTransform>(fx);
            }

            // The way out of a tale to a tab: the tale's last frame, rendered by the screenshot
            // helper (the tales' manager spawns it from its bundle) onto the screenshot dialog's
            // plane, which the tab's screen then slides over.
            var helper = Blank<SharedCore.Environment.Display.RenderScreenToMaterial>("ScreenshootHelper");
            helper.targetMaterial = new Material((Shader)null);
            Bundle(screenshootHelper.AssetBundleName, "assets/tales/screenshoothelper.prefab", Publish(helper));
            var screenshoot = Panel<TalesScreenShootDialog>(UIAssistantScreens.TalesScreenshoot);
            screenshoot.Tween = screenshoot.gameObject.AddComponent<RectTransformFlyInComponent>();
            screenshoot.Tween.Animation = AnimationCurve.Linear(0, 0, 1, 1);
            screenshoot.ScreenshootPlane = Path<RectTransform>(screenshoot, "ScreenshootPlane").gameObject;

            // A won level's scroll, flying from the level's button to the Tales tab.
            var scroll = Blank<FlyingObjectOnSceneOperation>("ScrollFlyOperation");
            Bundle("tales_scroll_icon", "assets/tales/scrollicon.prefab", Publish(Blank<RectTransform>("ScrollIcon")));
            Set(scroll, "flyingIconPrefabRef", new AssetByGuidBundleReference { AssetBundleName = "tales_scroll_icon", AssetName = "scrollicon", AssetType = typeof(GameObject) });
            Bundle("tales_scroll_fly", "assets/tales/scrollflyoperation.prefab", Publish(scroll));

            // The tale's bundles, which config.json's features.tales.tale_1 names (their bytes are
            // their names): its assets, the chapter's cutscene (its controller and the animator
            // that plays the chapter's sequences); its data, the tale, its chapter with three tasks
            // (their buttons' icons), and the initializer that announces the chapter.
            var cutscene = Blank<TalesCutsceneController>("Chapter1");
            // Its controller: the chapter opens in its default state, SequenceController (the name
            // TalesCutsceneController knows), which requests the tale's task tutorial (TaleTasks_1, at
            // the task to buy); a bought task advances the sequence, whose state shows the task UI once
            // it has played (past the task UI's hide clip, which the advance plays). The first advance
            // (from the opening: the first task's sequence, in a new tale) also requests the tutorial's
            // tip (TaleTasks_2), the next ones (from any state) do not; TalesTutorials shows them once.
            // Past the last sequence, ForceSequenceExit leads to the exit state, which ends the chapter.
            var showTasks = ScriptableObject.CreateInstance<ShowTalesTaskUi>();
            showTasks.Delay = 0.5f;
            ShowTalesTutorial Tutorial(int step)
            {
                var tutorial = ScriptableObject.CreateInstance<ShowTalesTutorial>();
                tutorial.TutorialId = step;
                tutorial.Delay = 0.5f;
                return tutorial;
            }
            Path<Animator>(cutscene, "Chapter1Animator").runtimeAnimatorController = new RuntimeAnimatorController
            {
                states = new[] { new AnimatorState { name = "SequenceController", behaviours = new StateMachineBehaviour[] { Tutorial(0) } },
                    new AnimatorState { name = "FirstSequence", behaviours = new StateMachineBehaviour[] { showTasks, Tutorial(1) } },
                    new AnimatorState { name = "Sequence", behaviours = new StateMachineBehaviour[] { showTasks } },
                    new AnimatorState { name = "ExitState", behaviours = new StateMachineBehaviour[] { ScriptableObject.CreateInstance<CutsceneControllerExit>() } } },
                transitions = new[] { new AnimatorTransition { from = "SequenceController", trigger = "AdvanceSequence", to = "FirstSequence" },
                    new AnimatorTransition { trigger = "AdvanceSequence", to = "Sequence" }, new AnimatorTransition { trigger = CutsceneController.ForceSequenceExit, to = "ExitState" } },
            };
            Path<Camera>(cutscene, "StoryCamera").gameObject.tag = "MainCamera";
            Publish(cutscene);
            Player.RegisterAssetBundle("tale_1_assets", System.Text.Encoding.UTF8.GetBytes("tale_1_assets"),
                new AssetBundle(new Dictionary<string, Object> { { "assets/tales/chapter1.prefab", cutscene.gameObject } }) { name = "tale_1_assets" });
            var common = ScriptableObject.CreateInstance<TaleCommonData>();
            common.name = "tale_1";
            common.StoryName = "Tale 1";
            common.TaleOctopusIdentifier = 1;
            common.HubBookSprite = QuestScene.Icon("tale_1_book");
            common.HubPosition = 0;
            common.PrerequisiteTaleIds = new int[0];
            var chapter = ScriptableObject.CreateInstance<TaleChapterData>();
            chapter.name = "chapter_0";
            chapter.ChapterName = "Chapter1";
            chapter.ChapterOctopusIdentifier = 0;
            chapter.TaleCommonData = common;
            chapter.BundledTalePrefab = new AssetByGuidBundleReference { AssetBundleName = "tale_1_assets", AssetName = "chapter1", AssetType = typeof(GameObject) };
            var icon = new Texture2D(1, 1) { name = "task_icon" };
            chapter.Sequences = Enumerable.Range(0, 3).Select(i => new TaleChapterData.SequenceData
            {
                SequenceSelector = i, ScrollCost = 1,
                BundledTexture = new AssetByGuidBundleReference { AssetBundleName = "tale_1_data", AssetName = "task_icon", AssetType = typeof(Texture2D) },
            }).ToArray();
            var initializer = ScriptableObject.CreateInstance<TaleDataBundleInitialize>();
            initializer.ChapterDataAssets = new[] { new AssetByGuidBundleReference { AssetBundleName = "tale_1_data", AssetName = "chapter_0", AssetType = typeof(TaleChapterData) } };
            Player.RegisterAssetBundle("tale_1_data", System.Text.Encoding.UTF8.GetBytes("tale_1_data"), new AssetBundle(new Dictionary<string, Object>
            {
                { "assets/tales/tale_1.asset", common }, { "assets/tales/chapter_0.asset", chapter }, { "assets/tales/task_icon.png", icon }, { "assets/tales/initializer.asset", initializer },
            }) { name = "tale_1_data" });
        }

        /// <summary>The objects in the Game scene: the dialogs, the tale's state and its transitions.</summary>
        static void Create()
        {
            if (GameObject.Find("/" + MainMenus) == null)
            {
                Add<Canvas>(MainMenus).gameObject.tag = MainMenus;
            }
            var ui = Object.FindObjectOfType<UIAssistant>();
            var bars = new List<string> { "MainMenuBottomBar", "MainMenuTopBar" };
            ui.Dialogs.Add(new Dialog { Name = "TalesHub", Panels = { "TalesHub" }, UIRootTag = MainMenus, IgnorePanels = bars });
            ui.Dialogs.Add(new Dialog { Name = "LoadingTales", Panels = { "LoadingTales" }, IgnorePanels = bars });
            ui.Dialogs.Add(new Dialog { Name = "EarnScrollsDialog", Panels = { "EarnScrollsDialog" }, IgnorePanels = bars });
            ui.Dialogs.Add(new Dialog { Name = "StayTunedDialog", Panels = { "StayTunedDialog" }, IgnorePanels = bars.Concat(new[] { "TalesHub" }).ToList() });

            Add<TalesTutorials>("TalesTutorials");
            // The scroll flies from the map's UI to the UI's bar: the cameras of both, as the
            // scene holds them.
            Object.FindObjectOfType<RegionManager>().DefaultScrollFlyingOperation = new AssetByGuidBundleReference { AssetBundleName = "tales_scroll_fly", AssetName = "scrollflyoperation", AssetType = typeof(GameObject) };
            ui.UICamera = ui.UICamera ? ui.UICamera : Add<Camera>("UICamera");
            if (!GameObject.FindWithTag("UIMapCamera"))
            {
                Add<Camera>("MapUICamera").gameObject.tag = "UIMapCamera";
            }

            var machine = Object.FindObjectOfType<FiniteStateMachine>();
            var hub = machine.States.OfType<TalesHubState>().First();
            var tales = Object.FindObjectOfType<TalesManager>();
            tales.TalesGameplayState = taleGameplay;
            tales.ScreenshootHelper = screenshootHelper;
            tales.TaleSurfacingPointSignal = EconomyScene.talesSurfacingPoint;
            Set(taleGameplay, "TalesHubState", hub);
            Set(sceneUI, "TalesHubState", hub);
            machine.States.Add(taleGameplay);
            machine.Transitions.Add(new FiniteStateMachine.TransitionLink { From = hub, To = taleGameplay, Transition = ScriptableObject.CreateInstance<LoadingTalesTransition>() });
            machine.Transitions.Add(new FiniteStateMachine.TransitionLink { From = taleGameplay, To = hub, Transition = ScriptableObject.CreateInstance<LoadingHubTransition>() });
            // The bar's tabs, shown in a tale past its first task, leave it as the hub's tabs do
            // (the tabs' transitions know the tale's state: leaving it they slide over its screenshot);
            // the Tales tab leads into a started tale as it leads to the hub (its screen is then LoadingTales).
            foreach (var link in MenuScene.Navigation)
            {
                Set(link.Value, "TaleGameplayState", taleGameplay);
                if (link.Key.Item1 == hub) machine.Transitions.Add(new FiniteStateMachine.TransitionLink { From = taleGameplay, To = link.Key.Item2, Transition = link.Value });
                if (link.Key.Item2 == hub) machine.Transitions.Add(new FiniteStateMachine.TransitionLink { From = link.Key.Item1, To = taleGameplay, Transition = link.Value });
            }
            // On the way to the map, its loading screen shows the map under it and stays until the map is reached.
            ui.Dialogs.Single(dialog => dialog.Name == "MapUI").IgnorePanels.Add("LoadingMap");
            ui.Dialogs.Add(new Dialog { Name = UIAssistantScreens.TalesScreenshoot, Panels = { UIAssistantScreens.TalesScreenshoot }, UIRootTag = MainMenus, IgnorePanels = bars });
        }
    }
}
