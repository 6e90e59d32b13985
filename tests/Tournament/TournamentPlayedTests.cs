// Tournaments after joining: the grand tournament's start opens its room, which plays with its in-room
// leaderboard; after a session closes, the Slot Tournament shows the player's result popup, the history row of the
// session played and the session's card; a TTM room shows the result panel at its time-out; a TTM visit after a
// closed session lists that session and joins a room again; a losing player's result panel shows only the lost lines.
using System;
using BriveMex;
using BriveMex.Tournament;
using Player;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine.UnityUI;
using Xunit;

namespace Tests.Tournament
{
    public class TournamentPlayedTests
    {
        const string Board = "TournamentLeaderboard/";
        // Three 4s on line 1 at a room's first bet win.
        static readonly int[][] WinningReels = { new[] { 5, 4, 6 }, new[] { 6, 4, 7 }, new[] { 7, 4, 8 }, new[] { 8, 9, 10 }, new[] { 9, 10, 5 } };

        static GameServer.Tournament.TournamentServer Server { get { return TournamentScenes.Server; } }

        // The lobby with the tournaments and the slot rooms their rooms play; the lobby fetches its first game (room
        // 7300, the game of each tournament's first room) by itself.
        static AppSession InLobby()
        {
            AppSession app = new AppSession(lobby =>
            {
                SlotScenes.StartServers(lobby);
                TournamentScenes.StartServers(lobby);
                LobbyFeatures.StartServers(lobby);
            });
            app.LogInToLobby();
            Assert.True(app.WaitFor(() => !ValbeTiaGameManager.mStreamedContentManager.GetIsRequiredDownload(RequestType.scene, "7300")), "slot not downloaded");
            return app;
        }

        static void Stop()
        {
            TournamentScenes.StopServers();
            SlotScenes.StopServers();
        }

        static bool Interactable(string name)
        {
            GameObject go = UnityEngine.StandIn.Engine.Find(name);
            return go != null && go.GetComponent<Button>().IsInteractable();
        }

        // Opens a tournament from its lobby tile (the first click fetches the scene bundle when it is not here), once the
        // lobby's loading screen is gone (it covers the lobby until the game list is in).
        static void OpenFromTile(AppSession app, string title, string scene)
        {
            Assert.True(app.WaitFor(() => !app.IsShown("PopupParent(Clone)/LoadingPanel")), "lobby still loading");
            app.Do("click BtnFilterTournament");
            Assert.True(app.WaitFor(() => app.ShownTiles().Contains(title)), string.Join(",", app.ShownTiles()));
            app.Do("click \"" + title + "\"");
            if (!app.WaitForScene(scene, 5f)) app.Do("click \"" + title + "\"");
            Assert.True(app.WaitForScene(scene), "scene is " + app.SceneName);
        }

        // The room's slot machine, once it is idle with the in-room leaderboard shown.
        static SlotMachineController EnteredRoom(AppSession app, string scene)
        {
            Assert.True(app.WaitForScene(scene), "scene is " + app.SceneName);
            SlotMachineController slot = UnityEngine.StandIn.Engine.Find(scene).GetComponent<SlotMachineController>();
            Assert.True(app.WaitFor(() => slot.CurrentState == SlotMachineController.SlotMachineState.Idle && !string.IsNullOrEmpty(app.TextOf(Board + "Rank"))), "no leaderboard");
            return slot;
        }

        // The score on the in-room leaderboard row of this name, or -1.
        static long RowCoins(string name)
        {
            GameObject items = UnityEngine.StandIn.Engine.Find(Board + "Container/Items");
            if (items == null) return -1;
            foreach (ValbeTia.Utils.UI.ContentSectionItem row in items.GetComponentsInChildren<ValbeTia.Utils.UI.ContentSectionItem>())
            {
                if (row.GetPropertiesComponent("Name").GetComponent<Text>().text == name)
                    return long.Parse(row.GetPropertiesComponent("Coins").GetComponent<Text>().text);
            }
            return -1;
        }

