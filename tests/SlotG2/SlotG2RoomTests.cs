// G2 slot room 5000, SlotRoom5000Buffalo on the P051 server: the room's jobs played through its own code and
// buttons, against the slot server stand-in (rows top first, lines from 0).
using System;
using System.Globalization;
using System.Linq;
using Player;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

namespace Tests.SlotG2
{
    public class SlotG2RoomTests
    {
        // grid[reel][row], row 0 = top. Symbols: 1 wild, 2 scatter, 3 bonus, 5 jackpot, the rest plain.
        static readonly int[][] LineWin = { new[] { 7, 6, 8, 9 }, new[] { 8, 6, 9, 10 }, new[] { 9, 6, 10, 7 }, new[] { 10, 9, 7, 8 }, new[] { 7, 8, 9, 10 }, new[] { 8, 9, 10, 7 } };
        static readonly int[][] NoWin = { new[] { 7, 7, 7, 7 }, new[] { 8, 8, 8, 8 }, new[] { 7, 7, 7, 7 }, new[] { 8, 8, 8, 8 }, new[] { 7, 7, 7, 7 }, new[] { 8, 8, 8, 8 } };
        static readonly int[][] Scatters = { new[] { 2, 4, 6, 7 }, new[] { 4, 2, 6, 7 }, new[] { 6, 4, 2, 7 }, new[] { 6, 4, 8, 7 }, new[] { 6, 4, 8, 7 }, new[] { 6, 4, 8, 9 } };
        static readonly int[][] Jackpots = { new[] { 5, 4, 6, 7 }, new[] { 4, 5, 6, 7 }, new[] { 6, 4, 5, 7 }, new[] { 6, 4, 8, 7 }, new[] { 6, 4, 8, 7 }, new[] { 6, 4, 8, 9 } };

        static AppSession EnterRoom()
        {
            AppSession app = new AppSession(lobby => { SlotScenes.StartServers(lobby); SlotScenesG2.StartServers(lobby); });
            Assert.True(app.WaitForScene("_newAppLoginMobile"));
            SceneManager.LoadScene(SlotScenesG2.Room5000Scene);
            Assert.True(app.WaitFor(() => !string.IsNullOrEmpty(app.TextOf("PlayController/TotalBet")) && app.IsShown("PlayController/SpinButton"), 10f), "the room did not get ready");
            return app;
        }

        /// <summary>Leaves the room with the back key (the room's scene unloads) and ends the run.</summary>
        static void Close(AppSession app)
        {
            app.Do("key Escape");
            if (!app.WaitFor(() => app.SceneName != SlotScenesG2.Room5000Scene, 5f))
            {
                // A failed job may have left a pop-up open: the scene is unloaded all the same, so that the room's
                // static event handlers are let go before the next run.
                SceneManager.LoadScene("_newAppLoginMobile");
                app.WaitFor(() => app.SceneName != SlotScenesG2.Room5000Scene, 5f);
            }
            app.Dispose();
            SlotScenes.StopServers();
        }

        static long Number(AppSession app, string path)
        {
            string text = app.TextOf(path);
            return string.IsNullOrEmpty(text) ? 0 : long.Parse(text, NumberStyles.AllowThousands, CultureInfo.InvariantCulture);
        }

        static int Count(string request)
        {
            return SlotScenes.SlotServer.Requests().Count(r => r.EndsWith("/" + request));
        }

        /// <summary>The reels are at rest, the result presented and the spin button back.</summary>
        static bool Idle(AppSession app)
        {
            ValbeTia.SlotMachine.SpinManager spinManager = UnityEngine.Object.FindObjectOfType<ValbeTia.SlotMachine.SpinManager>();
            return spinManager != null && !spinManager.inSpinning && !spinManager.inChecking && app.IsShown("PlayController/SpinButton");
        }

        /// <summary>Spins on the given reels and waits for the reels to stop and the spin button to come back.</summary>
        static void Spin(AppSession app, int[][] grid)
        {
            int spins = Count("Spin");
            SlotScenes.SlotServer.ForceNext = grid;
            app.Do("click PlayController/SpinButton");
            Assert.True(app.WaitFor(() => Count("Spin") > spins, 5f), "no spin request");
            Assert.True(app.WaitFor(() => Idle(app), 15f), "the spin did not end");
        }

