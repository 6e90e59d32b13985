// Tests of the Fenrivia slot job (enter from the lobby's tile, spin, result) over its socket server.
using System;
using System.Globalization;
using Fenrivia.Slot;
using Player;
using UnityEngine;
using Xunit;

namespace Tests.Arcade
{
    public class FenriviaSlotTests
    {
        /// <summary>Logs in as demo, picks the lobby's filter tab and taps the game's tile by its title.</summary>
        internal static void OpenFromLobby(AppSession app, string filter, string title, string scene)
        {
            Assert.True(app.WaitForScene("_newAppLoginMobile"), "login scene not reached");
            app.WaitFor(() => false, 0.5f);
            app.Do("type InputPlayerId demo");
            app.Do("type InputPassword demo123");
            app.Do("click BtnLogin");
            Assert.True(app.WaitForScene("_newAppLobbyMobile", 30), "lobby not reached");
            app.WaitFor(() => false, 2f);
            app.Do("click " + filter);
            Assert.True(app.WaitFor(() => Player.Commands.Execute("show " + title).Contains("Title/Text: " + title), 5), "no tile " + title);
            // The first tap of a game not yet on the device downloads it; the next one opens it.
            for (int tap = 0; tap < 2 && app.SceneName != scene; tap++)
            {
                app.Do("click " + title);
                app.WaitForScene(scene, 8);
            }
            Assert.Equal(scene, app.SceneName);
        }

        [Fact]
        public void EnterFromTheLobby_SpinAndTheResultIsPaid()
        {
            using (AppSession app = new AppSession(lobby => ArcadeScenes.StartServers(lobby)))
            {
                try
                {
                    OpenFromLobby(app, "Slot", "Fenrivia Slot", ArcadeScenes.FenriviaSlotScene);
                    BaseController slot = UnityEngine.Object.FindObjectOfType<BaseController>();
                    Assert.True(app.WaitFor(() => app.IsShown("Slot/spinButton") && slot.StartData != null, 10), "no start data");
                    double before = slot.Credit;
                    Assert.Equal("P10001", slot.PlayerName);

                    app.Do("click Slot/spinButton");
                    Assert.True(app.WaitFor(() => slot.LastSpin != null && !slot.IsSpinning, 10), "no spin result");
                    double win = slot.LastSpin.totalWin;
                    Assert.True(app.WaitFor(() => slot.Credit == before - 20 + win, 5), "credit " + slot.Credit + " after " + before + " and win " + win);
                    Assert.Equal((before - 20 + win).ToString("#,##0.00", CultureInfo.InvariantCulture), app.TextOf("Slot/creditText"));
                    Assert.Equal(5, slot.LastSpin.symbolsList.Count);
                    Assert.Equal(string.Join(" ", slot.LastSpin.symbolsList[0]), app.TextOf("Slot/reelTexts0"));
                }
                finally
                {
                    ArcadeScenes.StopServers();
                }
            }
        }
    }
}
