using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Host;
using SharedCore;
using SharedCore.FiniteStateMachine;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using Xunit;
using GameServer = GameServerStandIn.GameServer;

// The Unity stand-in is one world per process: the tests that run frames must not run side by side.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>The tests that act on the host's game, which is started once for all of them.</summary>
    [CollectionDefinition("The game")]
    public class TheGameCollection : ICollectionFixture<TheGame>
    {
    }

    /// <summary>
    /// The host's game, started once per test process: a first launch of the built host in a
    /// child process on a fresh state folder (a new player plays level 1 and reaches the map, and
    /// the served game events are downloaded), then the same start that `dotnet run --project
    /// host` runs (GameStart), in this process on that folder, up to the settled map. A test acts
    /// on it as the player: it presses buttons found by name, runs frames until a condition
    /// holds, and reads texts, the game's state and the server stand-in's.
    /// </summary>
    public sealed class TheGame : IDisposable
    {
        public readonly string State = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

        /// <summary>What the first launch (the child process) printed.</summary>
        public readonly string FirstLaunch;

        public readonly GameServer Server;

        /// <summary>The game's log (Debug.Log and its kin) since this process started the game.</summary>
        public readonly List<string> Log = new List<string>();

        /// <summary>The game flow's states entered since this process started the game, in order.</summary>
        public readonly List<string> States = new List<string>();

        public TheGame()
        {
            FirstLaunch = RunHost(State);
            Assert.True(FirstLaunch.Contains("host: at state MainMapState, exit"), FirstLaunch);

            Player.Reset();
            Application.logMessageReceived += (condition, stackTrace, type) => { lock (Log) Log.Add(type + ": " + condition); };
            Messenger.AddListener<State>(MessengerEvents.GameFlowAssistant.OnStateChanged_State, state => States.Add(state.name));
            Server = GameStart.Start(State);
            // At this launch the map shows the served sale (EndButtons).
            BackOnMap();
        }

        public void Dispose()
        {
            Server.Stop();
            try
            {
                Directory.Delete(State, true);
            }
            catch (IOException)
            {
            }
        }

        /// <summary>The built host (Host.dll beside the tests) run on the state folder, as the README's command runs it.</summary>
        public static string RunHost(string state)
        {
            var start = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, RedirectStandardError = true, WorkingDirectory = AppContext.BaseDirectory };
            start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Host.dll"));
            start.ArgumentList.Add("--state");
            start.ArgumentList.Add(state);
            using (var process = Process.Start(start))
            {
                var error = process.StandardError.ReadToEndAsync();
                var output = process.StandardOutput.ReadToEnd();
                Assert.True(process.WaitForExit(300000), "the host did not exit");
                return "exit " + process.ExitCode + "\n" + output + error.Result;
            }
        }

        private int settledSince = -1;

        /// <summary>
        /// The game is on the map, settled (its opening sequence has run, the avatar has walked),
        /// with no dialog or animation shown for a second of frames (the map's screens follow one
        /// another a frame or two apart).
        /// </summary>
        public bool OnMap
        {
            get
            {
                if (!GameStart.Done() || UIAssistant.main.CurrentDialog != null || UIAssistant.animationCount > 0) settledSince = -1;
                else if (settledSince < 0) settledSince = Time.frameCount;
                return settledSince >= 0 && Time.frameCount - settledSince >= 60;
            }
        }

        public State CurrentState => GameFlowAssistant.main.CurrentState;

        /// <summary>
        /// Runs frames until the condition holds, for at most some seconds of real time (the
        /// server answers on its own thread).
        /// </summary>
        public bool RunUntil(Func<bool> condition, int seconds = 30)
        {
            var clock = Stopwatch.StartNew();
            while (!condition())
            {
                if (clock.Elapsed.TotalSeconds > seconds) return false;
                Player.RunFrames(1);
                Thread.Sleep(1);
            }
            return true;
        }

        /// <summary>The game's last states and errors, and its dialog, for a failure's message.</summary>
        public string Recent()
        {
            lock (Log) return string.Join(" | ", Log.Where(line => line.Contains("[STATE]") || line.StartsWith("Error") || line.StartsWith("Exception")).TakeLast(8).Select(line => line.Length > 300 ? line.Substring(0, 300) : line)) + " | dialog " + UIAssistant.main.CurrentDialogName;
        }

        /// <summary>Runs frames for some seconds of the game's time.</summary>
        public void Wait(float seconds)
        {
            Player.RunFrames((int)Math.Ceiling(seconds / Player.FrameTime));
        }

        /// <summary>
        /// The active object at path: its name, or the last names of its place in the hierarchy
        /// ("btn next/Btn_Next"); null when none is shown.
        /// </summary>
        public GameObject Find(string path)
        {
            var names = path.Split('/');
            return UnityEngine.Object.FindObjectsOfType<Transform>().Select(transform => transform.gameObject).FirstOrDefault(found =>
            {
                var at = found.transform;
                for (int i = names.Length - 1; i >= 0; i--, at = at.parent)
                {
                    if (at == null || at.name != names[i]) return false;
                }
                return found.activeInHierarchy;
            });
        }

        /// <summary>
        /// Waits until the button at path is shown and can be tapped (interactable, no UI animation
        /// running), then taps it (its click handlers, as a tap calls them).
        /// </summary>
        public void Press(string path)
        {
            Assert.True(RunUntil(() => Find(path) != null && (Find(path).GetComponent<UnityEngine.UI.Selectable>()?.IsInteractable() ?? true) && UIAssistant.animationCount == 0, 20), "No button " + path + " is shown");
            // A tap takes a frame (the game takes one tap a frame).
            Player.RunFrames(1);
            var tap = new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left };
            foreach (var handler in Find(path).GetComponents<IPointerClickHandler>())
            {
                handler.OnPointerClick(tap);
            }
        }

        /// <summary>The text of the shown text at path.</summary>
        public string Text(string path)
        {
            var found = Find(path);
            Assert.True(found != null, "No text " + path + " is shown");
            return found.GetComponent<TMPro.TMP_Text>()?.text ?? found.GetComponent<UnityEngine.UI.Text>().text;
        }

        /// <summary>
        /// Quits the level from its pause dialog, as the player does, also on the are-you-sure that
        /// the game asks first while an event has points at stake.
        /// </summary>
        public void QuitLevel()
        {
            Press("btn pause/Btn_Pause");
            Press("Paused/btn quit/Btn_Quit");
            Wait(1);
            if (Find(ChallengeAreYouSureDialog.AreYouSureDialogName) != null) Press(ChallengeAreYouSureDialog.AreYouSureDialogName + "/btn quit/Btn_Quit");
        }

        /// <summary>
        /// Waits until the game is back on the map, settled, taking as the player does the end
        /// dialogs and the popups the map shows (EndButtons) on the way.
        /// </summary>
        public void BackOnMap()
        {
            Assert.True(RunUntil(() =>
            {
                var open = EndButtons.Keys.FirstOrDefault(panel => Find(panel) != null);
                if (open == null) return OnMap;
                Press(EndButtons[open]);
                // Until it goes, or leads to another.
                RunUntil(() => Find(EndButtons[open]) == null || EndButtons.Keys.Any(other => other != open && Find(other) != null), 10);
                return false;
            }, 120), "The game is not back on the map but at " + CurrentState?.name + ", dialog " + UIAssistant.main.CurrentDialogName);
        }

        /// <summary>
        /// The end dialogs of a level, and the popups the map shows after it (the live events'
        /// and the chests and rewards they grant), by their panel, with the button that leads on.
        /// </summary>
        public static readonly Dictionary<string, string> EndButtons = new Dictionary<string, string>
        {
            { "LevelSuccess", "LevelSuccess/btn next/Btn_Next" }, { "OutOfMovesDialog", "OutOfMovesDialog/Button_GiveUp" }, { "End_Failed", "End_Failed/btn x/Btn_X" },
            // The events' dialogs the map then shows, closed (a Treasure Hunt dig is left, which asks first).
            { "TreasureHuntConfirmExit", "TreasureHuntConfirmExit/Btn_Leave" }, { "TreasureHuntDialog", "TreasureHuntDialog/btn_x/Btn_X" }, { "TTEshopDialog", "TTEshopDialog/TTshop(Clone)/btn_x/Btn_X" },
            { "StreakUI", "StreakUI/StreakEventPopup/Btn_X" }, { "StarChallengeDialog", "StarChallengeDialog/Btn_X" }, { "CharmBraceletDialog", "CharmBraceletDialog/Btn_X" },
            { "LevelUpChallengeDialog", "LevelUpChallengeDialog/Btn_X" }, { "LevelUpChallengeRewardPreview", "LevelUpChallengeRewardPreview/btn_LetsGo" },
            { "PrizeBoxChestBronze", "PrizeBoxChestBronze/LUC_PrizeBox_Appear/BtnClaim/BtnClaim" }, { "PrizeBoxChestSilver", "PrizeBoxChestSilver/LUC_PrizeBox_Appear/BtnClaim/BtnClaim" },
            { "PrizeBoxChestGold", "PrizeBoxChestGold/LUC_PrizeBox_Appear/BtnClaim/BtnClaim" }, { "RewardPopup", "RewardPopup/PopupContents/OnLetsGoButton/BtnOnLetsGoButton" },
            { "StarTournamentLeaderboard", "StarTournamentLeaderboard/btn x/Btn_X" }, { "MagicMatchEventPopup", "MagicMatchEventPopup/btn x/Btn_X" },
            { "PirateTournEventPopup", "PirateTournEventPopup/btn x/Btn_X" }, { "RoyalTournamentLeaderboard", "RoyalTournamentLeaderboard/btn x/Btn_X" },
            // The served sale, which the map shows once the store has its price, closed.
            { "SkinnableSaleDialog", "SkinnableSaleDialog/TitleArea/Btn_X" },
            // The message box (closing the quests with one done and unclaimed asks first), the quests
            // and the start dialog that the map opens for the next level after the avatar's walk, closed.
            { "StandardDialog", "StandardDialog/CCBFile/Btn_Ok" }, { "QuestDialog", "QuestDialog/btn_x/Btn_X" }, { "StartLevel", "StartLevel/Btn_X" },
            // The asks after a won level 10 and 20 (play with friends, rate the game), declined.
            { "PlayWithFriends", "PlayWithFriends/btn_no_thanks/Btn_PWF_NoThanks" }, { "Review_Dialog", "Review_Dialog/CCBFile_1/Btn_NoThanks" },
        };

        /// <summary>The pre-game boosts' tiles on the start dialog and the boosters' buttons on the field, by their names.</summary>
        private static readonly Dictionary<Boost.Type, string> BoostButtons = new Dictionary<Boost.Type, string>
        {
            { Boost.Type.PGB3Moves, "Btn_PreGameBoost_3Moves" }, { Boost.Type.PGBMagicWand, "Btn_PreGameBoost_EnchanterWand" }, { Boost.Type.PGBArrowVolley, "Btn_PreGameBoost_ArrowVolley" },
            { Boost.Type.IGBArrow, "Boosts/Btn_Boost_Arrow" }, { Boost.Type.IGBCharmBomb, "Boosts/Btn_Boost_CharmBomb" }, { Boost.Type.IGBSuperVolley, "Boosts/Btn_Boost_SuperVolley" }, { Boost.Type.IGBSuperCharmStar, "Boosts/Btn_Boost_SuperCharmStar" },
        };

        /// <summary>The suites' scripted use on a slot (x, y from 1) of the boosters that wait for one (the super volley's button is its use).</summary>
        private static readonly Dictionary<Boost.Type, Func<int, int, IEnumerator>> BoosterUses = new Dictionary<Boost.Type, Func<int, int, IEnumerator>>
        {
            { Boost.Type.IGBArrow, (x, y) => SyleRex.UITestTools.Interact.ApplyIGBArrow(x, y) }, { Boost.Type.IGBCharmBomb, (x, y) => SyleRex.UITestTools.Interact.ApplyIGBCharmBomb(x, y) }, { Boost.Type.IGBSuperCharmStar, (x, y) => SyleRex.UITestTools.Interact.ApplyIGBSuperCharmStar(x, y) },
        };

        /// <summary>The tutorial steps the player took since this process started the game, in order.</summary>
        public readonly List<string> Steps = new List<string>();

        /// <summary>
        /// Starts the level whose start dialog is shown as a player does: onStart (to pick boosts),
        /// Play, and Go on the challenge dialog, until the board waits for the first move. At a
        /// boost's unlock level its tutorial shows once (until the game records it shown; a
        /// pre-game boost's only at the player's level), and the player takes each step once it
        /// waits: on the start dialog the boost's tile (unless one is picked), then Play; on the
        /// board the booster's button, then its use on a piece the level does not target (a booster
        /// can meet the targets: the charm bomb clears a colour and the cascades follow, and the
        /// level may then be won before the first move, waiting for none).
        /// </summary>
        public void StartLevel(Action onStart = null)
        {
            int level = LevelProfile.Main.level;
            var tutorials = (level == ApiManager.Instance.CurrentLevel ? Boost.availablePGBs.Concat(Boost.availableIGBs) : Boost.availableIGBs)
                .Where(boost => JALDATIX.Config.Instance.GetBoostUnlockLevel(boost) == level && !Game3Utility.GetIsBoostTutorialDisplayed(boost)).ToList();
            onStart?.Invoke();
            if (!tutorials.Any(Boost.availablePGBs.Contains)) Press("StartLevel/btn play/Btn_Play");
            foreach (var boost in tutorials.Where(Boost.availablePGBs.Contains))
            {
                if (PreGameBoostButton.bag.Count == 0) Step(() => Press(BoostButtons[boost]));
                Step(() => Press("StartLevel/btn play/Btn_Play"));
            }
            Press("btn go/Btn_Go");
            foreach (var booster in tutorials.Where(Boost.availableIGBs.Contains))
            {
                Step(() => Press(BoostButtons[booster]));
                if (BoosterUses.ContainsKey(booster)) Step(() =>
                {
                    var aim = Slot.all.First(slot => slot.chip && slot.chip.collectableChip && !LevelProfile.Main.IsTarget(slot.chip.collectableChip)).coord;
                    CharmKing.Instance.StartCoroutine(BoosterUses[booster](aim.x + 1, aim.y + 1));
                });
            }
            Assert.True(RunUntil(() => SessionAssistant.main.IsWaitingForMove || tutorials.Any(Boost.availableIGBs.Contains) && SessionAssistant.RecentlyPlayedLevelState == SessionAssistant.GameOverState.Succeeded), "The level does not wait for a move: " + Recent());
        }

        /// <summary>
        /// Once the next tutorial step is shown and waits for the player (faded in on the
        /// tutorials' canvas, the UI taking taps), the player does what it asks.
        /// </summary>
        private void Step(Action take)
        {
            string shown = null;
            Assert.True(RunUntil(() => ControlAssistant.main.UIinputEnabled() && (shown = GameObject.FindWithTag("UITutorial").transform.Cast<Transform>().FirstOrDefault(step => step.GetComponent<CanvasGroup>().alpha >= 1f)?.name.Replace("(Clone)", "")) != null && shown != Steps.LastOrDefault()), "No tutorial step waits: " + Recent());
            Steps.Add(shown);
            take();
        }

        /// <summary>
        /// Plays the player's current level from the map as a player does: the level's button on
        /// the map (a completed region's button first leads to the next region), then StartLevel
        /// (onStart to pick boosts, Play, Go, the boosts' tutorials); once the board waits for the
        /// first move, onPlay (the player's own moves). Then the level plays itself (the game's
        /// autoplay) until an end dialog, whose
        /// button leads back to the map (through the popups the map shows after the level, and the
        /// start dialog it then opens for the next level, closed). Returns whether the level was won.
        /// A passed level is played again from its dot, given as button.
        /// </summary>
        public bool PlayLevel(Action onStart = null, Action onPlay = null, string button = "RegionLevelButton(Clone)/RegularView/Level")
        {
            BackOnMap();
            SessionAssistant.main.isAutoplay = false;
            // A completed region's button leads to the next region first.
            if (Find("CompleteView/Completed") != null)
            {
                Press("CompleteView/Completed");
                Assert.True(RunUntil(() => Find("RegularView/Level") != null && OnMap, 60), "The next region was not shown");
            }
            Press(button);
            StartLevel(onStart);
            onPlay?.Invoke();
            SessionAssistant.main.isAutoplay = true;
            bool won = false, ended = false;
            Assert.True(RunUntil(() =>
            {
                won |= Find("LevelSuccess") != null;
                ended |= won || Find("End_Failed") != null;
                if (!ended && Find("OutOfMovesDialog") != null)
                {
                    Press(EndButtons["OutOfMovesDialog"]);
                    RunUntil(() => Find("OutOfMovesDialog") == null, 10);
                }
                return ended;
            }, 300), "The level did not end: " + Recent());
            BackOnMap();
            return won;
        }
    }
}
