// Tournaments: the MINI tournament from its lobby entry (event-page lobby, tournament scene, player
// settings, join) plays its room's game and the spins raise the score; a player's bets raise the fish tile's ticket
// progress; a TTM room other than the first is reached from the room header, and its G2 game's spins count in it;
// a TTM room's leaderboard page and the top bar's back button; the result popup's texts. Fish shots raise
// the fish tile's ticket progress too.
using System.Linq;
using BriveMex;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.Tournament
{
    public class TournamentRoomsTests
    {
        /// <summary>
        /// A shortcut to the tournament server, whose State and RequestLog the tests read and
        /// change.
        /// </summary>
        static GameServer.Tournament.TournamentServer Server { get { return Player.TournamentScenes.Server; } }

        // The lobby with the slot rooms (G3, and G2 when asked) and the tournaments.
        static AppSession InLobby(bool withG2 = false)
        {
            // The G2 servers start only for tests that ask for them. LobbyFeatures starts in every
            // case.
            AppSession app = new AppSession(lobby =>
            {
                Player.SlotScenes.StartServers(lobby);
                if (withG2) Player.SlotScenesG2.StartServers(lobby);
                Player.TournamentScenes.StartServers(lobby);
                Player.LobbyFeatures.StartServers(lobby);
            });
            // The returned session is already logged in to the lobby.
            app.LogInToLobby();
            return app;
        }

        static void Stop()
        {
            Player.TournamentScenes.StopServers();
            Player.SlotScenes.StopServers();
        }

        // Opens a lobby tile once the lobby's loading screen is gone: the first click fetches its bundle when it is not here
        // yet, the next opens it.
        static void OpenTile(AppSession app, string filter, string title, string gameId, string scene)
        {
            Assert.True(app.WaitFor(() => !app.IsShown("PopupParent(Clone)/LoadingPanel")), "lobby still loading");
            app.Do("click " + filter);
            Assert.True(app.WaitFor(() => app.ShownTiles().Contains(title), 5f), string.Join(",", app.ShownTiles()));
            // A tile whose bundle is missing takes two clicks: the first starts the download, the
            // second opens the game.
            if (ValbeTiaGameManager.mStreamedContentManager.GetIsRequiredDownload(RequestType.scene, gameId))
            {
                // The title is quoted because titles contain spaces.
                app.Do("click \"" + title + "\"");
                Assert.True(app.WaitFor(() => !ValbeTiaGameManager.mStreamedContentManager.GetIsRequiredDownload(RequestType.scene, gameId)), title + " not downloaded");
            }
            app.Do("click \"" + title + "\"");
            Assert.True(app.WaitForScene(scene), "scene is " + app.SceneName);
        }

        /// <summary>
        /// False when the object is missing. An object that exists must carry a Button.
        /// </summary>
        static bool Clickable(string path)
        {
            GameObject go = UnityEngine.StandIn.Engine.Find(path);
            return go != null && go.GetComponent<Button>().IsInteractable();
        }

        /// <summary>
        /// Returns null when the player has joined no room or the room holds no entry for them. The
        /// polling tests rely on this.
        /// </summary>
        static GameServer.Tournament.TournamentState.Entry EntryOf(string playerId)
        {
            GameServer.Tournament.TournamentState.Player p = Server.State.Players[playerId];
            return p.JoinedRoom == null ? null : p.JoinedRoom.Entries.FirstOrDefault(e => e.PlayerId == playerId);
        }

        static void WaitInRoom7300(AppSession app)
        {
            // The slot controller sits on the room scene's root object.
            var slot = UnityEngine.StandIn.Engine.Find(Player.SlotScenes.Room7300Scene).GetComponent<ValbeTia.SlotMachine.UnityUI.SlotMachineController>();
            Assert.True(app.WaitFor(() => slot.CurrentState == ValbeTia.SlotMachine.UnityUI.SlotMachineController.SlotMachineState.Idle), "room not entered");
            // A fixed 2.5-second pause after the controller goes idle, before the test spins.
            app.WaitFor(() => false, 2.5f);
        }

        // The G3 room's first bet (1 x 20 lines) with three 4s on line 1: a win of 9.
        static void SpinAWinOf9(AppSession app)
        {
            WaitInRoom7300(app);
            // The G3 grid has five reels of three rows, unlike the G2 grids of four rows.
            Player.SlotScenes.SlotServer.ForceNext = new[] { new[] { 5, 4, 6 }, new[] { 6, 4, 7 }, new[] { 7, 4, 8 }, new[] { 8, 9, 10 }, new[] { 9, 10, 5 } };
            app.Do("click startSpinButton");
            // The test waits for the win of 9 on the play bar, so the score check can follow.
            Assert.True(app.WaitFor(() => app.TextOf("NormalPlayBar/BetInfo/WinAmount") == "9"), "spin not played");
        }

        // The MINI tournament from its lobby entry, its settings given, the running session shown.
        static void OpenMiniTournament(AppSession app)
        {
            // The tournament tile opens the MINI lobby scene. Its MINI button then loads the
            // tournament scene itself.
            OpenTile(app, "BtnFilterTournament", "MINI Tournament", Player.TournamentScenes.MINITournamentGameId, Player.TournamentScenes.MINILobbyScene);
            app.Do("click BtnMINITournament");
            Assert.True(app.WaitForScene(Player.TournamentScenes.MINITournamentScene), "scene is " + app.SceneName);
            // The settings popup starts from the stand-in's address; the player gives the id and name.
            Assert.Equal(Server.BaseUrl, app.InputText("DevInputPopup/ifTournamentServiceUrl"));
            app.Do("type DevInputPopup/ifPlayerID P10001");
            app.Do("type DevInputPopup/ifPlayerName Demo");
            app.Do("click btnOK");
            // The join button becomes interactable once the running session is shown.
            Assert.True(app.WaitFor(() => Clickable("Landing/btnJoin")), "session not shown");
        }

        [Fact]
        public void MiniTournamentFromTheLobbyJoinsAndPlays()
        {
            try
            {
                using (AppSession app = InLobby())
                {
                    OpenMiniTournament(app);
                    // The name has letters only, so the join is accepted.
                    app.Do("type Landing/ifPlayerName demo");
                    app.Do("click btnJoin");
                    Assert.True(app.WaitForScene(Player.SlotScenes.Room7300Scene), "scene is " + app.SceneName);
                    // Joining goes through the JoinRoom POST before the room scene loads.
                    Assert.Contains("POST /GSMService.svc/JoinRoom", Server.RequestLog);
                    SpinAWinOf9(app);
                    // The base score equals the spin's win of 9.
                    Assert.True(app.WaitFor(() => EntryOf("P10001") != null && EntryOf("P10001").BaseScore == 9), "score not raised");
                }
            }
            finally { Stop(); }
        }

        [Fact]
        public void MiniTournamentTakesOnlyALettersNameToJoin()
        {
            try
            {
                using (AppSession app = InLobby())
                {
                    OpenMiniTournament(app);
                    // A digit in the name is enough to make the join fail.
                    app.Do("type Landing/ifPlayerName demo7");
                    app.Do("click btnJoin");
                    Assert.True(app.WaitFor(() => app.TextOf("PopupDefault/parent/message") == "Please enter alphabet only"), "no notice: " + app.TextOf("PopupDefault/parent/message"));
                    // No join request reaches the server, and the player stays in the tournament
                    // scene.
                    Assert.DoesNotContain("POST /GSMService.svc/JoinRoom", Server.RequestLog);
                    Assert.Equal(Player.TournamentScenes.MINITournamentScene, app.SceneName);
                }
            }
            finally { Stop(); }
        }

        [Fact]
        public void BetsRaiseTheFishTilesTicketProgress()
        {
            try
            {
                using (AppSession app = InLobby())
                {
                    // The slot room opens from the slot filter, with no tournament joined.
                    OpenTile(app, "BtnFilterSlot", "Slot 7300", "7300", Player.SlotScenes.Room7300Scene);
                    // A bet of 20 of the goal of 1,000.
                    SpinAWinOf9(app);
                    app.Do("click HomeButton");
                    Assert.True(app.WaitForScene("_newAppLobbyMobile"), "scene is " + app.SceneName);
                    Assert.True(app.WaitFor(() => !app.IsShown("PopupParent(Clone)/LoadingPanel")), "lobby still loading");
                    app.Do("click BtnFilterTournament");
                    Assert.True(app.WaitFor(() => app.TilePath("Fish Tournament") != null, 5f), string.Join(",", app.ShownTiles()));
                    string tile = app.TilePath("Fish Tournament");
                    // 20 of 1,000 is 2%. The tile shows it once the lobby has loaded again.
                    Assert.True(app.WaitFor(() => app.TextOf(tile + "/Container/Info/TileInfo/TxtTourProgress") == "2%"), "progress " + app.TextOf(tile + "/Container/Info/TileInfo/TxtTourProgress"));
                }
            }
            finally { Stop(); }
        }

        [Fact]
        public void FishShotsRaiseTheFishTilesTicketProgress()
        {
            try
            {
                // Only the fish and tournament servers run; no slot room is needed.
                using (AppSession app = new AppSession(lobby => { Player.FishScenes.StartServers(lobby); Player.TournamentScenes.StartServers(lobby); }))
                {
                    app.LogInToLobby();
                    OpenTile(app, "BtnFilterArcade", "Fish Hunter", "8001", Player.FishScenes.FishScene);
                    // The player's own seat shows a name once the player is seated.
                    Assert.True(app.WaitFor(() => app.TextOf("SeatHolder/Seat1/User/Holder/Name") != null), "own seat not taken");
                    // The credit before any shot, so a drop proves that a shot reached the server.
                    double credit = Player.FishScenes.FishServer.GetCredit("P10001");
                    // Shots of 10 of the goal of 1,000.
                    Assert.True(app.WaitFor(() =>
                    {
                        // Presses the mouse button on every 20th frame and keeps firing until the
                        // credit drops.
                        if (Time.frameCount % 20 == 0) UnityEngine.StandIn.Engine.PressKey(KeyCode.Mouse0);
                        return Player.FishScenes.FishServer.GetCredit("P10001") < credit;
                    }), "no shot");
                    app.Do("key Escape");
                    Assert.True(app.WaitForScene("_newAppLobbyMobile"), "scene is " + app.SceneName);
                    Assert.True(app.WaitFor(() => !app.IsShown("PopupParent(Clone)/LoadingPanel")), "lobby still loading");
                    app.Do("click BtnFilterTournament");
                    Assert.True(app.WaitFor(() => app.TilePath("Fish Tournament") != null, 5f), string.Join(",", app.ShownTiles()));
                    string tile = app.TilePath("Fish Tournament");
                    // Any non-zero percentage passes, because the number of shots fired before the
                    // check is not fixed.
                    Assert.True(app.WaitFor(() => app.TextOf(tile + "/Container/Info/TileInfo/TxtTourProgress") is string p && p.EndsWith("%") && p != "0%"), "progress " + app.TextOf(tile + "/Container/Info/TileInfo/TxtTourProgress"));
                }
            }
            finally { Stop(); Player.FishScenes.StopServers(); }
        }

        [Fact]
        public void ResultPopupTellsTheRank()
        {
            try
            {
                using (AppSession app = InLobby())
                {
                    OpenTile(app, "BtnFilterTournament", "Slot Tournament", Player.TournamentScenes.TournamentGameId, Player.TournamentScenes.TournamentScene);
                    // The join button becomes interactable once the rooms are listed.
                    Assert.True(app.WaitFor(() => Clickable("btnJoinRoom")), "no rooms listed");
                    app.Do("click btnJoinRoom");
                    Assert.True(app.WaitForScene(Player.SlotScenes.Room7300Scene), "scene is " + app.SceneName);
                    // The player joins and leaves without spinning, so their score stays below the
                    // bots' scores.
                    WaitInRoom7300(app);
                    app.Do("click HomeButton");
                    Assert.True(app.WaitForScene("_newAppLobbyMobile"), "scene is " + app.SceneName);
                    // The session ends with the player behind the bots: the next visit tells the rank.
                    Server.CloseCurrentSession();
                    OpenTile(app, "BtnFilterTournament", "Slot Tournament", Player.TournamentScenes.TournamentGameId, Player.TournamentScenes.TournamentScene);
                    Assert.True(app.WaitFor(() => app.TextOf("txtRankLose01") == "So close!"), "result shows " + app.TextOf("txtRankLose01"));
                    Assert.Matches(@"^You finished number \d+$", app.TextOf("txtRankLose02"));
                    // The thumbnails saved on the first visit load from their files.
                    Assert.True(app.WaitFor(() => UnityEngine.StandIn.Engine.FindAll("imgThumbnail").Where(i => UnityEngine.StandIn.Engine.PathOf(i).StartsWith("Tournament/Landing/")).ToList() is var t
                        && t.Count > 0 && t.All(i => i.GetComponent<RawImage>().texture != null)), "a saved thumbnail did not load");
                }
            }
            finally { Stop(); }
        }

        [Fact]
        public void TtmSecondRoomJoinsAndItsG2SpinsCount()
        {
            try
            {
                using (AppSession app = InLobby(true))
                {
                    // The third room type plays Buffalo (G2, room 5000).
                    Assert.Equal("5000", Server.State.RoomGames[2]);
                    OpenTile(app, "BtnFilterTournament", "TTM Tournament", Player.TournamentScenes.TTMTournamentGameId, Player.TournamentScenes.TTMTournamentScene);
                    // The landing opens on the challenger room.
                    Assert.True(app.WaitFor(() => Clickable("BtnJoinCHALLENGER") && !WelroRio.BaseTournamentViewPrototype.HasActiveTransition(WelroRio.TrackableType.LANDING_CURRENT_MATCHDETAIL)), "rooms not shown");
                    // A room's leaderboard page swaps the top bar's home button for back; back returns to the rooms. Its
                    // leader's score, above the int range, shows whole.
                    GameServer.Tournament.TournamentState.Entry leader = Server.State.CurrentOrNext().Rooms.First(r => r.Type == 2).Entries[0];
                    // 3,000,000,000 is above int.MaxValue (2,147,483,647), so the board must show
                    // a 64-bit score in full.
                    leader.BaseScore = 3000000000;
                    leader.IsBot = false;
                    app.Do("click BtnSpecCHALLENGER");
                    Assert.True(app.WaitFor(() => Clickable("btnBack") && app.TextOf("BoardCHALLENGER/playerListScrollRect/Content/CurrentLeaderboardViewPlayerRank(Clone)/parent-rank/txtRank") == "1st"), "no leaderboard page");
                    // The score is shown with thousands separators.
                    Assert.True(app.WaitFor(() => app.TextOf("BoardCHALLENGER/playerListScrollRect/Content/CurrentLeaderboardViewPlayerRank(Clone)/parent-details/txtAmount") == "3,000,000,000"), app.TextOf("BoardCHALLENGER/playerListScrollRect/Content/CurrentLeaderboardViewPlayerRank(Clone)/parent-details/txtAmount"));
                    app.Do("click btnBack");
                    // Back again means the home button is clickable and the landing transition has
                    // finished.
                    Assert.True(app.WaitFor(() => Clickable("btnHome") && !WelroRio.BaseTournamentViewPrototype.HasActiveTransition(WelroRio.TrackableType.LANDING_CURRENT)), "not back");
                    app.Do("click BtnRoomEXPERT");
                    Assert.True(app.WaitFor(() => Clickable("BtnJoinEXPERT")), "room not shown");
                    app.Do("click BtnJoinEXPERT");
                    Assert.True(app.WaitForScene(Player.SlotScenesG2.Room5000Scene), "scene is " + app.SceneName);
                    // Type 3 is the room type whose game index 2 showed as 5000.
                    Assert.Equal(3, Server.State.Players["P10001"].JoinedRoom.Type);
                    Assert.True(app.WaitFor(() => app.IsShown("PlayController/SpinButton"), 10f), "the room did not get ready");
                    // A fixed 1-second pause after the spin button appears, before ForceNext is
                    // set.
                    app.WaitFor(() => false, 1f);
                    // The same line-win grid the room 3000 tests use.
                    Player.SlotScenes.SlotServer.ForceNext = new[] { new[] { 7, 6, 8, 9 }, new[] { 8, 6, 9, 10 }, new[] { 9, 6, 10, 7 }, new[] { 10, 9, 7, 8 }, new[] { 7, 8, 9, 10 }, new[] { 8, 9, 10, 7 } };
                    app.Do("click PlayController/SpinButton");
                    // The entry's SpinBalance reaches 99 and its base score rises once the server
                    // has counted the G2 spin.
                    Assert.True(app.WaitFor(() => EntryOf("P10001").SpinBalance == 99 && EntryOf("P10001").BaseScore > 0), "spin not counted");
                }
            }
            finally { Stop(); }
        }
    }
}
