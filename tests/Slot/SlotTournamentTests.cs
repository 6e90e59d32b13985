// G3 in-game tournament: a G3 room joined from the lobby's TTM tournament (its manager alive) shows the
// tournament's leaderboard, fed by the manager's leaderboard polls: rows, own rank, players, time left; a win played in
// the room reaches the player's row. The room opens with no exception line; a jackpot fight left open over the
// session's close ends in the result panel.
using Player;
using ValbeTia.SlotMachine.UnityUI;
using Xunit;

namespace Tests.Slot
{
    public class SlotTournamentTests
    {
        const string Board = "TournamentLeaderboard/";

        [Fact]
        public void RoomJoinedFromTheTournamentShowsItsLeaderboard()
        {
            try
            {
                using (AppSession app = new AppSession(lobby => { SlotScenes.StartServers(lobby); TournamentScenes.StartServers(lobby); }))
                {
                    // The shown room (challenger) plays room 4400.
                    SlotMachineController slot = JoinChallengerRoom(app);
                    Assert.True(slot.GetTournamentHandler.TournamentEnabled);
                    Assert.Matches(@"^\d+/30$", app.TextOf(Board + "PlayerCount"));
                    Assert.Matches(@"^0\d:\d\d$", app.TextOf(Board + "TimeLeft"));

                    // Three 4s on line 1 win; the next poll shows the win as the player's score.
                    SlotScenes.SlotServer.ForceNext = new[] { new[] { 5, 4, 6 }, new[] { 6, 4, 7 }, new[] { 7, 4, 8 }, new[] { 8, 9, 10 }, new[] { 9, 10, 5 } };
                    app.Do("click startSpinButton");
                    Assert.True(app.WaitFor(() => PlayerRowCoins(app) > 0), "score not shown: " + PlayerRowCoins(app));
                }
            }
            finally
            {
                TournamentScenes.StopServers();
                SlotScenes.StopServers();
            }
        }

        // The TTM tournament's challenger room (4400) joined from the lobby, idle with its leaderboard.
        static SlotMachineController JoinChallengerRoom(AppSession app)
        {
            app.LogInToLobby();
            app.Do("click BtnFilterTournament");
            Assert.True(app.WaitFor(() => app.ShownTiles().Contains("TTM Tournament"), 5f), string.Join(",", app.ShownTiles()));
            app.Do("click \"TTM Tournament\"");
            if (!app.WaitForScene(TournamentScenes.TTMTournamentScene, 5f))
                app.Do("click \"TTM Tournament\"");
            Assert.True(app.WaitForScene(TournamentScenes.TTMTournamentScene), "scene is " + app.SceneName);
            Assert.True(app.WaitFor(() => UnityEngine.StandIn.Engine.Find("BtnJoinCHALLENGER").GetComponent<UnityEngine.UI.Button>().interactable), "join not offered");
            app.Do("click BtnJoinCHALLENGER");
            Assert.True(app.WaitForScene(SlotScenes.Room4400Scene), "scene is " + app.SceneName);
            SlotMachineController slot = UnityEngine.StandIn.Engine.Find(SlotScenes.Room4400Scene).GetComponent<SlotMachineController>();
            Assert.True(app.WaitFor(() => slot.CurrentState == SlotMachineController.SlotMachineState.Idle && !string.IsNullOrEmpty(app.TextOf(Board + "Rank"))), "no leaderboard");
            return slot;
        }

        // The log's lines while the action runs, with the code's logging on (the brand build turns it off at the start).
        static System.Collections.Generic.List<string> Logged(System.Action action)
        {
            var lines = new System.Collections.Generic.List<string>();
            UnityEngine.Application.LogCallback log = (message, stack, type) => lines.Add(type + " " + message);
            UnityEngine.Application.logMessageReceived += log;
            UnityEngine.Debug.unityLogger.logEnabled = true;
            try { action(); }
            finally { UnityEngine.Application.logMessageReceived -= log; }
            return lines;
        }

        [Fact]
        public void RoomOpensWithoutAnException()
        {
            try
            {
                using (AppSession app = new AppSession(lobby => { SlotScenes.StartServers(lobby); TournamentScenes.StartServers(lobby); }))
                {
                    Assert.True(app.WaitForScene("_newAppLoginMobile"));
                    var lines = Logged(() => { JoinChallengerRoom(app); app.WaitFor(() => false, 1f); });
                    Assert.DoesNotContain(lines, l => l.StartsWith("Exception"));
                }
            }
            finally
            {
                TournamentScenes.StopServers();
                SlotScenes.StopServers();
            }
        }

        [Fact]
        public void JackpotFightOpenAtTheCloseEndsInTheResultPanel()
        {
            try
            {
                using (AppSession app = new AppSession(lobby => { SlotScenes.StartServers(lobby); TournamentScenes.StartServers(lobby); }))
                {
                    Assert.True(app.WaitForScene("_newAppLoginMobile"));
                    var lines = Logged(() =>
                    {
                        JoinChallengerRoom(app);
                        app.WaitFor(() => false, 2.5f);
                        // Jackpot symbols (11) on reels 1 to 3 open the jackpot fight; the session closes while it is open.
                        SlotScenes.SlotServer.ForceNext = new[] { new[] { 11, 5, 6 }, new[] { 11, 6, 7 }, new[] { 11, 7, 8 }, new[] { 8, 9, 10 }, new[] { 9, 10, 5 } };
                        app.Do("click startSpinButton");
                        Assert.True(app.WaitFor(() => app.IsShown("WomanButton")), "no jackpot fight");
                        TournamentScenes.Server.CloseCurrentSession();
                        app.WaitFor(() => false, 12f);
                    });
                    Assert.Contains(lines, l => l.Contains("OnTournamentTimeOut"));
                    for (int hits = 0; hits < 4 && !app.IsShown("MiniReveals/MiniReveal3"); hits++)
                    {
                        string enemy = hits % 2 == 0 ? "WomanButton" : "ManButton";
                        Assert.True(app.WaitFor(() => app.IsShown(enemy)), "no " + enemy);
                        app.Do("click " + enemy);
                        app.WaitFor(() => !app.IsShown(enemy), 5f);
                    }
                    Assert.True(app.WaitFor(() => app.IsShown("JackpotWin/JackpotCollectButton")), "no jackpot win");
                    app.Do("click JackpotCollectButton");
                    Assert.True(app.WaitFor(() => app.IsShown("ResultPanel/ResultConfirmButton")), "no result panel");
                    app.Do("click ResultConfirmButton");
                    Assert.True(app.WaitForScene("_newAppLobbyMobile"), "scene is " + app.SceneName);
                }
            }
            finally
            {
                TournamentScenes.StopServers();
                SlotScenes.StopServers();
            }
        }

        // The score on the player's own row (the row named with the account's display name).
        static long PlayerRowCoins(AppSession app)
        {
            foreach (ValbeTia.Utils.UI.ContentSectionItem row in UnityEngine.StandIn.Engine.Find(Board + "Container/Items").GetComponentsInChildren<ValbeTia.Utils.UI.ContentSectionItem>())
            {
                if (row.GetPropertiesComponent("Name").GetComponent<UnityEngine.UI.Text>().text == "Demo")
                    return long.Parse(row.GetPropertiesComponent("Coins").GetComponent<UnityEngine.UI.Text>().text);
            }
            return -1;
        }
    }
}
