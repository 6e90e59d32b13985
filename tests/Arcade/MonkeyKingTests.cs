// Tests of the MonkeyKing job (bets, roulette, result, battle bonus, statement) over its HTTP service, and a bet above the balance.
using System.Globalization;
using Player;
using UnityEngine;
using UnityEngine.StandIn;
using ValbeTia.Arcade.MonkeyKing;
using Xunit;

namespace Tests.Arcade
{
    public class MonkeyKingTests
    {
        /// <summary>
        /// Path prefix of the bet panel's objects, used by every text lookup in these tests.
        /// </summary>
        const string Panel = "MonkeyKing/BetPanel/";

        /// <param name="betSeconds">betting time of a round: the result stays up 7.5 s, so a shorter round would show the next round's win</param>
        /// <param name="bonusOneIn">one round in this many brings a battle bonus</param>
        static ArcadeRun Open(double balance = 0, double betSeconds = 9, int bonusOneIn = 20)
        {
            // The callback sets the server's round timing and bonus rate. It hands the server a
            // direct ticket carrying a balance only when a positive balance is asked for.
            ArcadeRun run = new ArcadeRun(ArcadeScenes.MonkeyKingScene, () =>
            {
                ArcadeScenes.MonkeyKingServer.BetSeconds = betSeconds;
                ArcadeScenes.MonkeyKingServer.BonusOneIn = bonusOneIn;
                if (balance > 0)
                {
                    ArcadeScenes.MonkeyKingServer.AcceptTicket(ArcadeScenes.DirectTicket, "guest-direct", balance);
                }
            });
            // Open returns only once betting is open, so a test can place chips right away.
            Assert.True(run.WaitFor(() => Controller().IsBetOpen, 20));
            return run;
        }

        static MonkeyKingGameController Controller()
        {
            // Looked up again on every call. Unity's FindObjectOfType returns null while no
            // controller is loaded, which OpenFromTheLobby relies on.
            return Object.FindObjectOfType<MonkeyKingGameController>();
        }

        [Fact]
        public void M1_BetOnAnIconAndASide_TheRouletteStopsAndPays_TheStatementListsTheRound()
        {
            using (ArcadeRun run = Open())
            {
                Assert.Equal("guest-direct", run.TextOf(Panel + "playerNameText"));
                // The round id is kept so that, after the result, a different id shows the next
                // round has opened.
                string round = run.TextOf(Panel + "roundIdText");
                run.Do("click " + Panel + "chipButtons1");
                run.Do("click Icon11");
                // Each bet with chip 1 takes 50 off the shown balance: 99,950.00 after the icon,
                // then 99,900.00 after the side.
                Assert.True(run.WaitFor(() => run.TextOf(Panel + "balanceText") == "99,950.00", 5));
                run.Do("click SideB");
                Assert.True(run.WaitFor(() => run.TextOf(Panel + "balanceText") == "99,900.00", 5));
                // The icon shows only its own stake, 50, not the total bet.
                Assert.Equal("50", run.TextOf("Icon11/BetAmountText"));

                // The roulette stops on the result, the win is paid and the next round opens.
                Assert.True(run.WaitFor(() => Controller().State == MonkeyKingGameState.Result, 20));
                GameData result = Controller().CurrentGameData;
                double win = result.GetTotalWin;
                // The win and balance are shown once the result panel has been up a while.
                Assert.True(run.WaitFor(() => run.TextOf(Panel + "winText") == win.ToString("#,##0.00", CultureInfo.InvariantCulture), 30));
                double balance = ArcadeScenes.MonkeyKingServer.GetBalance("guest-direct");
                // The server's balance must be the balance after both bets plus the round's total
                // win.
                Assert.Equal(99900 + win, balance);
                Assert.Equal(balance.ToString("#,##0.00", CultureInfo.InvariantCulture), run.TextOf(Panel + "balanceText"));
                Assert.NotEqual(round, run.TextOf(Panel + "roundIdText"));

                run.Do("click statementBtn");
                Assert.True(run.WaitFor(() => run.IsShown("statementDataContainer/statementDataPrefab(Clone)/txtTotalBet"), 5));
                // The statement lists the round's total bet, the two stakes of 50, as 100.
                Assert.Equal("100", run.TextOf("statementDataContainer/statementDataPrefab(Clone)/txtTotalBet"));
                // The win in the statement uses the default double formatting, unlike the bet
                // panel's win text.
                Assert.Equal(win.ToString(), run.TextOf("statementDataContainer/statementDataPrefab(Clone)/txtTotalWin"));
            }
        }

