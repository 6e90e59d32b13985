// Download, open a native game, open an HTML5 game or live casino, back and re-ticket: a tile
// click logs into the game, downloads its bundle if needed, starts its scene with the game token; back returns through
// loading to the lobby with the balance the game holds. Game login errors: an expired session goes back to the start,
// a game the service no longer has leaves the player in the lobby.
using System.Collections.Generic;
using BriveMex;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Tests.AppFlow
{
    /// <summary>
    /// Follows a tile click from the lobby into a game and back again. The click asks for a game
    /// login, downloads the scene bundle first when needed, then loads a native scene, an HTML page
    /// in the web view, or an externally opened URL. Each test runs one AppSession, with server
    /// changes made either in the constructor lambda or on app.Server after login. Progress is
    /// awaited with WaitFor or WaitForScene, and the server's request log checks what was fetched.
    /// The error cases check the popup text and which scene BtnOne leads to.
    /// </summary>
    public class OpenGameTests
    {
        [Fact]
        public void DownloadOpenRetickedAndBack()
        {
            List<string> accepted = new List<string>();
            // The second constructor argument, TestRoom.Register, makes the room's game available
            // to the app as well as to the served lobby.
            using (AppSession app = new AppSession(lobby =>
            {
                // The first game that is not on this machine yet is downloaded by itself; the test room is the second.
                lobby.Games.Insert(0, new GameServer.LobbyGame { Id = "t-899", Title = "First Room", Scene = "FirstRoom", IsHot = true });
                // The room's game service records every ticket it accepts in accepted and reports
                // 777.5 as the player's balance. That balance comes back later as MYR 777.50.
                lobby.AddGame(TestRoom.Game(accepted, 777.5));
            }, TestRoom.Register))
            {
                app.LogInToLobby();
                // Before any click, the room's scene is still marked as needing a download.
                Assert.True(ValbeTiaGameManager.mStreamedContentManager.GetIsRequiredDownload(RequestType.scene, "t-900"));
                app.Do("click BtnFilterSlot");
                // Slot shows both the inserted First Room and the test room; the test waits for
                // the room's tile path as well as the count.
                Assert.True(app.WaitFor(() => app.ShownTiles().Count == 2 && app.TilePath("Test Room") != null), string.Join(",", app.ShownTiles()));

                // The first click only downloads. The scene stays the lobby, and the bundle is
                // fetched exactly once.
                app.Do("click " + app.TilePath("Test Room"));
                Assert.True(app.WaitFor(() => !ValbeTiaGameManager.mStreamedContentManager.GetIsRequiredDownload(RequestType.scene, "t-900")), "not downloaded");
                Assert.Equal(1, app.RequestCount("/download/rooms/android_" + TestRoom.Scene + ".unity3d"));
                Assert.Equal("_newAppLobbyMobile", app.SceneName);

                // With the bundle in place, the same click now opens the game scene.
                app.Do("click " + app.TilePath("Test Room"));
                Assert.True(app.WaitForScene(TestRoom.Scene), "game scene not reached, scene is " + app.SceneName);
                Assert.True(app.WaitFor(() => TestRoom.Current.Initialized == 1));
                // The ticket the room was started with is the first one the game service accepted.
                Assert.Equal(accepted[0], TestRoom.Current.Tickets[0]);
                Assert.Equal("http://127.0.0.1:9/test-room", TestRoom.Current.Helper.GetGameServiceUrl());

                // Asking for a ticket from inside the game must produce a second, different
                // ticket, and the service must have accepted it.
                TestRoom.Current.Helper.RequestGameTicket();
                Assert.True(app.WaitFor(() => TestRoom.Current.Tickets.Count == 2));
                Assert.Equal(accepted[1], TestRoom.Current.Tickets[1]);
                Assert.NotEqual(accepted[0], accepted[1]);

                // The reference is kept before leaving, because CleanedUp is read after the lobby
                // scene has loaded again.
                TestRoom room = TestRoom.Current;
                room.Helper.BackToLobby();
                Assert.True(app.WaitForScene("_newAppLobbyMobile"), "lobby not reached, scene is " + app.SceneName);
                Assert.True(room.CleanedUp);
                // The lobby shows the room's balance of 777.5 in the wallet format.
                Assert.True(app.WaitFor(() => app.TextOf("txtPlayerWallets") == "MYR 777.50"), app.TextOf("txtPlayerWallets"));
                app.Do("click BtnFilterRecentPlayed");
                // Only the room just played is listed as recently played.
                Assert.True(app.WaitFor(() => string.Join(",", app.ShownTiles()) == "Test Room"), string.Join(",", app.ShownTiles()));
            }
        }

        [Fact]
        public void Html5GameOpensTheHtmlSceneAndExternalOneTheBrowser()
        {
            using (AppSession app = new AppSession())
            {
                app.LogInToLobby();
                // A quoted name clicks the tile with that title.
                app.Do("click \"Dragon Tiger\"");
                Assert.True(app.WaitForScene("_newAppHtmlMobile"), "html scene not reached, scene is " + app.SceneName);
                UniWebView view = Object.FindObjectOfType<UniWebView>();
                Assert.True(app.WaitFor(() => view.Shown));
                // The page is the game's HTML5 path with a token in the t query parameter.
                Assert.StartsWith(app.Server.BaseUrl + "/html5/h5-101?t=", view.Url);

                app.Do("click BtnLobby");
                Assert.True(app.WaitForScene("_newAppLobbyMobile"), "lobby not reached, scene is " + app.SceneName);
                Assert.True(app.WaitFor(() => app.ShownTiles().Contains("Lucky Wheel")));
                app.Do("click \"Lucky Wheel\"");
                // This game opens through Engine.OpenedUrls rather than the web view, so the app
                // stays in the lobby.
                Assert.True(app.WaitFor(() => Engine.OpenedUrls.Count == 1));
                Assert.StartsWith(app.Server.BaseUrl + "/html5/h5-102?t=", Engine.OpenedUrls[0]);
                Assert.Equal("_newAppLobbyMobile", app.SceneName);
            }
        }

        [Fact]
        public void RegisterPageFromLoginGoesBackToLogin()
        {
            using (AppSession app = new AppSession())
            {
                Assert.True(app.WaitForScene("_newAppLoginMobile"));
                // A short pause before clicking on the freshly loaded login scene.
                app.WaitFor(() => false, 0.5f);
                app.Do("click BtnRegister");
                Assert.True(app.WaitForScene("_newAppHtmlMobile"), "html scene not reached, scene is " + app.SceneName);
                Assert.Equal(app.Server.BaseUrl + "/pages/register", Object.FindObjectOfType<UniWebView>().Url);
                app.Do("click BtnLobby");
                Assert.True(app.WaitForScene("_newAppLoginMobile"), "login not reached, scene is " + app.SceneName);
                // BtnLobby from the register page returns to login, and no player info is ever
                // requested because nobody logged in.
                Assert.Equal(0, app.RequestCount("/lobby/playerinfo"));
            }
        }

        [Fact]
        public void LiveCasinoOpensTheForwardedPage()
        {
            using (AppSession app = new AppSession())
            {
                app.LogInToLobby();
                app.Do("click BtnFilterLiveCasino");
                Assert.True(app.WaitFor(() => app.ShownTiles().Contains("Live Baccarat")));
                app.Do("click \"Live Baccarat\"");
                Assert.True(app.WaitForScene("_newAppHtmlMobile"), "html scene not reached, scene is " + app.SceneName);
                // The live page URL comes from one forward request to the lobby service.
                Assert.Equal(1, app.RequestCount("/lobby/jcasinoforward"));
                UniWebView view = Object.FindObjectOfType<UniWebView>();
                Assert.StartsWith(app.Server.BaseUrl + "/live/1?t=", view.Url);
            }
        }

        [Fact]
        public void ExpiredSessionGoesBackToStart()
        {
            using (AppSession app = new AppSession())
            {
                app.LogInToLobby();
                // Sessions are expired only after login, so the lobby loads normally and only the
                // game login fails.
                app.Server.ExpireSessions();
                app.Do("click \"Dragon Tiger\"");
                Assert.True(app.WaitFor(() => app.TextOf("PopupDefault/parent/message") != null), "no error popup");
                Assert.Contains("Session expired.", app.TextOf("PopupDefault/parent/message"));
                app.Do("click BtnOne");
                Assert.True(app.WaitForScene("_newAppLoginMobile"), "login not reached, scene is " + app.SceneName);
            }
        }

        [Fact]
        public void GameNoLongerListedKeepsThePlayerInTheLobby()
        {
            using (AppSession app = new AppSession())
            {
                app.LogInToLobby();
                // Removes Dragon Tiger's game (h5-101, as in its HTML5 URL) from the service after
                // the lobby has already listed it.
                app.Server.Games.RemoveAll(g => g.Id == "h5-101");
                app.Do("click \"Dragon Tiger\"");
                Assert.True(app.WaitFor(() => app.TextOf("PopupDefault/parent/message") != null), "no error popup");
                Assert.Contains("is not available", app.TextOf("PopupDefault/parent/message"));
                app.Do("click BtnOne");
                // A fixed wait, so a late scene change would still be caught before the scene is
                // checked.
                app.WaitFor(() => false, 1f);
                Assert.Equal("_newAppLobbyMobile", app.SceneName);
            }
        }
    }
}
