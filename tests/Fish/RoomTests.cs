// The fish room's jobs, through the room's own code in the Player's scene against the stand-in fish server:
// sit, fire + hit + credit, next weapon, leave to the lobby, the server's second seat; then the error paths.
using System;
using GameServer.Fish;
using Player;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

namespace Tests.Fish
{
    /// <summary>
    /// Drives the fish rooms from start to finish. Each test builds an AppSession through InRoom,
    /// which starts the app with the fish servers, optionally logs in to the lobby or plants a
    /// ticket on ValbeTiaGameManager, loads the room scene and waits for the own seat. The test
    /// then acts through Do clicks and keys and checks both the scene's texts and the server's own
    /// records (GetCredit, HasSession). A payout is spotted by watching the server credit rise
    /// above its lowest reading, since every shot lowers it first. Every test ends in Close inside
    /// finally, so the servers are stopped even when an assertion fails.
    /// </summary>
    public class RoomTests
    {
        /// <summary>
        /// Path prefix of the player's own seat; the name, credit, bet and gun objects are all
        /// looked up under it.
        /// </summary>
        const string Own = "SeatHolder/Seat1";

        /// <summary>
        /// The app started (logged in to the lobby when fromLobby), the fish room loaded directly with the ticket a lobby
        /// would hand, the own seat taken.
        /// </summary>
        static AppSession InRoom(bool fromLobby = false, string ticket = null, string scene = FishScenes.FishScene)
        {
            // FishScenes.StartServers is handed the lobby service through this callback, so the
            // fish servers run beside the lobby service.
            AppSession app = new AppSession(lobby => FishScenes.StartServers(lobby));
            // Every path first waits for the login scene, which proves the app started.
            Assert.True(app.WaitForScene("_newAppLoginMobile"), "app not started");
            if (fromLobby)
            {
                // Logging in as demo makes the lobby the scene that a leave returns to; the tests
                // that leave the room pass fromLobby for that reason.
                app.Do("type InputPlayerId demo");
                app.Do("type InputPassword demo123");
                app.Do("click BtnLogin");
                Assert.True(app.WaitForScene("_newAppLobbyMobile"), "lobby not reached");
            }
            if (ticket != null)
            {
                // With a ticket, the three manager fields are set as a lobby hand-off would set
                // them, before LoadScene runs; the service token is fixed to "direct".
                BriveMex.ValbeTiaGameManager.Instance.IsLoadFromLobby = true;
                BriveMex.ValbeTiaGameManager.Instance.lobbyServiceToken = "direct";
                BriveMex.ValbeTiaGameManager.Instance.loginGameToken = ticket;
            }
            SceneManager.LoadScene(scene);
            // With a ticket the own seat is not awaited, because those callers check their own
            // outcome: a refused verify, or the Dino lobby's login.
            if (ticket == null)
            {
                Assert.True(app.WaitFor(() => app.TextOf(Own + "/User/Holder/Name") == FishScenes.DirectPlayer), "own seat not taken");
            }
            return app;
        }

        static double Credit(AppSession app, string seat)
        {
            // Strips the thousands separators before parsing, so a shown "1,000" reads as 1000 and
            // can be compared with START_CREDIT.
            return double.Parse(app.TextOf(seat + "/User/Holder/Credit").Replace(",", ""));
        }

        static void Close(AppSession app)
        {
            // Stops the fish servers, then disposes the session; every test calls this from
            // finally, so a failed assertion still shuts both down.
            FishScenes.StopServers();
            app.Dispose();
        }

        [Fact]
        public void SitShowsOwnSeatWithCreditAndBet()
        {
            AppSession app = InRoom();
            try
            {
                // A fresh seat shows the server's starting credit and a bet of 10; one BetPlus
                // click must move the bet to 20.
                Assert.Equal(FishServer.START_CREDIT, Credit(app, Own));
                Assert.Equal("10", app.TextOf(Own + "/Gun/Bet"));
                app.Do("click BetPlus");
                Assert.True(app.WaitFor(() => app.TextOf(Own + "/Gun/Bet") == "20"), "bet not raised");
            }
            finally { Close(app); }
        }

        [Fact]
        public void FireHitsFishAndCreditFollowsServer()
        {
            AppSession app = InRoom();
            try
            {
                // The condition never holds, so WaitFor just lets the scene run for half a second
                // before the first shot.
                app.WaitFor(() => false, 0.5f);
                app.Do("key Mouse0");
                // The shot is proved on the server side: the server's credit for the player drops
                // below the start.
                Assert.True(app.WaitFor(() => FishScenes.FishServer.GetCredit(FishScenes.DirectPlayer) < FishServer.START_CREDIT), "shot not taken");

                // Auto shot until the server has paid for a catch; the seat shows the server's credit.
                app.Do("click AutoButton");
                Assert.True(app.WaitFor(() => app.IsShown(Own + "/Gun/AutoOn"), 2f), "auto shot not on");
                // low keeps the lowest credit seen so far, and shots only lower it, so any reading
                // above low means a catch was paid. For example, the readings 1000, 990, 980, 1030
                // return true at 1030.
                double low = double.MaxValue;
                bool paid = app.WaitFor(() =>
                {
                    double now = FishScenes.FishServer.GetCredit(FishScenes.DirectPlayer);
                    if (now > low) return true;
                    low = Math.Min(low, now);
                    return false;
                }, 60f);
                Assert.True(paid, "no catch paid");
                app.Do("click AutoButton");
                // Auto is switched off and the scene gets 1.5 s, so that no shot is still in
                // flight when the shown credit is compared with the server's.
                app.WaitFor(() => false, 1.5f);
                Assert.Equal(FishScenes.FishServer.GetCredit(FishScenes.DirectPlayer), Credit(app, Own));
            }
            finally { Close(app); }
        }
    
