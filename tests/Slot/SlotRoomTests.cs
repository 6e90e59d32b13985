// G3 slot room 7300: the room's jobs played through its own code (scene 100 as the Player sets it up) against
// the slot server stand-in: enter the room, spin, win lines, bet change, auto spin, free spins, back to the lobby, and
// the error a spin gets with too low a balance; room 4400 (scene 110): its tile, pre-free-spin fight and jackpot fight.
using System;
using GameServer.Slot;
using Player;
using UnityEngine.SceneManagement;
using ValbeTia.SlotMachine.UnityUI;
using Xunit;

namespace Tests.Slot
{
    /// <summary>
    /// Most tests enter a room directly through Room, skipping the lobby, and fix the next grid
    /// through Server.ForceNext so that wins are known in advance. Tests that need the lobby's tile
    /// or game login build their own AppSession and stop the slot servers in a finally block.
    /// </summary>
    public class SlotRoomTests
    {
        // A room entered with the ticket the lobby would hand over (account "tester" with the given balance).
        sealed class Room : IDisposable
        {
            /// <summary>
            /// The session the room runs in. Server reads the static SlotScenes.SlotServer on each
            /// access rather than holding a reference of its own.
            /// </summary>
            public readonly AppSession App;
            public SlotServer Server { get { return SlotScenes.SlotServer; } }

            /// <summary>
            /// The scene name doubles as the name of the object that carries the
            /// SlotMachineController; see Controller.
            /// </summary>
            readonly string scene;

            public Room(long balance, string scene = SlotScenes.Room7300Scene)
            {
                this.scene = scene;
                // The callback given to AppSession starts the slot servers alongside the lobby,
                // and Dispose stops them again.
                App = new AppSession(lobby => SlotScenes.StartServers(lobby));
                Assert.True(App.WaitForScene("_newAppLoginMobile"), "login scene not reached");
                // The ticket is registered with the server before the scene loads. The room's
                // login with SlotScenes.DirectTicket then finds account "tester" holding the given
                // balance.
                Server.AcceptTicket(SlotScenes.DirectTicket, "tester", balance);
                SceneManager.LoadScene(scene);
                // Entry counts as done when the balance text matches the formatted balance (5000
                // shows as "5,000"), the controller exists and it is Idle. The pause after that
                // lets the room settle before a test clicks.
                Assert.True(App.WaitFor(() => App.TextOf("CoinsBalance") == Coins(balance) && Controller != null && Controller.CurrentState == SlotMachineController.SlotMachineState.Idle),
                    "room not entered; balance shows " + App.TextOf("CoinsBalance"));
                App.WaitFor(() => false, 2.5f);
            }

            public SlotMachineController Controller
            {
                // Returns null while no object with the scene's name exists, such as before the
                // scene has loaded. That is why the waits test Controller for null first.
                get { UnityEngine.GameObject go = UnityEngine.StandIn.Engine.Find(scene); return go == null ? null : go.GetComponent<SlotMachineController>(); }
            }

            public int Count(string method)
            {
                // Counts requests whose path ends in "/" plus the method. So "Spin" does not also
                // count ".../FreeSpin" or ".../PreFreeSpin", since their endings have no slash
                // right before "Spin".
                return Array.FindAll(Server.Requests(), r => r.EndsWith("/" + method)).Length;
            }

            /// <summary>Clicks spin and waits until the spin has been played out (the room idle again, the play bar given back).</summary>
            public void Spin()
            {
                // The request count is taken before the click, so the wait looks for exactly one
                // new Spin request. It then waits for Idle and an interactable start button, all
                // within 30 seconds.
                int before = Count("Spin");
                App.Do("click startSpinButton");
                Assert.True(App.WaitFor(() => Count("Spin") == before + 1 && Controller.CurrentState == SlotMachineController.SlotMachineState.Idle
                    && Controller.GetMainLayoutHandler.NormalPlayBar.StartSpinButton.interactable, 30f), "spin not played out");
            }

            public void Dispose()
            {
                // The session is disposed before the servers are stopped.
                App.Dispose();
                SlotScenes.StopServers();
            }
        }

        static string Coins(double amount)
        {
            // Groups thousands with the current culture's separator and shows no decimals: 4989
            // gives "4,989", and 0 gives "0" because of the final 0 in the pattern.
            return amount.ToString("###,###,###,##0");
        }

        // grid[reel][row], row 0 = top: three 4s on the middle row (line 1) and nothing else pays.
        static int[][] ThreeFoursOnLineOne()
        {
            // Read reel by reel, the middle row is 4, 4, 4, 9, 10, so only the first three reels
            // match.
            return new[] { new[] { 5, 4, 6 }, new[] { 6, 4, 7 }, new[] { 7, 4, 8 }, new[] { 8, 9, 10 }, new[] { 9, 10, 5 } };
        }

