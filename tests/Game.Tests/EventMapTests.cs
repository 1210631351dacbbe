using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The event maps that data/events serves: an event's map entered from its button on the
    /// map, its level played there and won, and the reward that the won level earns.
    /// </summary>
    [Collection("The game")]
    public class EventMapTests
    {
        private readonly TheGame game;

        public EventMapTests(TheGame game)
        {
            this.game = game;
        }

        /// <summary>
        /// The Skinnable LTLE (unlocked at level 3): its button opens its announcement, which
        /// closes over the map and its bars; its Let's Go enters the event's map, whose first
        /// level, won, earns the step reward (50 gold, reached at level index 1) in a chest on the
        /// event map, which then starts the next level; back on the map from the event's top bar.
        /// </summary>
        [Fact]
        public void AWonEventLevelEarnsTheRewardOfItsStepOnTheEventMap()
        {
            while (ApiManager.Instance.CurrentLevel < 3) game.PlayLevel();
            game.BackOnMap();
            var sltle = (SkinnableLimitedTimeLevelEvent)LimitedTimeEventAssistant.Instance.GetEvent(8204);

            Tap("EventButtons/Btn_SkinableLimitedTimeLevelEvent-SLTLE");
            // Its description, the skin's term with the event's level count.
            Assert.True(game.RunUntil(() => game.Find("SLTLE_Announcement(Clone)/PopupContents/Description") != null));
            game.Wait(0.3f);
            Assert.Equal("Beat all 2 levels to win the prizes!", game.Text("SLTLE_Announcement(Clone)/PopupContents/Description"));
            Tap("SLTLE_Announcement(Clone)/PopupContents/TitleArea/Btn_X/button_x");
            Assert.True(game.RunUntil(() => game.Find("SLTLEannounceDialog") == null && game.Find("MapUI") != null && game.Find("MainMenuTopBar") != null && game.Find("MainMenuBottomBar") != null), "The map's bars are not shown");

            Tap("EventButtons/Btn_SkinableLimitedTimeLevelEvent-SLTLE");
            Tap("SLTLE_Announcement(Clone)/PopupContents/BGGreen/BgRed/btn_Play On/Btn_CB_PlayOn");
            // A lost level leads back to the event's map: the player tries again.
            do
            {
                Assert.True(game.RunUntil(() => game.CurrentState is SLTLEMapState && !GameFlowAssistant.main.TransitionInProgress), "Not on the event's map");
                Assert.True(sltle.HasEnteredLTLE);
                Tap("NodeIcon1/SLTLENode(Clone)");
            }
            while (!Play());
            Assert.True(game.RunUntil(() => game.CurrentState is SLTLEMapState && !GameFlowAssistant.main.TransitionInProgress), "Not back on the event's map");
            Assert.Equal(2, ApiManager.Instance.GetLTLECurrentLevel(8204));
            int gold = ApiManager.Instance.CurrencyBalance;
            Tap("PrizeBoxChestBronze/LUC_PrizeBox_Appear/BtnClaim/BtnClaim");
            Tap("PopupContents/OnLetsGoButton/BtnOnLetsGoButton");
            Assert.True(game.RunUntil(() => ApiManager.Instance.CurrencyBalance == gold + 50), "The step's reward was not granted");
            Assert.True(game.RunUntil(() => sltle.GetRewardClaimedStatus(0) == LTLE.LTLERewardState.AWARDED), "The step's reward was not marked claimed");
            Assert.Equal(LTLE.LTLERewardState.STANDBY, sltle.GetRewardClaimedStatus(1));

            // The event map starts its next level: the player closes its start dialog and goes back.
            Tap("StartLevel/Btn_X");
            Tap("SLTLEopUI(Clone)/BackButton");
            game.BackOnMap();
        }

        /// <summary>
        /// The Kings Challenge (one level): its announcement's Let's Go shows its map, whose level,
        /// won, moves the event on (its current level passes its last) and leads back to the map;
        /// the event's map, shown again, plays the win and gives the event's chest (100 gold),
        /// then its 3-star chest or the announcement of that bonus. The Cloudy Climb beside it,
        /// not yet unlocked, tells the level that opens it.
        /// </summary>
        [Fact]
        public void AWonKingsChallengeLevelMovesTheEventOnAndItsMapGivesTheChest()
        {
            game.BackOnMap();
            // The Cloudy Climb beside it opens at level 100 (data/events/8202): its button says so.
            Tap("EventButtons/Btn_CloudyClimb");
            Assert.Equal("Reach level 100 to play", game.Text("EventLevelNotReachedDialog/LevelStringDynamic"));
            Tap("EventLevelNotReachedDialog/btn_x/Btn_X");
            var kings = (LimitedTimeLevelEvent)LimitedTimeEventAssistant.Instance.GetEvent(8201);
            Assert.False(kings.IsAllLevelsCompleted());

            // A lost level leads back to the map too: the player tries again.
            do
            {
                game.BackOnMap();
                Tap("EventButtons/Btn_KingsChallenge");
                Tap("LTLEAnnouncementPopup/btn_LetsGo/Btn_LTLE_PrizeBox_LetsGo");
                Tap("LTLE_LevelSelectPathway_10Nodes/level icon/LTLELevelButton(Clone)");
            }
            while (!Play());
            game.BackOnMap();
            Assert.True(kings.IsAllLevelsCompleted());
            int gold = ApiManager.Instance.CurrencyBalance;

            Tap("EventButtons/Btn_KingsChallenge");
            Tap("LTLEAnnouncementPopup/btn_LetsGo/Btn_LTLE_PrizeBox_LetsGo");
            Tap("PrizeBoxChestBronze/LUC_PrizeBox_Appear/BtnClaim/BtnClaim");
            Tap("PopupContents/OnLetsGoButton/BtnOnLetsGoButton");
            Assert.True(game.RunUntil(() => ApiManager.Instance.CurrencyBalance == gold + 100), "The event's chest was not granted");
            Assert.True(game.RunUntil(() => kings.IsClaimed()), "The chest was not marked claimed");
            // Then the 3-star chest (all the level's stars won) or the announcement of that bonus.
            Assert.True(game.RunUntil(() => game.Find("PrizeBoxChestSilver") != null || game.Find("LTLEAnnouncementPopup") != null), "No 3-star chest or bonus");
            if (game.Find("PrizeBoxChestSilver") != null)
            {
                Tap("PrizeBoxChestSilver/LUC_PrizeBox_Appear/BtnClaim/BtnClaim");
                Tap("PopupContents/OnLetsGoButton/BtnOnLetsGoButton");
                Assert.True(game.RunUntil(() => kings.IsEventCompleted()), "The event was not completed");
            }
            else
            {
                Tap("LTLEAnnouncementPopup/btn_x/Btn_X");
            }
            Tap("LTLEMap/btn back/Btn_Back_SEGF");
            game.BackOnMap();
        }

        /// <summary>
        /// The Skinnable Cloudy Climb (unlocked at level 3), the climb the main map leads to: its
        /// button opens its announcement, whose Let's Go enters the event's map; its first level,
        /// won, moves the climb on, and the map shows it (level 1 completed, level 2 unlocked)
        /// and starts the next level; back on the map from the event's top bar.
        /// </summary>
        [Fact]
        public void AWonCloudyClimbLevelMovesTheClimbOnOnItsMap()
        {
            while (ApiManager.Instance.CurrentLevel < 3) game.PlayLevel();
            game.BackOnMap();
            var scc = LimitedTimeEventAssistant.Instance.GetEvent(8203);
            Assert.Equal(1, ApiManager.Instance.GetLTLECurrentLevel(8203));

            Tap("EventButtons/Btn_SkinableCloudyClimb-SCC");
            Tap("Gingerbread_Announcement(Clone)/PopupContents/BGGreen/BgRed/btn_Play On/Btn_CB_PlayOn");
            // A lost level leads back to the event's map, the climb from its start: the player tries again.
            do
            {
                Assert.True(game.RunUntil(() => game.CurrentState is SCCMapState && !GameFlowAssistant.main.TransitionInProgress), "Not on the event's map");
                Tap("NodeIcon1/GingerbreadNode(Clone)");
            }
            while (!Play());
            Assert.True(game.RunUntil(() => game.CurrentState is SCCMapState && !GameFlowAssistant.main.TransitionInProgress), "Not back on the event's map");
            Assert.Equal(2, ApiManager.Instance.GetLTLECurrentLevel(8203));
            Assert.True(game.RunUntil(() => game.Find("StartLevel") != null), "The next level was not started");
            Assert.True(game.Find("NodeIcon1/GingerbreadNode(Clone)").GetComponent<Animator>().GetBool("LevelCompleted"));
            Assert.True(game.Find("NodeIcon2/GingerbreadNode(Clone)").GetComponent<Animator>().GetBool("LevelUnlocked"));

            Tap("StartLevel/Btn_X");
            Tap("GingerbreadopUI(Clone)/BackButton");
            game.BackOnMap();
        }

        /// <summary>
        /// Plays the level whose start dialog is shown as TheGame.PlayLevel does (Play, Go, then
        /// the game's autoplay), taking the end dialogs' buttons; returns whether it was won.
        /// </summary>
        private bool Play()
        {
            SessionAssistant.main.isAutoplay = false;
            game.Press("StartLevel/btn play/Btn_Play");
            game.Press("btn go/Btn_Go");
            Assert.True(game.RunUntil(() => SessionAssistant.main.IsWaitingForMove), "The level does not wait for a move");
            SessionAssistant.main.isAutoplay = true;
            bool won = false;
            Assert.True(game.RunUntil(() =>
            {
                var end = System.Linq.Enumerable.FirstOrDefault(TheGame.EndButtons.Keys, panel => game.Find(panel) != null);
                if (end == null) return false;
                won |= end == "LevelSuccess";
                game.Press(TheGame.EndButtons[end]);
                return end != "OutOfMovesDialog";
            }, 300), "The level did not end");
            return won;
        }

        private void Tap(string path)
        {
            game.Wait(0.3f);
            game.Press(path);
        }
    }
}