        [Fact]
        public void NextWeaponSwitchesTheGun()
        {
            AppSession app = InRoom();
            try
            {
                // The gun starts on Gun1; one WeaponButton click must show Gun2 and hide Gun1.
                Assert.True(app.IsShown(Own + "/Gun/Gun1"));
                app.Do("click WeaponButton");
                Assert.True(app.WaitFor(() => app.IsShown(Own + "/Gun/Gun2")), "gun 2 not shown");
                Assert.False(app.IsShown(Own + "/Gun/Gun1"));
            }
            finally { Close(app); }
        }

        [Fact]
        public void LeaveGoesBackToTheLobby()
        {
            AppSession app = InRoom(fromLobby: true);
            try
            {
                // The home button sits in the options menu, so OptionArrow has to open that menu
                // first.
                app.Do("click OptionArrow");
                app.Do("click HomeButton");
                Assert.True(app.WaitForScene("_newAppLobbyMobile"), "lobby not reached, scene is " + app.SceneName);
                // Leaving must also destroy the room's FishDataManager and end the player's
                // session on the fish server.
                Assert.Null(UnityEngine.Object.FindObjectOfType<MinoDex.Fish.FishDataManager>());
                Assert.True(app.WaitFor(() => !FishScenes.FishServer.HasSession(FishScenes.DirectPlayer)), "still connected");
            }
            finally { Close(app); }
        }

        [Fact]
        public void Fish10BarsAutoShootAndLeave()
        {
            // The same leave path in the Fish10 scene, with auto shot as the action taken before
            // leaving.
            AppSession app = InRoom(fromLobby: true, scene: "SM_AC_Fish10");
            try
            {
                app.Do("click AutoButton");
                // Auto counts as on only when its indicator shows and the server has already taken
                // a shot from the player.
                Assert.True(app.WaitFor(() => app.IsShown(Own + "/Gun/AutoOn") && FishScenes.FishServer.GetCredit(FishScenes.DirectPlayer) < FishServer.START_CREDIT), "auto shot not on");
                app.Do("click AutoButton");
                Assert.True(app.WaitFor(() => !app.IsShown(Own + "/Gun/AutoOn")), "auto shot not off");
                app.Do("click OptionArrow");
                app.Do("click HomeButton");
                Assert.True(app.WaitForScene("_newAppLobbyMobile"), "lobby not reached, scene is " + app.SceneName);
                Assert.True(app.WaitFor(() => !FishScenes.FishServer.HasSession(FishScenes.DirectPlayer)), "still connected");
            }
            finally { Close(app); }
        }

        [Fact]
        public void Fish10CatchPopUpShowsPayoutAndHelpShowsPages()
        {
            AppSession app = InRoom(scene: "SM_AC_Fish10");
            try
            {
                app.Do("click AutoButton");
                // Fish10 shows a PayoutOwn pop-up on a catch; the wait allows up to 60 s of auto
                // fire, and the amount must parse as a positive number.
                Assert.True(app.WaitFor(() => !string.IsNullOrEmpty(app.TextOf("PayoutOwn(Clone)/Amount")), 60f), "no payout pop-up");
                Assert.True(double.Parse(app.TextOf("PayoutOwn(Clone)/Amount")) > 0);
                app.Do("click OptionArrow");
                app.Do("click InfoButton");
                // The help panel opens on page 1 of 2; HelpNext must move it to page 2 and show
                // the second fish page.
                Assert.Equal("1 / 2", app.TextOf("HelpPanel/PageNumber"));
                app.Do("click HelpNext");
                Assert.Equal("2 / 2", app.TextOf("HelpPanel/PageNumber"));
                Assert.True(app.IsShown("FishPages/Page2"));
            }
            finally { Close(app); }
        }

