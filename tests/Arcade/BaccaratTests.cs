// Tests of the baccarat jobs (CybeTra): sit at a table, bet and undo, the hand and the payout, chat, the table's panels, settings and leaving; and the refusals.
using System;
using System.Globalization;
using Player;
using Xunit;

namespace Tests.Arcade
{
    /// <summary>
    /// Drives the baccarat table scenes through ArcadeRun, using clicks, typing and WaitFor polls,
    /// against an in-process baccarat server held by ArcadeScenes. Most tests start from
    /// SitAtTable, which opens the baccarat lobby, joins table 1 and returns once betting is open
    /// with the pearl road tab selected. The tests then act on UI paths and read back texts, and
    /// cross-check the server's credit or the stacked shoe where the screen alone is not enough.
    /// RoadCount and Money turn screen texts and amounts into numbers and strings that can be
    /// compared. One test runs inside the full app instead, and it stops the arcade servers in
    /// finally.
    /// </summary>
    public class BaccaratTests
    {
        /// <summary>
        /// Path prefix of the landscape bet view: chips, bet areas, balance, total bet and undo.
        /// </summary>
        const string Bet = "Landscape/landscapeBetView/";

        /// <summary>Opens the baccarat lobby, sits at table 1 and waits for betting to open.</summary>
        static ArcadeRun SitAtTable(double credit = 0)
        {
            // The setup lambda runs before the scene opens and fixes the round timing on the
            // server.
            ArcadeRun run = new ArcadeRun(ArcadeScenes.BaccaratLobbyScene, () =>
            {
                ArcadeScenes.BaccaratServer.SetRoundSeconds(4, 6);
                // With no credit given, the default guest account is used, which holds 100,000.00
                // in these tests. A positive credit registers the direct ticket for guest-direct
                // with exactly that amount.
                if (credit > 0)
                {
                    ArcadeScenes.BaccaratServer.AcceptTicket(ArcadeScenes.DirectTicket, "guest-direct", credit);
                }
            });
            Assert.True(run.WaitFor(() => run.IsShown("Table1/joinButton"), 10));
            run.Do("click Table1/joinButton");
            Assert.True(run.WaitFor(() => run.Scene == ArcadeScenes.BaccaratTableScene, 10));
            // The first bet area becoming interactable is the sign that betting is open; this can
            // take up to a full round.
            Assert.True(run.WaitFor(() => run.Interactable(Bet + "betAreaButtons0"), 20));
            // The road (its counts and beads) is the pearl road tab's.
            run.Do("click landscapeMiniScoreBoardView/pearlRoadButton");
            return run;
        }

        /// <summary>Rounds on the table's road (banker, player and tie wins counted).</summary>
        static int RoadCount(ArcadeRun run)
        {
            // Every finished round adds one to exactly one of the three counters, so a higher sum
            // means a new result. int.Parse throws if a counter text is not a number.
            return int.Parse(run.TextOf("landscapeScoreBoardView/bankerCountText")) + int.Parse(run.TextOf("landscapeScoreBoardView/playerCountText"))
                + int.Parse(run.TextOf("landscapeScoreBoardView/tieCountText"));
        }

        static string Money(double value)
        {
            // Formats with invariant thousands separators and two decimals, so 99995 becomes
            // 99,995.00, as in the balance text.
            return value.ToString("#,##0.00", CultureInfo.InvariantCulture);
        }

