// Tournaments: the lobby lists the tournament and its tile polls the session countdown and
// ticket progress; the tournament opens from the lobby, logs in, lists the running session's rooms, shows a room's
// leaderboard and joins a room (its game opens with the ticket the join gave); the spins played in the joined room
// raise the player's score on the room's leaderboard. Rules: a closed session shows the code's
// timeout notice; a player without tickets cannot join.
using System.Collections.Generic;
using System.Reflection;
using BriveMex;
using BriveMex.Game;
using BriveMex.Tournament;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.Tournament
{
    public class TournamentTests
    {
        static GameServer.Tournament.TournamentServer Server { get { return Player.TournamentScenes.Server; } }

        // The lobby with the tournament (and, for joining, the slot rooms its rooms play) on the stand-in servers.
        static AppSession InLobby(bool withSlots = false, System.Action<GameServer.Tournament.TournamentState> before = null)
        {
            AppSession app = new AppSession(lobby =>
            {
                if (withSlots) Player.SlotScenes.StartServers(lobby);
                Player.TournamentScenes.StartServers(lobby);
                Player.LobbyFeatures.StartServers(lobby);
                if (before != null) before(Server.State);
            });
            app.LogInToLobby();
            if (withSlots)
            {
                // A tournament room plays a lobby game that is on this machine. The lobby fetches its first game by itself
                // when none is here; else the first click on the tile fetches its bundle (a click on a fetched one opens it).
                app.Do("click BtnFilterSlot");
                Assert.True(app.WaitFor(() => app.ShownTiles().Contains("Slot 7300"), 5f), string.Join(",", app.ShownTiles()));
                if (!app.WaitFor(() => !ValbeTiaGameManager.mStreamedContentManager.GetIsRequiredDownload(RequestType.scene, "7300"), 5f))
                    app.Do("click \"Slot 7300\"");
                Assert.True(app.WaitFor(() => !ValbeTiaGameManager.mStreamedContentManager.GetIsRequiredDownload(RequestType.scene, "7300")), "slot not downloaded");
            }
            return app;
        }

        static GameServer.Tournament.TournamentState.Player TournamentStatePlayer(AppSession app)
        {
            Assert.True(app.WaitFor(() => Server.State.Players.ContainsKey("P10001")), "tile poll not seen");
            return Server.State.Players["P10001"];
        }

        static void Stop()
        {
            Player.TournamentScenes.StopServers();
            Player.SlotScenes.StopServers();
        }

        // Opens the tournament from its lobby tile (the first click fetches the scene bundle) and waits for its rooms.
        static void OpenTournament(AppSession app)
        {
            app.Do("click BtnFilterTournament");
            Assert.True(app.WaitFor(() => app.ShownTiles().Contains("Slot Tournament"), 5f), string.Join(",", app.ShownTiles()));
            app.Do("click \"Slot Tournament\"");
            Assert.True(app.WaitFor(() => !ValbeTiaGameManager.mStreamedContentManager.GetIsRequiredDownload(RequestType.scene, Player.TournamentScenes.TournamentGameId)), "not downloaded");
            app.Do("click \"Slot Tournament\"");
            Assert.True(app.WaitForScene(Player.TournamentScenes.TournamentScene), "scene is " + app.SceneName);
            Assert.True(app.WaitFor(() => JoinReady()), "no rooms listed");
        }

        // A room's join button takes a click once its buttons' group has faded in.
        static bool JoinReady()
        {
            GameObject join = UnityEngine.StandIn.Engine.Find("btnJoinRoom");
            return join != null && join.GetComponent<Button>().IsInteractable();
        }

        [Fact]
        public void TileCountsDownAndShowsTicketProgress()
        {
            try
            {
                using (AppSession app = InLobby())
                {
                    app.Do("click BtnFilterTournament");
                    Assert.True(app.WaitFor(() => app.TilePath("Slot Tournament") != null, 5f));
                    string tile = app.TilePath("Slot Tournament");
                    GameRoom room = UnityEngine.StandIn.Engine.Find(tile).GetComponent<GameRoom>();
                    GameData data = (GameData)typeof(GameRoom).GetField("gameData", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(room);
                    Assert.Equal(Server.BaseUrl, data.customData.serviceUrl);

                    // The tile's animated content comes from its bundle (thumbnails/at_9001.unity3d) and moves its parts into the tile.
                    Assert.True(app.WaitFor(() => room.GetComponentInChildren<TournamentPrefabGameRoomHandler>() != null), "no tile content");
                    Assert.True(app.WaitFor(() => app.TextOf(tile + "/Container/Info/TileInfo/TxtTourCountdown").Contains(":")), "no countdown");
                    Assert.Matches(@"^(Starts|Ends) in 00:(09|10):\d\d$", app.TextOf(tile + "/Container/Info/TileInfo/TxtTourCountdown"));
                    Assert.Equal("0%", app.TextOf(tile + "/Container/Info/TileInfo/TxtTourProgress"));
                    // The poll's lobby token is the logged-in player's.
                    Assert.True(Server.State.Players.ContainsKey("P10001"));
                    Assert.Contains(Server.RequestLog, r => r.StartsWith("GET /Game/CurrentSessionInfoLite?lsToken="));
                }
            }
            finally { Stop(); }
        }

        [Fact]
        public void OpenAndShowARoomsLeaderboard()
        {
            try
            {
                using (AppSession app = InLobby(true))
                {
                    OpenTournament(app);
                    Assert.Equal("5", app.TextOf("txtRemainingTicket"));
                    Assert.Matches(@"^\d+/50$", app.TextOf("TournamentSessionGameDetail(Clone)/txtTotalPlayers"));

                    // A running room's leaderboard: the bots' names on the podium.
                    app.Do("click btnActiveLeaderboard");
                    Assert.True(app.WaitFor(() => app.TextOf("leaderboardRankFirst/txtName") != "-"), "leaderboard not shown");
                    Assert.Contains(Server.RequestLog, r => r == "POST /Game/GetLeaderboard");
                }
            }
            finally { Stop(); }
        }

        // The won amount on the shown leaderboard row of a player, or null.
        static string LeaderboardWonOf(string name)
        {
            foreach (GameObject go in UnityEngine.StandIn.Engine.AllActiveObjects())
            {
                Transform won = go.transform.parent == null ? null : go.transform.parent.Find("txtWonAmount");
                if (go.name == "txtName" && won != null && go.GetComponent<Text>().text == name) return won.GetComponent<Text>().text;
            }
            return null;
        }

        [Fact]
        public void JoinARoomAndItsSpinsRaiseTheScore()
        {
            try
            {
                using (AppSession app = InLobby(true))
                {
                    // The card's second room plays Slot 4400, fetched from its tile first.
                    app.Do("click \"Slot 4400\"");
                    Assert.True(app.WaitFor(() => !ValbeTiaGameManager.mStreamedContentManager.GetIsRequiredDownload(RequestType.scene, "4400")), "slot not downloaded");
                    // Joining pays the room's two tickets and opens its game with the join's ticket.
                    OpenTournament(app);
                    app.Do("click btnJoinRoom#2");
                    Assert.True(app.WaitForScene(Player.SlotScenes.Room4400Scene), "scene is " + app.SceneName + " " + string.Join(" ", Server.RequestLog.FindAll(r => !r.StartsWith("GET"))));
                    GameServer.Tournament.TournamentState.Player player = Server.State.Players["P10001"];
                    Assert.Equal(3, player.Tickets);
                    Assert.True(Server.State.RankOf(player.JoinedRoom, "P10001") > 0);
                    Assert.Equal(player.JoinedRoom.GameId, ValbeTiaGameManager.Instance.CurrentRunningGameData.gameId);
                    ValbeTia.SlotMachine.UnityUI.SlotMachineController slot = UnityEngine.StandIn.Engine.Find(Player.SlotScenes.Room4400Scene).GetComponent<ValbeTia.SlotMachine.UnityUI.SlotMachineController>();
                    Assert.True(app.WaitFor(() => slot.CurrentState == ValbeTia.SlotMachine.UnityUI.SlotMachineController.SlotMachineState.Idle), "room not entered");
                    app.WaitFor(() => false, 2.5f);
                    // Three 4s on line 1 at the room's first bet (1 x 20 lines) win 9.
                    Player.SlotScenes.SlotServer.ForceNext = new[] { new[] { 5, 4, 6 }, new[] { 6, 4, 7 }, new[] { 7, 4, 8 }, new[] { 8, 9, 10 }, new[] { 9, 10, 5 } };
                    app.Do("click startSpinButton");
                    Assert.True(app.WaitFor(() => app.TextOf("NormalPlayBar/BetInfo/WinAmount") == "9"), "spin not played");
                    app.Do("click HomeButton");
                    Assert.True(app.WaitForScene("_newAppLobbyMobile"), "scene is " + app.SceneName);

                    // The session ends: entering the tournament shows the closed room's leaderboard with the player's score
                    // (the filter once the lobby's loading screen is gone).
                    Server.CloseCurrentSession();
                    Assert.True(app.WaitFor(() => !app.IsShown("PopupParent(Clone)/LoadingPanel")), "lobby still loading");
                    app.Do("click BtnFilterTournament");
                    Assert.True(app.WaitFor(() => app.ShownTiles().Contains("Slot Tournament"), 5f));
                    app.Do("click \"Slot Tournament\"");
                    Assert.True(app.WaitForScene(Player.TournamentScenes.TournamentScene), "scene is " + app.SceneName);
                    Assert.True(app.WaitFor(() => LeaderboardWonOf("Demo") == "9"), "leaderboard shows " + LeaderboardWonOf("Demo"));
                }
            }
            finally { Stop(); }
        }

        [Fact]
        public void GrandTournamentRegistersUnderTheChosenName()
        {
            try
            {
                using (AppSession app = InLobby())
                {
                    app.Do("click BtnFilterTournament");
                    Assert.True(app.WaitFor(() => app.ShownTiles().Contains("Grand Tournament"), 5f));
                    app.Do("click \"Grand Tournament\"");
                    Assert.True(app.WaitFor(() => !ValbeTiaGameManager.mStreamedContentManager.GetIsRequiredDownload(RequestType.scene, Player.TournamentScenes.GrandTournamentGameId)), "not downloaded");
                    app.Do("click \"Grand Tournament\"");
                    Assert.True(app.WaitForScene(Player.TournamentScenes.GrandTournamentScene), "scene is " + app.SceneName);
                    Assert.True(app.WaitFor(() => app.TextOf("txtRemainingTicket") == "5"), "not logged in");

                    app.Do("click btnRegister");
                    app.Do("type inputRegister AceOne");
                    app.Do("click btnConfirmRegister");
                    Assert.True(app.WaitFor(() => Server.RequestLog.Contains("POST /Game/PreRegister")), "no registration");
                    GameServer.Tournament.TournamentState.Player player = Server.State.Players["P10001"];
                    Assert.True(app.WaitFor(() => player.DisplayName == "AceOne"));
                    Assert.Contains(Server.State.CurrentOrNext().Id, player.RegisteredSessions);
                }
            }
            finally { Stop(); }
        }

        [Fact]
        public void TtmTournamentShowsRoomsPrizesAndLeaderboard()
        {
            try
            {
                // 21 players in the challenger room take the prize table's second range (21 to 50), whose prizes are
                // doubled.
                using (AppSession app = InLobby(false, state =>
                {
                    List<GameServer.Tournament.TournamentState.Entry> entries = state.CurrentOrNext().Rooms.Find(r => r.Type == 2).Entries;
                    while (entries.Count < 21) entries.Add(new GameServer.Tournament.TournamentState.Entry { PlayerId = "P2" + entries.Count, Name = "Player" + entries.Count, Avatar = "1" });
                }))
                {
                    app.Do("click BtnFilterTournament");
                    Assert.True(app.WaitFor(() => app.ShownTiles().Contains("TTM Tournament"), 5f));
                    app.Do("click \"TTM Tournament\"");
                    Assert.True(app.WaitFor(() => !ValbeTiaGameManager.mStreamedContentManager.GetIsRequiredDownload(RequestType.scene, Player.TournamentScenes.TTMTournamentGameId)), "not downloaded");
                    app.Do("click \"TTM Tournament\"");
                    Assert.True(app.WaitForScene(Player.TournamentScenes.TTMTournamentScene), "scene is " + app.SceneName);
                    // The V2 resolvers read the running session, its rooms and the shown room's leaderboard.
                    Assert.True(app.WaitFor(() => app.TextOf("RoomBEGINNER/txtPrizeAmountFirst") == "1,000"), app.TextOf("RoomBEGINNER/txtPrizeAmountFirst"));
                    Assert.Matches(@"^\d+/50$", app.TextOf("RoomBEGINNER/txtParticipant"));
                    Assert.True(app.WaitFor(() => app.TextOf("RoomCHALLENGER/txtPrizeAmountFirst") == "6,000"), app.TextOf("RoomCHALLENGER/txtPrizeAmountFirst"));
                    Assert.True(app.WaitFor(() => app.TextOf("RoomCHALLENGER/playerListScrollRect/Content/CurrentGameViewPlayerRank(Clone)/parent-rank/txtRank") == "1st"), "no leaderboard");
                    Assert.NotNull(app.TextOf("upcomingGameSessionReference(Clone)/txtStartTime"));
                }
            }
            finally { Stop(); }
        }

        [Fact]
        public void ClosedSessionShowsTheTimeoutNotice()
        {
            try
            {
                using (AppSession app = InLobby())
                {
                    OpenTournament(app);
                    Server.CloseCurrentSession();
                    app.Do("click btnActiveLeaderboard");
                    Assert.True(app.WaitFor(() => TournamentGameManager.Instance.ErrorStatusCode == 800800), "no closed-session reply");
                    Assert.True(app.WaitFor(() => app.TextOf("PopupDefault/parent/message") != null), "no notice");
                    Assert.Equal(Player.TournamentScenes.TournamentScene, app.SceneName);
                }
            }
            finally { Stop(); }
        }

        [Fact]
        public void NoTicketNoJoin()
        {
            try
            {
                using (AppSession app = InLobby(true))
                {
                    Server.State.StartTickets = 0;
                    // The lobby tile's poll has met the player already.
                    TournamentStatePlayer(app).Tickets = 0;
                    OpenTournament(app);
                    app.Do("click btnJoinRoom");
                    Assert.True(app.WaitFor(() => TournamentGameManager.Instance.ErrorStatusCode == 800703), "join not refused");
                    app.WaitFor(() => false, 1f);
                    Assert.Equal(Player.TournamentScenes.TournamentScene, app.SceneName);
                    Assert.Null(Server.State.Players["P10001"].JoinedRoom);
                }
            }
            finally { Stop(); }
        }
    }
}
