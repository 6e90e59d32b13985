// Tests of the Fenrivia slot jobs (enter from the lobby's tile, spin, result; free spins, bonus, gamble) over its socket server.
using System;
using Fenrivia.Slot;
using GameServer.FenriviaSlot;
using Player;
using UnityEngine;
using Xunit;

namespace Tests.Arcade
{
    /// <summary>
    /// Each test opens the slot through the lobby with a fresh AppSession whose callback starts the
    /// game servers. The servers are always stopped in a finally block, so a failed assertion does
    /// not leave them running into the next test.
    /// </summary>
    public class FenriviaSlotTests
    {
        /// <summary>Logs in as demo, picks the lobby's filter tab and taps the game's tile by its title.</summary>
        internal static void OpenFromLobby(AppSession app, string filter, string title, string scene)
        {
            Assert.True(app.WaitForScene("_newAppLoginMobile"), "login scene not reached");
            // The condition never holds, so this call only waits its half-second timeout before
            // typing into the login form.
            app.WaitFor(() => false, 0.5f);
            app.Do("type InputPlayerId demo");
            app.Do("type InputPassword demo123");
            app.Do("click BtnLogin");
            // The lobby gets up to 30 seconds. The next call is another fixed two-second pause,
            // made the same way with a condition that never holds.
            Assert.True(app.WaitForScene("_newAppLobbyMobile", 30), "lobby not reached");
            app.WaitFor(() => false, 2f);
            app.Do("click " + filter);
            // Polls the output of the player's show command until it lists a tile whose title text
            // equals the title, for up to 5 seconds.
            Assert.True(app.WaitFor(() => Player.Commands.Execute("show " + title).Contains("Title/Text: " + title), 5), "no tile " + title);
            // The first tap of a game not yet on the device downloads it; the next one opens it.
            for (int tap = 0; tap < 2 && app.SceneName != scene; tap++)
            {
                app.Do("click " + title);
                // The result of this wait is not asserted here; the loop condition and the check
                // after the loop decide whether the tap worked.
                app.WaitForScene(scene, 8);
            }
            // After at most two taps the scene must be the game's scene, or the test fails here.
            Assert.Equal(scene, app.SceneName);
        }

        [Fact]
        public void EnterFromTheLobby_SpinAndTheResultIsPaid()
        {
            // The session is disposed by the using block only after the finally block has stopped
            // the servers.
            using (AppSession app = new AppSession(lobby => ArcadeScenes.StartServers(lobby)))
            {
                try
                {
                    OpenFromLobby(app, "Slot", "Fenrivia Slot", ArcadeScenes.FenriviaSlotScene);
                    // Takes the first BaseController in the loaded scene; every later check reads
                    // its state directly.
                    BaseController slot = UnityEngine.Object.FindObjectOfType<BaseController>();
                    // Waits for both the spin button and the start data, since the credit and
                    // player name read next come from that data.
                    Assert.True(app.WaitFor(() => app.IsShown("Slot/spinButton") && slot.StartData != null, 10), "no start data");
                    double before = slot.Credit;
                    // This is the name the slot reports after logging in as demo.
                    Assert.Equal("P10001", slot.PlayerName);

                    app.Do("click Slot/spinButton");
                    // LastSpin alone is not enough, because the credit is only checked once the
                    // spin has finished (IsSpinning false).
                    Assert.True(app.WaitFor(() => slot.LastSpin != null && !slot.IsSpinning, 10), "no spin result");
                    double win = slot.LastSpin.totalWin;
                    // A paid spin costs 20. With a credit of 1000 and a win of 35, the credit must
                    // settle at 1015. It is polled because it may update after the spin ends.
                    Assert.True(app.WaitFor(() => slot.Credit == before - 20 + win, 5), "credit " + slot.Credit + " after " + before + " and win " + win);
                    // The top panel shows the credit with the default double formatting, so 1015
                    // appears as "1015" with no separators.
                    Assert.Equal((before - 20 + win).ToString(), TopPanelText("TopPanel/playerCreditObj"));
                    // The spin result must hold one symbol list per reel, five in all.
                    Assert.Equal(5, slot.LastSpin.symbolsList.Count);
                    // The first reel's symbols, joined with single spaces, must match the text of
                    // the first reel.
                    Assert.Equal(string.Join(" ", slot.LastSpin.symbolsList[0]), app.TextOf("Slot/reelTexts0"));
                }
                finally
                {
                    ArcadeScenes.StopServers();
                }
            }
        }

        [Fact]
        public void FreeSpins_ArePlayedWithoutStakeAndTheirWinIsPaid()
        {
            // Play spins until the slot enters free-spin mode, then runs this check in that state.
            Play(slot => slot.Mode == BaseController.ModeFreeSpin, (app, slot) =>
            {
                double before = slot.Credit;
                // Left starts at the full free-spin count the server grants.
                Assert.Equal(FenriviaSlotServer.FreeSpinCount, slot.Left);
                // The loop variable is the expected Left after each click. With a count of 10, the
                // first click must bring Left to 9 and the last one to 0.
                for (int spin = FenriviaSlotServer.FreeSpinCount - 1; spin >= 0; spin--)
                {
                    app.Do("click Slot/spinButton");
                    Assert.True(app.WaitFor(() => slot.Left == spin && !slot.IsSpinning, 5), "free spin " + spin);
                    // Every free spin is flagged as a special event in its result.
                    Assert.True(slot.LastSpin.isSpecialEvent);
                }
                Assert.True(app.WaitFor(() => slot.Mode == BaseController.ModeNormal, 5), "free spins not over");
                double total = slot.ModeTotal;
                // No stake is taken during free spins, so the credit only rises by the mode's
                // total. For example, 500 before and 120 total must give 620.
                Assert.True(app.WaitFor(() => slot.Credit == before + total, 5), "credit " + slot.Credit + " after " + before + " and " + total);
                // The mode text formats the total with thousands separators and two decimals, so
                // 1234.5 is shown as "Won 1,234.50".
                Assert.Equal("Won " + total.ToString("#,##0.00"), app.TextOf("Slot/modeText"));
            });
        }