        [Fact]
        public void OpenTheRoomFromTheLobbyTileAndGoBack()
        {
            // Built by hand rather than through Room, because this test logs in and opens the room
            // from the lobby. The finally disposes the session and stops the slot servers.
            AppSession app = new AppSession(lobby => SlotScenes.StartServers(lobby));
            try
            {
                Assert.True(app.WaitForScene("_newAppLoginMobile"));
                // A fixed half-second pause before typing, as in the login tests.
                app.WaitFor(() => false, 0.5f);
                app.Do("type InputPlayerId demo");
                app.Do("type InputPassword demo123");
                app.Do("click BtnLogin");
                Assert.True(app.WaitForScene("_newAppLobbyMobile"), "lobby not reached");
                app.WaitFor(() => false, 2f);
                app.Do("click BtnFilterSlot");
                // The quotes make the tile's label, spaces included, a single click target.
                app.Do("click \"Slot 7300\"");
                Assert.True(app.WaitForScene(SlotScenes.Room7300Scene), "room not opened, scene is " + app.SceneName);
                // The lobby's game login hands the room its server and a ticket for this player and balance.
                Assert.True(app.WaitFor(() => app.TextOf("CoinsBalance") == Coins(1000)), "balance shows " + app.TextOf("CoinsBalance"));
                Assert.Equal("P10001", app.TextOf("UserName"));
                // A bet of 20 is line bet 1 on 20 lines.
                Assert.Equal("20", app.TextOf("NormalPlayBar/betAmountText"));
                app.WaitFor(() => false, 2.5f);
                app.Do("click HomeButton");
                Assert.True(app.WaitForScene("_newAppLobbyMobile"), "lobby not back, scene is " + app.SceneName);
            }
            finally
            {
                app.Dispose();
                SlotScenes.StopServers();
            }
        }

        [Fact]
        public void LeavingTheRoomUnplayedBringsTheBalanceBackWithItsCents()
        {
            AppSession app = new AppSession(lobby => SlotScenes.StartServers(lobby));
            try
            {
                // player1 holds 250.50.
                app.LogInToLobby("player1", "pass111");
                app.Do("click BtnFilterSlot");
                app.Do("click \"Slot 7300\"");
                // The first click may only start the room's download. If the scene has not come
                // within 5 seconds, the tile is clicked again.
                if (!app.WaitForScene(SlotScenes.Room7300Scene, 5f)) app.Do("click \"Slot 7300\"");
                Assert.True(app.WaitForScene(SlotScenes.Room7300Scene), "room not opened, scene is " + app.SceneName);
                // The room shows whole coins, 250 for 250.50, while the wallet text checked at the
                // end keeps both decimals.
                Assert.True(app.WaitFor(() => app.TextOf("CoinsBalance") == Coins(250)), "balance shows " + app.TextOf("CoinsBalance"));
                app.WaitFor(() => false, 2.5f);
                // The playerinfo count taken before leaving lets the wait below look for a new
                // request made on return.
                int asked = app.RequestCount("/lobby/playerinfo");
                app.Do("click HomeButton");
                Assert.True(app.WaitForScene("_newAppLobbyMobile"), "lobby not back, scene is " + app.SceneName);
                // The lobby takes the balance back from the game.
                Assert.True(app.WaitFor(() => app.RequestCount("/lobby/playerinfo") > asked), "balance not asked for");
                app.WaitFor(() => false, 1f);
                Assert.Equal("MYR 250.50", app.TextOf("txtPlayerWallets"));
            }
            finally
            {
                app.Dispose();
                SlotScenes.StopServers();
            }
        }

        [Fact]
        public void EnteringAgainShowsTheLastReels()
        {
            using (Room room = new Room(5000))
            {
                // ForceNext fixes the grid the server deals on the next spin.
                room.Server.ForceNext = ThreeFoursOnLineOne();
                room.Spin();
                // Each entry from the lobby brings a fresh game ticket for the same player.
                room.Server.AcceptTicket("next-ticket", "tester", 4989);
                // The manager's loginGameToken is set to the new ticket, so the room's second
                // Login uses it.
                BriveMex.ValbeTiaGameManager.Instance.loginGameToken = "next-ticket";
                SceneManager.LoadScene(SlotScenes.Room7300Scene);
                // The wait needs the second Login, a ready SlotDataHandler and the balance of 4989
                // left by the earlier spin (5000 - 20 + 9).
                Assert.True(room.App.WaitFor(() => room.Count("Login") == 2 && room.Controller != null && room.Controller.SlotDataHandler != null
                    && room.App.TextOf("CoinsBalance") == Coins(4989)), "room not entered again");
                int[][] shown = room.Controller.GetReelController.GetSymbolIds();
                // The first and last reels come back as the earlier spin left them, not as a fresh
                // grid.
                Assert.Equal(ThreeFoursOnLineOne()[0], shown[0]);
                Assert.Equal(ThreeFoursOnLineOne()[4], shown[4]);
            }
        }

        [Fact]
        public void SpinTakesTheBetAndPaysTheWinLine()
        {
            using (Room room = new Room(5000))
            {
                room.Server.ForceNext = ThreeFoursOnLineOne();
                room.Spin();
                // Bet 1 x 20 lines; three 4s pay 9 x line bet.
                Assert.True(room.App.WaitFor(() => room.App.TextOf("CoinsBalance") == Coins(4989)), "balance shows " + room.App.TextOf("CoinsBalance"));
                // The arithmetic is 5000 - 20 bet + 9 win = 4989. The room shows "4,989" and the
                // server holds the same figure.
                Assert.Equal(4989, room.Server.BalanceOf("tester"));
                Assert.Equal("9", room.App.TextOf("NormalPlayBar/BetInfo/WinAmount"));
                int[][] shown = room.Controller.GetReelController.GetSymbolIds();
                Assert.Equal(new[] { 4, 4, 4 }, new[] { shown[0][1], shown[1][1], shown[2][1] });
            }
        }

        [Fact]
        public void WinLineIsToldOnThePlayBar()
        {
            using (Room room = new Room(5000))
            {
                room.Server.ForceNext = ThreeFoursOnLineOne();
                room.App.Do("click startSpinButton");
                Assert.True(room.App.WaitFor(() => room.App.TextOf("NormalPlayBar/BetInfo/Message") == "Line 1 wins 9"),
                    "message is " + room.App.TextOf("NormalPlayBar/BetInfo/Message"));
            }
        }

