// Tests of the slot server stand-in, driven as the slot client drives it: HTTP POST JSON with the fields the
// connectors write (SlotLoginConnector, SlotSpinConnector, SlotFreeSpinConnector, SlotPreFreeSpinConnector,
// SlotJackpotStatusConnector, SlotBonusConnector) to the game service URL + method name.
using System;
using System.Net.Http;
using System.Text;
using System.Text.Json.Nodes;
using GameServer.Slot;
using Xunit;

namespace Tests.Slot
{
    public sealed class SlotServerTests : IDisposable
    {
        readonly SlotServer server = new SlotServer(42);
        readonly HttpClient http = new HttpClient();
        /// <summary>
        /// Prefix for the game methods, set from Start; Post concatenates the method name onto it
        /// with no separator added, so the prefix has to end the way the server expects.
        /// </summary>
        readonly string url;

        public SlotServerTests()
        {
            // Start has to run before any request, because url comes from it; BaseUrl, which Get
            // uses, is a separate root.
            url = server.Start();
        }

        public void Dispose()
        {
            // The server is stopped before the client is disposed; xUnit builds a new instance for
            // each test, so every test gets its own server, rooms and balances.
            server.Stop();
            http.Dispose();
        }

        JsonObject Post(string method, JsonObject body)
        {
            // Blocks on Result and never checks the HTTP status code; the game outcome is read
            // from the JSON Status field instead. The cast throws if the body is not a JSON
            // object.
            HttpResponseMessage res = http.PostAsync(url + method, new StringContent(body.ToJsonString(), Encoding.UTF8, "application/json")).Result;
            return (JsonObject)JsonNode.Parse(res.Content.ReadAsStringAsync().Result);
        }

        JsonObject Get(string path)
        {
            // Get goes through BaseUrl rather than url, so it can reach paths outside the method
            // prefix, such as /p051/ServerInfo.
            return (JsonObject)JsonNode.Parse(http.GetStringAsync(server.BaseUrl + path).Result);
        }

        JsonObject Login(string slotId, string ticket)
        {
            // The ticket is sent as SessionId; later calls reuse the same string as their session
            // because Login echoes it back unchanged.
            return Post("Login", new JsonObject { ["ProtocolVersion"] = "25.0.0", ["SlotId"] = slotId, ["Client"] = 1, ["SessionId"] = ticket });
        }

        JsonObject Spin(string slotId, string session, long lineBet, int lines = 20)
        {
            // SlotId goes as a number here but as a string in Login. The stake per spin is LineBet
            // × TotalLines: lineBet 5 on the default 20 lines gives 100, which is the amount the
            // spin test subtracts.
            return Post("Spin", new JsonObject
            {
                ["ProtocolVersion"] = "25.0.0", ["SessionId"] = session, ["Client"] = 1, ["SlotId"] = int.Parse(slotId),
                ["BetValue"] = 1, ["LineBet"] = lineBet, ["TotalLines"] = lines,
            });
        }

        JsonObject FreeSpin(string slotId, string session, int freeType)
        {
            return Post("FreeSpin", new JsonObject
            {
                ["ProtocolVersion"] = "25.0.0", ["SessionId"] = session, ["Client"] = 1, ["SlotId"] = int.Parse(slotId), ["FreeType"] = freeType,
            });
        }

        /// <summary>
        /// Each inner array is one reel of three symbols, listed top to bottom, so index 1 of every
        /// reel forms the middle row.
        /// </summary>
        static int[][] Grid(params int[][] reels) { return reels; }

        [Fact]
        public void Enter_room_with_a_lobby_ticket_gives_the_balance_and_last_reels()
        {
            // AcceptTicket ties the ticket to a username and a starting balance; a ticket that was
            // never accepted still logs in, with GuestBalance.
            server.AcceptTicket("T-1", "tester", 5000);
            JsonObject r = Login("7300", "T-1");
            Assert.Equal(200, (int)r["Status"]);
            Assert.Equal("T-1", (string)r["SessionId"]);
            Assert.Equal("tester", (string)r["Username"]);
            Assert.Equal(5000, (long)r["TotalCoins"]);
            // The last reels come back in the same five-by-three shape that Grid builds.
            Assert.Equal(5, r["LastSpinResult"].AsArray().Count);
            Assert.Equal(3, r["LastSpinResult"][0]["Symbols"].AsArray().Count);
            Assert.Equal("1", (string)r["Mdata"]["PLB"][0]);
            Assert.IsType<JsonObject>(r["FSState"]);

            JsonObject guest = Login("7300", "unknown-ticket");
            Assert.Equal(200, (int)guest["Status"]);
            Assert.Equal(server.GuestBalance, (long)guest["TotalCoins"]);
        }