        [Fact]
        public void Bonus_EachPickIsPaid()
        {
            // Play keeps spinning, and presses the first pick if a bonus is already open, until
            // bonus mode is reached.
            Play(slot => slot.Mode == BaseController.ModeBonus, (app, slot) =>
            {
                double before = slot.Credit;
                double prizes = 0;
                for (int pick = 0; pick < FenriviaSlotServer.BonusPicks; pick++)
                {
                    int left = slot.Left;
                    app.Do("click Slot/bonusPickButtons" + pick);
                    // Each pick must lower Left by exactly one. Its prize is then read from Win,
                    // which must be positive.
                    Assert.True(app.WaitFor(() => slot.Left == left - 1, 5), "pick " + pick);
                    Assert.True(slot.Win > 0);
                    prizes += slot.Win;
                }
                // The picks' prizes are added to the credit once the bonus is over, so both
                // conditions are polled together.
                Assert.True(app.WaitFor(() => slot.Mode == BaseController.ModeNormal && slot.Credit == before + prizes, 5), "credit " + slot.Credit);
                Assert.Equal(prizes, slot.ModeTotal);
                // When the bonus has ended, the pick buttons can no longer be pressed.
                Assert.False(UnityEngine.StandIn.Engine.Find("Slot/bonusPickButtons0").GetComponent<UnityEngine.UI.Button>().interactable);
            });
        }

        [Fact]
        public void Gamble_TheWinIsStakedOnAColour()
        {
            // The state needed is normal mode with a positive win and a last spin whose gameAction
            // is -1.
            Play(slot => slot.Mode == BaseController.ModeNormal && slot.Win > 0 && slot.LastSpin.gameAction == -1, (app, slot) =>
            {
                double win = slot.Win;
                double before = slot.Credit;
                app.Do("click Slot/gambleButton");
                // Entering the gamble moves the win out of the credit and into ModeTotal. With a
                // credit of 500 and a win of 40, the credit drops to 460.
                Assert.True(app.WaitFor(() => slot.Mode == BaseController.ModeGamble && slot.Credit == before - win, 5), "no gamble");
                Assert.Equal(win, slot.ModeTotal);
                app.Do("click Slot/gambleColourButtons0");
                // A drawn colour always changes ModeTotal: it doubles on a right guess or leaves
                // the win on a wrong one. The branch below tells the two cases apart by the mode.
                Assert.True(app.WaitFor(() => slot.ModeTotal != win, 5), "no colour drawn");
                if (slot.Mode == BaseController.ModeGamble)
                {
                    // Still in gamble mode means the guess was right and the stake doubled.
                    Assert.Equal(2 * win, slot.ModeTotal);
                    app.Do("click Slot/collectButton");
                    // Collecting pays out the doubled stake. In the example that is 460 + 80, so
                    // the credit ends at 540, which is the starting credit plus the win.
                    Assert.True(app.WaitFor(() => slot.Mode == BaseController.ModeNormal && slot.Credit == before + win, 5), "not collected");
                }
                else
                {
                    // On a wrong guess the staked win is lost, and the credit stays at its value
                    // while gambling.
                    Assert.Equal(before - win, slot.Credit);
                    // The mode text then reports which colour was drawn.
                    Assert.StartsWith("Drawn black", app.TextOf("Slot/modeText"));
                }
            });
        }

        /// <summary>Enters from the lobby and plays (spins, bonus picks) until the slot reaches the state, then runs the check.</summary>
        static void Play(Func<BaseController, bool> state, Action<AppSession, BaseController> check)
        {
            using (AppSession app = new AppSession(lobby => ArcadeScenes.StartServers(lobby)))
            {
                try
                {
                    OpenFromLobby(app, "Slot", "Fenrivia Slot", ArcadeScenes.FenriviaSlotScene);
                    BaseController slot = UnityEngine.Object.FindObjectOfType<BaseController>();
                    Assert.True(app.WaitFor(() => slot.StartData != null, 10), "no start data");
                    // The state is tested before each action, so a state that already holds after
                    // loading runs the check without any spin. At most 100 actions are made.
                    for (int step = 0; step < 100 && !state(slot); step++)
                    {
                        int left = slot.Left;
                        // In bonus mode a spin does nothing, so the first pick button is pressed
                        // instead.
                        app.Do(slot.Mode == BaseController.ModeBonus ? "click Slot/bonusPickButtons0" : "click Slot/spinButton");
                        // In a bonus, a pick has only finished once Left changes. The wait's
                        // result is ignored because the assertion after the loop decides.
                        app.WaitFor(() => !slot.IsSpinning && (slot.Mode != BaseController.ModeBonus || slot.Left != left), 5);
                    }
                    Assert.True(state(slot), "state not reached");
                    check(app, slot);
                }
                finally
                {
                    ArcadeScenes.StopServers();
                }
            }
        }

        static string TopPanelText(string path)
        {
            // The top panel uses a TextMeshPro component, so its text is read straight from that
            // component rather than through the session's TextOf.
            return UnityEngine.StandIn.Engine.Find(path).GetComponent<TMPro.TextMeshProUGUI>().text;
        }
    }
}