        [Fact]
        public void BetChangeAndMaxBetSetTheSpinsBet()
        {
            // A large balance keeps the raised and maximum bets affordable.
            using (Room room = new Room(100000))
            {
                room.App.Do("click increaseButton");
                // One click doubles the bet from 20 to 40, which is line bet 2.
                Assert.Equal("40", room.App.TextOf("NormalPlayBar/betAmountText"));
                room.Spin();
                // The spin is not forced, so whatever it paid is read from TotalWin. The server
                // balance is the start, less 40, plus that win.
                Assert.Equal(100000 - 40 + room.Controller.SlotDataHandler.TotalWin, room.Server.BalanceOf("tester"));
                room.App.Do("click toMaxButton");
                // "2,000" is line bet 100 on the 20 lines.
                Assert.Equal("2,000", room.App.TextOf("NormalPlayBar/betAmountText"));
            }
        }

        [Fact]
        public void AutoSpinRunsUntilStopped()
        {
            using (Room room = new Room(100000))
            {
                room.App.Do("click AutoSpinButton");
                // Item0 picks the first auto spin choice in the list that AutoSpinButton opens.
                room.App.Do("click Item0");
                // A second Spin request shows that auto spin went on after the first spin without
                // a click.
                Assert.True(room.App.WaitFor(() => room.Count("Spin") == 2), "auto spin did not go on");
                Assert.True(room.Controller.GetAutoSpinHandler.IsAutoSpining());
                Assert.True(room.App.IsShown("stopAutoSpinButton"));
                // The stop-auto-spin button reacts to the pointer's release.
                UnityEngine.StandIn.Engine.Find("stopAutoSpinButton").GetComponent<SelectableEventReactor>()
                    .OnPointerUp(new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current));
                // The release is delivered by calling OnPointerUp directly with an event on the
                // current EventSystem. The wait then allows 30 seconds for a spin under way to
                // finish and the room to go Idle.
                Assert.True(room.App.WaitFor(() => !room.Controller.GetAutoSpinHandler.IsAutoSpining() && room.Controller.CurrentState == SlotMachineController.SlotMachineState.Idle, 30f),
                    "auto spin not stopped");
                int played = room.Count("Spin");
                room.App.WaitFor(() => false, 3f);
                // No new request during a 3 second pause shows nothing more went out. Two or three
                // spins are allowed, because one may already be under way when the stop lands.
                Assert.Equal(played, room.Count("Spin"));
                Assert.InRange(played, 2, 3);
                Assert.False(room.App.IsShown("stopAutoSpinButton"));
            }
        }

        [Fact]
        public void ThreeScattersRunTheFreeSpinsAndComeBack()
        {
            using (Room room = new Room(5000))
            {
                // The trigger below gives 3 free spins in room 7300.
                room.Server.Room("7300").FreeSpinCount = 3;
                // Scatters (2) on reels 1, 3 and 5.
                room.Server.ForceNext = new[] { new[] { 2, 5, 6 }, new[] { 6, 7, 8 }, new[] { 7, 2, 8 }, new[] { 8, 9, 10 }, new[] { 9, 10, 2 } };
                room.App.Do("click startSpinButton");
                Assert.True(room.App.WaitFor(() => room.Controller.GetCurrentLayout() == SlotMachineController.MainLayoutHandler.Layout.FreeSpin), "free spins not entered");
                // The summary tells the free spins' total; collecting it goes back to base play.
                Assert.True(room.App.WaitFor(() => room.Count("FreeSpin") >= 3 && room.App.IsShown("FreeSpinSummary/CollectButton"), 60f),
                    "no summary after " + room.Count("FreeSpin") + " free spins");
                room.App.Do("click CollectButton");
                Assert.True(room.App.WaitFor(() => room.Controller.GetCurrentLayout() == SlotMachineController.MainLayoutHandler.Layout.Normal
                    && room.Controller.CurrentState == SlotMachineController.SlotMachineState.Idle), "not back to base play");
                Assert.False(room.App.IsShown("FreeSpinSummary/CollectButton"));
                // There is still only one Spin request, because the free spins go out as FreeSpin
                // requests, which Count keeps apart.
                Assert.Equal(1, room.Count("Spin"));
                // Once back in base play, the room's coin balance must agree with the server's.
                Assert.Equal(room.Server.BalanceOf("tester"), room.Controller.SlotDataHandler.CoinBalance);
            }
        }

        [Fact]
        public void Room4400OpensFromItsTileAndSpins()
        {
            AppSession app = new AppSession(lobby => SlotScenes.StartServers(lobby));
            try
            {
                // The default account is player P10001, holding 1000.
                app.LogInToLobby();
                app.Do("click BtnFilterSlot");
                app.Do("click \"Slot 4400\"");
                // A first visit downloads the room's bundle; the next click opens it.
                if (!app.WaitForScene(SlotScenes.Room4400Scene, 5f))
                {
                    app.Do("click \"Slot 4400\"");
                }
                Assert.True(app.WaitForScene(SlotScenes.Room4400Scene), "room not opened, scene is " + app.SceneName);
                Assert.True(app.WaitFor(() => app.TextOf("CoinsBalance") == Coins(1000)), "balance shows " + app.TextOf("CoinsBalance"));
                app.WaitFor(() => false, 2.5f);
                app.Do("click startSpinButton");
                // After the one spin, the room's balance must match the server's balance for
                // P10001, whatever the spin paid.
                Assert.True(app.WaitFor(() => Array.FindAll(SlotScenes.SlotServer.Requests(), r => r.EndsWith("/Spin")).Length == 1
                    && app.TextOf("CoinsBalance") == Coins(SlotScenes.SlotServer.BalanceOf("P10001"))), "spin not played");
                // The room's line bets end at 50: 1,000 on its 20 lines.
                app.WaitFor(() => false, 3f);
                app.Do("click toMaxButton");
                Assert.Equal("1,000", app.TextOf("NormalPlayBar/betAmountText"));
            }
            finally
            {
                app.Dispose();
                SlotScenes.StopServers();
            }
        }