        [Fact]
        public void M1_BattleBonus_TheBattleIsFoughtThenTheRoundIsPaid()
        {
            // With BonusOneIn set to 1, every round brings a battle bonus.
            using (ArcadeRun run = Open(0, 9, 1))
            {
                run.Do("click " + Panel + "chipButtons1");
                run.Do("click Icon22");
                Assert.True(run.WaitFor(() => run.TextOf(Panel + "balanceText") == "99,950.00", 5));

                Assert.True(run.WaitFor(() => Controller().State == MonkeyKingGameState.Result, 20));
                GameData result = Controller().CurrentGameData;
                // A non-zero resultBonusType marks the round as a bonus round.
                Assert.NotEqual(0, result.resultBonusType);
                // The battle panel is shown when its CanvasGroup reaches full alpha.
                Assert.True(run.WaitFor(() => Engine.Find("Battle/battlePanel").GetComponent<CanvasGroup>().alpha == 1, 10), "no battle");

                // The roulette stops once the fight is over; then the win, bonus included, is paid.
                double win = result.GetTotalWin;
                // The wait is 40 seconds because the win is shown only after the fight has run.
                Assert.True(run.WaitFor(() => run.TextOf(Panel + "winText") == win.ToString("#,##0.00", CultureInfo.InvariantCulture), 40));
                // Only one bet of 50 was placed, so the balance is 99,950 plus a win that includes
                // the bonus.
                Assert.Equal(99950 + win, ArcadeScenes.MonkeyKingServer.GetBalance("guest-direct"));
            }
        }

        /// <summary>Logs in, opens Monkey King from the lobby's arcade tiles (second page) and waits for betting.</summary>
        static AppSession OpenFromTheLobby(string id, string password)
        {
            // Rounds are cut to 3 seconds once the servers have started, so the lobby tests reach
            // betting quickly.
            AppSession app = new AppSession(lobby => { ArcadeScenes.StartServers(lobby); ArcadeScenes.MonkeyKingServer.BetSeconds = 3; });
            app.LogInToLobby(id, password);
            app.Do("click BtnFilterArcade");
            Assert.True(app.WaitFor(() => app.ShownTiles().Contains("Monkey King")), string.Join(",", app.ShownTiles()));
            // Monkey King sits on the second page of arcade tiles, so the list is paged before the
            // tile's path is looked up.
            app.Do("click Canvas/GameList/mHorizontalScrollSnap(Clone)/NextButton");
            Assert.True(app.WaitFor(() => app.TilePath("Monkey King") != null), string.Join(",", app.ShownTiles()));
            // The first click downloads the game's bundle, the next one opens it.
            for (int i = 0; i < 5 && app.SceneName != ArcadeScenes.MonkeyKingScene; i++)
            {
                app.Do("click " + app.TilePath("Monkey King"));
                app.WaitForScene(ArcadeScenes.MonkeyKingScene, 4f);
            }
            // The controller check guards against the scene not having loaded after all five
            // tries.
            Assert.True(app.WaitFor(() => Controller() != null && Controller().IsBetOpen, 20));
            return app;
        }

