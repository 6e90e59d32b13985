// Login: a known account reaches loading; a wrong password shows the error popup and stays; an empty id is
// refused without a request; remember-me logs in by itself on the next start.
using UnityEngine;
using Xunit;

namespace Tests
{
    public class LoginTests
    {
        /// <summary>
        /// Creates a session, waits for the login scene and pauses half a second before returning
        /// it, so typing starts on a settled screen. The caller owns the returned session and
        /// disposes it.
        /// </summary>
        static AppSession AtLogin()
        {
            AppSession app = new AppSession();
            Assert.True(app.WaitForScene("_newAppLoginMobile"), "login scene not reached");
            // The predicate never holds, so WaitFor runs to its timeout and acts as a fixed pause.
            app.WaitFor(() => false, 0.5f);
            return app;
        }

        [Fact]
        public void KnownAccountReachesLoading()
        {
            using (AppSession app = AtLogin())
            {
                // Do takes a command string: "type" followed by an input's name and the text, or
                // "click" followed by an object's name.
                app.Do("type InputPlayerId demo");
                app.Do("type InputPassword demo123");
                app.Do("click BtnLogin");
                Assert.True(app.WaitForScene("_newAppLoading"), "loading scene not reached, scene is " + app.SceneName);
                Assert.Equal(1, app.RequestCount("/lobby/login"));
                // P10001 is the player id the server returns for the login id "demo".
                Assert.Equal("P10001", BriveMex.ValbeTiaGameManager.Instance.loginData.playerId);
                Assert.False(string.IsNullOrEmpty(BriveMex.ValbeTiaGameManager.Instance.lobbyServiceToken));
            }
        }

        [Fact]
        public void WrongPasswordShowsErrorAndStays()
        {
            using (AppSession app = AtLogin())
            {
                app.Do("type InputPlayerId demo");
                app.Do("type InputPassword nope");
                app.Do("click BtnLogin");
                Assert.True(app.WaitFor(() => app.TextOf("PopupDefault/parent/message") != null), "no error popup");
                Assert.Contains("Invalid player ID or password.", app.TextOf("PopupDefault/parent/message"));
                app.WaitFor(() => false, 1f);
                Assert.Equal("_newAppLoginMobile", app.SceneName);
                // After a refused login the player id input is left empty.
                Assert.Equal(string.Empty, app.InputText("InputPlayerId"));

                app.Do("click BtnOne");
                Assert.True(app.WaitFor(() => !app.IsShown("PopupDefault")), "popup not closed");
                Assert.Equal("_newAppLoginMobile", app.SceneName);
            }
        }

        [Fact]
        public void EmptyIdIsRefused()
        {
            using (AppSession app = AtLogin())
            {
                app.Do("type InputPassword demo123");
                app.Do("click BtnLogin");
                // A 1.5 second pause gives any login request time to go out. The zero count after
                // it shows the empty id was refused without one.
                app.WaitFor(() => false, 1.5f);
                Assert.Equal("_newAppLoginMobile", app.SceneName);
                Assert.Equal(0, app.RequestCount("/lobby/login"));
                Assert.False(app.IsShown("PopupDefault"));
            }
        }

        [Fact]
        public void RememberMeLogsInByItselfOnNextStart()
        {
            using (AppSession app = AtLogin())
            {
                app.Do("type InputPlayerId player1");
                app.Do("type InputPassword pass111");
                // The toggle is clicked before login so the credentials are kept for the next
                // start.
                app.Do("click ToggleRemember");
                app.Do("click BtnLogin");
                Assert.True(app.WaitForScene("_newAppLoading"));
                Assert.Equal(1, app.RequestCount("/lobby/login"));

                // Start runs the app again inside the same session with nothing typed. The second
                // login request and player P10002, the player1 account, show that the kept
                // credentials were used.
                app.Start();
                Assert.True(app.WaitForScene("_newAppLoading"), "no automatic login, scene is " + app.SceneName);
                Assert.Equal(2, app.RequestCount("/lobby/login"));
                Assert.Equal("P10002", BriveMex.ValbeTiaGameManager.Instance.loginData.playerId);
            }
        }
    }
}
