// App start and language: version, then status, then the login scene; maintenance; the update popup;
// the language reply stored and shown.
using System;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Checks the app's start sequence up to the login scene, and the ways it can stop before
    /// login. The app first asks for the version and then for the lobby status. Changes to the
    /// server, made in the AppSession constructor lambda, steer each test into maintenance, the
    /// update popup, custom language texts or a themed loading event. Tests where the app must stay
    /// on _newAppStart wait a fixed second before checking the scene, so a late scene change would
    /// still fail. The language test calls Start a second time on the same session to show that the
    /// stored language reply is reused.
    /// </summary>
    public class AppStartTests
    {
        [Fact]
        public void StartGoesThroughVersionAndStatusToLogin()
        {
            using (AppSession app = new AppSession())
            {
                Assert.True(app.WaitForScene("_newAppLoginMobile"), "login scene not reached, scene is " + app.SceneName);

                string[] requests = app.Server.Requests();
                // Each request is logged as method and path. The version request carries build
                // 1004, which the update tests exceed with build 2000.
                int version = Array.FindIndex(requests, r => r.StartsWith("GET /mobileservice/app/version?client=2&build=1004&appKey=live22a", StringComparison.Ordinal));
                int status = Array.FindIndex(requests, r => r.StartsWith("GET /lobby/status?client=2&appkey=live22a", StringComparison.Ordinal));
                // Requires the version request to be found and the status request to come after
                // it; a missing status index of -1 also fails here.
                Assert.True(version >= 0 && status > version, string.Join("\n", requests));
                Assert.True(app.IsShown("LoginPanel/BtnLogin"));
            }
        }

        [Fact]
        public void MaintenanceShowsTheWindowAndItsMessage()
        {
            // With the maintenance flag set, the app shows the message and never reaches login.
            using (AppSession app = new AppSession(server => server.Maintenance = true))
            {
                string expected = "The game service is under maintenance. Please come back later.";
                Assert.True(app.WaitFor(() => app.TextOf("MaintenanceWindow/Message") == expected), "maintenance message not shown");
                app.WaitFor(() => false, 1f);
                Assert.Equal("_newAppStart", app.SceneName);
                // No login request was sent while maintenance held the app on the start scene.
                Assert.Equal(0, app.RequestCount("/lobby/login"));
            }
        }

        [Fact]
        public void NewerBuildShowsTheUpdatePopup()
        {
            using (AppSession app = new AppSession(server => server.LatestBuildNumber = 2000))
            {
                Assert.True(app.WaitFor(() => app.TextOf("PopupDefault/parent/message") != null), "update popup not shown");
                Assert.Equal("A new version (2000) is available. Please update the app.", app.TextOf("PopupDefault/parent/message"));
                Assert.Equal("Update", app.TextOf("BtnOne"));
                app.WaitFor(() => false, 1f);
                Assert.Equal("_newAppStart", app.SceneName);
            }
        }

        [Fact]
        public void LanguageReplyIsStoredAndShown()
        {
            using (AppSession app = new AppSession(server =>
            {
                // Only these en-us keys are replaced; the other texts keep their served values.
                server.Texts["en-us"]["app_checkingVersion"] = "Looking for a newer version";
                server.Texts["en-us"]["login_btnLogin"] = "Sign in";
                server.Texts["en-us"]["login_playerId"] = "Your ID";
            }))
            {
                // The status text may already have changed by the time it is read, so reaching
                // login also ends this wait.
                Assert.True(app.WaitFor(() => app.TextOf("Canvas/StatusText") == "Looking for a newer version" || app.SceneName == "_newAppLoginMobile"));
                Assert.True(app.WaitForScene("_newAppLoginMobile"));
                Assert.True(app.WaitFor(() => app.TextOf("LoginPanel/BtnLogin") == "Sign in"), "login button text is " + app.TextOf("LoginPanel/BtnLogin"));
                Assert.Equal("Your ID", app.TextOf("LoginPanel/LblPlayerId"));

                // The stored reply is kept in PlayerPrefs under the locale id, along with
                // LangVersion 1.
                Assert.Contains("Sign in", PlayerPrefs.GetString("en-us", string.Empty));
                Assert.Equal(1, PlayerPrefs.GetInt("LangVersion", -1));
                // All three locales are asked for in one request.
                Assert.Equal(1, app.RequestCount("/mobileservice/language/locale?localeIds=en-us&localeIds=zh-cn&localeIds=th-th"));

                // Next start: the stored language is used and not asked again.
                app.Start();
                Assert.True(app.WaitForScene("_newAppLoginMobile"));
                Assert.True(app.WaitFor(() => app.TextOf("LoginPanel/BtnLogin") == "Sign in"));
                // This shorter path covers the language requests of both starts; a count still at
                // 1 means the second start asked for none.
                Assert.Equal(1, app.RequestCount("/mobileservice/language/"));
            }
        }
    
        [Fact]
        public void UpdateSavesTheServedPackage()
        {
            using (AppSession app = new AppSession(server => server.LatestBuildNumber = 2000))
            {
                Assert.True(app.WaitFor(() => app.TextOf("BtnOne") == "Update"), "update popup not shown");
                app.Do("click BtnOne");
                // The package is saved under the app key's name in the persistent data folder.
                string apk = System.IO.Path.Combine(Application.persistentDataPath, "live22a.apk");
                Assert.True(app.WaitFor(() => System.IO.File.Exists(apk)), "no package saved");
                // The saved bytes must equal exactly what the server served.
                Assert.Equal(GameServer.LobbyService.AppPackage("live22a.apk"), System.IO.File.ReadAllBytes(apk));
            }
        }

        [Fact]
        public void EventNamedByTheVersionReplyThemesTheLoadingScreen()
        {
            using (AppSession app = new AppSession(server =>
            {
                Player.LobbyFeatures.StartServers(server);
                // The version reply names the event, and its first entry is used as the name of
                // the loading bundle.
                server.LoadingEvent = new[] { "cny2027", "3" };
            }))
            {
                Assert.True(app.WaitForScene("_newAppLoginMobile"));
                Assert.True(app.WaitFor(() => app.RequestCount("/download/loading/android_cny2027.unity3d") == 1), "no loading bundle asked for");
                // A short pause, so the login fields are ready before typing.
                app.WaitFor(() => false, 0.5f);
                app.Do("type InputPlayerId demo");
                app.Do("type InputPassword demo123");
                app.Do("click BtnLogin");
                // The themed screen is a clone instantiated from the downloaded event bundle,
                // under the loading panel.
                Assert.True(app.WaitFor(() => app.TextOf("LoadingPanel/CustomLoading/EventLoadingScreen(Clone)/TxtEventLoading") == "Festival of Luck"), "themed loading screen not shown");
            }
        }
}
}