        [Fact]
        public void M2_TheErrorMessageAndTheHelpPagesShowTheLobbysTexts()
        {
            // The session is disposed by hand in finally, and the servers are stopped after it.
            AppSession app = OpenFromTheLobby("player1", "pass111");
            try
            {
                // 500 on an icon with 250.50 in hand.
                app.Do("click " + Panel + "chipButtons3");
                app.Do("click Icon11");
                Assert.True(app.WaitFor(() => app.IsShown("notificationPanel"), 5));
                // The bet is refused with the lobby's text for a missing balance.
                Assert.Equal("Not enough balance for this bet.", app.TextOf("notificationPanel/notificationContent"));
                app.Do("click continueClearBetBtn");
                // Clearing the bet closes the notification right away, without waiting.
                Assert.False(app.IsShown("notificationPanel"));

                app.Do("click Setting/helpBtn");
                // The help panel is shown by its CanvasGroup's alpha, and its first page opens on
                // the bet options.
                Assert.Equal(1, Engine.Find("Setting/helpPanel").GetComponent<CanvasGroup>().alpha);
                Assert.Equal("Bet Options", app.TextOf("helpPages0/helpContents0"));
                app.Do("click Setting/nextBtn");
                // Next hides the first page and shows the second one.
                Assert.False(app.IsShown("helpPages0"));
                Assert.Equal("The Wheel", app.TextOf("helpPages1/helpContents3"));
            }
            finally
            {
                app.Dispose();
                ArcadeScenes.StopServers();
            }
        }

        [Fact]
        public void M3_FourChips_AndTheLostServersNoticeSaysSoAndExitsToTheLobby()
        {
            AppSession app = OpenFromTheLobby("demo", "demo123");
            try
            {
                // Only chip buttons 0 to 3 are shown; a fifth one would fail here.
                Assert.False(app.IsShown(Panel + "chipButtons4"));
                app.Do("click " + Panel + "chipButtons3");
                app.Do("click Icon11");
                // After one bet with chip 3 the shown balance must be 500.00.
                Assert.True(app.WaitFor(() => app.TextOf(Panel + "balanceText") == "500.00", 5));

                // The game service goes away: the next request fails and the notice offers the way out.
                ArcadeScenes.MonkeyKingServer.Stop();
                // The notice appears only once a later request to the stopped service fails, which
                // can take up to 20 seconds.
                Assert.True(app.WaitFor(() => app.IsShown("notificationPanel/exitBtnObject/exitBtn"), 20));
                Assert.Equal("The connection to the server was lost. Please enter the game again.", app.TextOf("notificationPanel/notificationContent"));
                app.Do("click exitBtn");
                Assert.True(app.WaitForScene("_newAppLobbyMobile"), "lobby not reached, scene is " + app.SceneName);
                // Back in the lobby, the tiles must be listed again.
                Assert.True(app.WaitFor(() => app.ShownTiles().Count > 0), "no tiles shown");
            }
            finally
            {
                app.Dispose();
                ArcadeScenes.StopServers();
            }
        }

        [Fact]
        public void BetAboveTheBalance_ShowsTheServersErrorAndKeepsTheBalance()
        {
            // The ticket's balance is 30 and rounds last 3 seconds.
            using (ArcadeRun run = Open(30, 3))
            {
                // A chip 1 bet of 50 is more than the balance of 30, so the server refuses it.
                run.Do("click " + Panel + "chipButtons1");
                run.Do("click Icon21");
                Assert.True(run.WaitFor(() => run.IsShown("notificationPanel"), 5));
                // The notification's title carries the server's error code.
                Assert.Equal("Error Code: 701", run.TextOf("notificationTitle"));
                // Neither the shown balance nor the server's balance changes after the refused
                // bet.
                Assert.Equal("30.00", run.TextOf(Panel + "balanceText"));
                Assert.Equal(30, ArcadeScenes.MonkeyKingServer.GetBalance("guest-direct"));
            }
        }
    }
}
