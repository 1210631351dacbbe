using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;
using Interact = SyleRex.UITestTools.Interact;
using ServerState = GameServerStandIn.ServerState;

namespace Game.Tests
{
    /// <summary>
    /// The map's world: the player's avatar stands on the current level's dot and, after a
    /// won level, walks the map's path to the next level's dot as the map shows again; a level's
    /// dot opens its level; the region's banner and level button are the player's region's, and the
    /// banner lists the regions; the back key shows the quit dialog; after a won level 10 a player
    /// not signed in is asked to play with friends on the way back; the map's camera tells of a
    /// move once.
    /// </summary>
    [Collection("The game")]
    public class MapTests
    {
        private readonly TheGame game;

        public MapTests(TheGame game)
        {
            this.game = game;
        }

        /// <summary>
        /// Before the level the avatar stands on its dot (the active one); after the win it ends
        /// on the next level's dot, which is now the active one, while the won level's dot shows
        /// it passed, and a tap on it opens the level's start dialog.
        /// </summary>
        [Fact]
        public void AfterAWonLevelTheAvatarWalksToTheNextLevelsDot()
        {
            game.BackOnMap();
            Interact.SetHearts(ApiManager.MaxLives);
            int level = ApiManager.Instance.CurrentLevel;
            Assert.True(game.RunUntil(() => On(level)), "The avatar is not on the current level's dot");
            Assert.NotNull(game.Find("Buttons/" + level + "/LevelDot_Active(Clone)"));
            while (!game.PlayLevel())
            {
            }
            Assert.True(game.RunUntil(() => On(level + 1) && !MapAvatarMovement.Instance.IsAnimating, 60), "The avatar did not walk to the next level's dot");
            Assert.NotNull(game.Find("Buttons/" + (level + 1) + "/LevelDot_Active(Clone)"));
            Assert.NotNull(game.Find("Buttons/" + level + "/LevelDot_Unlocked(Clone)") ?? game.Find("Buttons/" + level + "/LevelDot_UnlockedGold(Clone)"));
            game.BackOnMap();
            // The level button shows it too (a region's last level leads to the completed view instead).
            if (game.Find("RegionLevelButton(Clone)/RegularView/Level") != null) Assert.Equal("Level " + (level + 1), game.Text("RegionLevelButton(Clone)/LevelLabel"));

            // The passed level is played again from its dot: a tap opens its start dialog.
            game.Press("Buttons/" + level);
            Assert.True(game.RunUntil(() => game.Find("StartLevel") != null && LevelProfile.Main.level == level), "The dot did not open its level");
            game.BackOnMap();
        }

        /// <summary>
        /// On the way back to the map: a player not signed in to Facebook who wins level 10
        /// (again from its dot, once passed) is asked to play with friends; No Thanks leads on to
        /// the map.
        /// </summary>
        [Fact]
        public void AfterAWonLevelTenAPlayerNotSignedInIsAskedToPlayWithFriends()
        {
            while (ApiManager.Instance.CurrentLevel <= 10)
            {
                Interact.SetHearts(ApiManager.MaxLives);
                game.PlayLevel();
            }
            var shown = new List<string>();
            Action<string> record = shown.Add;
            UIAssistant.onShowDialog += record;
            try
            {
                do
                {
                    Interact.SetHearts(ApiManager.MaxLives);
                }
                while (!game.PlayLevel(button: "Buttons/10"));
            }
            finally
            {
                UIAssistant.onShowDialog -= record;
            }

            Assert.Contains("PlayWithFriendsDialog", shown);
            Assert.False(FacebookAssistant.Instance.IsInitializedAndLoggedIn());
        }