        [Fact]
        public void SpinPaysWinLinesIntoTheBalance()
        {
            AppSession app = EnterRoom();
            try
            {
                Assert.Equal("50", app.TextOf("PlayController/TotalBet"));
                Assert.Equal(100000, Number(app, "TopBar/balanceText"));

                Spin(app, LineWin);
                // Line 0 (row 1 across) and line 46 (rows 1,1,1,1,2,3) pay 3 of a kind of symbol 6: the counter counts up to it.
                long win = SlotScenes.SlotServer.Room("5000").Evaluate(LineWin, 1, 50, 1).LineWin;
                Assert.True(win > 0);
                Assert.True(app.WaitFor(() => Number(app, "PlayController/TotalWin") == win, 5f), "win shown: " + app.TextOf("PlayController/TotalWin"));
                Assert.Equal(100000 - 50 + win, Number(app, "TopBar/balanceText"));

                Spin(app, NoWin);
                Assert.Equal(100000 - 100 + win, Number(app, "TopBar/balanceText"));
            }
            finally { Close(app); }
        }

        [Fact]
        public void FreeSpinsRunToTheirSummary()
        {
            AppSession app = EnterRoom();
            try
            {
                SlotScenes.SlotServer.Room("5000").FreeSpinCount = 2;
                SlotScenes.SlotServer.ForceNext = Scatters;
                app.Do("click PlayController/SpinButton");
                Assert.True(app.WaitFor(() => app.IsShown("PopUp/freeSpinStartPopup"), 15f), "no free spin pop-up");
                Assert.Equal("2", app.TextOf("PopUp/freeSpinValueText"));
                long start = Number(app, "TopBar/balanceText");
                app.Do("click PopUp/freeSpinStartPopup/NextButton");
                Assert.True(app.WaitFor(() => app.IsShown("PopUp/freeSpinEndPopup"), 60f), "no free spin summary");
                Assert.Equal(2, Count("FreeSpin"));
                long balance = Number(app, "TopBar/balanceText");
                // The summary shows what the free spins paid, without the trigger spin's win.
                Assert.Equal(balance - start, Number(app, "PopUp/freeSpinValueText"));
                app.Do("click PopUp/freeSpinEndPopup/NextButton");
                Assert.True(app.WaitFor(() => app.IsShown("PlayController/SpinButton"), 15f), "the base game did not come back");
                Spin(app, NoWin);
                Assert.Equal(balance - 50, Number(app, "TopBar/balanceText"));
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
                Assert.True(app.WaitFor(() => UnityEngine.Object.FindObjectOfType<ValbeTia.SlotMachine.SlotMachineP051>().inJackpotMode, 15f), "no jackpot game");
                app.WaitFor(() => false, 1.5f);
                for (int i = 1; i <= 12; i++)
                {
                    app.Do("click JackpotGame/Board/piece" + i);
                    app.WaitFor(() => false, 0.3f);
                }
                // Three matching pieces end the game; the stand-in paid the Mini pool (500 and up) for 3 jackpot symbols.
                Assert.True(app.WaitFor(() => Idle(app), 30f), "the jackpot game did not end");
                Assert.True(app.WaitFor(() => Number(app, "TopBar/balanceText") >= 100000 - 50 + 500, 10f), "balance " + app.TextOf("TopBar/balanceText"));
                // The board and its pieces went with the game.
                Assert.False(app.IsShown("JackpotGame/Board"));
            }
            finally { Close(app); }
        }

        [Fact]
        public void AutoSpinRepeatsUntilStopped()
        {
            AppSession app = EnterRoom();
            try
            {
                // Plain reels only, so no feature stops the run.
                GameServer.Slot.SlotRoomSpec spec = SlotScenes.SlotServer.Room("5000");
                spec.JackpotId = 0;
                spec.ScatterId = 0;
                spec.BonusId = 0;
                app.Do("click PlayController/AutoSpinButton");
                Assert.True(app.WaitFor(() => Count("Spin") >= 2, 30f), "auto spin did not repeat");
                Assert.True(app.IsShown("PlayController/AutoStopButton"));
                app.Do("click PlayController/AutoStopButton");
                Assert.True(app.WaitFor(() => app.IsShown("PlayController/SpinButton"), 20f));
                int spins = Count("Spin");
                app.WaitFor(() => false, 3f);
                Assert.Equal(spins, Count("Spin"));
            }
            finally { Close(app); }
        }