        [Fact]
        public void Spin_takes_the_bet_and_pays_the_win_computed_from_the_reels()
        {
            server.AcceptTicket("T-2", "tester", 100000);
            Login("7300", "T-2");
            long balance = 100000;
            bool respin = false;
            // Twenty spins with the balance tracked by hand; respin carries the previous
            // response's NextRespin flag, so the spin it marks is charged nothing.
            for (int i = 0; i < 20; i++)
            {
                JsonObject r = Spin("7300", "T-2", 5);
                Assert.Equal(200, (int)r["Status"]);
                // a re-spin after a reel of wilds takes no bet
                balance = balance - (respin ? 0 : 5 * 20) + WinOf(r);
                respin = (int)r["NextRespin"] == 1;
                Assert.Equal(balance, (long)r["TotalCoins"]);
                // free spins won on the way are played out (no bet taken)
                while ((int)r["CurrentMode"] == 1)
                {
                    r = FreeSpin("7300", "T-2", (int)r["FreeType"]);
                    balance += WinOf(r);
                    Assert.Equal(balance, (long)r["TotalCoins"]);
                }
            }
        }

        /// <summary>
        /// Checks that TotalCoinsWin equals the jackpot amount plus every line and scatter win,
        /// which requires Jackpot.Amount to be present even on a spin with no jackpot. BonusAmount
        /// is not part of this sum.
        /// </summary>
        static long WinOf(JsonObject r)
        {
            long win = (long)r["TotalCoinsWin"];
            long sum = (long)r["Jackpot"]["Amount"];
            foreach (JsonNode l in r["WinningLines"].AsArray()) sum += (long)l["CoinsWin"];
            foreach (JsonNode s in r["WinningScatter"].AsArray()) sum += (long)s["CoinsWin"];
            Assert.Equal(win, sum);
            return win;
        }

        [Fact]
        public void Win_line_is_five_of_a_kind_on_the_middle_row_with_wild()
        {
            server.AcceptTicket("T-3", "tester", 1000);
            Login("7300", "T-3");
            // The middle row is 5, 1, 5, 5, 5; the test name counts the 1 as wild, which makes
            // five of symbol 5.
            server.ForceNext = Grid(new[] { 9, 5, 8 }, new[] { 7, 1, 8 }, new[] { 6, 5, 4 }, new[] { 9, 5, 3 }, new[] { 6, 5, 8 });
            JsonObject r = Spin("7300", "T-3", 1);
            JsonNode line = r["WinningLines"][0];
            Assert.Equal(1, (int)line["Line"]);           // G3 counts lines from one
            Assert.Equal(5, (int)line["NumberOfSymbol"]);
            Assert.Equal(5, (int)line["Symbol"]);
            // With lineBet 1 the line win is expected to be entry 2 of symbol 5's paytable row
            // when NumberOfSymbol is 5.
            Assert.Equal(server.Room("7300").Paytable[5][2], (long)line["CoinsWin"]);

            server.AcceptTicket("T-3b", "tester2", 1000);
            Login("5000", "T-3b");
            server.ForceNext = Grid(new[] { 9, 5, 8 }, new[] { 7, 1, 8 }, new[] { 6, 5, 4 }, new[] { 9, 5, 3 }, new[] { 6, 5, 8 });
            // The same grid in room 5000 reports the winning line as 0.
            Assert.Equal(0, (int)Spin("5000", "T-3b", 1)["WinningLines"][0]["Line"]);   // G2 counts from zero
        }

