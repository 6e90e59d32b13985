// Lobby features: wallet and live-support pages, special-event banner, version tag / about / patch notes,
// survey form, cash out then logout, contact us / cash market / news panels.
using System;
using System.Reflection;
using BriveMex;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Tests.Lobby
{
    /// <summary>
    /// Each test builds its own AppSession and disposes it through using. PlayerPrefs, the
    /// ValbeTiaGameManager.Instance singleton and static configuration outlive a session, so the
    /// cash out test puts the static flag it changes back in a finally block.
    /// </summary>
    public class LobbyPanelTests
    {
        [Fact]
        public void WalletOpensTheWalletPageWithTheToken()
        {
            using (AppSession app = LobbyFeatureTests.InLobby())
            {
                app.Do("click BtnTopUp");
                // WaitForScene returns false rather than throwing, so the name of the scene
                // actually reached is added to the failure message.
                Assert.True(app.WaitForScene("_newAppHtmlMobile"), "html scene not reached, scene is " + app.SceneName);
                string url = ValbeTiaGameManager.Instance.LoginHtmlUrl;
                // Only the prefix up to t= and the suffix are fixed. The token between them comes
                // from the login and is not compared, so any token value passes.
                Assert.StartsWith(app.Server.BaseUrl + "/pages/wallet?c=2&l=en-us&t=", url);
                Assert.EndsWith("&a=0&rd=1", url);
                // CurrentHTMLType records which page the html scene was opened for, which tells
                // the wallet apart from other pages that share that scene.
                Assert.Equal(HTMLType.Wallet, ValbeTiaGameManager.Instance.CurrentHTMLType);
            }
        }

        [Fact]
        public void SpecialEventBannerOpensItsWebsite()
        {
            using (AppSession app = LobbyFeatureTests.InLobby())
            {
                // The second banner (the first opens a game).
                Assert.True(app.WaitFor(() => Engine.FindAll("EventBanner(Clone)").Count == 2), "no banners");
                Assert.True(app.IsShown("BtnSpecialEvents"));
                // The Button is taken from the second clone by index and its onClick is invoked
                // directly. This picks the banner by position, where a click by name reaches the
                // first clone, as the game banner test below shows.
                Engine.FindAll("EventBanner(Clone)")[1].GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
                // The read mark is an int stored under "SpecialEvent/" plus the event's number.
                // GetInt returns the default 0 when the key was never set, so 1 means this click
                // set it.
                Assert.Equal(1, PlayerPrefs.GetInt("SpecialEvent/1", 0));
                // A banner read stays read when the lobby lists the events again.
                ValbeTiaGameManager.Instance.BackToLobby();
                // BackToLobby passes through the loading scene before the lobby. The two waits are
                // chained with &&, so the lobby wait only starts once loading was seen.
                Assert.True(app.WaitForScene("_newAppLoading") && app.WaitForScene("_newAppLobbyMobile"));
                Assert.True(app.WaitFor(() => Engine.FindAll("EventBanner(Clone)").Count == 2), "no banners");
                Assert.Equal(1, PlayerPrefs.GetInt("SpecialEvent/1", 0));
            }
        }

        [Fact]
        public void VersionAboutAndPatchNotesShowTheBuild()
        {
            using (AppSession app = LobbyFeatureTests.InLobby())
            {
                // The same version 4.0 and build 1004 appear in three wordings: the short tag, the
                // about line and the patch notes heading.
                Assert.Equal("v4.0 (1004)", app.TextOf("TxtVersion"));
                Assert.Equal("Version 4.0 build 1004", app.TextOf("TxtAboutVersion"));
                Assert.Equal("What's new in 4.0 (1004)", app.TextOf("TxtPatchVersion"));
                // The patch notes body must equal, whole, the text the server holds as its patch
                // note.
                Assert.Equal(app.Server.PatchNote, app.TextOf("TxtPatchNotes"));
                LobbyFeatureTests.ClosePatchNotes(app);
                app.Do("click BtnAbout");
                // A panel counts as open only once its CanvasGroup alpha is exactly 1f. WaitFor
                // polls the check until it holds or times out.
                Assert.True(app.WaitFor(() => Engine.Find("AboutPanel").GetComponent<CanvasGroup>().alpha == 1f));
            }
        }

        [Fact]
        public void SurveyAnswerIsPostedAndAnEmptyChoiceIsRefused()
        {
            using (AppSession app = LobbyFeatureTests.InLobby())
            {
                // The survey pops up after the patch notes, the announcement and the promotion are closed.
                LobbyFeatureTests.ClosePatchNotes(app);
                Assert.True(app.WaitFor(() => Engine.Find("AnnouncementPanel").GetComponent<CanvasGroup>().alpha == 1f));
                app.Do("click BtnAnnouncementClose");
                Assert.True(app.WaitFor(() => Engine.Find("PromotionPanel").GetComponent<CanvasGroup>().alpha == 1f));
                app.Do("click BtnPromotionClose");
                Assert.True(app.WaitFor(() => Engine.Find("SurveyPanel").GetComponent<CanvasGroup>().alpha == 1f), "survey not shown");
                // Submitting with no answer chosen shows SurveyAlert and sends nothing, so the
                // server's answer list is still empty.
                app.Do("click BtnSurveySubmit");
                Assert.True(app.IsShown("SurveyAlert"));
                Assert.Empty(app.Server.SurveyAnswers);
                app.Do("click SurveyAnswerB");
                // The predicate never holds, so this is a plain two-second pause before submitting
                // again. The false that WaitFor returns is ignored.
                app.WaitFor(() => false, 2f);
                app.Do("click BtnSurveySubmit");
                Assert.True(app.WaitFor(() => app.Server.SurveyAnswers.Count == 1));
                // The posted row holds the player id, the name and the chosen letter, in that
                // order.
                Assert.Equal(new[] { "P10001", "Demo", "B" }, app.Server.SurveyAnswers[0]);
                Assert.True(app.WaitFor(() => Engine.Find("SurveySuccess").GetComponent<CanvasGroup>().alpha == 1f));
            }
        }

        [Fact]
        public void ContactUsListsTheChannelsAndCashMarketAndNewsOpenTheirPages()
        {
            using (AppSession app = new AppSession())
            {
                // The finally stops the servers even when an assert throws, so they are not left
                // running for the next test.
                try
                {
                    // As the Player does: the lobby stand-in runs first, then the features take its page URLs, then the app starts.
                    Player.LobbyFeatures.StartServers(app.Server);
                    app.Start();
                    LobbyFeatureTests.LogIn(app, "demo", "demo123");
                    app.Do("click BtnContactUs");
                    // The contact list fills after the panel opens, so the first item's text is
                    // polled. TxtPlatform is then read at once from the same item.
                    Assert.True(app.WaitFor(() => app.TextOf("ContactUsItem(Clone)/TxtContent") == "@demo_support"), "no contact entry");
                    Assert.Equal("Telegram", app.TextOf("ContactUsItem(Clone)/TxtPlatform"));
                    app.Do("click BtnContactUsClose");

                    app.Do("click BtnCashMarket");
                    Assert.True(app.WaitFor(() => app.IsShown("CashMarketWebView(Clone)")));
                    // The cash market and news URLs carry the same c=2&l=en-us query as the wallet
                    // page. Only the prefix is checked, which leaves the token open.
                    Assert.StartsWith(app.Server.BaseUrl + "/pages/cashmarket?c=2&l=en-us&t=", Engine.Find("CashMarketWebView(Clone)").GetComponent<UniWebView>().Url);
                    app.Do("click BtnNews");
                    Assert.True(app.WaitFor(() => app.IsShown("NewsWebView(Clone)")));
                    Assert.StartsWith(app.Server.BaseUrl + "/pages/news?c=2&l=en-us&t=", Engine.Find("NewsWebView(Clone)").GetComponent<UniWebView>().Url);
                }
                finally
                {
                    Player.LobbyFeatures.StopServers();
                }
            }
        }

        [Fact]
        public void CashOutPaysTheBalanceThenLogsOut()
        {
            // Cash out is a brand option (the klive22 build has it); the Player's live22a build shows logout only.
            FieldInfo configField = typeof(Configuration).GetField("currentAppLabelConfig", BindingFlags.NonPublic | BindingFlags.Static);
            // Reflection reads the object held in Configuration's private static
            // currentAppLabelConfig and sets its public enableCashOut field. This happens before
            // InLobby builds the lobby, so the lobby shows the cash out button.
            object config = configField.GetValue(null);
            FieldInfo cashOut = config.GetType().GetField("enableCashOut");
            cashOut.SetValue(config, true);
            // The flag lives in static state shared by every test in the process, so the finally
            // sets it to false whether the test passes or fails.
            try
            {
                using (AppSession app = LobbyFeatureTests.InLobby())
                {
                    // With cash out on, the logout button is hidden. Logout is reached through the
                    // cash out popups instead.
                    Assert.False(app.IsShown("BtnLogout"));
                    app.Do("click BtnCashOut");
                    Assert.Equal("Cash out your whole balance?", app.TextOf("PopupDefault/parent/message"));
                    app.Do("click BtnOne");
                    // TextOf can return null while no popup is up, so ?? "" keeps StartsWith from
                    // throwing. The current message doubles as the failure text.
                    Assert.True(app.WaitFor(() => (app.TextOf("PopupDefault/parent/message") ?? "").StartsWith("Cash out successful.")), app.TextOf("PopupDefault/parent/message"));
                    // 1000 is the demo account's whole balance. After it is paid, the server's
                    // FundBalance for that account is 0.0.
                    Assert.Equal("Cash out successful.\nMYR 1000", app.TextOf("PopupDefault/parent/message"));
                    Assert.Equal(0.0, app.Server.Accounts.Find(a => a.LoginId == "demo").FundBalance);
                    // BtnOne on the success popup leads to the logout question, and the next
                    // BtnOne confirms it, which returns the app to the login scene.
                    app.Do("click BtnOne");
                    Assert.True(app.WaitFor(() => app.TextOf("PopupDefault/parent/message") == "Are you sure you want to log out?"));
                    app.Do("click BtnOne");
                    Assert.True(app.WaitForScene("_newAppLoginMobile"));

                    // A second cash out has nothing to pay.
                    LobbyFeatureTests.LogIn(app, "demo", "demo123");
                    // The same BtnCashOut then BtnOne sequence now meets an empty balance. The
                    // server refuses it with code 402, and the popup shows that code and its text
                    // after "Cash out failed : ".
                    app.Do("click BtnCashOut");
                    app.Do("click BtnOne");
                    Assert.True(app.WaitFor(() => (app.TextOf("PopupDefault/parent/message") ?? "").StartsWith("Cash out failed")));
                    Assert.Equal("Cash out failed : 402, Nothing to cash out.", app.TextOf("PopupDefault/parent/message"));
                }
            }
            finally
            {
                cashOut.SetValue(config, false);
            }
        }
    
        [Fact]
        public void SpecialEventBannerOpensItsGame()
        {
            using (AppSession app = LobbyFeatureTests.InLobby())
            {
                Assert.True(app.WaitFor(() => Engine.FindAll("EventBanner(Clone)").Count == 2), "no banners");
                // A click by name reaches the first banner, the one that opens a game through
                // exactly one /lobby/gamelogin request.
                app.Do("click BtnSpecialEvents");
                app.Do("click EventBanner(Clone)");
                Assert.True(app.WaitForScene("_newAppHtmlMobile"), "game not opened, scene is " + app.SceneName);
                Assert.Equal(1, app.RequestCount("/lobby/gamelogin"));
                Assert.Equal(1, PlayerPrefs.GetInt("SpecialEvent/2", 0));
            }
        }

        [Fact]
        public void LiveShowAndGiveawayPagesGetTheToken()
        {
            using (AppSession app = LobbyFeatureTests.InLobby())
            {
                app.Do("click BtnLiveShow");
                // These two pages are found in Engine.OpenedUrls. Unlike the wallet check, the
                // whole URL is compared, token included.
                Assert.Contains(app.Server.BaseUrl + "/pages/liveshow?t=" + ValbeTiaGameManager.Instance.lobbyServiceToken, Engine.OpenedUrls);
                app.Do("click BtnFreeGift");
                Assert.Contains(app.Server.BaseUrl + "/pages/freegift?t=" + ValbeTiaGameManager.Instance.lobbyServiceToken, Engine.OpenedUrls);
            }
        }
}
}