        // 3 free spins leave the fight a single attack, with nowhere to put the multi punch but the first.
        [Theory]
        [InlineData(4)]
        [InlineData(3)]
        public void Room4400PreFreeSpinFightStartsTheFreeSpins(int freeSpins)
        {
            using (Room room = new Room(5000, SlotScenes.Room4400Scene))
            {
                // The room is given freeSpins free spins, 4 or 3, for this run.
                room.Server.Room("4400").FreeSpinCount = freeSpins;
                room.Server.ForceNext = new[] { new[] { 2, 5, 6 }, new[] { 6, 7, 8 }, new[] { 7, 2, 8 }, new[] { 8, 9, 10 }, new[] { 9, 10, 2 } };
                room.App.Do("click startSpinButton");
                Assert.True(room.App.WaitFor(() => room.App.IsShown("PreFreeSpinFight/FightButton")), "no pre-free-spin game");
                // The fight opens with a count of 0, and the hits raise it.
                Assert.Equal("0", room.App.TextOf("PreFreeSpinFight/FreeSpinCount"));
                // The first free spin lands a wild (reel 3, top row): it sticks through the free spins.
                room.Server.ForceNext = new[] { new[] { 5, 6, 7 }, new[] { 8, 9, 10 }, new[] { 1, 5, 6 }, new[] { 7, 8, 9 }, new[] { 10, 5, 6 } };
                room.App.Do("click FightButton");
                // The hits count the award up; its end sends the PreFreeSpin request, then the free spins run.
                Assert.True(room.App.WaitFor(() => room.Count("PreFreeSpin") == 1, 30f), "no PreFreeSpin request");
                // By the time the PreFreeSpin request is sent, the count has reached the full
                // award of 4 or 3.
                Assert.Equal(freeSpins.ToString(), room.App.TextOf("FreeSpinCount"));
                Assert.True(room.App.WaitFor(() => room.Controller.GetCurrentLayout() == SlotMachineController.MainLayoutHandler.Layout.FreeSpin
                    && !room.App.IsShown("PreFreeSpinFight")), "free spins not entered");
                Assert.True(room.App.WaitFor(() => room.Count("FreeSpin") >= freeSpins && room.App.IsShown("FreeSpinSummary/CollectButton"), 60f),
                    "no summary after " + room.Count("FreeSpin") + " free spins");
                // The sticky wild's object is still up when the summary shows.
                Assert.True(room.App.IsShown("StickyWildLayer/StickyWild(Clone)"), "no sticky wild");
                // The last free spin still shows it.
                Assert.Contains(1, room.Controller.GetReelController.GetSymbolIds()[2]);
                room.App.Do("click CollectButton");
                Assert.True(room.App.WaitFor(() => room.Controller.GetCurrentLayout() == SlotMachineController.MainLayoutHandler.Layout.Normal
                    && room.Controller.CurrentState == SlotMachineController.SlotMachineState.Idle), "not back to base play");
                // Collecting the summary removes the sticky wild.
                Assert.False(room.App.IsShown("StickyWildLayer/StickyWild(Clone)"));
                Assert.Equal(room.Server.BalanceOf("tester"), room.Controller.SlotDataHandler.CoinBalance);
            }
        }

        [Fact]
        public void Room4400TriggerSpinsWildsStickAndPay()
        {
            using (Room room = new Room(5000, SlotScenes.Room4400Scene))
            {
                // The list is filled from the server's SpinSettled handler and read by the test,
                // so both sides lock it. A bet of 0 marks a free spin, so only free-spin wins are
                // kept.
                System.Collections.Generic.List<long> freeWins = new System.Collections.Generic.List<long>();
                room.Server.SpinSettled += (user, slot, bet, win) => { if (bet == 0) lock (freeWins) freeWins.Add(win); };
                room.Server.Room("4400").FreeSpinCount = 4;
                // Three scatters and a wild (reel 2, top row): the room holds the wild from the free spins' start.
                room.Server.ForceNext = new[] { new[] { 2, 5, 6 }, new[] { 1, 7, 8 }, new[] { 7, 2, 8 }, new[] { 8, 9, 10 }, new[] { 9, 10, 2 } };
                room.App.Do("click startSpinButton");
                Assert.True(room.App.WaitFor(() => room.App.IsShown("PreFreeSpinFight/FightButton")), "no pre-free-spin game");
                // The first free spin lands 4s beside the held wild on the top row (line 2): three 4s pay 9 x line bet x 2.
                room.Server.ForceNext = new[] { new[] { 4, 5, 6 }, new[] { 9, 7, 8 }, new[] { 4, 6, 8 }, new[] { 8, 9, 10 }, new[] { 9, 10, 5 } };
                room.App.Do("click FightButton");
                Assert.True(room.App.WaitFor(() => room.Count("FreeSpin") == 1 && room.App.IsShown("StickyWildLayer/StickyWild(Clone)")
                    && room.Controller.GetReelController.GetSymbolIds()[0][0] == 4, 30f), "first free spin not shown");
                // Reel index 1, top row, still shows symbol 1, the held wild.
                Assert.Equal(1, room.Controller.GetReelController.GetSymbolIds()[1][0]);
                // The first free spin pays 9 × line bet 1 × 2 = 18.
                lock (freeWins) Assert.Equal(18, freeWins[0]);
            }
        }

