// G2 room 3000, SlotRoom3000FuMan on the P031 server: a spin from the lobby, the free spins to their summary,
// the jackpot pick game's prize and the help pages, played through the room's own code and buttons.
using System.Globalization;
using System.Linq;
using Player;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests.SlotG2
{
    /// <summary>
    /// Each test starts its own session and servers and releases them in a finally block, so a
    /// failed assertion does not leave servers running for the next test.
    /// </summary>
    public class SlotRoom3000Tests
    {
        // grid[reel][row], row 0 = top. Symbols: 1 wild, 2 scatter, 3 bonus, 5 jackpot, the rest plain.
        static readonly int[][] LineWin = { new[] { 7, 6, 8, 9 }, new[] { 8, 6, 9, 10 }, new[] { 9, 6, 10, 7 }, new[] { 10, 9, 7, 8 }, new[] { 7, 8, 9, 10 }, new[] { 8, 9, 10, 7 } };
        /// <summary>
        /// Three scatters (symbol 2) on the first three reels, one row lower on each reel. Together
        /// with FreeSpinCount this opens the free spins in the test below.
        /// </summary>
        static readonly int[][] Scatters = { new[] { 2, 4, 6, 7 }, new[] { 4, 2, 6, 7 }, new[] { 6, 4, 2, 7 }, new[] { 6, 4, 8, 7 }, new[] { 6, 4, 8, 7 }, new[] { 6, 4, 8, 9 } };
        /// <summary>
        /// Three jackpot symbols (5) on the first three reels, set out on the same diagonal as the
        /// scatters. This grid starts the room's jackpot pick game.
        /// </summary>
        static readonly int[][] Jackpots = { new[] { 5, 4, 6, 7 }, new[] { 4, 5, 6, 7 }, new[] { 6, 4, 5, 7 }, new[] { 6, 4, 8, 7 }, new[] { 6, 4, 8, 7 }, new[] { 6, 4, 8, 9 } };
        /// <summary>
        /// Both the start board and the summary board of the free spins use this same button, so
        /// the free spin test clicks it twice.
        /// </summary>
        const string FreeSpinContinue = "PopUp/freeSpinPopUp/Frame/popOutObject/ContinueButton";

        /// <summary>
        /// Parses a shown amount with thousands separators in the invariant culture, so "1,050"
        /// reads as 1050. A null or empty text reads as 0, so a label that is not shown yet
        /// compares as zero rather than throwing. A decimal point or a currency sign makes
        /// long.Parse throw a FormatException.
        /// </summary>
        static long Number(AppSession app, string path)
        {
            string text = app.TextOf(path);
            return string.IsNullOrEmpty(text) ? 0 : long.Parse(text, NumberStyles.AllowThousands, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The leading slash keeps the match exact: Count("Spin") matches ".../Spin" but not
        /// ".../FreeSpin". That lets the free spin test count base spins and free spins apart.
        /// </summary>
        static int Count(string request)
        {
            return SlotScenes.SlotServer.Requests().Count(r => r.EndsWith("/" + request));
        }

        /// <summary>
        /// Enters room 3000 straight from the login scene without the lobby. It returns once the
        /// room shows a total bet of 50 and the spin button, which these tests treat as ready.
        /// Callers must pair it with Close.
        /// </summary>
        static AppSession EnterRoom()
        {
            // Both the first-generation and the G2 slot servers are started, because the room
            // depends on both.
            AppSession app = new AppSession(lobby => { SlotScenes.StartServers(lobby); SlotScenesG2.StartServers(lobby); });
            Assert.True(app.WaitForScene("_newAppLoginMobile"));
            SceneManager.LoadScene(SlotScenesG2.Room3000Scene);
            Assert.True(app.WaitFor(() => app.TextOf("PlayController/TotalBet") == "50" && app.IsShown("PlayController/SpinButton"), 10f), "the room did not get ready");
            return app;
        }

        /// <summary>
        /// Goes back to the login scene and waits for the room scene to unload before disposing the
        /// session. The wait's result is not checked, so Close still disposes and stops the servers
        /// if the scene stays.
        /// </summary>
        static void Close(AppSession app)
        {
            SceneManager.LoadScene("_newAppLoginMobile");
            app.WaitFor(() => app.SceneName != SlotScenesG2.Room3000Scene, 5f);
            app.Dispose();
            SlotScenes.StopServers();
        }

        /// <summary>
        /// Idle is false when the scene has no SpinManager. Otherwise it needs all three: no spin
        /// running, no result check running, and the spin button shown.
        /// </summary>
        static bool Idle(AppSession app)
        {
            ValbeTia.SlotMachine.SpinManager spinManager = Object.FindObjectOfType<ValbeTia.SlotMachine.SpinManager>();
            return spinManager != null && !spinManager.inSpinning && !spinManager.inChecking && app.IsShown("PlayController/SpinButton");
        }

        [Fact]
        public void SpinFromTheLobbyPaysAndGoesBack()
        {
            AppSession app = new AppSession(lobby => { SlotScenes.StartServers(lobby); SlotScenesG2.StartServers(lobby); });
            try
            {
                app.LogInToLobby();
                app.Do("click BtnFilterSlot");
                // If the tile never appears, the failure message lists the tiles that were shown.
                Assert.True(app.WaitFor(() => app.TilePath(SlotScenesG2.Room3000Title) != null), string.Join(",", app.ShownTiles()));
                // Clicks the tile up to five times, waiting up to 4 seconds after each click. The
                // loop stops as soon as the room scene is loaded.
                for (int i = 0; i < 5 && app.SceneName != SlotScenesG2.Room3000Scene; i++)
                {
                    app.Do("click " + app.TilePath(SlotScenesG2.Room3000Title));
                    app.WaitForScene(SlotScenesG2.Room3000Scene, 4f);
                }
                Assert.True(app.WaitFor(() => app.TextOf("PlayController/TotalBet") == "50" && app.IsShown("PlayController/SpinButton"), 10f), "the room did not get ready");
                // The lobby login starts the player with a balance of 1000.
                Assert.Equal(1000, Number(app, "TopBar/balanceText"));

                // ForceNext fixes the reels of the next spin, so the server's result is known in
                // advance.
                SlotScenes.SlotServer.ForceNext = LineWin;
                app.Do("click PlayController/SpinButton");
                // The expected win comes from the server's own evaluation of the same grid, so the
                // test does not hard-code a pay table. It must be positive for the test to prove a
                // paying spin.
                long win = SlotScenes.SlotServer.Room("3000").Evaluate(LineWin, 1, 50, 1).LineWin;
                Assert.True(win > 0);
                Assert.True(app.WaitFor(() => Number(app, "PlayController/TotalWin") == win, 15f), "win shown: " + app.TextOf("PlayController/TotalWin"));
                // The balance is the start minus the bet of 50 plus the win. A win of 20, for
                // example, gives 970.
                Assert.True(app.WaitFor(() => Number(app, "TopBar/balanceText") == 1000 - 50 + win, 5f), "balance " + app.TextOf("TopBar/balanceText"));
                // The lobby's game login named the room's server (P031): the spin went there.
                Assert.Equal(1, SlotScenes.SlotServer.Requests().Count(r => r.EndsWith("/p031/Spin")));

                // Escape leaves the room for the lobby.
                app.Do("key Escape");
                Assert.True(app.WaitForScene("_newAppLobbyMobile"), "lobby not reached, scene is " + app.SceneName);
                // The lobby shows the wallet with two decimals. A balance of 970, for example,
                // reads "MYR 970.00".
                Assert.True(app.WaitFor(() => app.TextOf("txtPlayerWallets") == "MYR " + (1000 - 50 + win).ToString("N2", CultureInfo.InvariantCulture)), app.TextOf("txtPlayerWallets"));
            }
            finally
            {
                // Cleanup runs even on failure, so later tests start with their own servers.
                app.Dispose();
                SlotScenes.StopServers();
            }
        }

        [Fact]
        public void FreeSpinsRunToTheirSummary()
        {
            AppSession app = EnterRoom();
            try
            {
                // Tells the room's server to award two free spins when the scatters land.
                SlotScenes.SlotServer.Room("3000").FreeSpinCount = 2;
                SlotScenes.SlotServer.ForceNext = Scatters;
                app.Do("click PlayController/SpinButton");
                // The SpinManager is found once here; the waits below read its flags as they
                // change.
                ValbeTia.SlotMachine.SpinManager spinManager = Object.FindObjectOfType<ValbeTia.SlotMachine.SpinManager>();
                Assert.True(app.WaitFor(() => spinManager.enterFreeSpinMode, 40f), "no free spin pop-up");
                // The predicate never holds, so this is a fixed 2-second pause that lets the
                // pop-up fill in its texts.
                app.WaitFor(() => false, 2f);
                // The start board counts the spins won.
                Assert.Equal("2", UnityEngine.StandIn.Engine.Find("PopUp/freeSpinPopUp/Frame/popOutObject/titleFreeSpinNumber").GetComponent<tk2dTextMesh>().text);
                // The balance taken before the free spins start, so the later difference is only
                // what they paid.
                long start = Number(app, "TopBar/balanceText");
                // The first click starts the free spins.
                app.Do("click " + FreeSpinContinue);
                Assert.True(app.WaitFor(() => spinManager.exitFreeSpinMode, 60f), "the free spins did not end");
                // One FreeSpin request per awarded spin.
                Assert.Equal(2, Count("FreeSpin"));
                // The summary board shows the round's win: what the free spins paid.
                tk2dTextMesh summary = UnityEngine.StandIn.Engine.Find("PopUp/freeSpinPopUp/Frame/popOutObject/freeSpinWinAmount").GetComponent<tk2dTextMesh>();
                Assert.True(app.WaitFor(() => !string.IsNullOrEmpty(summary.text), 10f), "no summary");
                // The summary is parsed like Number. If start is 950 and the summary reads
                // "1,200", the balance must reach 2,150.
                Assert.True(app.WaitFor(() => Number(app, "TopBar/balanceText") - start == long.Parse(summary.text, NumberStyles.AllowThousands, CultureInfo.InvariantCulture), 5f),
                    "summary " + summary.text + ", paid " + (Number(app, "TopBar/balanceText") - start));
                // The second click closes the summary board.
                app.Do("click " + FreeSpinContinue);
                // The base game is back only when the room is idle and free spin mode is off.
                Assert.True(app.WaitFor(() => Idle(app) && !spinManager.enterFreeSpinMode, 15f), "the base game did not come back");
                // Back in the base game a spin takes its bet again.
                long balance = Number(app, "TopBar/balanceText");
                // The expected win is taken before ForceNext is used by the spin.
                long win = SlotScenes.SlotServer.Room("3000").Evaluate(LineWin, 1, 50, 1).LineWin;
                SlotScenes.SlotServer.ForceNext = LineWin;
                app.Do("click PlayController/SpinButton");
                // Two Spin requests: the spin that started the free spins and this one. The
                // FreeSpin requests are not counted (see Count).
                Assert.True(app.WaitFor(() => Count("Spin") == 2 && Idle(app), 15f), "no base spin");
                // Checked only after Idle holds, so the balance has settled.
                Assert.Equal(balance - 50 + win, Number(app, "TopBar/balanceText"));
            }
            finally { Close(app); }
        }

        [Fact]
        public void JackpotGameShowsItsPrize()
        {
            AppSession app = EnterRoom();
            try
            {
                SlotScenes.SlotServer.ForceNext = Jackpots;
                app.Do("click PlayController/SpinButton");
                // The jackpot mode flag belongs to the room's own SlotRoom3000FuMan component, not
                // to the SpinManager.
                Assert.True(app.WaitFor(() => Object.FindObjectOfType<ValbeTia.SlotMachine.SlotRoom3000FuMan>().inJackpotMode, 15f), "no jackpot game");
                // The game opens the help at its page while it plays.
                Assert.True(app.IsShown("Help/page8"));
                // Clicks pieces 1 to 12 in order with a half-second gap, and stops early once the
                // room is idle because the game has ended.
                for (int i = 1; i <= 12 && !Idle(app); i++)
                {
                    app.Do("click JackpotGame/Board/piece" + i);
                    app.WaitFor(() => false, 0.5f);
                }
                // Three matching pieces end the game; the play bar shows the prize, which the balance holds.
                Assert.True(app.WaitFor(() => Idle(app), 30f), "the jackpot game did not end");
                // The trigger spin also pays its own line win, so it is part of the expected
                // balance.
                long lineWin = SlotScenes.SlotServer.Room("3000").Evaluate(Jackpots, 1, 50, 1).LineWin;
                long prize = Number(app, "PlayController/TotalWin");
                Assert.True(prize >= 500, "prize shown: " + prize);
                // The balance here starts from 100000: minus the trigger spin's bet of 50, plus
                // its line win and the prize.
                Assert.Equal(100000 - 50 + lineWin + prize, Number(app, "TopBar/balanceText"));
            }
            finally { Close(app); }
        }

        [Fact]
        public void RoomsOpenWithoutExceptions()
        {
            AppSession app = new AppSession(lobby => { SlotScenes.StartServers(lobby); SlotScenesG2.StartServers(lobby); });
            int exceptions = 0;
            // Counts only entries logged as exceptions; errors and warnings are ignored.
            Application.LogCallback count = (message, stack, type) => { if (type == LogType.Exception) exceptions++; };
            Application.logMessageReceived += count;
            // The brand build keeps the code's logging off: exceptions are reported only with it on.
            bool logging = Debug.unityLogger.logEnabled;
            Debug.unityLogger.logEnabled = true;
            try
            {
                Assert.True(app.WaitForScene("_newAppLoginMobile"));
                // Entering hands each room's language to its jackpot game and help pages.
                foreach (string scene in new[] { SlotScenesG2.Room5000Scene, SlotScenesG2.Room3000Scene })
                {
                    SceneManager.LoadScene(scene);
                    // Any non-empty total bet is accepted here, since the two rooms are not
                    // checked against one value.
                    Assert.True(app.WaitFor(() => app.SceneName == scene && !string.IsNullOrEmpty(app.TextOf("PlayController/TotalBet")) && app.IsShown("PlayController/SpinButton"), 10f), scene + " did not get ready");
                }
                // Counts exceptions from both room loads together.
                Assert.Equal(0, exceptions);
            }
            finally
            {
                // Restored before Close, so the scene change in Close is logged as it normally is.
                Debug.unityLogger.logEnabled = logging;
                Application.logMessageReceived -= count;
                Close(app);
            }
        }

        [Fact]
        public void HelpPagesOpenTurnAndClose()
        {
            AppSession app = EnterRoom();
            try
            {
                // The Help panel rests at y 3.5 while it is closed.
                Transform help = GameObject.Find("Help").transform;
                Assert.Equal(3.5f, help.localPosition.y);
                app.Do("click TopBar/helpButton");
                // Opening moves the panel to about y -0.1 over several frames, so the check allows
                // a tolerance of 0.01.
                Assert.True(app.WaitFor(() => Mathf.Abs(help.localPosition.y + 0.1f) < 0.01f, 5f), "help not open: " + help.localPosition.y);
                Assert.True(app.IsShown("Help/page1"));
                app.Do("click Help/nextButton");
                // Next hides the page that was shown and shows the one after it.
                Assert.True(app.IsShown("Help/page2") && !app.IsShown("Help/page1"));
                app.Do("click Help/previousButton");
                // Two clicks of previous from page 2 go to page 1, then wrap round to page 8, the
                // last page.
                app.Do("click Help/previousButton");
                Assert.True(app.IsShown("Help/page8"));
                app.Do("click Help/closeButton");
                // Closing moves the panel back to its resting height of 3.5.
                Assert.True(app.WaitFor(() => Mathf.Abs(help.localPosition.y - 3.5f) < 0.01f, 5f), "help not closed");
            }
            finally { Close(app); }
        }
    }
}