        [Fact]
        public void MaxBetThenTooFewCoinsKeepsTheBalance()
        {
            AppSession app = EnterRoom();
            try
            {
                app.Do("click PlayController/slotMachineMaxButton");
                Assert.Equal("100,000", app.TextOf("PlayController/TotalBet"));
                Spin(app, NoWin);
                Assert.Equal(0, Number(app, "TopBar/balanceText"));
                // The next spin is refused (the server answers 703, too few coins): the reels stop on what they showed.
                SlotScenes.SlotServer.ForceNext = LineWin;
                app.Do("click PlayController/SpinButton");
                // The error dialog tells why.
                Assert.True(app.WaitFor(() => app.IsShown("ErrorMessage/errorObject/content/text"), 5f), "no error dialog");
                Assert.Equal("Insufficient coins.\nError code: 703", UnityEngine.StandIn.Engine.Find("ErrorMessage/errorObject/content/text").GetComponent<EasyFontTextMesh>().Text);
                Assert.Equal(0, Number(app, "TopBar/balanceText"));
                Assert.False(app.IsShown("PlayController/StopButton"));
            }
            finally { Close(app); }
        }

        [Fact]
        public void TooFewCoinsAgainAfterBackToLobbyShowsTheDialog()
        {
            AppSession app = EnterRoom();
            try
            {
                app.Do("click PlayController/slotMachineMaxButton");
                Spin(app, NoWin);
                app.Do("click PlayController/SpinButton");
                Assert.True(app.WaitFor(() => app.IsShown("ErrorMessage/errorObject/content/button3"), 5f), "no error dialog");
                app.Do("click ErrorMessage/errorObject/content/button3");
                Assert.True(app.WaitFor(() => app.SceneName != SlotScenesG2.Room5000Scene, 10f), "still in the room");
                // The room entered again: a second refused spin shows the dialog again.
                SceneManager.LoadScene(SlotScenesG2.Room5000Scene);
                Assert.True(app.WaitFor(() => app.IsShown("PlayController/SpinButton"), 10f), "the room did not get ready");
                app.Do("click PlayController/slotMachineMaxButton");
                app.Do("click PlayController/SpinButton");
                Assert.True(app.WaitFor(() => app.IsShown("ErrorMessage/errorObject/content/text"), 5f), "no second error dialog");
            }
            finally { Close(app); }
        }

        [Fact]
        public void BetGoesDownAfterMaxBet()
        {
            AppSession app = EnterRoom();
            try
            {
                long[] bets = SlotScenes.SlotServer.Room("5000").LineBets;
                app.Do("click PlayController/slotMachineMaxButton");
                Assert.Equal((bets[bets.Length - 1] * 50).ToString("#,##0", CultureInfo.InvariantCulture), app.TextOf("PlayController/TotalBet"));
                app.Do("click PlayController/Bet/RemoveBetButton");
                Assert.Equal(bets[bets.Length - 2].ToString(), UnityEngine.StandIn.Engine.Find("PlayController/Bet/textBet").GetComponent<EasyFontTextMesh>().Text);
                Assert.Equal((bets[bets.Length - 2] * 50).ToString("#,##0", CultureInfo.InvariantCulture), app.TextOf("PlayController/TotalBet"));
                // The next spin takes the lower bet.
                Spin(app, NoWin);
                Assert.Equal(100000 - bets[bets.Length - 2] * 50, Number(app, "TopBar/balanceText"));
            }
            finally { Close(app); }
        }

        [Fact]
        public void HelpShowsThePaytableAtTheBet()
        {
            AppSession app = EnterRoom();
            try
            {
                int[] pays = SlotScenes.SlotServer.Room("5000").Paytable[6];
                Assert.False(app.IsShown("TopBar/helpPopUp"));
                app.Do("click TopBar/helpButton");
                // Total bet 50 over 50 lines: each row pays its multiple of a line bet of 1.
                Assert.True(app.WaitFor(() => app.TextOf("TopBar/helpPopUp/PaySymbol6/pay3") == pays[0].ToString(), 5f), "pay shown: " + app.TextOf("TopBar/helpPopUp/PaySymbol6/pay3"));
                Assert.Equal(pays[3].ToString(), app.TextOf("TopBar/helpPopUp/PaySymbol6/pay6"));
                Assert.Equal("6", app.TextOf("TopBar/helpPopUp/PaySymbol6/count6"));
                app.Do("click TopBar/helpButton");
                Assert.True(app.WaitFor(() => !app.IsShown("TopBar/helpPopUp"), 5f));
            }
            finally { Close(app); }
        }
    }
}