        [Fact]
        public void B1_B3_SitBetUndoAndThePayoutOfTheHand()
        {
            using (ArcadeRun run = SitAtTable())
            {
                Assert.Equal("guest-direct", run.TextOf("bottomSeatView/nameText"));
                // Chip 2 is the 100 chip: one click on banker takes the balance from 100,000.00 to
                // 99,900.00 and shows 100 on area 0.
                run.Do("click " + Bet + "chipButtons2");
                run.Do("click " + Bet + "betAreaButtons0");
                // The bet area stays disabled until the server has answered the bet, so the next
                // read waits for it to be enabled again.
                Assert.True(run.WaitFor(() => run.Interactable(Bet + "betAreaButtons0"), 5));
                Assert.Equal("99,900.00", run.TextOf(Bet + "balanceText"));
                Assert.Equal("100", run.TextOf("landscapeChipsView/myAreaText0"));

                // Undo hands the stake back and clears the total.
                run.Do("click " + Bet + "undoButton");
                Assert.True(run.WaitFor(() => run.Interactable(Bet + "betAreaButtons0"), 5));
                Assert.Equal("100,000.00", run.TextOf(Bet + "balanceText"));
                Assert.Equal("0.00", run.TextOf(Bet + "totalBetText"));

                // 100 on banker, then 100 on tie.
                run.Do("click " + Bet + "betAreaButtons0");
                Assert.True(run.WaitFor(() => run.Interactable(Bet + "betAreaButtons2"), 5));
                run.Do("click " + Bet + "betAreaButtons2");
                Assert.True(run.WaitFor(() => run.TextOf(Bet + "balanceText") == "99,800.00", 5));

                // The hand is turned, then the result is paid: banker 1:0.95, tie 8:1 with the banker bet returned.
                int road = RoadCount(run);
                Assert.True(run.WaitFor(() => RoadCount(run) > road, 20));
                int banker = int.Parse(run.TextOf("landscapeCardView/bankerPointText"));
                int player = int.Parse(run.TextOf("landscapeCardView/playerPointText"));
                // With 100 on banker and 100 on tie: a banker win adds 195 (the stake plus 95), a
                // tie adds 1,000 (900 from the tie and the banker stake returned), and a player
                // win adds nothing. For example, banker 7 against player 4 gives 99,995.
                double expected = 99800 + (banker > player ? 195 : banker == player ? 1000 : 0);
                Assert.Equal(Money(expected), run.TextOf(Bet + "balanceText"));
                // The server's credit must agree with what the screen shows.
                Assert.Equal(expected, ArcadeScenes.BaccaratServer.GetCredit("guest-direct"));
                if (expected > 99800)
                {
                    // The win banner shows only the amount paid back, for example 195.
                    Assert.Equal(Money(expected - 99800), run.TextOf("landscapeYouWinView/winText"));
                }
            }
        }

        [Fact]
        public void B3_ATieReturnsTheBankerBet_TheRoadCountsIt()
        {
            using (ArcadeRun run = SitAtTable())
            {
                run.Do("click " + Bet + "chipButtons2");
                run.Do("click " + Bet + "betAreaButtons0");
                Assert.True(run.WaitFor(() => run.TextOf(Bet + "balanceText") == "99,900.00", 5));
                // Player 2 and 4, banker A and 5: a 6-6 tie, no pairs.
                foreach (string card in new[] { "2s", "Ac", "4h", "5d" }) ArcadeScenes.BaccaratServer.Tables[0].Shoe.Stacked.Enqueue(card);
                // The tie count is read before the hand is dealt, so an increase of exactly one is
                // this hand.
                int ties = int.Parse(run.TextOf("landscapeScoreBoardView/tieCountText"));
                // The bet comes back with the result, which counts the tie on the road, and no win banner shows.
                Assert.True(run.WaitFor(() => run.TextOf(Bet + "balanceText") == "100,000.00", 20));
                Assert.Equal((ties + 1).ToString(), run.TextOf("landscapeScoreBoardView/tieCountText"));
                // The returned stake is not a win, so the banner stays hidden.
                Assert.False(run.IsShown("landscapeYouWinView"));
            }
        }