        [Fact]
        public void Three_scatters_trigger_free_spins_that_run_to_the_summary()
        {
            server.AcceptTicket("T-4", "tester", 10000);
            Login("7300", "T-4");
            SlotRoomSpec room = server.Room("7300");
            int sc = room.ScatterId;
            // The three scatters sit on different rows (top, middle, bottom), so they count
            // anywhere on the grid rather than along a line.
            server.ForceNext = Grid(new[] { sc, 9, 8 }, new[] { 7, 6, 8 }, new[] { 6, sc, 4 }, new[] { 9, 10, 3 }, new[] { 8, 7, sc });
            JsonObject r = Spin("7300", "T-4", 1);
            Assert.Equal(room.FreeSpinCount, (int)r["AddFreeSpins"]);
            Assert.Equal(1, (int)r["CurrentMode"]);
            Assert.Equal(3, (int)r["WinningScatter"][0]["NumberOfSymbol"]);
            // a base spin is refused while free spins are due
            Assert.NotEqual(200, (int)Spin("7300", "T-4", 1)["Status"]);

            // The running balance starts from the trigger spin's TotalCoins, which already
            // includes the stake and any win of that spin.
            long balance = (long)r["TotalCoins"];
            long total = 0;
            int played = 0;
            JsonObject f = r;
            while ((int)f["CurrentMode"] == 1)
            {
                // FreeType is taken from the trigger response r, not from f. CurrentFreeSpins
                // counts from 1 and rises by one with each call.
                f = FreeSpin("7300", "T-4", (int)r["FreeType"]);
                Assert.Equal(200, (int)f["Status"]);
                played++;
                Assert.Equal(played, (int)f["CurrentFreeSpins"]);
                total += (long)f["TotalCoinsWin"];
                balance += (long)f["TotalCoinsWin"];
                Assert.Equal(balance, (long)f["TotalCoins"]);   // no bet taken on a free spin
            }
            // the last free spin ends the mode and carries the summary
            Assert.True(played >= room.FreeSpinCount);
            // played may exceed FreeSpinCount if more spins are added along the way; the final
            // TotalFreeSpins must equal the number actually played, and FSState.TotalWin must
            // equal the sum of their wins.
            Assert.Equal(played, (int)f["TotalFreeSpins"]);
            Assert.Equal(total, (long)f["FSState"]["TotalWin"]);
            // Once the mode has ended, base spins are accepted again.
            Assert.Equal(200, (int)Spin("7300", "T-4", 1)["Status"]);
        }

        [Fact]
        public void Pre_free_spin_choice_sets_spins_and_multiplier()
        {
            // The flag is set on the room before the trigger spin, so the trigger leaves a pending
            // choice (Pending 1) and stays in mode 0.
            server.Room("5200").PreFreeSpinChoice = true;
            server.AcceptTicket("T-5", "tester", 10000);
            Login("5200", "T-5");
            int sc = server.Room("5200").ScatterId;
            server.ForceNext = Grid(new[] { sc, 9, 8 }, new[] { 7, sc, 8 }, new[] { 6, 9, sc }, new[] { 9, 10, 3 }, new[] { 8, 7, 6 });
            JsonObject r = Spin("5200", "T-5", 1);
            Assert.Equal(1, (int)r["PreFSState"]["Pending"]);
            Assert.Equal(0, (int)r["CurrentMode"]);
            // Choosing FreeType 2 in room 5200 gives 5 spins at multiplier 3. This request sends
            // SlotId as a string and a different ProtocolVersion from the others.
            JsonObject p = Post("PreFreeSpin", new JsonObject { ["ProtocolVersion"] = "53.0.0", ["SessionId"] = "T-5", ["Client"] = 1, ["SlotId"] = "5200", ["FreeType"] = 2 });
            Assert.Equal(200, (int)p["Status"]);
            Assert.Equal(1, (int)p["CurrentMode"]);
            Assert.Equal(2, (int)p["FreeType"]);
            Assert.Equal(5, (int)p["TotalFreeSpins"]);
            Assert.Equal(3, (int)p["Multiplier"]);
            // The multiplier chosen here carries over to each following free spin.
            Assert.Equal(3, (int)FreeSpin("5200", "T-5", 2)["Multiplier"]);
        }

        [Fact]
        public void Room_4400_trigger_awards_the_spins_pending_until_its_pre_free_spin()
        {
            server.AcceptTicket("T-44", "tester", 10000);
            Login("4400", "T-44");
            int sc = server.Room("4400").ScatterId;
            // In room 4400 the trigger itself sets CurrentMode 2 and awards 10 spins, which stay
            // pending until a PreFreeSpin request.
            server.ForceNext = Grid(new[] { sc, 9, 8 }, new[] { 7, sc, 8 }, new[] { 6, 9, sc }, new[] { 9, 10, 4 }, new[] { 8, 7, 6 });
            JsonObject r = Spin("4400", "T-44", 1);
            Assert.Equal(2, (int)r["CurrentMode"]);
            Assert.Equal(10, (int)r["TotalFreeSpins"]);
            // Neither a base spin nor a free spin is played before the pre-free-spin request.
            Assert.Equal(40701, (int)Spin("4400", "T-44", 1)["Status"]);
            Assert.Equal(400, (int)FreeSpin("4400", "T-44", 1)["Status"]);
            // After this request the mode becomes 1 with the same 10 spins, and the next free spin
            // carries multiplier 2.
            JsonObject p = Post("PreFreeSpin", new JsonObject { ["ProtocolVersion"] = "25.0.0", ["SessionId"] = "T-44", ["Client"] = 1, ["SlotId"] = "4400", ["FreeType"] = 1 });
            Assert.Equal(1, (int)p["CurrentMode"]);
            Assert.Equal(10, (int)p["TotalFreeSpins"]);
            Assert.Equal(2, (int)FreeSpin("4400", "T-44", 1)["Multiplier"]);
        }