        [Fact]
        public void Room4400JackpotFightRevealsTheTierAndPays()
        {
            using (Room room = new Room(5000, SlotScenes.Room4400Scene))
            {
                // Jackpot symbols (11) on reels 1 to 3: the Mini (type 3), 500 plus this spin's share.
                room.Server.ForceNext = new[] { new[] { 11, 5, 6 }, new[] { 11, 6, 7 }, new[] { 11, 7, 8 }, new[] { 8, 9, 10 }, new[] { 9, 10, 5 } };
                room.App.Do("click startSpinButton");
                // Each enemy knocked out reveals a tier; three Mini reveals end the game.
                for (int hits = 0; hits < 4 && !room.App.IsShown("MiniReveals/MiniReveal3"); hits++)
                {
                    // Up to four hits, stopping early once the third Mini reveal shows. The
                    // enemies alternate: Woman on even hits and Man on odd ones.
                    string enemy = hits % 2 == 0 ? "WomanButton" : "ManButton";
                    Assert.True(room.App.WaitFor(() => room.App.IsShown(enemy)), "no " + enemy);
                    room.App.Do("click " + enemy);
                    // Waits up to 5 seconds for the enemy to go before the next hit; the result is
                    // not checked.
                    room.App.WaitFor(() => !room.App.IsShown(enemy), 5f);
                }
                Assert.True(room.App.WaitFor(() => room.App.IsShown("MiniReveals/MiniReveal3")), "Mini not revealed three times");
                // 501 is the Mini's 500 plus a share of 1 from this spin.
                Assert.True(room.App.WaitFor(() => room.App.IsShown("JackpotWin/JackpotCollectButton") && room.App.TextOf("JackpotWinAmount") == Coins(501)),
                    "jackpot win shows " + room.App.TextOf("JackpotWinAmount"));
                Assert.False(room.App.IsShown("JackpotFight"));
                room.App.Do("click JackpotCollectButton");
                Assert.True(room.App.WaitFor(() => room.Controller.CurrentState == SlotMachineController.SlotMachineState.Idle && !room.App.IsShown("JackpotWin")), "not back to play");
                // 5000 - 20 + 501 = 5481.
                Assert.Equal(5000 - 20 + 501, room.Server.BalanceOf("tester"));
            }
        }

        [Fact]
        public void JackpotMeterShowsTheTiersForTheBet()
        {
            using (Room room = new Room(100000))
            {
                // The tiers scale with the bet (20 of the highest 2,000); the top bar sums them unscaled.
                Assert.True(room.App.WaitFor(() => room.App.TextOf("TopJackpot/Grand") == Coins(5000) && room.App.TextOf("TopJackpot/Mini") == Coins(5)),
                    "meter shows " + room.App.TextOf("TopJackpot/Grand"));
                // At bet 20, Grand shows 5,000 and Mini shows 5, while the total on the top bar
                // stays 555,500 whatever the bet.
                Assert.True(room.App.WaitFor(() => room.App.TextOf("TopBar/TotalJackpot") == Coins(555500)), "total shows " + room.App.TextOf("TopBar/TotalJackpot"));
                room.App.Do("click increaseButton");
                // Doubling the bet to 40 doubles Grand to 10,000.
                Assert.True(room.App.WaitFor(() => room.App.TextOf("TopJackpot/Grand") == Coins(10000)), "meter shows " + room.App.TextOf("TopJackpot/Grand"));
            }
        }

        [Fact]
        public void ThreeJackpotSymbolsSpinTheWheelAndPayTheMini()
        {
            using (Room room = new Room(5000))
            {
                // Jackpot symbols (11) on reels 1 to 3: the Mini, 500 plus this spin's share.
                room.Server.ForceNext = new[] { new[] { 11, 5, 6 }, new[] { 11, 6, 7 }, new[] { 11, 7, 8 }, new[] { 8, 9, 10 }, new[] { 9, 10, 5 } };
                room.App.Do("click startSpinButton");
                // The wheel does not turn until SpinWheelButton is clicked.
                Assert.True(room.App.WaitFor(() => room.App.IsShown("JackpotWheel/SpinWheelButton")), "no jackpot wheel");
                room.App.Do("click SpinWheelButton");
                Assert.True(room.App.WaitFor(() => room.App.IsShown("JackpotWin/JackpotCollectButton") && room.App.TextOf("JackpotWinAmount") == Coins(501)),
                    "jackpot win shows " + room.App.TextOf("JackpotWinAmount"));
                Assert.True(room.App.IsShown("JackpotWin/MiniJackpotArt"));
                room.App.Do("click JackpotCollectButton");
                Assert.True(room.App.WaitFor(() => !room.App.IsShown("JackpotWin") && room.Controller.CurrentState == SlotMachineController.SlotMachineState.Idle), "not back to play");
                Assert.Equal(5000 - 20 + 501, room.Server.BalanceOf("tester"));
                // 5481 shows as "5,481", matching the server.
                Assert.Equal(Coins(5481), room.App.TextOf("CoinsBalance"));
            }
        }