        [Fact]
        public void B4_EmojiAndDialogShowInTheSeatBubble()
        {
            using (ArcadeRun run = SitAtTable())
            {
                run.Do("click landscapeBottomView/chatButton");
                // The chat button opens the emoji panel, and picking an emoji or a dialog line
                // closes it again.
                Assert.True(run.IsShown("landscapeEmojiView"));
                run.Do("click landscapeEmojiView/emojiButton1");
                Assert.True(run.WaitFor(() => run.IsShown("landscapeSeatEmojiManager/myBubble/Emoji"), 5));
                Assert.False(run.IsShown("landscapeEmojiView"));

                run.Do("click landscapeBottomView/chatButton");
                run.Do("click landscapeEmojiView/dialogButton1");
                Assert.True(run.WaitFor(() => run.TextOf("landscapeSeatEmojiManager/myBubble/Dialog") == "Good luck!", 5));
            }
        }

        [Fact]
        public void B5_MoreTablesPlayersHistoryHowToPlayAndRoad()
        {
            using (ArcadeRun run = SitAtTable())
            {
                run.Do("click landscapeTopView/moreTableButton");
                Assert.True(run.WaitFor(() => run.IsShown("landscapeMoreTableView/tableListParent/tableListColumn0(Clone)/tableNameText"), 5));
                // The first column of the other-tables list names TB03.
                Assert.Equal("TB03", run.TextOf("landscapeMoreTableView/tableListParent/tableListColumn0(Clone)/tableNameText"));

                run.Do("click landscapeBottomView/playerListButton");
                Assert.True(run.IsShown("landscapePlayerListManager"));
                run.Do("click landscapePlayerListManager/closeBtn");

                run.Do("click landscapeTopView/menuButton");
                run.Do("click menuView/historyBtn");
                // The player has no bets yet at this table, so the history shows its empty
                // content.
                Assert.True(run.IsShown("landscapeBetHistoryView/emptyContent"));
                run.Do("click landscapeTopView/menuButton");
                run.Do("click menuView/howToPlayBtn");
                Assert.True(run.IsShown("menuView/howToPlayView"));

                // The road: the next round's result is counted on the scoreboard and drawn as a bead.
                int road = RoadCount(run);
                Assert.True(run.WaitFor(() => RoadCount(run) > road, 20));
                // Beads are numbered from 1, so with 12 rounds on the road the new result is
                // Bead13.
                Assert.True(run.IsShown("landscapeScoreBoardView/beadContent/Bead" + (road + 1)));
            }
        }

        [Fact]
        public void B5_RoadTabs_ThePearlRoadShowsTheBeadsDrawnWhileTheBigRoadShowed()
        {
            using (ArcadeRun run = SitAtTable())
            {
                const string Tabs = "landscapeMiniScoreBoardView/";
                // The scoreboard view's History list is read once and then watched; its Count
                // grows as rounds finish.
                System.Collections.Generic.IList<CybeTra.Baccarat_HistoryData> road = UnityEngine.Object.FindObjectOfType<CybeTra.Game.Landscape_ScoreBoardView>().History;
                int beads = road.Count;
                run.Do("click " + Tabs + "bigRoadButton");
                Assert.True(run.IsShown(Tabs + "bigRoadContent"));
                Assert.False(run.IsShown(Tabs + "pearlRoadContent"));
                // The round finishes while the big road tab is showing; the pearl road must still
                // have drawn its bead.
                Assert.True(run.WaitFor(() => road.Count > beads, 20));
                run.Do("click " + Tabs + "pearlRoadButton");
                Assert.False(run.IsShown(Tabs + "bigRoadContent"));
                // Each bead reads B, P or T.
                Assert.Contains(run.TextOf(Tabs + "pearlRoadContent/landscapeScoreBoardView/beadContent/Bead" + (beads + 1)), new[] { "B", "P", "T" });

                // The portrait score board is pulled up, its pearl road tab holds the portrait road.
                run.Do("click portraitMiniScoreBoardView/scoreBoardBtn");
                Assert.True(run.IsShown("scoreBoardContent/scoreBoardView/bigRoadContent"));
                run.Do("click scoreBoardContent/scoreBoardView/pearlRoadButton");
                Assert.Contains(run.TextOf("scoreBoardView/pearlRoadContent/portraitScoreBoardView/beadContent/Bead" + (beads + 1)), new[] { "B", "P", "T" });
                run.Do("click portraitMiniScoreBoardView/scoreBoardBackgroundBtn");
                // Clicking the background behind the portrait scoreboard closes it.
                Assert.False(run.IsShown("scoreBoardContent"));
            }
        }

