// Lobby features, mini game: from the lobby, open the dice game (Tai Xiu / Sic Bo) over the lobby, bet on a
// side, see the round's result settle the bet, and chat at the table. Timed game modes: a slot tile counts its mode down.
using System;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace Tests.MiniGame
{
    public class MiniGameTests
    {
        const string Panel = "MiniGameTaiXiu(Clone)/TaiXiuCanvas/TaiXiuPanel/";

        [Fact]
        public void BetOnBigSeesTheRoundResultAndChatsAtTheTable()
        {
            // Rounds of 30 s betting and 16 s between them.
            Environment.SetEnvironmentVariable("STANDIN_TAIXIU_ROUND", "30,16");
            try
            {
                using (AppSession app = Start(lobby => Player.LobbyMiniGame.StartServers(lobby)))
                {
                    app.LogInToLobby();
                    OpenTaiXiu(app);
                    Assert.Equal("100", app.TextOf(Panel + "BetPanel/BtnChip2"));
                    // The bet waits for a round with 20 s left on the game's clock: the first round may be closing when
                    // the player sits down, and from the next one on the client counts 45 s where the stand-in's close after 30.
                    int left = 0;
                    Assert.True(app.WaitFor(() => int.TryParse(app.TextOf(Panel + "EndCountdownText"), out left) && left >= 20, 60f), "no round to bet in");

                    app.Do("click BtnBig");
                    app.Do("click BtnChip2");
                    app.Do("click BtnChip1");
                    app.Do("click BtnSubmitBet");
                    Assert.True(app.WaitFor(() => app.TextOf(Panel + "Big/TotalBetBig") == "150"), "the bet is not in the table's total");
                    Assert.Equal("150", app.TextOf(Panel + "Big/MyBetBig"));
                    Assert.Equal("1", app.TextOf(Panel + "Big/PlayersBig"));
                    Assert.Equal(850.0, Player.LobbyMiniGame.Hub.BalanceOf("P10001"));

                    app.Do("type InputChat good luck");
                    Assert.True(app.WaitFor(() => app.TextOf(Panel + "ChatPanel/ChatLines") != null
                        && Engine.Find(Panel + "ChatPanel/ChatLines").GetComponentInChildren<Text>().text.EndsWith("Demo</color>:good luck")), "no chat line");

                    Assert.True(app.WaitFor(() => app.IsShown(Panel + "Result/ResultText"), 40f), "no result shown");
                    int total = int.Parse(app.TextOf(Panel + "Result/ResultText"));
                    Assert.InRange(total, 3, 18);
                    bool bigWins = total >= 11;
                    Assert.Equal(bigWins, app.IsShown(Panel + "Big/WinBig"));
                    Assert.Equal(!bigWins, app.IsShown(Panel + "Small/WinSmall"));
                    Assert.Equal(bigWins ? 1150.0 : 850.0, Player.LobbyMiniGame.Hub.BalanceOf("P10001"));
                    if (bigWins) Assert.True(app.WaitFor(() => app.TextOf(Panel + "BroadcastText") == "300"), "the win is not shown");
                }
            }
            finally
            {
                Player.LobbyMiniGame.StopServers();
                Environment.SetEnvironmentVariable("STANDIN_TAIXIU_ROUND", null);
            }
        }

        /// <summary>
        /// A new start of the program: the hub link of the last start (a static of the program) starts over too, as it
        /// does in a new process.
        /// </summary>
        static AppSession Start(Action<GameServer.LobbyService> configure)
        {
            BriveMex.Network.LobbyProxyConnManager.Instance = new BriveMex.Network.LobbyProxyConnManager();
            return new AppSession(configure);
        }

        /// <summary>Opens the dice game from the lobby's mini-game menu (its bundle is fetched first) and waits for betting.</summary>
        static void OpenTaiXiu(AppSession app)
        {
            app.Do("click BtnMiniGameMenu");
            app.Do("click \"Tai Xiu\"");
            Assert.True(app.WaitFor(() => Engine.Find("MiniGameThumbnail(Clone)/TaiXiuButton") != null), "the game's button is not in its tile");
            app.Do("click TaiXiuButton");
            Assert.True(app.WaitFor(() => Engine.Find(Panel + "Big/BtnBig").GetComponent<Button>().interactable), "betting is not open");
            Assert.True(app.WaitFor(() => Engine.Find(Panel).GetComponent<CanvasGroup>().alpha == 1f), "the game panel is not shown");
        }

        [Fact]
        public void StackOverTheBalanceIsNotBet()
        {
            // The first round opens with the hub, before the login: its betting lasts long enough that both bets fall in it
            // however slowly the lobby and the game open (no result is awaited here).
            Environment.SetEnvironmentVariable("STANDIN_TAIXIU_ROUND", "300,16");
            try
            {
                using (AppSession app = Start(lobby => Player.LobbyMiniGame.StartServers(lobby)))
                {
                    // player1 holds 250.50: a stack of 500 is more than the balance.
                    app.LogInToLobby("player1", "pass111");
                    OpenTaiXiu(app);
                    app.Do("click BtnSmall");
                    app.Do("click BtnChip3");
                    Assert.Equal("500", app.TextOf(Panel + "Small/StackSmall"));
                    app.Do("click BtnSubmitBet");
                    app.WaitFor(() => false, 1f);
                    Assert.Equal("0", app.TextOf(Panel + "Small/MyBetSmall"));
                    Assert.Equal("0", app.TextOf(Panel + "Small/TotalBetSmall"));
                    Assert.Equal(250.5, Player.LobbyMiniGame.Hub.BalanceOf("P10002"));

                    // The stack cleared, a bet within the balance goes through.
                    app.Do("click BtnCancelBet");
                    app.Do("click BtnSmall");
                    app.Do("click BtnChip2");
                    app.Do("click BtnChip2");
                    app.Do("click BtnSubmitBet");
                    Assert.True(app.WaitFor(() => app.TextOf(Panel + "Small/TotalBetSmall") == "200"), "the bet is not in the table's total");
                    Assert.Equal(50.5, Player.LobbyMiniGame.Hub.BalanceOf("P10002"));
                }
            }
            finally
            {
                Player.LobbyMiniGame.StopServers();
                Environment.SetEnvironmentVariable("STANDIN_TAIXIU_ROUND", null);
            }
        }

        [Fact]
        public void TimedGameModeTileCountsDown()
        {
            try
            {
                using (AppSession app = Start(lobby => { Player.SlotScenes.StartServers(lobby); Player.LobbyMiniGame.StartServers(lobby); }))
                {
                    app.LogInToLobby();
                    app.Do("click BtnFilterSlot");
                    // The tile of the slot list, once its page is in place and its mode's timer has run.
                    string mode = null;
                    Assert.True(app.WaitFor(() =>
                    {
                        string tile = app.TilePath("Slot 7300");
                        mode = tile + "/GameModeThumbnail(Clone)/";
                        return tile != null && !string.IsNullOrEmpty(app.TextOf(mode + "HighRtpTimer/Time"));
                    }), "no timer on the tile");
                    string timer = mode + "HighRtpTimer/";
                    Assert.Equal(1f, Engine.Find(mode + "HighRtpTimer").GetComponent<CanvasGroup>().alpha);
                    Assert.Equal(0f, Engine.Find(mode + "SpecialWildTimer").GetComponent<CanvasGroup>().alpha);
                    Assert.Equal("2", app.TextOf(timer + "Days"));
                    string first = app.TextOf(timer + "Time");
                    Assert.Matches(@"^ 0[23]:[0-5]\d:[0-5]\d$", first);
                    Assert.True(app.WaitFor(() => app.TextOf(timer + "Time") != first, 3f), "the timer does not count");
                }
            }
            finally
            {
                Player.SlotScenes.StopServers();
                Player.LobbyMiniGame.StopServers();
            }
        }
    }
}
