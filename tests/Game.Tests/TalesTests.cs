using System.Linq;
using UnityEngine;
using Xunit;
using Interact = SyleRex.UITestTools.Interact;

namespace Game.Tests
{
    /// <summary>
    /// The Tales: the Tales tab's hub shows the served tale's book; the book enters the tale,
    /// whose chapter plays its cutscene, and a task bought with scrolls plays the next sequence.
    /// </summary>
    [Collection("The game")]
    public class TalesTests
    {
        private readonly TheGame game;

        public TalesTests(TheGame game)
        {
            this.game = game;
        }

        /// <summary>
        /// The tale (served as config.json's features.tales names its bundles) is on the hub's
        /// first shelf; its book loads the chapter's cutscene at its first sequence, with the
        /// chapter's first task to buy, which the tale's task tutorial shows first. Bought for its
        /// scroll, the task is done and the cutscene advances to the next sequence, whose state
        /// shows the task UI again with the next task to buy, which stays shown, and the tutorial's
        /// tip, whose OK the player takes. The tale's back button leads to the hub. Back in the tale
        /// without scrolls, the next task asks the player to earn them: X leaves the player in the
        /// tale, Let's Go leads to the map (sliding over the tale's screenshot) and the start of its
        /// next level. From the map the Tales tab leads back into the started tale; with the scrolls
        /// it costs, the chapter's last task (the tale's last) ends the tale: the player is led to
        /// the hub, the tale complete, where Stay Tuned tells that every tale is done (closed, the
        /// sales hear the hub's surfacing point), and the map tab leads back to the map.
        /// </summary>
        [Fact]
        public void TheTalesTabOpensTheHubAndATalesChapterPlaysItsCutscene()
        {
            game.BackOnMap();
            Interact.SetSCrollsAmount(5);
            // The map's Tales tutorial: its tip taken, it waits for the hub, also when the player opens the Collections first.
            TalesTutorials.Instance.TryToShowMapTutorial();
            Assert.True(Shown("TaleMap_1"), "The map's Tales tutorial did not show");
            game.Press("TaleMap_1(Clone)/CCBFile/TaleMap_1_content/btn/Btn_Ok_Ftf");
            Assert.True(Shown("TaleMap_2"), "The map's Tales tutorial did not point at the Tales tab");
            game.Press("BarLayoutGroup/BtnCollections");
            Assert.True(game.RunUntil(() => game.CurrentState is CollectionScreenState && !GameFlowAssistant.main.TransitionInProgress), "Not on the collections");
            game.Press("BarLayoutGroup/BtnTales");
            Assert.True(game.RunUntil(() => game.CurrentState is TalesHubState && !GameFlowAssistant.main.TransitionInProgress), "Not on the Tales hub");
            Assert.NotNull(game.Find("TalesHub/ScrollArea/Viewport/Content/Shelf0/Book0"));
            Assert.True(game.RunUntil(() => TalesManager.Instance.HasReachedHub()), "The hub did not open its books");
            Assert.True(game.RunUntil(() => game.Find("TaleMap_3(Clone)") != null), "The map's Tales tutorial did not point at the book");

            game.Press("Shelf0/Book0");
            Assert.True(game.RunUntil(() => game.CurrentState is TaleGameplayState && !GameFlowAssistant.main.TransitionInProgress), "Not in the tale");
            Assert.True(game.RunUntil(() => game.Find("TaskButton_0") != null), "No task");
            Assert.True(game.RunUntil(() => game.Find("TaleMap_3(Clone)") == null), "The map's Tales tutorial did not end at the book");
            // The tale's task tutorial: a step, once shown, waits for the player, who reads it first.
            bool Shown(string step)
            {
                bool shown = game.RunUntil(() => game.Find(step + "(Clone)")?.GetComponent<CanvasGroup>().alpha >= 1f);
                game.Wait(1);
                return shown;
            }
            Assert.True(Shown("TaleTasks_1"), "The tale's task tutorial did not show the first task");
            var cutscene = Object.FindObjectOfType<TalesCutsceneController>();
            var animator = cutscene.GetComponentInChildren<Animator>();
            int task = TalesManager.Instance.CurrentTaleProgress.TaskId;
            Assert.Equal(task, cutscene.SequenceSelector);
            Assert.Equal(task, animator.GetInteger("SequenceSelector"));
            Assert.Equal(2, cutscene.SequenceSelectorMax);

            int scrolls = ApiManager.Instance.ScrollBalance;
            game.Press("TaskButton_" + task);
            Assert.True(game.RunUntil(() => animator.GetCurrentAnimatorStateInfo(0).IsName("FirstSequence")), "The cutscene did not advance");
            Assert.Equal(task + 1, animator.GetInteger("SequenceSelector"));
            Assert.Equal(task + 1, TalesManager.Instance.CurrentTaleProgress.TaskId);
            Assert.Equal(scrolls - 1, ApiManager.Instance.ScrollBalance);
            // Once the sequence has played, the task UI shows the next task to buy.
            bool Ready(int id) => game.Find("TaskButton_" + id)?.GetComponent<TaleTaskButton>().ButtonState == TaleButtonState.Ready;
            Assert.True(game.RunUntil(() => Ready(task + 1)), "The next task is not ready");
            // With it, the tutorial's tip, whose OK the player takes.
            Assert.True(Shown("TaleTasks_2"), "The tale's task tutorial did not show its tip");
            game.Press("TaleTasks_2(Clone)/CCBFile/TaleTasks_2_content/btn/Btn_Ok_Ftf");
            Assert.True(game.RunUntil(() => game.Find("TaleTasks_2(Clone)") == null && !TalesTutorials.Instance.IsActive) && TalesManager.Instance.VaultData.IsTalesTutorialDisplayed, "The tale's task tutorial was not taken");
            // It stays shown until the player buys it.
            game.Wait(1);
            Assert.True(Ready(task + 1), "The next task did not stay shown");
            game.Press("TaskButton_" + (task + 1));
            Assert.True(game.RunUntil(() => Ready(task + 2)), "The next task was not bought");
            Assert.Equal(task + 2, TalesManager.Instance.CurrentTaleProgress.TaskId);
            Assert.Equal(scrolls - 2, ApiManager.Instance.ScrollBalance);

            game.Press("TopBar/Btn_BackToTalesHub");
            Assert.True(game.RunUntil(() => game.CurrentState is TalesHubState && !GameFlowAssistant.main.TransitionInProgress), "Not back on the hub");

            Interact.SetSCrollsAmount(0);
            game.Press("Shelf0/Book0");
            Assert.True(game.RunUntil(() => game.CurrentState is TaleGameplayState && !GameFlowAssistant.main.TransitionInProgress && game.Find("TaskButton_0") != null), "Not back in the tale");
            game.Press("TaskButton_" + (task + 2));
            game.Press("EarnScrollsDialog/btn x/Btn_X");
            Assert.True(game.RunUntil(() => game.Find("EarnScrollsDialog") == null) && game.CurrentState is TaleGameplayState, "Not left in the tale");
            game.Press("TaskButton_" + (task + 2));
            game.Press("EarnScrollsDialog/btn lets go/Btn_LetsGo");
            bool screenshot = false;
            Assert.True(game.RunUntil(() => (screenshot |= game.Find("TalesScreenshoot") != null) && game.CurrentState is MainMapState && game.Find("StartLevel") != null, 60), "Not on the map's next level");
            game.BackOnMap();

            Interact.SetSCrollsAmount(2);
            game.Press("BarLayoutGroup/BtnTales");
            Assert.True(game.RunUntil(() => game.CurrentState is TaleGameplayState && !GameFlowAssistant.main.TransitionInProgress && game.Find("TaskButton_0") != null), "Not back in the tale");
            game.Press("TaskButton_" + (task + 2));
            Assert.True(game.RunUntil(() => game.CurrentState is TalesHubState && !GameFlowAssistant.main.TransitionInProgress, 60), "The last task did not lead to the hub");
            Assert.True(TalesManager.Instance.CurrentTaleProgress.TaleComplete, "The tale is not complete");
            Assert.Equal(0, ApiManager.Instance.ScrollBalance);
            int logged = game.Log.Count;
            game.Press("StayTunedDialog/btn x/Btn_X");
            Assert.Contains(game.Log.Skip(logged), line => line.Contains("[Trigger Sale] OnSurfacingPointSignaled tales"));
            game.Press("BarLayoutGroup/BtnMap");
            Assert.True(game.RunUntil(() => game.CurrentState is MainMapState && !GameFlowAssistant.main.TransitionInProgress), "The map tab did not lead to the map");
            game.BackOnMap();
        }
    }
}