        [Fact]
        public void FiveWildsShowTheBigWinThenFiveOfAKind()
        {
            using (Room room = new Room(5000))
            {
                // Wilds across the middle row: five of a kind paying over 10 times the bet.
                room.Server.ForceNext = new[] { new[] { 5, 1, 10 }, new[] { 6, 1, 9 }, new[] { 7, 1, 8 }, new[] { 8, 1, 7 }, new[] { 9, 1, 6 } };
                room.App.Do("click startSpinButton");
                // The big win counts up to the win and closes by itself; the five-of-a-kind banner closes on collect.
                Assert.True(room.App.WaitFor(() => room.App.IsShown("BigWin/BigWinArt") && room.App.TextOf("BigWinAmount") == Coins(room.Controller.SlotDataHandler.TotalWin)),
                    "big win shows " + room.App.TextOf("BigWinAmount"));
                // The big win text must first count up to TotalWin. Only the big win tier shows,
                // not the mega one.
                Assert.False(room.App.IsShown("BigWin/MegaWinArt"));
                Assert.True(room.App.WaitFor(() => room.App.IsShown("FiveOfAKind/FiveOfAKindCollectButton") && !room.App.IsShown("BigWin")), "no five-of-a-kind banner");
                room.App.Do("click FiveOfAKindCollectButton");
                // The five-of-a-kind amount equals the spin's whole win.
                Assert.Equal(Coins(room.Controller.SlotDataHandler.TotalWin), room.App.TextOf("FiveOfAKindAmount"));
                Assert.True(room.App.WaitFor(() => !room.App.IsShown("FiveOfAKind") && room.Controller.CurrentState == SlotMachineController.SlotMachineState.Idle), "not back to play");
                // Neither pop-out changes the settlement: the start, less 20, plus the win.
                Assert.Equal(5000 - 20 + room.Controller.SlotDataHandler.TotalWin, room.Server.BalanceOf("tester"));
            }
        }

        [Fact]
        public void SettingsPanelTurnsQuickSpinAndMusic()
        {
            using (Room room = new Room(5000))
            {
                // The music state is read first, so the toggle is checked as a flip from whichever
                // state it started in.
                bool music = BriveMex.ValbeTiaGameManager.mSettingManagerHandler.Sound.HasMusic;
                room.App.Do("click SettingButton");
                Assert.True(room.App.WaitFor(() => room.App.IsShown("SettingExitMask")), "settings not opened");
                room.App.Do("click ToggleQuickSpin");
                room.App.Do("click ToggleBGM");
                // One click turns FastSpin on, so quick spin starts off.
                Assert.True(room.Controller.GetSettingHandler.FastSpin);
                Assert.Equal(!music, BriveMex.ValbeTiaGameManager.mSettingManagerHandler.Sound.HasMusic);
                // A short pause before the panel is closed through its mask.
                room.App.WaitFor(() => false, 0.5f);
                room.App.Do("click SettingExitMask");
                Assert.True(room.App.WaitFor(() => !room.App.IsShown("SettingExitMask")), "settings not closed");
                // A spin must still play out with quick spin on.
                room.Spin();
            }
        }

        [Fact]
        public void PaytableShowsThePaysForTheBet()
        {
            using (Room room = new Room(100000))
            {
                // Line bet 2: three 4s pay 9 x 2, five wilds 220 x 2.
                room.App.Do("click increaseButton");
                room.App.Do("click PaytableButton");
                Assert.True(room.App.WaitFor(() => room.App.IsShown("SymbolPays/Pays4/Pay3") && room.App.IsShown("PaytableExitMask")), "paytable not opened");
                Assert.Equal("3", room.App.TextOf("Pays4/Count3"));
                // 9 × line bet 2 = 18.
                Assert.Equal("18", room.App.TextOf("Pays4/Pay3"));
                // 220 × line bet 2 = 440.
                Assert.Equal("440", room.App.TextOf("Pays1/Pay5"));
                room.App.Do("click PaytableNext");
                Assert.True(room.App.WaitFor(() => room.App.IsShown("Content/Paylines") && !room.App.IsShown("Content/SymbolPays")), "page not turned");
                room.App.Do("click PaytableExitMask");
                Assert.True(room.App.WaitFor(() => !room.App.IsShown("Paytable")), "paytable not closed");
            }
        }

        [Fact]
        public void AReelOfWildsIsHeldForAReSpin()
        {
            using (Room room = new Room(5000))
            {
                // Reel 2 all wilds, nothing paying: a wild reel over it, then a re-spin without bet that holds it.
                int[][] grid = { new[] { 5, 6, 7 }, new[] { 1, 1, 1 }, new[] { 8, 9, 10 }, new[] { 5, 6, 7 }, new[] { 8, 9, 10 } };
                room.Server.ForceNext = grid;
                room.App.Do("click startSpinButton");
                Assert.True(room.App.WaitFor(() => room.App.IsShown("WildPresenter/WildReel(Clone)")), "no wild reel");
                // The re-spin grid deals 9s on reel index 1, but the held wilds are what the reel
                // shows afterwards.
                room.Server.ForceNext = new[] { grid[0], new[] { 9, 9, 9 }, grid[2], grid[3], grid[4] };
                // The re-spin is also a Spin request, the second one, and the wild reel overlay is
                // gone when it ends.
                Assert.True(room.App.WaitFor(() => room.Count("Spin") == 2 && room.Controller.CurrentState == SlotMachineController.SlotMachineState.Idle
                    && !room.App.IsShown("WildPresenter/WildReel(Clone)"), 30f), "re-spin not played");
                Assert.Equal(new[] { 1, 1, 1 }, room.Controller.GetReelController.GetSymbolIds()[1]);
                // 5000 - 20 = 4980: one bet was taken, none for the re-spin, and nothing was won.
                Assert.Equal(4980, room.Server.BalanceOf("tester"));
                Assert.Equal(Coins(4980), room.App.TextOf("CoinsBalance"));
            }
        }

