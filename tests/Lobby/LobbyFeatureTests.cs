// Issue 5 (lobby features): one test per job from the lobby (statement, logout, settings and language, announcements,
// profile, nickname, gifts), then the rules they rest on (empty nickname refused, taken name, expired gift).
using System;
using BriveMex;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Tests.Lobby
{
    public class LobbyFeatureTests
    {
        internal static AppSession InLobby(string id = "demo", string password = "demo123", Action<GameServer.LobbyService> configure = null)
        {
            AppSession app = new AppSession(lobby =>
            {
                Player.LobbyFeatures.StartServers(lobby);
                if (configure != null) configure(lobby);
            });
            LogIn(app, id, password);
            return app;
        }

        internal static void LogIn(AppSession app, string id, string password)
        {
            Assert.True(app.WaitForScene("_newAppLoginMobile"), "login scene not reached");
            app.WaitFor(() => false, 0.5f);
            app.Do("type InputPlayerId " + id);
            app.Do("type InputPassword " + password);
            app.Do("click BtnLogin");
            Assert.True(app.WaitForScene("_newAppLobbyMobile"), "lobby not reached, scene is " + app.SceneName);
            app.WaitFor(() => false, 1f);
        }

        /// <summary>The patch notes pop up first at the first lobby entry; the other popups wait behind them.</summary>
        internal static void ClosePatchNotes(AppSession app)
        {
            Assert.True(app.WaitFor(() => Alpha("PatchNotesPanel") == 1f), "patch notes not shown");
            app.Do("click BtnPatchNotesClose");
        }

        internal static float Alpha(string path)
        {
            return Engine.Find(path).GetComponent<CanvasGroup>().alpha;
        }

        [Fact]
        public void StatementShowsTheLastSevenDays()
        {
            using (AppSession app = InLobby())
            {
                app.Do("click BtnStatement");
                Assert.True(app.WaitFor(() => Engine.FindAll("Content/Data/RowData(Clone)").Count == 7), "no statement rows");
                Assert.Equal(1, app.RequestCount("/lobby/statement"));
                Assert.Equal(DateTime.UtcNow.ToString("yyyy-MM-dd"), app.TextOf("RowData(Clone)/Date/txt"));
                Assert.Equal("1,000.00", app.TextOf("RowData(Clone)/Balance/txt"));
                Assert.Equal(1f, Alpha("StatementPanel"));
            }
        }

        [Fact]
        public void LogoutGoesBackToStartWithoutAutoLogin()
        {
            using (AppSession app = new AppSession(lobby => Player.LobbyFeatures.StartServers(lobby)))
            {
                Assert.True(app.WaitForScene("_newAppLoginMobile"));
                app.WaitFor(() => false, 0.5f);
                app.Do("type InputPlayerId demo");
                app.Do("type InputPassword demo123");
                app.Do("click ToggleRemember");
                app.Do("click BtnLogin");
                Assert.True(app.WaitForScene("_newAppLobbyMobile"));
                app.WaitFor(() => false, 1f);

                app.Do("click BtnLogout");
                Assert.True(app.WaitFor(() => app.TextOf("PopupDefault/parent/message") == "Are you sure you want to log out?"));
                app.Do("click BtnOne");
                Assert.True(app.WaitForScene("_newAppLoginMobile"), "not back at login, scene is " + app.SceneName);
                app.WaitFor(() => false, 3f);
                Assert.Equal("_newAppLoginMobile", app.SceneName);
                Assert.Equal(1, app.RequestCount("/lobby/logout"));
                Assert.Equal(1, app.RequestCount("/lobby/login"));
                Assert.Equal(0, app.Server.ActiveTokenCount);
            }
        }

        [Fact]
        public void SettingsSaveMusicAndLanguageRelabelsTheLobby()
        {
            using (AppSession app = InLobby())
            {
                app.Do("click BtnSetting");
                Assert.True(ValbeTiaGameManager.mSettingManagerHandler.Sound.HasMusic);
                app.Do("click BtnMusic");
                Assert.False(ValbeTiaGameManager.mSettingManagerHandler.Sound.HasMusic);
                Assert.Equal("False", PlayerPrefs.GetString(SettingManager.SoundSystem.KEY_MUSIC_MODE));

                Assert.Equal("Statement", app.TextOf("BtnStatement"));
                app.Do("click BtnLanguage");
                app.Do("click Locale(Clone)");
                Assert.True(app.WaitFor(() => app.TextOf("BtnStatement") == "账单"), app.TextOf("BtnStatement"));
                Assert.Equal("设置", app.TextOf("SettingPanel/Title"));
                Assert.Equal("中文", app.TextOf("TxtLocale"));
            }
        }

        [Fact]
        public void AnnouncementDontShowAgainHoldsOnReentry()
        {
            using (AppSession app = InLobby())
            {
                ClosePatchNotes(app);
                Assert.True(app.WaitFor(() => Alpha("AnnouncementPanel") == 1f), "announcement popup not shown");
                Assert.Equal("Welcome", app.TextOf("AnnouncementPage(Clone)/Title"));
                app.Do("click ToggleDontShowAgain");
                app.Do("click BtnAnnouncementClose");
                Assert.True(app.WaitFor(() => Alpha("AnnouncementPanel") == 0f));

                app.Start();
                LogIn(app, "demo", "demo123");
                Assert.True(app.WaitFor(() => app.RequestCount("/mobileservice/announcement/") == 2));
                app.WaitFor(() => false, 2f);
                Assert.Equal(0f, Alpha("AnnouncementPanel"));
            }
        }

        [Fact]
        public void NicknameAndStatusAreSavedOnClose()
        {
            using (AppSession app = InLobby())
            {
                app.Do("click BtnProfile");
                app.Do("type InputNickname Lucky Star");
                app.Do("type InputStatus Feeling lucky");
                app.Do("click BtnProfileClose");
                Assert.True(app.WaitFor(() => app.RequestCount("/lobby/updateplayerprofile") == 1));
                app.WaitFor(() => false, 0.5f);
                GameServer.LobbyService.Account demo = app.Server.Accounts.Find(a => a.LoginId == "demo");
                Assert.Equal("Lucky Star", demo.DisplayName);
                Assert.Equal("Feeling lucky", app.Server.Profiles["demo"].Message);
            }
        }

        [Fact]
        public void AvatarFromTheGalleryIsCroppedAndUploaded()
        {
            using (AppSession app = InLobby())
            {
                // A 300x200 photo in the device's gallery.
                Texture2D photo = new Texture2D(300, 200);
                System.IO.Directory.CreateDirectory(System.IO.Path.Combine(Application.persistentDataPath, "Gallery"));
                System.IO.File.WriteAllBytes(System.IO.Path.Combine(Application.persistentDataPath, "Gallery", "photo.png"), photo.EncodeToPNG());

                app.Do("click BtnProfile");
                app.Do("click BtnChangeAvatar");
                Assert.True(app.WaitFor(() => Alpha("CropAvatar") == 1f), "crop view not shown");
                app.Do("click BtnCropAvatar");
                Assert.True(app.WaitFor(() => app.RequestCount("/lobby/uploadprofileimg") == 1));
                Assert.True(app.WaitFor(() => ValbeTiaGameManager.Instance.loginData.profileImgUrl != ""));
                Assert.StartsWith(app.Server.BaseUrl + "/download/avatars/P10001-", ValbeTiaGameManager.Instance.loginData.profileImgUrl);
                Texture2D uploaded = new Texture2D(2, 2);
                Assert.True(uploaded.LoadImage(app.Server.Profiles["demo"].Image));
                Assert.Equal(100, uploaded.width);
                Assert.Equal(100, uploaded.height);
            }
        }

        [Fact]
        public void EmptyNicknameIsRefusedWithoutARequest()
        {
            using (AppSession app = InLobby())
            {
                app.Do("click BtnProfile");
                app.Do("type \"InputNickname\" \"\"");
                Assert.True(app.WaitFor(() => app.TextOf("PopupDefault/parent/message") != null), "no error popup");
                Assert.Contains("Letters and digits only", app.TextOf("PopupDefault/parent/message"));
                Assert.Equal("Demo", app.InputText("InputNickname"));
                app.Do("click BtnOne");
                app.Do("click BtnProfileClose");
                app.WaitFor(() => false, 1f);
                Assert.Equal(0, app.RequestCount("/lobby/updateplayerprofile"));
            }
        }

        [Fact]
        public void PendingNicknamePopupRefusesATakenName()
        {
            using (AppSession app = InLobby("player2", "pass222"))
            {
                // The pending flag comes with the lobby's playerinfo; the popup opens on the next lobby entry (back from a game).
                Assert.True(app.WaitFor(() => ValbeTiaGameManager.Instance.loginData.isPendingDisplayName));
                ValbeTiaGameManager.Instance.BackToLobby();
                Assert.True(app.WaitForScene("_newAppLoading") && app.WaitForScene("_newAppLobbyMobile"));
                Assert.True(app.WaitFor(() => Alpha("NicknamePanel") == 1f, 10f), "nickname popup not shown");
                app.Do("type InputNewNickname Demo");
                app.Do("click BtnRegisterNickname");
                Assert.True(app.WaitFor(() => Alpha("NicknameFail") == 1f));
                Assert.Equal("This name is taken.\nPlease choose another.", app.TextOf("TxtNicknameFail"));
                app.Do("click BtnNicknameFailOk");
                app.Do("type InputNewNickname Tiger88");
                app.Do("click BtnRegisterNickname");
                Assert.True(app.WaitFor(() => Alpha("NicknameSuccess") == 1f));
                Assert.Equal("Tiger88", app.Server.Accounts.Find(a => a.LoginId == "player2").DisplayName);
            }
        }

        [Fact]
        public void GiftsAreListedAndAnExpiredGiftLeavesTheList()
        {
            using (AppSession app = InLobby(configure: lobby => lobby.ExpiringGiftSeconds = 10))
            {
                app.Do("click BtnGift");
                Assert.Equal(5, Engine.FindAll("GiftList/Content/GiftCard(Clone)").Count);
                Assert.Equal("5", app.TextOf("GiftBadge/Count"));
                Assert.True(app.WaitFor(() => Engine.FindAll("GiftList/Content/GiftCard(Clone)").Count == 4, 12f), "expired gift still listed");
                Assert.Equal("4", app.TextOf("GiftBadge/Count"));
            }
        }
    }
}