        [Fact]
        public void B6_TheVolumeSliderSetsTheMusicVolume_KeptWhenTheMenuOpensAgain()
        {
            using (ArcadeRun run = SitAtTable())
            {
                run.Do("click landscapeTopView/menuButton");
                // Typing into a slider sets its value, in percent.
                run.Do("type menuView/musicSlider 35");
                Assert.Equal("35", run.TextOf("menuView/musicText"));
                // The background closes the menu, and reopening it must show the same value.
                run.Do("click menuView/bgObj");
                run.Do("click landscapeTopView/menuButton");
                Assert.Equal("35", run.TextOf("menuView/musicText"));
                // The third argument compares to three decimal places: 35 percent is a volume of
                // 0.35.
                Assert.Equal(0.35f, UnityEngine.Object.FindObjectOfType<CybeTra.Sound.Baccarat_MusicController>().GetMusicVolume(), 3);
            }
        }

        [Fact]
        public void B6_TheLobbysAndThePortraitTablesPanelsOpenAndClose()
        {
            using (ArcadeRun run = new ArcadeRun(ArcadeScenes.BaccaratLobbyScene))
            {
                Assert.True(run.WaitFor(() => run.IsShown("Table1/joinButton"), 10));
                // Each row holds the button that opens the panel, the panel, and the control that
                // closes it.
                string[][] panels =
                {
                    new[] { "settingBtn", "SettingView", "SettingView/bg" }, new[] { "leaveBtn", "LeaveView", "LeaveView/cancelButton" },
                    new[] { "howToPlayBtn", "HowToPlayView", "HowToPlayView/closeBtn" }, new[] { "infoBtn", "TopInfoView", "TopInfoView/closeButton" },
                };
                foreach (string[] panel in panels)
                {
                    run.Do("click BaccaratLobby/" + panel[0]);
                    Assert.True(run.IsShown("BaccaratLobby/" + panel[1]), panel[1]);
                    run.Do("click " + panel[2]);
                    Assert.False(run.IsShown("BaccaratLobby/" + panel[1]), panel[1]);
                }

                run.Do("click Table1/joinButton");
                Assert.True(run.WaitFor(() => run.Scene == ArcadeScenes.BaccaratTableScene, 10));
                run.Do("click portraitTopView/settingBtn");
                Assert.True(run.IsShown("portraitSettingView"));
                run.Do("click portraitSettingView/bg");
                Assert.False(run.IsShown("portraitSettingView"));

                // The table menu's rotate button turns the screen to portrait (set back for the next tests).
                run.Do("click menuView/rotateBtn");
                // The orientation is read and set back to landscape before it is asserted, so a
                // failed assert cannot leave portrait for later tests.
                UnityEngine.ScreenOrientation turned = UnityEngine.Screen.orientation;
                UnityEngine.Screen.orientation = UnityEngine.ScreenOrientation.LandscapeLeft;
                Assert.Equal(UnityEngine.ScreenOrientation.Portrait, turned);
            }
        }