        /// <summary>
        /// A returning player (the server's save, the device folder empty: the built
        /// host on a state folder of its own) starts on the build's config, which holds region 1
        /// only. At level 2 the map shows region 1's banner by its title; at level 5, in region 2,
        /// the served config comes and its message box reloads the map, which then shows region 2's
        /// banner. The level button shows the player's level.
        /// </summary>
        [Theory]
        [InlineData(2, "'Meadow Path' (1-3)")]
        [InlineData(5, "'Crystal Hills' (4-20)")]
        public void AReturningPlayerGetsItsRegionsBannerAndLevelButton(int level, string banner)
        {
            var state = Path.Combine(Path.GetTempPath(), "game-test-" + System.Guid.NewGuid().ToString("N"));
            var save = ServerState.Load(Path.Combine(game.State, "server", "game-server.json"));
            save.Players.Values.Single().Vault["current_level"] = level;
            save.File = Path.Combine(Directory.CreateDirectory(Path.Combine(state, "server")).FullName, "game-server.json");
            save.Save();
            var output = TheGame.RunHost(state);
            Directory.Delete(state, true);
            Assert.Contains("host: the map shows the region banner " + banner + ", the level button 'Level " + level + "'", output);
        }

        /// <summary>
        /// A tap on the region's banner opens the list of the regions, each row with its name and
        /// levels; X closes it, back on the map.
        /// </summary>
        [Fact]
        public void TheRegionsBannerListsTheRegions()
        {
            game.BackOnMap();
            game.Press("RegionTopBanner(Clone)");
            Assert.True(game.RunUntil(() => UnityEngine.Object.FindObjectsOfType<RegionListItemGeneral>().Any(row => row.CurrentRegionId == 2)), "No list of the regions");
            var rows = UnityEngine.Object.FindObjectsOfType<RegionListItemGeneral>().Where(row => row.CurrentRegionId > 0).ToDictionary(row => row.CurrentRegionId);
            Assert.Equal("Meadow Path", rows[1].transform.Find("Name").GetComponent<TMPro.TMP_Text>().text);
            Assert.Equal("Levels 4-20", rows[2].transform.Find("Range").GetComponent<TMPro.TMP_Text>().text);
            game.Press("RegionListDialog/btn x/Btn_X");
            game.BackOnMap();
        }

        /// <summary>The back key on the map shows the quit dialog; its X closes it, back on the map.</summary>
        [Fact]
        public void TheBackKeyOnTheMapShowsTheQuitDialog()
        {
            game.BackOnMap();
            UnityEngine.StandIn.Player.PressKey(UnityEngine.KeyCode.Escape);
            Assert.True(game.RunUntil(() => game.Find("QuitGameDialog/btn quit/Btn_Quit") != null), "The back key showed no quit dialog");
            game.Press("QuitGameDialog/btn x/Btn_X");
            game.BackOnMap();
            Assert.NotNull(game.Find("MapUI"));
        }

        /// <summary>
        /// The map's camera tells of a move once, however often the map has been centred on a
        /// level: centred on two levels' dots, then moved back to the first, it tells of that
        /// move once. The map is centred on the current level again after.
        /// </summary>
        [Fact]
        public void TheMapCameraTellsOfAMoveOnceAfterBeingCentredAgain()
        {
            game.BackOnMap();
            int level = ApiManager.Instance.CurrentLevel;
            SharedCore.Messenger.Broadcast(MessengerEvents.MapCenterMapToLevel, 1);
            SharedCore.Messenger.Broadcast(MessengerEvents.MapCenterMapToLevel, 2);
            int told = 0;
            Action count = () => told++;
            SharedCore.Messenger.AddListener(MessengerEvents.MapCamera.OnCameraPostMove, count);
            try
            {
                SharedCore.Messenger.Broadcast(MessengerEvents.MapCamera.MoveCameraInstantlyToPosition_Vector3, game.Find("Buttons/1").transform.position);
            }
            finally
            {
                SharedCore.Messenger.RemoveListener(MessengerEvents.MapCamera.OnCameraPostMove, count);
                SharedCore.Messenger.Broadcast(MessengerEvents.MapCenterMapToLevel, level);
            }
            Assert.Equal(1, told);
        }

        /// <summary>The player's avatar stands on the dot of level.</summary>
        private bool On(int level)
        {
            var avatar = UnityEngine.Object.FindObjectsOfType<MapAvatar>().SingleOrDefault(found => found.IsPlayer);
            var dot = game.Find("Buttons/" + level);
            return avatar != null && dot != null && (avatar.transform.position - dot.transform.position).magnitude < 0.01f;
        }
    }
}
