// Stand-in for the fish/arcade game server: one table (4 seats, timed rounds of fish, shots, catches, the server-played seat).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace GameServer.Fish
{
    /// <summary>
    /// A table runs rounds of the server's RoundSeconds one after another, changing the map each round. The
    /// fish of a round are dealt in windows of WINDOW_SECONDS ahead of the round clock from the
    /// table's seeded random generator: a fish list (2,7) with phase 0 opens a round, phase 1
    /// adds the next window (some single fish are special ones, sent to the games that hold them:
    /// FishSpecials). Each shot costs its bet; each hit fish is caught with probability
    /// RETURN_RATE / (pay rate x fish hit by the bullet), paying bet x pay rate (a weapon fish pays nothing).
    /// All methods run under the server's lock.
    /// </summary>
    internal class FishTable
    {
        public const int SEATS = 4;
        public const double WINDOW_SECONDS = 20;
        public const double RETURN_RATE = 0.97;
        public const int MAP_COUNT = 3;
        public const double BOT_SHOT_INTERVAL = 1.5;
        public const double BOT_BET = 50;
        /// <summary>The previous bet a seat starts with (the table's smallest bet).</summary>
        public const double FIRST_BET = 10;

        /// <summary>Pay rate (multiple of the bet) of fish types 1 to 10.</summary>
        public static readonly int[] PAY_RATE = { 0, 2, 3, 4, 5, 6, 7, 8, 9, 10, 12 };
        /// <summary>Special fish (Unit.kind): a boss, a weapon fish, a chain fish (a plain type with special 7).</summary>
        public const int BOSS = 1, WEAPON = 2, CHAIN = 3;
        /// <summary>Pay rate of a boss, and the rate that sets a weapon fish's odds (it pays nothing).</summary>
        public const int BOSS_RATE = 40, WEAPON_RATE = 20;
        /// <summary>Special parameter of a chain catch, and how many more fish on screen the chain takes.</summary>
        public const int CHAIN_SPECIAL = 7, CHAIN_MORE = 3;
        /// <summary>The gun a weapon fish gives its catcher: the drill.</summary>
        public const int DRILL = 4;

        private class Seat
        {
            public int seatId;
            public FishAccount player;
            public int gunType = 1;
            /// <summary>The gun held before the drill came (it comes back once the drill is fired).</summary>
            public int gunBeforeDrill;
            public double angle;
            public double previousBet = FIRST_BET;
            public readonly Dictionary<string, Bullet> bullets = new Dictionary<string, Bullet>();
        }

        private class Bullet
        {
            public double bet;
            public int gunType;
            /// <summary>The fish the bullet has touched (the drill's reports count each fish once).</summary>
            public readonly HashSet<int> touched = new HashSet<int>();
        }

        private class Group
        {
            public int groupId;
            public string pathId;
            public int offX;
            public int offY;
            public double spawnTime;
            public double sustainTime;
            public readonly List<Unit> units = new List<Unit>();
        }

        private class Unit
        {
            public int targetId;
            public int type;
            public int kind;
            public Group group;
            public bool alive = true;
        }

        public readonly int tableId;
        private readonly FishServer server;
        private readonly Random rng;
        private readonly Seat[] seats = new Seat[SEATS];
        private readonly List<FishAccount> members = new List<FishAccount>();
        private readonly List<Group> groups = new List<Group>();
        private readonly Dictionary<int, Unit> units = new Dictionary<int, Unit>();

        private int roundNum = 1;
        private int mapId = 1;
        private double roundStart;
        private double dealtUntil;
        private double bossUntil;
        private int nextTargetId = 1;
        private double nextBotShot;
        private long botShotId;

        public FishTable(FishServer server, int tableId, int seed)
        {
            this.server = server;
            this.tableId = tableId;
            rng = new Random(seed);
            for (int i = 0; i < SEATS; i++)
                seats[i] = new Seat { seatId = i + 1 };
            roundStart = server.Now();
            Deal(Math.Min(server.RoundSeconds, WINDOW_SECONDS * 2));
        }

        public int SeatedCount
        {
            get { return seats.Count(s => s.player != null); }
        }

        /// <summary>[roomId, seated, max, delay, multiplier, minBuyIn, minStay, categoryId]</summary>
        public object[] RoomData()
        {
            return new object[] { tableId, SeatedCount, SEATS, 0, 1, 0, 0, 1 };
        }

        private double Elapsed()
        {
            return server.Now() - roundStart;
        }

        #region Requests
        /// <summary>Join (1,1): the player gets the start data (2,1) and then asks to sit.</summary>
        public void Join(FishAccount player)
        {
            if (!members.Contains(player))
                members.Add(player);
            player.table = this;

            List<object> seated = seats.Where(s => s.player != null && s.player != player).Select(SeatData).ToList<object>();
            object seatList = seated.Count > 0 ? (object)seated : -1;
            double elapsed = Elapsed();
            FishSpecials specials = SpecialsOf(player);
            object game = new object[] { Header(elapsed), groups.Where(g => g.spawnTime + g.sustainTime > elapsed && Sees(specials, g.units[0])).Select(g => GroupData(g, specials)).ToList() };
            server.Send(player, 2, 1, new object[] { new object[] { 1, tableId }, SEATS, seatList, game });
        }

        /// <summary>Sit (2,1): [0 ok | 1 not joined | 2 full, seat] to everyone at the table.</summary>
        public void Sit(FishAccount player)
        {
            if (!members.Contains(player))
            {
                server.Send(player, 2, 2, new object[] { 1 });
                return;
            }

            Seat seat = SeatOf(player) ?? seats.FirstOrDefault(s => s.player == null);
            if (seat == null)
            {
                server.Send(player, 2, 2, new object[] { 2 });
                return;
            }
            seat.player = player;
            Broadcast(2, 2, new object[] { 0, SeatData(seat) });

            if (!player.isBot)
                server.SeatBot(this);
        }

        public bool HasFreeSeat
        {
            get { return seats.Any(s => s.player == null); }
        }

        public bool HasHumanSeated
        {
            get { return seats.Any(s => s.player != null && !s.player.isBot); }
        }

        public bool IsSeated(FishAccount player)
        {
            return SeatOf(player) != null;
        }

        /// <summary>Leave (2,3), or the connection closed: the others get (2,6) [seatId, playerId].</summary>
        public void Leave(FishAccount player)
        {
            Seat seat = SeatOf(player);
            members.Remove(player);
            if (player.table == this)
                player.table = null;
            if (seat == null)
                return;

            seat.player = null;
            seat.bullets.Clear();
            seat.gunType = 1;
            seat.angle = 0;
            seat.previousBet = FIRST_BET;
            Broadcast(2, 6, new object[] { seat.seatId, player.id });
        }

        /// <summary>
        /// Fire (2,4) [angle, gunType, bet, bulletId]: the bet is taken and everyone gets
        /// (2,4) [playerId, angle, gunType, bet, bulletId, credit]. A shot that the credit does not
        /// cover is refused with a player update (0,3).
        /// </summary>
        public void Fire(FishAccount player, string angleText, string gunText, string betText, string bulletId)
        {
            Seat seat = SeatOf(player);
            if (seat == null)
                return;

            double angle = ParseDouble(angleText, seat.angle);
            int gunType = (int)ParseDouble(gunText, seat.gunType);
            double bet = ParseDouble(betText, 0);
            if (gunType == DRILL && seat.gunType == DRILL && bet > 0 && !string.IsNullOrEmpty(bulletId))
            {
                // The drill a weapon fish gave fires once, for free (its catches are paid at the bet); then the
                // seat's gun before it comes back (2,9), which ends the drill.
                seat.angle = angle;
                seat.bullets[bulletId] = new Bullet { bet = bet, gunType = DRILL };
                Broadcast(2, 4, new object[] { player.id, angle, DRILL, bet, NumberOrText(bulletId), player.credit });
                seat.gunType = seat.gunBeforeDrill;
                Broadcast(2, 9, new object[] { player.id, seat.gunType });
                return;
            }
            if (bet <= 0 || bet > player.credit || string.IsNullOrEmpty(bulletId))
            {
                server.Send(player, 0, 3, new Dictionary<string, object> { { "credit", player.credit } });
                return;
            }

            player.credit -= bet;
            if (!player.isBot && server.ShotPaid != null) server.ShotPaid(player.username, bet);
            seat.angle = angle;
            seat.previousBet = bet;
            seat.bullets[bulletId] = new Bullet { bet = bet, gunType = gunType };
            Broadcast(2, 4, new object[] { player.id, angle, gunType, bet, NumberOrText(bulletId), player.credit });
        }

        /// <summary>
        /// Hit (2,5) [bulletId, "[targetId,...]"]: each fish the bullet touched is caught or not,
        /// the payouts are added to the credit, and everyone gets (2,5) [playerId, bulletId,
        /// credit, [[targetId, type, lifePoint, alive 1|0, payout, [special]]...], gunType]. A bullet
        /// counts once (the drill's at each report); an unknown bullet is ignored. A weapon fish caught gives
        /// the catcher the drill (2,9) [playerId, DRILL]. A chain fish caught (special 7) leads the list and
        /// takes CHAIN_MORE more plain fish on screen with it, every entry with special 7; each game
        /// gets the entries of the fish it was sent (FishSpecials), special 0 where it plays no chain.
        /// </summary>
        public void Hit(FishAccount player, string bulletId, IList<int> targetIds)
        {
            Seat seat = SeatOf(player);
            Bullet bullet;
            if (seat == null || bulletId == null || !seat.bullets.TryGetValue(bulletId, out bullet))
                return;
            // The drill reports what it passes through as it goes: its bullet counts for each report.
            if (bullet.gunType != DRILL)
                seat.bullets.Remove(bulletId);

            double elapsed = Elapsed();
            List<Unit> hit = targetIds.Distinct()
                .Where(id => units.ContainsKey(id) && bullet.touched.Add(id))
                .Select(id => units[id])
                .Where(u => u.alive && elapsed >= u.group.spawnTime - 2 && elapsed <= u.group.spawnTime + u.group.sustainTime + 5)
                .ToList();

            List<KeyValuePair<Unit, double>> results = new List<KeyValuePair<Unit, double>>();
            bool chain = false;
            foreach (Unit unit in hit)
            {
                int rate = RateOf(unit);
                double payout = 0;
                if (server.CertainCatch || rng.NextDouble() < RETURN_RATE / (rate * hit.Count))
                {
                    unit.alive = false;
                    // A weapon fish pays nothing: the drill is its prize.
                    payout = unit.kind == WEAPON ? 0 : bullet.bet * rate;
                    player.credit += payout;
                }
                if (!unit.alive && unit.kind == CHAIN)
                {
                    // A chain fish caught leads the results; the chain takes more plain fish on screen, each paid.
                    chain = true;
                    results.Insert(0, new KeyValuePair<Unit, double>(unit, payout));
                    // (Fish well inside their time on screen: the game still holds them.)
                    foreach (Unit more in units.Values.Where(u => u.alive && u.kind == 0 && !hit.Contains(u) && elapsed >= u.group.spawnTime + 2 && elapsed <= u.group.spawnTime + u.group.sustainTime - 4).Take(CHAIN_MORE).ToList())
                    {
                        more.alive = false;
                        player.credit += bullet.bet * RateOf(more);
                        results.Add(new KeyValuePair<Unit, double>(more, bullet.bet * RateOf(more)));
                    }
                    continue;
                }
                results.Add(new KeyValuePair<Unit, double>(unit, payout));
            }
            foreach (KeyValuePair<Unit, double> r in results.Where(r => !r.Key.alive && r.Key.kind != 0))
                server.Log("fish: " + (r.Key.kind == BOSS ? "boss" : r.Key.kind == WEAPON ? "weapon fish" : "chain fish") + " " + r.Key.targetId + " caught by " + player.nickname + ", paid " + r.Value.ToString(CultureInfo.InvariantCulture));
            foreach (FishAccount member in members)
            {
                FishSpecials specials = SpecialsOf(member);
                List<object> seen = results.Where(r => Sees(specials, r.Key))
                    .Select(r => (object)new object[] { r.Key.targetId, TypeFor(specials, r.Key), RateOf(r.Key), r.Key.alive ? 1 : 0, r.Value, new object[] { chain && specials.chain ? CHAIN_SPECIAL : 0 } })
                    .ToList();
                server.Send(member, 2, 5, new object[] { player.id, NumberOrText(bulletId), player.credit, seen, bullet.gunType });
            }
            if (seat.gunType != DRILL && results.Any(r => !r.Key.alive && r.Key.kind == WEAPON))
            {
                // A weapon fish caught gives its catcher the drill (2,9).
                seat.gunBeforeDrill = seat.gunType;
                seat.gunType = DRILL;
                Broadcast(2, 9, new object[] { player.id, DRILL });
            }
        }

        /// <summary>Next weapon (2,6): the gun goes 1, 2, 3, 1...; everyone gets (2,9) [playerId, gunType].</summary>
        public void NextGun(FishAccount player)
        {
            Seat seat = SeatOf(player);
            if (seat == null)
                return;
            seat.gunType = seat.gunType % 3 + 1;
            Broadcast(2, 9, new object[] { player.id, seat.gunType });
        }
        #endregion

        #region Clock
        /// <summary>Ends and opens rounds, deals the next window of fish, plays the bot's seat.</summary>
        public void Tick()
        {
            double elapsed = Elapsed();
            if (elapsed >= server.RoundSeconds)
            {
                NewRound();
                return;
            }

            if (dealtUntil < server.RoundSeconds && elapsed + WINDOW_SECONDS > dealtUntil)
            {
                List<Group> dealt = Deal(Math.Min(server.RoundSeconds, dealtUntil + WINDOW_SECONDS));
                BroadcastFishList(FishListHeader(1, elapsed), dealt);
            }

            foreach (Group gone in groups.Where(g => g.spawnTime + g.sustainTime + 10 < elapsed).ToList())
            {
                groups.Remove(gone);
                foreach (Unit unit in gone.units)
                    units.Remove(unit.targetId);
            }

            PlayBot(elapsed);
        }

        /// <summary>Round update (2,3) [2] switches the map; a fish list with phase 0 follows.</summary>
        private void NewRound()
        {
            roundNum++;
            mapId = mapId % MAP_COUNT + 1;
            roundStart = server.Now();
            groups.Clear();
            units.Clear();
            dealtUntil = 0;
            bossUntil = 0;
            foreach (Seat seat in seats)
                seat.bullets.Clear();

            Broadcast(2, 3, new object[] { 2 });
            List<Group> dealt = Deal(Math.Min(server.RoundSeconds, WINDOW_SECONDS * 2));
            BroadcastFishList(FishListHeader(0, 0), dealt);
        }

        /// <summary>
        /// Deals groups spawning from dealtUntil up to the given round time: one every 0.8 to 2
        /// seconds; a single fish (group 1) of type 1-10, or a school of five (group 2) of type 1-4.
        /// A share of the single fish (SpecialShare) are special: a boss, a weapon fish or a chain fish.
        /// </summary>
        private List<Group> Deal(double until)
        {
            List<Group> dealt = new List<Group>();
            double t = dealtUntil;
            while (true)
            {
                t += 0.8 + rng.NextDouble() * 1.2;
                if (t >= until)
                    break;

                bool school = rng.Next(10) < 3;
                Group group = new Group
                {
                    groupId = school ? 2 : 1,
                    pathId = "L" + rng.Next(4),
                    offX = rng.Next(-1, 2),
                    offY = rng.Next(-1, 2),
                    spawnTime = Math.Round(t, 2),
                    sustainTime = 15 + rng.Next(11)
                };
                int type = school ? 1 + rng.Next(4) : 1 + rng.Next(10);
                // Now and then a single fish is a special one; a boss comes in on the first route (the room's boss one).
                int kind = !school && server.SpecialShare > 0 && rng.NextDouble() < server.SpecialShare ? 1 + rng.Next(3) : 0;
                if (kind == BOSS && t < bossUntil)
                    kind = 0;
                if (kind == BOSS)
                {
                    // One boss at a time: the room has one scene object for it.
                    group.pathId = "L1";
                    bossUntil = t + group.sustainTime + 3;
                }
                for (int i = 0; i < (school ? 5 : 1); i++)
                {
                    Unit unit = new Unit { targetId = nextTargetId++, type = type, kind = kind, group = group };
                    group.units.Add(unit);
                    units.Add(unit.targetId, unit);
                }
                groups.Add(group);
                dealt.Add(group);
            }
            dealtUntil = until;
            return dealt;
        }

        /// <summary>The server's seat fires at a random fish on screen and hits it.</summary>
        private void PlayBot(double elapsed)
        {
            Seat botSeat = seats.FirstOrDefault(s => s.player != null && s.player.isBot);
            if (botSeat == null || elapsed < nextBotShot)
                return;
            nextBotShot = elapsed + BOT_SHOT_INTERVAL;

            List<Unit> onScreen = units.Values.Where(u => u.alive && elapsed >= u.group.spawnTime && elapsed <= u.group.spawnTime + u.group.sustainTime).ToList();
            if (onScreen.Count == 0)
                return;
            Unit target = onScreen[rng.Next(onScreen.Count)];
            string bulletId = (++botShotId).ToString(CultureInfo.InvariantCulture);
            string angle = (rng.Next(121) - 60).ToString(CultureInfo.InvariantCulture);
            Fire(botSeat.player, angle, botSeat.gunType.ToString(CultureInfo.InvariantCulture), BOT_BET.ToString(CultureInfo.InvariantCulture), bulletId);
            Hit(botSeat.player, bulletId, new[] { target.targetId });
        }
        #endregion

        #region Wire data
        /// <summary>Start data game header [remaining, length, mapId]: elapsed = length - remaining.</summary>
        private object[] Header(double elapsed)
        {
            return new object[] { Math.Round(server.RoundSeconds - elapsed, 2), server.RoundSeconds, mapId };
        }

        /// <summary>Fish list header [phase, remaining, length, mapId, status, statusStart, statusSustain].</summary>
        private object[] FishListHeader(int phase, double elapsed)
        {
            return new object[] { phase, Math.Round(server.RoundSeconds - elapsed, 2), server.RoundSeconds, mapId, 0, 0, 0 };
        }

        /// <summary>[groupId, pathId, [offX, offY], spawnTime, sustainTime, [[targetId, type, lifePoint, 0, [special]]...]]</summary>
        private static object GroupData(Group group, FishSpecials specials)
        {
            return new object[]
            {
                group.groupId, group.pathId, new[] { group.offX, group.offY }, group.spawnTime, group.sustainTime,
                group.units.Select(u => new object[] { u.targetId, TypeFor(specials, u), RateOf(u), 0, new object[] { u.kind == CHAIN ? CHAIN_SPECIAL : 0 } }).ToList()
            };
        }

        private static readonly FishSpecials NoSpecials = new FishSpecials();

        private static FishSpecials SpecialsOf(FishAccount member)
        {
            return member.session != null && member.session.specials != null ? member.session.specials : NoSpecials;
        }

        /// <summary>A game is sent only the special fish its scene holds.</summary>
        private static bool Sees(FishSpecials specials, Unit unit)
        {
            return unit.kind == 0 || unit.kind == BOSS && specials.bossType > 0 || unit.kind == WEAPON && specials.weaponType > 0 || unit.kind == CHAIN && specials.chain;
        }

        private static int TypeFor(FishSpecials specials, Unit unit)
        {
            return unit.kind == BOSS ? specials.bossType : unit.kind == WEAPON ? specials.weaponType : unit.type;
        }

        private static int RateOf(Unit unit)
        {
            return unit.kind == BOSS ? BOSS_RATE : unit.kind == WEAPON ? WEAPON_RATE : PAY_RATE[unit.type];
        }

        /// <summary>[playerId, name, gunType, seatId, balance, gunAngle, previousBet, startBulletId]</summary>
        private static object SeatData(Seat seat)
        {
            return new object[] { seat.player.id, seat.player.nickname, seat.gunType, seat.seatId, seat.player.credit, seat.angle, seat.previousBet, 0 };
        }

        private Seat SeatOf(FishAccount player)
        {
            return seats.FirstOrDefault(s => s.player == player);
        }

        private void Broadcast(int id, int actionId, object eventData)
        {
            foreach (FishAccount member in members)
                server.Send(member, id, actionId, eventData);
        }

        /// <summary>Fish list (2,7) [header, groups]; a game that reads it one level deeper gets [[header], groups].</summary>
        private void BroadcastFishList(object[] header, List<Group> dealt)
        {
            foreach (FishAccount member in members)
            {
                FishSpecials specials = SpecialsOf(member);
                List<object> groupData = dealt.Where(g => Sees(specials, g.units[0])).Select(g => GroupData(g, specials)).ToList();
                server.Send(member, 2, 7, new object[] { member.session != null && member.session.nestedFishList ? new object[] { header } : header, groupData });
            }
        }

        private static double ParseDouble(string text, double fallback)
        {
            double value;
            return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : fallback;
        }

        private static object NumberOrText(string text)
        {
            long number;
            return long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out number) ? (object)number : text;
        }
        #endregion
    }
}