        [Fact]
        public void GrandRoomPlaysWithItsLeaderboard()
        {
            try
            {
                using (AppSession app = InLobby())
                {
                    OpenFromTile(app, "Grand Tournament", TournamentScenes.GrandTournamentScene);
                    Assert.True(app.WaitFor(() => app.TextOf("txtRemainingTicket") == "5"), "not logged in");
                    app.Do("click btnRegister");
                    app.Do("type inputRegister AceOne");
                    app.Do("click btnConfirmRegister");
                    Assert.True(app.WaitFor(() => Interactable("btnOKRegister")), "not registered");
                    app.Do("click btnOKRegister");
                    Assert.True(app.WaitFor(() => Interactable("btnStart")), "start not offered");
                    app.Do("click btnStart");

                    // The grand session's first room plays room 7300; a win reaches the player's row at the next poll.
                    SlotMachineController slot = EnteredRoom(app, SlotScenes.Room7300Scene);
                    Assert.True(slot.GetTournamentHandler.TournamentEnabled);
                    Assert.Equal(ValbeTia.SlotMachine.UnityUI.Tournament.TournamentType.Grand, slot.GetTournamentHandler.TournamentDataInterface.CurrentTournamentType);
                    // The rows' avatars that the tournament server names download (a failed one stays null in the cache).
                    const System.Reflection.BindingFlags Private = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
                    object pics = typeof(ValbeTia.SlotMachine.UnityUI.Tournament.TournamentLeaderboardController).GetField("profilePicDownloadHandler", Private).GetValue(UnityEngine.Object.FindObjectOfType<ValbeTia.SlotMachine.UnityUI.Tournament.TournamentLeaderboardController>());
                    var avatars = (System.Collections.Generic.Dictionary<string, Texture>)pics.GetType().GetField("textureDictionary", Private).GetValue(pics);
                    Assert.True(app.WaitFor(() => avatars.Count > 0 && System.Linq.Enumerable.All(avatars.Values, t => t != null)), "an avatar did not download");
                    SlotScenes.SlotServer.ForceNext = WinningReels;
                    app.Do("click startSpinButton");
                    Assert.True(app.WaitFor(() => RowCoins("AceOne") > 0), "score not shown: " + RowCoins("AceOne"));
                }
            }
            finally { Stop(); }
        }

        [Fact]
        public void AfterTheSessionTheResultHistoryAndCardShow()
        {
            try
            {
                // The lobby's language table gives the popup's lines.
                using (AppSession app = InLobby())
                {
                    OpenFromTile(app, "Slot Tournament", TournamentScenes.TournamentScene);
                    Assert.True(app.WaitFor(() => Interactable("btnJoinRoom")), "no rooms listed");
                    app.Do("click btnJoinRoom");
                    Assert.True(app.WaitForScene(SlotScenes.Room7300Scene), "scene is " + app.SceneName);
                    SlotMachineController slot = UnityEngine.StandIn.Engine.Find(SlotScenes.Room7300Scene).GetComponent<SlotMachineController>();
                    Assert.True(app.WaitFor(() => slot.CurrentState == SlotMachineController.SlotMachineState.Idle), "room not entered");
                    app.WaitFor(() => false, 2.5f);
                    SlotScenes.SlotServer.ForceNext = WinningReels;
                    app.Do("click startSpinButton");
                    Assert.True(app.WaitFor(() => app.TextOf("NormalPlayBar/BetInfo/WinAmount") == "9"), "spin not played: " + app.TextOf("NormalPlayBar/BetInfo/WinAmount") + " " + app.TextOf("NormalPlayBar/BetInfo/Message"));
                    app.Do("click HomeButton");
                    Assert.True(app.WaitForScene("_newAppLobbyMobile"), "scene is " + app.SceneName);

                    // Back in the tournament after the close: the result popup with the player's rank.
                    Server.CloseCurrentSession();
                    OpenFromTile(app, "Slot Tournament", TournamentScenes.TournamentScene);
                    int rank = Server.State.RankOf(Server.State.Sessions[0].Rooms.Find(r => r.GameId == "7300"), "P10001");
                    Assert.True(app.WaitFor(() => app.TextOf("txtRankLose02") == "You finished number " + rank || app.TextOf("txtRankWin") == "Congratulations! You are number " + rank),
                        app.TextOf("txtRankLose02") + " / " + app.TextOf("txtRankWin"));

                    // The history lists the session played, with the player's score, on the first row's stripe.
                    app.Do("click BtnHistory");
                    Assert.True(app.WaitFor(() => app.TextOf("HistoryRow(Clone)/Data/Score") == "9"), "history shows " + app.TextOf("HistoryRow(Clone)/Data/Score"));
                    Assert.Equal(0f, UnityEngine.StandIn.Engine.Find("HistoryRow(Clone)/bgLight").GetComponent<CanvasRenderer>().GetAlpha());

                    // The closed session's card opens its leaderboard.
                    Assert.StartsWith("clicked", Player.Commands.Execute("click PreviousTournamentDetail(Clone)"));
                    Assert.True(app.WaitFor(() => TournamentGameManager.Instance.mCurrentTournamentPage == TournamentPage.previousLeaderboard), "leaderboard not opened");
                }
            }
            finally { Stop(); }
        }