        [Fact]
        public void DinoPrototypeMapFromItsLobbyIsPaidAndLeaves()
        {
            // The Dino lobby scene is entered with the ticket; its own login shows the player's
            // name before a map is picked.
            AppSession app = InRoom(ticket: FishScenes.DirectTicket, scene: FishScenes.DinoLobbyScene);
            try
            {
                Assert.True(app.WaitFor(() => app.TextOf("Lobby/Info/Username") == FishScenes.DirectPlayer), "not connected");
                app.Do("click SelectMap1");
                app.Do("click EnterMap1");
                Assert.True(app.WaitForScene(FishScenes.DinoMapScene), "map not loaded");
                // On this map the seat's name sits directly under User, with no Holder level as in
                // the other rooms.
                Assert.True(app.WaitFor(() => app.TextOf("SeatHolder/Seat1/User/Name") == FishScenes.DirectPlayer), "own seat not taken");
                double low = double.MaxValue;
                bool paid = app.WaitFor(() =>
                {
                    // The mouse is pressed on every 20th frame rather than held, and the same
                    // lowest-credit rule as above detects the payout.
                    if (Time.frameCount % 20 == 0) Engine.PressKey(KeyCode.Mouse0);
                    double now = FishScenes.FishServer.GetCredit(FishScenes.DirectPlayer);
                    if (now > low) return true;
                    low = Math.Min(low, now);
                    return false;
                }, 60f);
                Assert.True(paid, "no catch paid");
                // Here the home button sits under MenuToggle and leads back to the Dino lobby, not
                // to the app lobby.
                app.Do("click MenuToggle");
                app.Do("click HomeButton");
                Assert.True(app.WaitForScene(FishScenes.DinoLobbyScene), "Dino lobby not reached");
            }
            finally { Close(app); }
        }

        [Fact]
        public void ServerSeatPlaysBeside()
        {
            AppSession app = InRoom();
            try
            {
                const string bot = "SeatHolder/Seat2";
                // The server fills Seat2 with its own player. That seat's credit must change
                // within 10 s to show it is playing, while the own seat, never fired, keeps
                // START_CREDIT.
                Assert.True(app.WaitFor(() => app.TextOf(bot + "/User/Holder/Name") == "Captain Bot"), "no second seat");
                double start = Credit(app, bot);
                Assert.True(app.WaitFor(() => Credit(app, bot) != start, 10f), "second seat does not play");
                Assert.Equal(FishServer.START_CREDIT, Credit(app, Own));
            }
            finally { Close(app); }
        }

        [Fact]
        public void KickFromTableShowsTheError()
        {
            AppSession app = InRoom();
            try
            {
                // A kick issued on the server side must bring up the error view with the table
                // message.
                FishScenes.FishServer.KickFromTable(FishScenes.DirectPlayer);
                Assert.True(app.WaitFor(() => app.IsShown("ErrorView")), "no error view");
                Assert.Equal("You have been kicked out from the table.", app.TextOf("ErrorView/Message"));
            }
            finally { Close(app); }
        }

        [Fact]
        public void DroppedConnectionShowsReconnecting()
        {
            AppSession app = InRoom();
            try
            {
                // A dropped connection must show the reconnect overlay rather than an error.
                FishScenes.FishServer.DropConnection(FishScenes.DirectPlayer);
                Assert.True(app.WaitFor(() => app.IsShown("Reconnecting")), "no reconnect overlay");
            }
            finally { Close(app); }
        }

        [Fact]
        public void UnknownTicketIsRefused()
        {
            AppSession app = InRoom(ticket: "not-a-ticket");
            try
            {
                // A ticket the server does not know fails verification: the debug text reports it,
                // the seat name stays empty and no server session is opened.
                Assert.True(app.WaitFor(() => app.TextOf("FishDataManager/DebugText") == "Verify Failed..."), "verify did not fail");
                Assert.Equal(string.Empty, app.TextOf(Own + "/User/Holder/Name"));
                Assert.False(FishScenes.FishServer.HasSession(FishScenes.DirectPlayer));
            }
            finally { Close(app); }
        }

        /// <summary>
        /// Each scene runs the same sit, fire and payout check; InRoom without a ticket already
        /// proves the seat is taken in that scene.
        /// </summary>
        [Theory]
        [InlineData("SM_AC_Fish4")]
        [InlineData("SM_AC_Fish5")]
        [InlineData("SM_AC_Fish9")]
        [InlineData("SM_AC_MicroFish")]
        [InlineData("SM_AC_Fish10")]
        [InlineData("SM_AC_LiKuiFish")]
        [InlineData("SM_AC_Dino2")]
        public void OtherFamilyRoomSitsFiresAndIsPaid(string scene)
        {
            AppSession app = InRoom(scene: scene);
            try
            {
                // The mouse held down now and then: the gun fires toward it until a catch is paid.
                double low = double.MaxValue;
                bool paid = app.WaitFor(() =>
                {
                    if (Time.frameCount % 20 == 0) Engine.PressKey(KeyCode.Mouse0);
                    double now = FishScenes.FishServer.GetCredit(FishScenes.DirectPlayer);
                    if (now > low) return true;
                    low = Math.Min(low, now);
                    return false;
                }, 60f);
                // Sixty seconds without any rise above the lowest credit fails the room.
                Assert.True(paid, "no catch paid");
            }
            finally { Close(app); }
        }
    }
}