        [Fact]
        public void SpinWithTooLowBalanceShowsInsufficientCoins()
        {
            // 10 is below the 20 bet.
            using (Room room = new Room(10))
            {
                room.App.Do("click startSpinButton");
                Assert.True(room.App.WaitFor(() => room.App.TextOf("ErrorPanel(Clone)/Title") == "Insufficient coins"), "no error panel");
                // The server's code 40703 appears in the panel's description.
                Assert.Contains("40703", room.App.TextOf("ErrorPanel(Clone)/Description"));
                Assert.True(room.App.WaitFor(() => room.Controller.CurrentState == SlotMachineController.SlotMachineState.Idle));
                // The refused spin leaves the balance untouched on both sides.
                Assert.Equal(10, room.Server.BalanceOf("tester"));
                Assert.Equal(Coins(10), room.App.TextOf("CoinsBalance"));
                // The room is not left waiting on the refused spin: the next one goes out.
                room.App.Do("click startSpinButton");
                Assert.True(room.App.WaitFor(() => room.Count("Spin") == 2), "second spin not sent");
            }
        }

        [Fact]
        public void ConfirmingInsufficientCoinsLetsItShowAgain()
        {
            using (Room room = new Room(10))
            {
                room.App.Do("click startSpinButton");
                Assert.True(room.App.WaitFor(() => room.App.IsShown("ErrorPanel(Clone)/Confirm/ConfirmButton")), "no error panel");
                room.App.Do("click ConfirmButton");
                Assert.True(room.App.WaitFor(() => !room.App.IsShown("ErrorPanel(Clone)") && room.Controller.CurrentState == SlotMachineController.SlotMachineState.Idle), "panel not closed");
                room.App.Do("click startSpinButton");
                Assert.True(room.App.WaitFor(() => room.App.TextOf("ErrorPanel(Clone)/Title") == "Insufficient coins"), "no error panel the second time");
                // Both clicks sent a Spin request, and both were refused.
                Assert.Equal(2, room.Count("Spin"));
            }
        }

        [Fact]
        public void SetServerThatIsGoneShowsTheTimeOutFromTheTile()
        {
            // SLOT_SERVER_URL names a closed port on this machine: the rooms are listed with it.
            System.Net.Sockets.TcpListener closed = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            // Binding to port 0 lets the system choose a free port. Stopping the listener right
            // away leaves that port closed, so connections to it are refused.
            closed.Start();
            int port = ((System.Net.IPEndPoint)closed.LocalEndpoint).Port;
            closed.Stop();
            // Set before the session starts, so the room list is built with this address. The
            // finally clears it so later tests see no SLOT_SERVER_URL.
            Environment.SetEnvironmentVariable("SLOT_SERVER_URL", "http://127.0.0.1:" + port + "/");
            // Starts as null so the finally can skip Dispose if construction throws.
            AppSession app = null;
            try
            {
                app = new AppSession(lobby => SlotScenes.StartServers(lobby));
                app.LogInToLobby();
                app.Do("click BtnFilterSlot");
                app.Do("click \"Slot 7300\"");
                Assert.True(app.WaitForScene(SlotScenes.Room7300Scene), "room not opened, scene is " + app.SceneName);
                Assert.True(app.WaitFor(() => app.IsShown("ErrorPanel(Clone)/Confirm/ConfirmButton")), "no error panel");
                // "-1" in the description marks the failed connection.
                Assert.Contains("-1", app.TextOf("ErrorPanel(Clone)/Description"));
                app.Do("click ConfirmButton");
                // Confirming the panel returns the app to the lobby.
                Assert.True(app.WaitForScene("_newAppLobbyMobile"), "lobby not back, scene is " + app.SceneName);
            }
            finally
            {
                if (app != null) app.Dispose();
                Environment.SetEnvironmentVariable("SLOT_SERVER_URL", null);
            }
        }

        // grid[reel][row], row 0 = top: scatters (2) on reels 1, 3 and 5.
        static int[][] ThreeScatters()
        {
            // The same grid as the trigger spins used above.
            return new[] { new[] { 2, 5, 6 }, new[] { 6, 7, 8 }, new[] { 7, 2, 8 }, new[] { 8, 9, 10 }, new[] { 9, 10, 2 } };
        }

        [Fact]
        public void ResumedFreeSpinsSummaryTellsTheWholeTotal()
        {
            using (Room room = new Room(5000))
            {
                long freeWins = 0;
                // The handler may run off the test's thread, so Interlocked adds to and reads the
                // running total of free-spin wins.
                room.Server.SpinSettled += (user, slot, bet, win) => { if (bet == 0) System.Threading.Interlocked.Add(ref freeWins, win); };
                room.Server.Room("7300").FreeSpinCount = 3;
                room.Server.ForceNext = ThreeScatters();
                room.App.Do("click startSpinButton");
                // Waits for the trigger spin before changing ForceNext, so the 4s grid goes to the
                // first free spin.
                Assert.True(room.App.WaitFor(() => room.Count("Spin") == 1), "no spin");
                // The first free spin pays line 1 (three 4s: 9 x line bet x 2); the player leaves after it.
                room.Server.ForceNext = ThreeFoursOnLineOne();
                Assert.True(room.App.WaitFor(() => room.Count("FreeSpin") == 1), "no free spin");
                // Re-entry uses a fresh ticket at the server's current balance.
                room.Server.AcceptTicket("next-ticket", "tester", room.Server.BalanceOf("tester"));
                BriveMex.ValbeTiaGameManager.Instance.loginGameToken = "next-ticket";
                SceneManager.LoadScene(SlotScenes.Room7300Scene);
                // The room picks up the remaining free spins, making 3 FreeSpin requests across
                // both entries.
                Assert.True(room.App.WaitFor(() => room.Count("Login") == 2 && room.Count("FreeSpin") == 3 && room.App.IsShown("FreeSpinSummary/CollectButton"), 60f),
                    "no summary after " + room.Count("FreeSpin") + " free spins");
                // The total is at least the 18 paid by the first free spin.
                Assert.InRange(System.Threading.Interlocked.Read(ref freeWins), 18, long.MaxValue);
                // The summary tells the total of every free spin, including the one played before
                // leaving.
                Assert.Equal(Coins(System.Threading.Interlocked.Read(ref freeWins)), room.App.TextOf("FreeSpinSummary/TotalWin"));
            }
        }

