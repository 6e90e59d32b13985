// Lobby features: one test per job from the lobby (statement, logout, settings and language, announcements,
// profile, nickname, gifts), then the rules they rest on (empty nickname refused, taken name, expired gift).
using System;
using System.Linq;
using BriveMex;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Tests.Lobby
{
    public class LobbyFeatureTests
    {
        /// <summary>
        /// Builds a session whose setup starts the lobby feature servers and then runs the optional
        /// configure callback on the same lobby service, so a caller can change server settings
        /// before the app runs. It then logs in, by default as demo/demo123.
        /// </summary>
        internal static AppSession InLobby(string id = "demo", string password = "demo123", Action<GameServer.LobbyService> configure = null)
        {
            AppSession app = new AppSession(lobby =>
            {
                Player.LobbyFeatures.StartServers(lobby);
                // Runs after StartServers, so whatever it sets lands on the service that
                // StartServers prepared.
                if (configure != null) configure(lobby);
            });
            LogIn(app, id, password);
            return app;
        }

        internal static void LogIn(AppSession app, string id, string password)
        {
            Assert.True(app.WaitForScene("_newAppLoginMobile"), "login scene not reached");
            // The predicate never holds, so this only lets half a second of engine time pass
            // before the fields are typed into.
            app.WaitFor(() => false, 0.5f);
            app.Do("type InputPlayerId " + id);
            app.Do("type InputPassword " + password);
            app.Do("click BtnLogin");
            // The failure message carries the scene actually reached, which tells a stuck login
            // apart from a wrong scene.
            Assert.True(app.WaitForScene("_newAppLobbyMobile"), "lobby not reached, scene is " + app.SceneName);
            // Lets one more second pass after the lobby scene is reached.
            app.WaitFor(() => false, 1f);
        }

        /// <summary>The patch notes pop up first at the first lobby entry; the other popups wait behind them.</summary>
        internal static void ClosePatchNotes(AppSession app)
        {
            // Waits for an alpha of exactly 1, meaning fully faded in, not merely started.
            Assert.True(app.WaitFor(() => Alpha("PatchNotesPanel") == 1f), "patch notes not shown");
            app.Do("click BtnPatchNotesClose");
        }

        /// <summary>
        /// Reads the CanvasGroup alpha of the object at the path. Throughout these tests 1 means
        /// shown and 0 means hidden.
        /// </summary>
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
                // Waits until exactly seven rows exist, one per day of the statement.
                Assert.True(app.WaitFor(() => Engine.FindAll("Content/Data/RowData(Clone)").Count == 7), "no statement rows");
                Assert.Equal(1, app.RequestCount("/lobby/statement"));
                // Compared with the current UTC date, formatted yyyy-MM-dd.
                Assert.Equal(DateTime.UtcNow.ToString("yyyy-MM-dd"), app.TextOf("RowData(Clone)/Date/txt"));
                // The demo account's balance, shown with a thousands separator and two decimals.
                Assert.Equal("1,000.00", app.TextOf("RowData(Clone)/Balance/txt"));
                Assert.True(app.WaitFor(() => Alpha("StatementPanel") == 1f), "statement panel not faded in");
            }
        }

        [Fact]
        public void LogoutGoesBackToStartWithoutAutoLogin()
        {
            // Logs in by hand rather than through InLobby, so that ToggleRemember can be switched
            // on before the login click.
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
                // BtnLogout only opens a confirmation. The logout itself waits for BtnOne.
                Assert.True(app.WaitFor(() => app.TextOf("PopupDefault/parent/message") == "Are you sure you want to log out?"));
                app.Do("click BtnOne");
                Assert.True(app.WaitForScene("_newAppLoginMobile"), "not back at login, scene is " + app.SceneName);
                // Three seconds back at login with the scene unchanged: a remembered auto-login
                // would have left this scene and sent a second /lobby/login.
                app.WaitFor(() => false, 3f);
                Assert.Equal("_newAppLoginMobile", app.SceneName);
                Assert.Equal(1, app.RequestCount("/lobby/logout"));
                Assert.Equal(1, app.RequestCount("/lobby/login"));
                // No token is left active on the server once the logout has gone through.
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
                // The music flag flips and the choice is already in PlayerPrefs as the string
                // "False", without the panel being closed.
                app.Do("click BtnMusic");
                Assert.False(ValbeTiaGameManager.mSettingManagerHandler.Sound.HasMusic);
                Assert.Equal("False", PlayerPrefs.GetString(SettingManager.SoundSystem.KEY_MUSIC_MODE));

                // The English label, checked before the switch so that the later change is shown
                // to come from the locale click.
                Assert.Equal("Statement", app.TextOf("BtnStatement"));
                app.Do("click BtnLanguage");
                app.Do("click Locale(Clone)");
                // Relabelling is waited for; the assertion message shows the label actually read.
                Assert.True(app.WaitFor(() => app.TextOf("BtnStatement") == "账单"), app.TextOf("BtnStatement"));
                // Other texts, such as the settings title and the current locale's name, change
                // with the button.
                Assert.Equal("设置", app.TextOf("SettingPanel/Title"));
                Assert.Equal("中文", app.TextOf("TxtLocale"));
            }
        }

        [Fact]
        public void TheChosenLanguageHoldsOnANewStart()
        {
            using (AppSession app = InLobby())
            {
                app.Do("click BtnSetting");
                app.Do("click BtnLanguage");
                app.Do("click Locale(Clone)");
                Assert.True(app.WaitFor(() => app.TextOf("BtnStatement") == "账单"), app.TextOf("BtnStatement"));

                // A new start over the same data: both language managers answer the saved choice.
                app.Start();
                LogIn(app, "demo", "demo123");
                Assert.True(app.WaitFor(() => app.TextOf("BtnStatement") == "账单"), app.TextOf("BtnStatement"));
                // Besides the lobby label, ValbeTia's own language manager also reports the saved
                // Chinese locale.
                Assert.Equal(ValbeTia.Utils.LocaleCode.CN, ValbeTia.Utils.LanguageManager.Locale);
            }
        }

        [Fact]
        public void AnnouncementDontShowAgainHoldsOnReentry()
        {
            using (AppSession app = InLobby())
            {
                // The announcement waits behind the patch notes, so these are closed first.
                ClosePatchNotes(app);
                Assert.True(app.WaitFor(() => Alpha("AnnouncementPanel") == 1f), "announcement popup not shown");
                Assert.Equal("Welcome", app.TextOf("AnnouncementPage(Clone)/Title"));
                app.Do("click ToggleDontShowAgain");
                app.Do("click BtnAnnouncementClose");
                Assert.True(app.WaitFor(() => Alpha("AnnouncementPanel") == 0f));

                app.Start();
                LogIn(app, "demo", "demo123");
                // Two announcement fetches, one per start, show that the second start did get the
                // list and still kept the popup hidden.
                Assert.True(app.WaitFor(() => app.RequestCount("/mobileservice/announcement/") == 2));
                // Two more seconds pass, so a late popup would have time to fade in before alpha 0
                // is checked.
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
                // Closing the profile sends the single update request.
                Assert.True(app.WaitFor(() => app.RequestCount("/lobby/updateplayerprofile") == 1));
                // Half a second for the server to store the update before its data is read.
                app.WaitFor(() => false, 0.5f);
                GameServer.LobbyService.Account demo = app.Server.Accounts.Find(a => a.LoginId == "demo");
                Assert.Equal("Lucky Star", demo.DisplayName);
                // The display name is kept on the account, while the status message is kept in the
                // server's profile store.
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
                // CreateDirectory does nothing if the folder already exists, so repeated runs over
                // the same data do not fail here.
                System.IO.Directory.CreateDirectory(System.IO.Path.Combine(Application.persistentDataPath, "Gallery"));
                System.IO.File.WriteAllBytes(System.IO.Path.Combine(Application.persistentDataPath, "Gallery", "photo.png"), photo.EncodeToPNG());

                app.Do("click BtnProfile");
                app.Do("click BtnChangeAvatar");
                Assert.True(app.WaitFor(() => Alpha("CropAvatar") == 1f), "crop view not shown");
                app.Do("click BtnCropAvatar");
                Assert.True(app.WaitFor(() => app.RequestCount("/lobby/uploadprofileimg") == 1));
                // The URL is set only after the upload reply, so it is awaited rather than read at
                // once.
                Assert.True(app.WaitFor(() => ValbeTiaGameManager.Instance.loginData.profileImgUrl != ""));
                Assert.StartsWith(app.Server.BaseUrl + "/download/avatars/P10001-", ValbeTiaGameManager.Instance.loginData.profileImgUrl);
                // The 2x2 size is only a placeholder, since LoadImage resizes the texture to the
                // decoded image.
                Texture2D uploaded = new Texture2D(2, 2);
                Assert.True(uploaded.LoadImage(app.Server.Profiles["demo"].Image));
                // The 300x200 photo comes back as a 100x100 square: the crop both squares and
                // scales it.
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
                // The quotes pass an empty argument to the type command; the other steps use bare
                // words.
                app.Do("type \"InputNickname\" \"\"");
                Assert.True(app.WaitFor(() => app.TextOf("PopupDefault/parent/message") != null), "no error popup");
                Assert.Contains("Letters and digits only", app.TextOf("PopupDefault/parent/message"));
                // The field falls back to the previous name "Demo" once the empty one is refused.
                Assert.Equal("Demo", app.InputText("InputNickname"));
                app.Do("click BtnOne");
                app.Do("click BtnProfileClose");
                app.WaitFor(() => false, 1f);
                // After a second with no update request, the refused name was never sent, not even
                // on close.
                Assert.Equal(0, app.RequestCount("/lobby/updateplayerprofile"));
            }
        }

        [Fact]
        public void PendingNicknamePopupRefusesATakenName()
        {
            // Logs in as player2, whose playerinfo carries the pending display-name flag.
            using (AppSession app = InLobby("player2", "pass222"))
            {
                // The pending flag comes with the lobby's playerinfo; the popup opens on the next lobby entry (back from a game).
                Assert.True(app.WaitFor(() => ValbeTiaGameManager.Instance.loginData.isPendingDisplayName));
                // Goes back to the lobby as if returning from a game, since the popup opens only
                // on a later lobby entry.
                ValbeTiaGameManager.Instance.BackToLobby();
                // Short-circuit order: the loading scene must come first, then the lobby.
                Assert.True(app.WaitForScene("_newAppLoading") && app.WaitForScene("_newAppLobbyMobile"));
                Assert.True(app.WaitFor(() => Alpha("NicknamePanel") == 1f, 10f), "nickname popup not shown");
                // "Demo" is the demo account's display name, so the server refuses it as taken.
                app.Do("type InputNewNickname Demo");
                app.Do("click BtnRegisterNickname");
                Assert.True(app.WaitFor(() => Alpha("NicknameFail") == 1f));
                Assert.Equal("This name is taken.\nPlease choose another.", app.TextOf("TxtNicknameFail"));
                app.Do("click BtnNicknameFailOk");
                app.Do("type InputNewNickname Tiger88");
                app.Do("click BtnRegisterNickname");
                Assert.True(app.WaitFor(() => Alpha("NicknameSuccess") == 1f));
                // The accepted name is stored on player2's account on the server.
                Assert.Equal("Tiger88", app.Server.Accounts.Find(a => a.LoginId == "player2").DisplayName);
            }
        }

        [Fact]
        public void GiftsAreListedAndAnExpiredGiftLeavesTheList()
        {
            // The server makes one gift expire ten seconds after the lobby opens.
            using (AppSession app = InLobby(configure: lobby => lobby.ExpiringGiftSeconds = 10))
            {
                app.Do("click BtnGift");
                Assert.Equal(5, Engine.FindAll("GiftList/Content/GiftCard(Clone)").Count);
                Assert.Equal("5", app.TextOf("GiftBadge/Count"));
                // Waits up to 12 s, two seconds beyond the ten-second expiry, for the card to
                // leave.
                Assert.True(app.WaitFor(() => Engine.FindAll("GiftList/Content/GiftCard(Clone)").Count == 4, 12f), "expired gift still listed");
                // The badge count follows the list from 5 down to 4.
                Assert.Equal("4", app.TextOf("GiftBadge/Count"));
                // The other Angpao (same code) stays in the data behind the cards that are left.
                Assert.Equal(Engine.FindAll("GiftList/Content/GiftCard(Clone)").Select(card => card.GetComponent<BriveMex.Lobby.Gift.GiftDetailViewController>().CurrentGiftData.tranId),
                    UnityEngine.Object.FindObjectOfType<BriveMex.Lobby.Gift.LobbyGiftController>().giftDataList.Select(gift => gift.tranId));
            }
        }
    
        [Fact]
        public void SpinShowsInTodaysStatementRow()
        {
            // Starts the slot servers as well, and so uses try/finally, because StopServers must
            // run after the session is disposed.
            AppSession app = new AppSession(lobby =>
            {
                Player.SlotScenes.StartServers(lobby);
                Player.LobbyFeatures.StartServers(lobby);
            });
            try
            {
                app.LogInToLobby();
                app.Do("click BtnFilterSlot");
                app.Do("click \"Slot 7300\"");
                // A first visit downloads the room's bundle; the next click opens it.
                if (!app.WaitForScene(Player.SlotScenes.Room7300Scene, 5f)) app.Do("click \"Slot 7300\"");
                Assert.True(app.WaitForScene(Player.SlotScenes.Room7300Scene), "room not opened, scene is " + app.SceneName);
                // The room's balance of 1,000 is the demo account's starting balance.
                Assert.True(app.WaitFor(() => app.TextOf("CoinsBalance") == "1,000"), "balance shows " + app.TextOf("CoinsBalance"));
                app.WaitFor(() => false, 2.5f);
                // Three 4s on line 1: a win of 9 on the bet of 20.
                Player.SlotScenes.SlotServer.ForceNext = new[] { new[] { 5, 4, 6 }, new[] { 6, 4, 7 }, new[] { 7, 4, 8 }, new[] { 8, 9, 10 }, new[] { 9, 10, 5 } };
                app.Do("click startSpinButton");
                // Exactly one request ending in /Spin reached the slot server.
                Assert.True(app.WaitFor(() => Array.FindAll(Player.SlotScenes.SlotServer.Requests(), r => r.EndsWith("/Spin")).Length == 1), "no spin");
                app.WaitFor(() => false, 3f);
                // The Escape key leaves the room for the lobby.
                app.Do("key Escape");
                Assert.True(app.WaitForScene("_newAppLobbyMobile"), "not back in the lobby, scene is " + app.SceneName);

                app.Do("click BtnStatement");
                Assert.True(app.WaitFor(() => Engine.FindAll("Content/Data/RowData(Clone)").Count == 7), "no statement rows");
                Assert.Equal(DateTime.UtcNow.ToString("yyyy-MM-dd"), app.TextOf("RowData(Clone)/Date/txt"));
                // The net of the day is the win of 9 minus the bet of 20, which gives -11.00.
                Assert.Equal("-11.00", app.TextOf("RowData(Clone)/WinLose/txt"));
                // The turnover is what was bet.
                Assert.Equal("20.00", app.TextOf("RowData(Clone)/Turnover/txt"));
            }
            finally
            {
                // The slot servers are not part of the session, so they are stopped separately
                // after it is disposed.
                app.Dispose();
                Player.SlotScenes.StopServers();
            }
        }

        [Fact]
        public void StatementOpenedAgainShowsTheNewReply()
        {
            using (AppSession app = InLobby())
            {
                app.Do("click BtnStatement");
                // The first reply shows the starting 1,000.00 before any play.
                Assert.True(app.WaitFor(() => app.TextOf("RowData(Clone)/Balance/txt") == "1,000.00"), "no statement rows");
                app.Do("click BtnStatementClose");
                GameServer.LobbyService.Account demo = app.Server.Accounts.Find(a => a.LoginId == "demo");
                // A bet of 25 with no win is recorded straight on the server, so only a fresh
                // statement request can show it.
                app.Server.Record(demo, new GameServer.LobbyService.LedgerEntry { Bet = 25 });
                // The statement is asked for afresh 30 s after the last time (until then the last reply is replayed).
                app.WaitFor(() => false, 30.5f);
                app.Do("click BtnStatement");
                // A second request proves that the reply was fetched again, not replayed.
                Assert.True(app.WaitFor(() => app.RequestCount("/lobby/statement") == 2), "statement not asked again");
                // A bet of 25 on the balance of 1,000 leaves 975.00.
                Assert.True(app.WaitFor(() => app.TextOf("RowData(Clone)/Balance/txt") == "975.00"), "balance shows " + app.TextOf("RowData(Clone)/Balance/txt"));
                Assert.Equal("25.00", app.TextOf("RowData(Clone)/Turnover/txt"));
                // Still seven rows: the new reply replaces the old rows instead of adding to them.
                Assert.Equal(7, Engine.FindAll("Content/Data/RowData(Clone)").Count);
            }
        }

        [Fact]
        public void AnnouncementPagesReadMoreAndTheEventsButtonReopensThem()
        {
            using (AppSession app = InLobby())
            {
                ClosePatchNotes(app);
                Assert.True(app.WaitFor(() => Alpha("AnnouncementPanel") == 1f), "announcement popup not shown");
                app.Do("click AnnouncementPages/NextButton");
                // The scroll snap's page index starts at 0, so 1 is the second page.
                Assert.Equal(1, Engine.Find("AnnouncementPages").GetComponent<UnityEngine.UI.Extensions.HorizontalScrollSnap>().CurrentPage);
                app.Do("click BtnAnnouncementReadMore");
                // Read-more on the second page opens its link, which the engine records in
                // OpenedUrls.
                Assert.Contains(app.Server.BaseUrl + "/pages/announcement302", Engine.OpenedUrls);
                app.Do("click BtnAnnouncementClose");
                Assert.True(app.WaitFor(() => Alpha("AnnouncementPanel") == 0f));
                // The events button reopens the same announcement panel after it has been closed.
                app.Do("click BtnEventMessages");
                Assert.True(app.WaitFor(() => Alpha("AnnouncementPanel") == 1f), "announcements not shown again");
            }
        }

        [Fact]
        public void PromotionPopupShowsItsTwoPages()
        {
            using (AppSession app = InLobby())
            {
                ClosePatchNotes(app);
                Assert.True(app.WaitFor(() => Alpha("AnnouncementPanel") == 1f), "announcement popup not shown");
                app.Do("click BtnAnnouncementClose");
                // The promotion popup comes only after the announcement is closed.
                Assert.True(app.WaitFor(() => Alpha("PromotionPanel") == 1f), "promotion popup not shown");
                Assert.Equal(1, app.RequestCount("/mobileservice/promotion/live22a"));
                // Two promotion pages, the first one titled "Weekend bonus".
                Assert.Equal(2, Engine.FindAll("PromotionPages/Content/PromotionPage(Clone)").Count);
                Assert.Equal("Weekend bonus", app.TextOf("PromotionPage(Clone)/Title"));
                app.Do("click PromotionPages/NextButton");
                app.Do("click BtnPromotionReadMore");
                // The second promotion's button opens its game.
                Assert.True(app.WaitForScene("_newAppHtmlMobile"), "game not opened, scene is " + app.SceneName);
                // Opening the game from the promotion makes one game login.
                Assert.Equal(1, app.RequestCount("/lobby/gamelogin"));
            }
        }

        [Fact]
        public void BrandWithoutAnnouncementsShowsNoEventsButton()
        {
            // The klive22 build has no announcements: the events button goes with their object.
            System.Reflection.FieldInfo configField = typeof(Configuration).GetField("currentAppLabelConfig", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
            // GetValue receives null because the field is static.
            object config = configField.GetValue(null);
            System.Reflection.FieldInfo announcement = config.GetType().GetField("enableAnnouncement");
            // Switched off before the session starts, so the lobby builds without announcements.
            announcement.SetValue(config, false);
            try
            {
                using (AppSession app = InLobby())
                {
                    // A shown statement button proves the lobby is up, so the hidden events button
                    // is not merely a lobby still loading.
                    Assert.True(app.IsShown("BtnStatement"));
                    Assert.False(app.IsShown("BtnEventMessages"));
                }
            }
            finally
            {
                // Set back to true so that later tests see announcements again.
                announcement.SetValue(config, true);
            }
        }

        [Fact]
        public void BrandWithoutGiftsShowsNoGiftButton()
        {
            // The klive22 build has no gifts; the Player's live22a build has them.
            System.Reflection.FieldInfo configField = typeof(Configuration).GetField("currentAppLabelConfig", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
            object config = configField.GetValue(null);
            System.Reflection.FieldInfo gift = config.GetType().GetField("enableGift");
            // Switched off before the session starts, so the lobby builds without gifts.
            gift.SetValue(config, false);
            try
            {
                using (AppSession app = InLobby())
                {
                    Assert.True(app.IsShown("BtnStatement"));
                    Assert.False(app.IsShown("BtnGift"));
                    // The gift badge is hidden along with the gift button.
                    Assert.False(app.IsShown("GiftBadge"));
                }
            }
            finally
            {
                // Set back to true so that later tests see gifts again.
                gift.SetValue(config, true);
            }
        }
}
}