        [Fact]
        public void B6_LanguageVolumeAndLeaveToTheBaccaratLobby()
        {
            using (ArcadeRun run = SitAtTable())
            {
                run.Do("click landscapeTopView/menuButton");
                // Opening the menu keeps the volumes (the sliders show them in percent).
                Assert.Equal("100", run.TextOf("menuView/musicText"));
                // Full volume shows as 100 on the menu and as 1 on the music controller.
                Assert.Equal(1f, UnityEngine.Object.FindObjectOfType<CybeTra.Sound.Baccarat_MusicController>().GetMusicVolume());
                run.Do("click menuView/languageBtn");
                // The round name is written in Chinese from the next round on.
                Assert.True(run.WaitFor(() => run.TextOf("landscapeInfoView/roundNameObj").Contains("牌局"), 20));
                // The language choice is kept in PlayerPrefs under BaccaratL.
                Assert.Equal(1, UnityEngine.PlayerPrefs.GetInt("BaccaratL", 0));

                run.Do("click landscapeTopView/homeButton");
                // Leaving asks for a confirmation first.
                run.Do("click landscapeTopView/leaveView/confirmButton");
                Assert.True(run.WaitFor(() => run.Scene == ArcadeScenes.BaccaratLobbyScene, 5));
                // Back in the lobby, table 1 counts no players, because the leave took this player
                // off the table.
                Assert.True(run.WaitFor(() => run.IsShown("Table1/playerSizeText") && run.TextOf("Table1/playerSizeText") == "0", 5));
            }
        }

        [Fact]
        public void B6_TheLobbysLeaveEndsBaccarat_TheAppLobbyTakesTheBalanceBack()
        {
            // There is no using block here, so that the servers can be stopped after Dispose in
            // finally, even when an assert fails.
            AppSession app = new AppSession(ArcadeScenes.StartServers);
            try
            {
                app.LogInToLobby();
                app.Do("click BtnFilterTable");
                Assert.True(app.WaitFor(() => app.TilePath("Baccarat") != null), string.Join(",", app.ShownTiles()));
                // The first click downloads the game's bundle, the next one opens it.
                for (int i = 0; i < 5 && app.SceneName != ArcadeScenes.BaccaratLobbyScene; i++)
                {
                    app.Do("click " + app.TilePath("Baccarat"));
                    app.WaitForScene(ArcadeScenes.BaccaratLobbyScene, 4f);
                }
                Assert.True(app.WaitFor(() => app.IsShown("Table1/joinButton"), 10));
                // The account's credit at the baccarat server moves (as a round elsewhere would).
                ArcadeScenes.BaccaratServer.AcceptTicket("another-ticket", "P10001", 777.5);

                app.Do("click BaccaratLobby/leaveBtn");
                app.Do("click BaccaratLobby/LeaveView/confirmButton");
                Assert.True(app.WaitForScene("_newAppLobbyMobile"), "lobby not reached, scene is " + app.SceneName);
                Assert.True(app.WaitFor(() => app.TextOf("txtPlayerWallets") == "MYR 777.50"), app.TextOf("txtPlayerWallets"));
                // Leaving ends the game's data manager; no instance is left in the scene.
                Assert.Null(UnityEngine.Object.FindObjectOfType<CybeTra.Baccarat_DataManager>());
            }
            finally
            {
                app.Dispose();
                ArcadeScenes.StopServers();
            }
        }

        [Fact]
        public void BetAboveTheBalance_IsRefusedAndTheChipsTakenBack()
        {
            // Only 50 credit, so the 100 chip is more than the balance.
            using (ArcadeRun run = SitAtTable(50))
            {
                run.Do("click " + Bet + "chipButtons2");
                // Area 1 is used here, so the refusal is checked on a bet area other than banker.
                run.Do("click " + Bet + "betAreaButtons1");
                Assert.True(run.WaitFor(() => run.IsShown("landscapeBetStatusView/failedContent"), 5));
                // After the refusal, the balance, the total bet, the area's chip count and the
                // server's credit are all back to their state before the bet.
                Assert.Equal("50.00", run.TextOf(Bet + "balanceText"));
                Assert.Equal("0.00", run.TextOf(Bet + "totalBetText"));
                Assert.Equal("0", run.TextOf("landscapeChipsView/myAreaText1"));
                Assert.Equal(50, ArcadeScenes.BaccaratServer.GetCredit("guest-direct"));
            }
        }
    }
}