        [Fact]
        public void LastFreeSpinsPopOutsShowBeforeTheSummary()
        {
            using (Room room = new Room(5000))
            {
                // A single free spin, so its pop-outs come right before the summary.
                room.Server.Room("7300").FreeSpinCount = 1;
                room.Server.ForceNext = ThreeScatters();
                room.App.Do("click startSpinButton");
                Assert.True(room.App.WaitFor(() => room.Count("Spin") == 1), "no spin");
                // The only free spin: wilds across the middle row, a big win and five of a kind.
                room.Server.ForceNext = new[] { new[] { 5, 1, 10 }, new[] { 6, 1, 9 }, new[] { 7, 1, 8 }, new[] { 8, 1, 7 }, new[] { 9, 1, 6 } };
                Assert.True(room.App.WaitFor(() => room.App.IsShown("BigWin"), 60f), "no big win");
                // The summary holds back while the big win is up, and the layout is still the free
                // spin one.
                Assert.False(room.App.IsShown("FreeSpinSummary"));
                Assert.Equal(SlotMachineController.MainLayoutHandler.Layout.FreeSpin, room.Controller.GetCurrentLayout());
                Assert.True(room.App.WaitFor(() => room.App.IsShown("FiveOfAKind/FiveOfAKindCollectButton")), "no five-of-a-kind banner");
                Assert.False(room.App.IsShown("FreeSpinSummary"));
                room.App.Do("click FiveOfAKindCollectButton");
                Assert.True(room.App.WaitFor(() => room.App.IsShown("FreeSpinSummary/CollectButton")), "no summary");
                // After a single free spin, the summary total equals that spin's TotalWin.
                Assert.Equal(Coins(room.Controller.SlotDataHandler.TotalWin), room.App.TextOf("FreeSpinSummary/TotalWin"));
            }
        }

        [Fact]
        public void AutoSpinLandsAReelOfWildsForAReSpin()
        {
            using (Room room = new Room(100000))
            {
                room.App.Do("click AutoSpinButton");
                // Item3 picks the fourth auto spin choice.
                room.App.Do("click Item3");
                // The seeded reels: pop-outs on the way are collected as a player would.
                Assert.True(room.App.WaitFor(() =>
                {
                    // Each poll clicks whichever pop-out buttons are up, so auto spin is not left
                    // waiting, then checks for the wild reel. The wait allows up to 50 seconds.
                    foreach (string collect in new[] { "FiveOfAKindCollectButton", "CollectButton", "SpinWheelButton", "JackpotCollectButton" })
                    {
                        if (room.App.IsShown(collect)) room.App.Do("click " + collect);
                    }
                    return room.App.IsShown("WildPresenter/WildReel(Clone)");
                }, 50f), "no reel of wilds in " + room.Count("Spin") + " spins");
            }
        }

        [Fact]
        public void TwoScattersMakeTheNextReelsClimax()
        {
            using (Room room = new Room(5000))
            {
                // Scatters (2) on reels 1 and 2: the reels after them are held before they stop.
                room.Server.ForceNext = new[] { new[] { 2, 5, 6 }, new[] { 6, 2, 7 }, new[] { 7, 8, 9 }, new[] { 8, 9, 10 }, new[] { 9, 10, 5 } };
                // The climax handler is taken before the spin, from the reel presenter under the
                // controller.
                var climax = room.Controller.GetComponentInChildren<ValbeTia.SlotMachine.UnityUI.Reel.ReelByReelReelResultPresentor>().ReelClimaxHandler;
                room.App.Do("click startSpinButton");
                // ClimaxReelIndex is zero-based, so 2 is reel 3.
                Assert.True(room.App.WaitFor(() => climax.DoingClimax && climax.ClimaxReelIndex == 2), "no climax on reel 3");
                Assert.True(room.App.WaitFor(() => !climax.DoingClimax && room.Controller.CurrentState == SlotMachineController.SlotMachineState.Idle), "reels not stopped");
                // Reel index 1, which holds the second scatter, is not a climax reel.
                Assert.False(climax.IsClimaxReel(1));
            }
        }

        [Fact]
        public void LostServerShowsTheTimeOutAndGoesBackToTheLobby()
        {
            using (Room room = new Room(5000))
            {
                // The servers are stopped mid-session so the spin request fails. Dispose later
                // stops them again.
                SlotScenes.StopServers();
                room.App.Do("click startSpinButton");
                Assert.True(room.App.WaitFor(() => room.App.IsShown("ErrorPanel(Clone)/Confirm/ConfirmButton")), "no error panel");
                Assert.Contains("-1", room.App.TextOf("ErrorPanel(Clone)/Description"));
                room.App.Do("click ConfirmButton");
                // Confirming the panel leaves the room.
                Assert.True(room.App.WaitFor(() => room.App.SceneName != SlotScenes.Room7300Scene), "room not left");
            }
        }
    }
}
