using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using EventType = LimitedTimeEventAssistant.EventType;
using Interact = SyleRex.UITestTools.Interact;

namespace Game.Tests
{
    /// <summary>
    /// The tournaments the server serves (data/events): a won level's stars and
    /// badges go to the Star and Badge Collection tournaments' boards on the server, which rank
    /// the player, and their popups show the rank and score, and the player's league; the Royal
    /// Tournament is entered from its popup, its stage's level is won there and the stage passed.
    /// </summary>
    [Collection("The game")]
    public class TournamentTests
    {
        private const string StarBoard = "00008100-0000-4000-8000-000000008100/8100/";
        private const string BadgeBoard = "00008102-0000-4000-8000-000000008102/8102/";
        private readonly TheGame game;

        public TournamentTests(TheGame game)
        {
            this.game = game;
        }

        /// <summary>
        /// The player wins a level: its stars go to the Star tournament's board on the server,
        /// which ranks the player's score, and the tournament's button on the map opens its
        /// leaderboard, whose player's row shows that rank (first, a medal), the score and the
        /// rank's reward chest, whose preview shows its gold, and whose ribbon shows the player's
        /// league, whose button shows the leagues. The badges the won levels' chips carried go to
        /// the Badge Collection's board, whose popup shows their score.
        /// </summary>
        [Fact]
        public void AWonLevelsStarsGoToTheStarTournamentsBoardWhoseRankThePopupShows()
        {
            game.BackOnMap();
            int before = Score(StarBoard), badges = Score(BadgeBoard);
            // The tournaments count the levels won past their unlock level (3): the player wins
            // levels until one's stars, and the badges of one, reach the boards.
            for (int tries = 0; ; tries++)
            {
                Assert.True(tries < 8, "No won level's stars and badges reached the boards");
                Interact.SetHearts(ApiManager.MaxLives);
                if (game.PlayLevel() && game.RunUntil(() => Score(StarBoard) > before && Score(BadgeBoard) > badges, 10)) break;
            }
            Settle();

            game.Press("MapUI/EventButtons/Btn_StarTournament");
            const string row = "StarTournamentLeaderboard/Leaderboard/Viewport/Content/LeaderboardRow(Clone)/You";
            Assert.True(game.RunUntil(() => game.Find(row + "/Rank/First") != null), "The player's row does not show the first rank");
            Assert.Null(game.Find(row + "/Rank/Second"));
            Assert.Equal(Score(StarBoard).ToString(), game.Text(row + "/Score"));
            // The rank's reward is a chest: a tap on it previews the gold it holds.
            int gold = LimitedTimeEventAssistant.Instance.GetEvent(EventType.StarTournamentEvent).GetCurentRewardPackPair().Value.Rewards[0].Amount;
            game.Press(row + "/Reward");
            Assert.Equal((gold - 5) + "-" + (gold + 5), game.Text("StarTournamentRewardPreview/Gold/Counter"));
            game.Press("StarTournamentRewardPreview/btn x/Btn_X");
            var tournament = (TournamentBaseEvent)LimitedTimeEventAssistant.Instance.GetFirstActiveEvent(EventType.StarTournamentEvent);
            var league = LeaguesAssistant.Instance.GetLeagueInfo(tournament.GetCachedLeagueId());
            Assert.True(game.RunUntil(() => game.Find("StarTournamentLeaderboard/LeagueRibbon/LeagueText")?.GetComponent<TMPro.TMP_Text>().text == I2.Loc.LocalizationManager.GetTermTranslation(league.NameLocalizationKey)), "The ribbon does not show the player's league");
            game.Press("StarTournamentLeaderboard/LeagueRibbon/Btn_LeagueInfo");
            Assert.True(game.RunUntil(() => game.Find("LeaguePopup/Ranks/Viewport/Content/LeagueBadge(Clone)/Name") != null), "The leagues are not shown");
            game.Press("LeaguePopup/btn x/Btn_X");
            game.Press("StarTournamentLeaderboard/btn x/Btn_X");
            game.BackOnMap();

            game.Press("MapUI/EventButtons/Btn_BadgeCollectionTournament");
            Assert.True(game.RunUntil(() => game.Find("PirateTournEventPopup/Leaderboard/Viewport/Content/LeaderboardRow(Clone)/You/Score")?.GetComponent<TMPro.TMP_Text>().text == Score(BadgeBoard).ToString()), "The player's row does not show the badges' score");
            game.Press("PirateTournEventPopup/btn x/Btn_X");
            game.BackOnMap();
        }

        /// <summary>
        /// A returning player on a new device (the server's save only) who entered the ended Star
        /// tournament (8104) and keeps a score on its board, at level 1: the map shows the
        /// tournament's recap, whose X brings the rank's reward, a chest the player claims. (The
        /// first launch plays level 1 and the map then shows the sale; the recap comes at the
        /// second, before the sale that is still on. At a later level the first launch's map
        /// shows the two at once, and the sale hides the recap, which then never ends.)
        /// </summary>
        [Fact]
        public void AReturningPlayerWhoEnteredAnEndedTournamentGetsItsRecapAndTheRanksReward()
        {
            var state = game.State + "-ended";
            try
            {
                var save = GameServerStandIn.ServerState.Load(Path.Combine(game.State, "server", "game-server.json"));
                var player = save.Players.Values.Single();
                player.Vault["current_level"] = 1;
                player.Vault["leaderboardEventProgress"]["8104"]["DidEnterTournament"] = true;
                player.Vault["leaderboardEventProgress"]["8104"]["IsFinished"] = false;
                save.Boards["00008104-0000-4000-8000-000000008104/8104/"] = new() { new GameServerStandIn.Score { IdentityId = player.Id, Value = 100, UserData = new Newtonsoft.Json.Linq.JObject() } };
                save.File = Path.Combine(Directory.CreateDirectory(Path.Combine(state, "server")).FullName, "game-server.json");
                save.Save();
                var output = TheGame.RunHost(state) + TheGame.RunHost(state);
                Assert.Contains("host: the player closes StarTournamentLeaderboardRecap", output);
                Assert.Contains("host: the player presses PrizeBoxChestGold/LUC_PrizeBox_Appear/BtnClaim/BtnClaim", output);
            }
            finally
            {
                Directory.Delete(state, true);
            }
        }