        [Fact]
        public void Too_low_a_balance_gets_the_insufficient_coins_status()
        {
            // A stake of 2 × 20 lines = 40 is more than the balance of 30, so the spin is refused,
            // the balance stays at 30 and the session is still echoed back.
            server.AcceptTicket("T-6", "poor", 30);
            Login("7300", "T-6");
            JsonObject r = Spin("7300", "T-6", 2);
            Assert.Equal(40703, (int)r["Status"]);
            Assert.Equal("T-6", (string)r["SessionId"]);
            Assert.Equal(30, server.BalanceOf("poor"));

            server.AcceptTicket("T-6b", "poor2", 30);
            Login("5000", "T-6b");
            // The same refusal in room 5000 returns a different status code; an unknown session
            // gets 401 in either case.
            Assert.Equal(703, (int)Spin("5000", "T-6b", 2)["Status"]);
            Assert.Equal(401, (int)Spin("7300", "no-session", 1)["Status"]);
        }

        [Fact]
        public void Bonus_and_jackpot_symbols_pay_and_the_meter_records_the_winner()
        {
            // Changing the room spec here affects only this test's server instance.
            SlotRoomSpec room = server.Room("7300");
            room.BonusId = 3;
            // As a room with a bonus game to take it (7300 has none: it gets no bonus).
            room.BonusMultiplier = 5;
            room.JackpotId = 4;
            server.AcceptTicket("T-7", "lucky", 10000);
            Login("7300", "T-7");
            // Reels 0–2 put symbol 3 (the bonus) in the top row and symbol 4 (the jackpot) in the
            // middle row, giving three of each.
            server.ForceNext = Grid(new[] { 3, 4, 9 }, new[] { 3, 4, 8 }, new[] { 3, 4, 7 }, new[] { 9, 10, 6 }, new[] { 8, 7, 6 });
            JsonObject r = Spin("7300", "T-7", 1);
            Assert.Equal(3, (int)r["Jackpot"]["Type"]);   // three jackpot symbols: Mini
            long jackpot = (long)r["Jackpot"]["Amount"];
            // The won amount is checked only as at least 500; the status call afterward shows Mini
            // as "500", while its history records the amount actually won.
            Assert.True(jackpot >= 500);
            // With lineBet 1 on 20 lines, the expected amount is 20 × 5 = 100, reported on the
            // spin and again by Bonus.
            Assert.Equal(20 * room.BonusMultiplier, (long)r["BonusAmount"]);
            long balance = (long)r["TotalCoins"];

            // The spin's TotalCoins does not yet include the bonus; the Bonus call adds it to the
            // balance.
            JsonObject b = Post("Bonus", new JsonObject { ["ProtocolVersion"] = "25.0.0", ["SessionId"] = "T-7", ["Client"] = 1, ["SlotId"] = 7300 });
            Assert.Equal(20 * room.BonusMultiplier, (long)b["BonusAmount"]);
            Assert.Equal(balance + 20 * room.BonusMultiplier, (long)b["TotalCoins"]);

            // JackpotStatus returns meter values and history amounts as strings, so the test
            // compares them with ToString.
            JsonObject s = Post("JackpotStatus", new JsonObject { ["ProtocolVersion"] = "25.0.0", ["SessionId"] = "T-7", ["Client"] = 1, ["SlotId"] = 7300 });
            Assert.Equal("500", (string)s["Mini"]);
            Assert.Equal("lucky", (string)s["MiniHistory"][0]["Player"]);
            Assert.Equal(jackpot.ToString(), (string)s["MiniHistory"][0]["Amount"]);
            // ServerInfo is fetched with a plain GET from outside the method prefix.
            Assert.Equal("51.0.0", (string)Get("/p051/ServerInfo")["ProtocolVersion"]);
        }
    }
}