        [Fact]
        public void TtmRoomShowsTheResultAtTimeOut()
        {
            try
            {
                using (AppSession app = InLobby())
                {
                    OpenFromTile(app, "TTM Tournament", TournamentScenes.TTMTournamentScene);
                    Assert.True(app.WaitFor(() => Interactable("BtnJoinCHALLENGER")), "join not offered");
                    app.Do("click BtnJoinCHALLENGER");
                    EnteredRoom(app, SlotScenes.Room4400Scene);

                    // A big win puts the player first; at the close the room's poll times out and the result panel shows
                    // the rank and the prize from the result the manager fetches.
                    GameServer.Tournament.TournamentState.Room room = Server.State.Players["P10001"].JoinedRoom;
                    Server.AddSpin("P10001", "Demo", room.GameId, 1, 1000000);
                    long prize = Server.State.Prize(room.Type, 1, room.Entries.Count);
                    Server.CloseCurrentSession();
                    Assert.True(app.WaitFor(() => app.TextOf("ResultPanel/Won/wonTextSection1") == "Congratulations! You are number 1"), "result not shown: " + app.TextOf("ResultPanel/Won/wonTextSection1"));
                    Assert.Equal(prize.ToString(), app.TextOf("ResultPanel/Won/Prize"));
                    Assert.Equal("Demo", app.TextOf("ResultPanel/PlayerName"));
                    app.Do("click ResultConfirmButton");
                    Assert.True(app.WaitForScene("_newAppLobbyMobile"), "scene is " + app.SceneName);
                }
            }
            finally { Stop(); }
        }

        [Fact]
        public void TtmRoomShowsALoserOnlyTheLostLines()
        {
            try
            {
                using (AppSession app = InLobby())
                {
                    OpenFromTile(app, "TTM Tournament", TournamentScenes.TTMTournamentScene);
                    Assert.True(app.WaitFor(() => Interactable("BtnJoinCHALLENGER")), "join not offered");
                    app.Do("click BtnJoinCHALLENGER");
                    EnteredRoom(app, SlotScenes.Room4400Scene);
                    // The player, with no score, ends behind the prize ranks.
                    Server.CloseCurrentSession();
                    Assert.True(app.WaitFor(() => app.TextOf("ResultPanel/Lost/loseTextSection1") == "So close!"), "result not shown");
                    Assert.Matches(@"^You finished number \d+$", app.TextOf("ResultPanel/Lost/loseTextSection2"));
                    Assert.False(app.IsShown("ResultPanel/Won"));
                }
            }
            finally { Stop(); }
        }

        [Fact]
        public void TtmVisitAfterAClosedSessionListsItAndJoins()
        {
            try
            {
                using (AppSession app = InLobby())
                {
                    // The session closes and the next one starts at once.
                    Server.State.GapSeconds = 0;
                    Server.CloseCurrentSession();
                    OpenFromTile(app, "TTM Tournament", TournamentScenes.TTMTournamentScene);
                    // The closed session's rooms are listed, each card with its top three.
                    const string Card = "PagePrevious/gamelistScrollRect/Content/previousGameListReference(Clone)/";
                    Assert.True(app.WaitFor(() => app.TextOf(Card + "playerFirst/txtAmountWon") != null && app.TextOf(Card + "playerFirst/txtAmountWon") != "0"), "no previous session");
                    Assert.Equal("1st", app.TextOf(Card + "playerFirst/parent-rank/txtRank"));
                    Assert.NotEqual("-", app.TextOf(Card + "playerThird/txtPlayerName"));
                    Assert.True(app.WaitFor(() => Interactable("BtnJoinCHALLENGER")), "join not offered");
                    app.Do("click BtnJoinCHALLENGER");
                    Assert.True(app.WaitForScene(SlotScenes.Room4400Scene), "scene is " + app.SceneName);
                }
            }
            finally { Stop(); }
        }
    }
}