        /// <summary>
        /// Back on the settled map: the avatar has walked on and the popups the map shows then
        /// (the events' announcements, some only once the walk is over) are closed.
        /// </summary>
        private void Settle()
        {
            for (int quiet = 0; quiet < 3; quiet++)
            {
                Assert.True(game.RunUntil(() =>
                {
                    var popup = TheGame.EndButtons.Keys.FirstOrDefault(panel => game.Find(panel) != null);
                    if (popup == null) return game.OnMap && !MapAvatarMovement.Instance.IsAnimating;
                    game.Press(TheGame.EndButtons[popup]);
                    quiet = 0;
                    return false;
                }, 120), "The map does not settle");
                game.Wait(1);
            }
        }

        /// <summary>The player's score on a tournament's board, as the server keeps it (0 when none).</summary>
        private int Score(string key)
        {
            var boards = GameServerStandIn.ServerState.Load(System.IO.Path.Combine(game.State, "server", "game-server.json")).Boards;
            return boards.TryGetValue(key, out var board) ? board.SingleOrDefault(score => score.IdentityId == SyleRex.TG.TGApi.UserId)?.Value ?? 0 : 0;
        }

        /// <summary>
        /// The Royal Tournament (open from level 3, which the player reaches first) has its button
        /// on the map, which opens its popup, whose Let's Go enters the tournament (whose map
        /// takes the popup's place); its stage button shows the stage to play and starts its level. The level won (played again if lost), the player is back in
        /// the tournament with a crown: the stage is passed and the button shows the next one.
        /// The back button leads to the map.
        /// </summary>
        [Fact]
        public void TheRoyalTournamentIsEnteredFromItsPopupAndAWonLevelPassesItsStage()
        {
            // The tournament opens at level 3.
            while (ApiManager.Instance.CurrentLevel < 3)
            {
                Interact.SetHearts(ApiManager.MaxLives);
                game.PlayLevel();
            }
            Settle();
            var tournament = (RoyalTournamentEvent)LimitedTimeEventAssistant.Instance.GetFirstActiveEvent(EventType.RoyalTournamentEvent);
            int stage = tournament.GetLastPassedLevel() + 1;
            game.Press("MapUI/EventButtons/Btn_RoyalTournament");
            game.Press("RoyalTournamentLeaderboard/btn lets go/Btn_LetsGo");
            Assert.True(game.RunUntil(() => game.CurrentState is RoyalTournamentState && !GameFlowAssistant.main.TransitionInProgress), "The tournament was not entered");
            // The tournament's map hides the popup.
            Assert.True(game.RunUntil(() => game.Find("RoyalTournamentLeaderboard") == null));
            const string button = "RoyalTournamentStageButton(Clone)";
            Assert.True(game.RunUntil(() => game.Find(button + "/Title") != null), "No stage button");
            Assert.Equal("STAGE " + stage, game.Text(button + "/Title"));

            Interact.SetHearts(ApiManager.MaxLives);
            while (!PlayStage(button))
            {
                Assert.Equal(stage - 1, tournament.GetLastPassedLevel());
            }
            Assert.Equal(stage, tournament.GetLastPassedLevel());
            Assert.True(game.RunUntil(() => game.Find(button + "/Title")?.GetComponent<TMPro.TMP_Text>().text == "STAGE " + (stage + 1)), "The stage button does not show the next stage");

            // The crown's flight over, the player goes back to the map.
            Assert.True(game.RunUntil(() => !((RoyalTournamentState)game.CurrentState).IsBusy()), "The crown's flight does not end");
            game.Press("RoyalTournamentBackButton(Clone)");
            game.BackOnMap();
        }

        /// <summary>
        /// Plays the stage from its button as a player does (the level's start and challenge
        /// dialogs, then the level plays itself), back to the tournament; whether it was won.
        /// </summary>
        private bool PlayStage(string button)
        {
            game.Press(button + "/Btn_Play");
            game.Press("StartLevel/btn play/Btn_Play");
            game.Press("btn go/Btn_Go");
            Assert.True(game.RunUntil(() => SessionAssistant.main.IsWaitingForMove), "The level does not wait for a move");
            SessionAssistant.main.isAutoplay = true;
            bool won = false, ended = false;
            Assert.True(game.RunUntil(() =>
            {
                var end = TheGame.EndButtons.Keys.FirstOrDefault(panel => game.Find(panel) != null);
                if (end == null) return ended && game.CurrentState is RoyalTournamentState && !GameFlowAssistant.main.TransitionInProgress;
                won |= end == "LevelSuccess";
                ended |= end == "LevelSuccess" || end == "End_Failed";
                game.Press(TheGame.EndButtons[end]);
                game.RunUntil(() => game.Find(TheGame.EndButtons[end]) == null, 10);
                return false;
            }, 300), "The level did not end back in the tournament");
            return won;
        }
    }
}
