/*
 * Turns the tournament service's JSON replies into TournamentData objects, each holding one room's
 * type, ticket, players, bets, gifts, game and session times. Most room fields come as
 * pipe-separated strings read by fixed position, and the layout differs between previous rooms,
 * next sessions, upcoming rooms and ongoing rooms. Objects are built with Build, then chained
 * setters, then Create. Create must come last, because it records how far the local clock is from
 * the server timestamp given to SetEpochDateTime. The remaining-time properties use that offset to
 * estimate the server's current time. TournamentSessionData groups rooms under a session; the
 * rooms of a registered session are filled in by a second reply.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using SimpleJSON;

namespace BriveMex.Tournament
{
    [Serializable]
    public class TournamentData
    {
        private string nextTournamentStartTime = string.Empty;
        private string tournamentGameId = string.Empty;   

        private int sessionId = -1;
        private int roomId = -1;

        /// <summary>
        /// These defaults are only seen when the matching setter is not called, for example by the
        /// next-session parser.
        /// </summary>
        int minBetAllowed = 25;
        int maxBetAllowed = 10000;

        int maxPlayerAllowed = 50;
        int currentPlayer = 30;
        int ticket = 1;

        /// <summary>
        /// -1 marks a starting balance that was never set; it stays so when a room string is too
        /// short to carry one.
        /// </summary>
        long startingCoinBalance = -1;
        int startingSpinBalance = -1;

        long epochCurrentFromServer;
        long epochStart;
        long epochEnd;

        /// <summary>
        /// Local epoch seconds when Create ran, and that moment minus the server timestamp.
        /// Subtracting this offset from the local clock later gives an estimate of the server's
        /// time.
        /// </summary>
        long epochDataReceived;
        long epochDiffWithServer;

        TournamentType tournamentType = TournamentType.Heroic;
        TournamentStatus tournamentStatus = TournamentStatus.Upcoming;

        List<PlayerData> players;
        List<GiftData[]> gifts;

        public List<PlayerData> PlayerList { get { return players; } }
        public List<GiftData[]> GiftList { get { return gifts; } }

        public string GameId { get { return tournamentGameId; } }
        public string StartDate { get { return Utils.TournamentStaticUtilities.ConvertEpoch(epochStart).ToLocalTime().ToString("dd/MM/yyyy"); } }
        public string EndDate { get { return Utils.TournamentStaticUtilities.ConvertEpoch(epochEnd).ToLocalTime().ToString("dd/MM/yyyy"); } }

        public long StartingTs { get { return epochStart; } }
        public long ClosingTs { get { return epochEnd; } }
        public string RemainingTimeStart
        {
            get
            {
                
                // Example: server 1000 and local 1003 at Create give an offset of 3. Later, at
                // local 1063, the server time is taken as 1060; with a start of 1600 that leaves
                // 540 seconds, shown as "9m".
                long s = epochStart - (CurrentLocalEpoch - epochDiffWithServer);

                // Negative values are clamped to zero. Only Hours and Minutes are read, so 5400 s
                // gives "1h30m", 300 s gives "5m", and whole days are not shown.
                TimeSpan t = TimeSpan.FromSeconds(Mathf.Clamp(s, 0, float.PositiveInfinity));
                string h = t.Hours > 0 ? t.Hours + "h" : string.Empty;
                string m = t.Minutes + "m";

                string str = h + m;

                return str;
            }
        }

        public string RemainingTimeEnd
        {
            get
            {
                long s = epochEnd - (CurrentLocalEpoch - epochDiffWithServer);

                // Only minutes and seconds are formatted, so 3725 s gives "02:05" and an hour part
                // is not shown.
                TimeSpan t = TimeSpan.FromSeconds(Mathf.Clamp(s, 0, float.PositiveInfinity));

                string str = string.Format("{0}:{1}", t.Minutes.ToString("00"), t.Seconds.ToString("00"));

                return str;
            }
        }

        /// <summary>
        /// Unlike the string versions, this is not clamped and turns negative once the start has
        /// passed.
        /// </summary>
        public long RemainingSecondsStart
        {
            get
            {
                long s = epochStart - (CurrentLocalEpoch - epochDiffWithServer);

                return s;                
            }
        }

        public long RemainingSecondsEnd
        {
            get
            {
                long s = epochEnd - (CurrentLocalEpoch - epochDiffWithServer);

                return s;
            }
        }

        public string StartTime { get { return Utils.TournamentStaticUtilities.ConvertEpoch(epochStart).ToLocalTime().ToShortTimeString(); } }
        public string EndTime { get { return Utils.TournamentStaticUtilities.ConvertEpoch(epochEnd).ToLocalTime().ToShortTimeString(); } }
        /// <summary>
        /// The value comes from SetTime, as read by the next-session parser, and must be "HH:mm" or
        /// Convert12Hours throws while parsing.
        /// </summary>
        public string NextStartTime { get { return Convert12Hours(nextTournamentStartTime); } }

        public string ParticipatedPlayers
        {
            get
            {
                string current = currentPlayer.ToString();
                string maximum = maxPlayerAllowed.ToString();

                return current + "/" + maximum;
            }
        }

        public string BetAllowed
        {
            get
            {
                string min = ConvertToThousand(minBetAllowed);
                string max = ConvertToThousand(maxBetAllowed);

                return min + "-" + max;
            }
        }

        /// <summary>
        /// Consumed when join room
        /// </summary>
        public int NumberOfSpins { get { return startingSpinBalance; } }

        /// <summary>
        /// Consumed when join room
        /// </summary>
        public int RequiredTicket { get { return ticket; } }

        public int MaxPlayerAllowed { get { return maxPlayerAllowed; } }
        public int CurrentPlayer { get { return currentPlayer; } }

        /// <summary>
        /// Full only when the count exactly equals the maximum.
        /// </summary>
        public bool IsTournamentFull { get { return currentPlayer == maxPlayerAllowed; } }
        public TournamentType mTournamentType { get { return tournamentType; } }
        public TournamentStatus mTournamentStatus { get { return tournamentStatus; } }

        public int SessionId { get { return sessionId; } }
        public int RoomId { get { return roomId; } }

        private void UpdateCurrentTournamentStatus()
        {

        }

        /// <summary>
        /// Each room carries TopPlayers entries "rank|name|won|avatar" and an Info string: type,
        /// ticket, current players, max players, game id, end epoch, session id, room id. The start
        /// epoch is set to 0. A missing or malformed field throws during parsing.
        /// </summary>
        public static List<TournamentData> ResolvePreviousTournamentData(string _response)
        {            
            List<TournamentData> list = new List<TournamentData>();

            long serverTimeStamp = Singleton<TournamentGameManager>.Instance.CurrentServerTimeStamp;

            JSONNode rootNode = JSON.Parse(_response);
            JSONNode nodeRooms = rootNode["Rooms"];

            int count = nodeRooms.Count;

            for (int r = 0; r < count; r++)
            {
                JSONNode roomNode = nodeRooms[r];
                //Resolve player
                JSONNode nodePlayers = roomNode["TopPlayers"];
                // Player rank comes from field 0 of each entry, and the list is re-sorted by
                // winnings in SetPlayerData.
                int playerCount = nodePlayers.Count;

                //Resolve player profile
                PlayerData[] playerData = new PlayerData[playerCount];
                for (int p = 0; p < playerData.Length; p++)
                {
                    string rawPlayer = (string)nodePlayers[p];
                    string[] infoPlayer = rawPlayer.Split('|');

                    playerData[p] = new PlayerData
                    (
                        int.Parse(infoPlayer[0]),
                        infoPlayer[3],//avatar
                        infoPlayer[1],//name
                        ulong.Parse(infoPlayer[2]),//won
                        0
                    );
                }

                //Resolve game info
                string rawRoom = (string)roomNode["Info"];
                string[] infoRoom = rawRoom.Split('|');

                TournamentData mData = TournamentData.Build()
                    .SetTournamentType((TournamentType)int.Parse(infoRoom[0]), int.Parse(infoRoom[1]))
                    .SetPlayers(int.Parse(infoRoom[2]), int.Parse(infoRoom[3]))
                    .SetPlayerData(playerData)
                    .SetGameId(infoRoom[4])
                    .SetEpochDateTime(serverTimeStamp, 0, long.Parse(infoRoom[5]))
                    .SetTournamentStatus(TournamentStatus.Previous)
                    .SetRoomId(int.Parse(infoRoom[6]), int.Parse(infoRoom[7]))
                    .Create();

                list.Add(mData);
            }

            return list;
        }

        /// <summary>
        /// Start of each chain; the object built here is returned by every setter, so Create must
        /// be called last on the same chain.
        /// </summary>
        public static TournamentData Build()
        {
            return new TournamentData();
        }

        /// <summary>
        /// Consumed for join room
        /// </summary>
        /// <param name="_coinBalance"></param>
        /// <param name="_spinBalance"></param>
        /// <returns></returns>
        public TournamentData SetStartingBalance(long _coinBalance, int _spinBalance)
        {
            this.startingCoinBalance = _coinBalance;
            this.startingSpinBalance = _spinBalance;

            return this;
        }

        public TournamentData SetRoomId(int _sessionId, int _roomId)
        {
            this.sessionId = _sessionId;
            this.roomId = _roomId;

            return this;
        }

        public TournamentData SetGameId(string _id)
        {
            this.tournamentGameId = _id;

            return this;
        }

        public TournamentData SetTime(string _startTime)
        {
            this.nextTournamentStartTime = _startTime;

            return this;
        }

        /// <summary>
        /// Must run before Create, which reads epochCurrentFromServer to work out the clock offset.
        /// </summary>
        public TournamentData SetEpochDateTime(long _serverTimeStamp, long _epochStart, long _epochEnd)
        {
            this.epochCurrentFromServer = _serverTimeStamp;
            this.epochStart = _epochStart;
            this.epochEnd = _epochEnd;

            return this;
        }


        public TournamentData SetPlayers(int _current, int _maxAllowed)
        {
            this.currentPlayer = _current;
            this.maxPlayerAllowed = _maxAllowed;

            return this;
        }

        public TournamentData SetBet(int _min, int _max)
        {
            this.minBetAllowed = _min;
            this.maxBetAllowed = _max;

            return this;
        }

        public TournamentData SetTournamentType(TournamentType _type, int _requiredTicket)
        {
            this.tournamentType = _type;
            this.ticket = _requiredTicket;

            return this;
        }

        public TournamentData SetPlayerData(PlayerData[] _players)
        {
            // Copies the array into a new list ordered by winnings, highest first.
            // OrderByDescending is stable, so equal amounts keep their original order.
            this.players = new List<PlayerData>(_players).OrderByDescending(d => d.WonAmountInteger).ToList();

            return this;
        }

        public TournamentData SetGiftData(GiftData[][] _gifts)
        {
            this.gifts = new List<GiftData[]>(_gifts);

            return this;
        }

        public TournamentData SetTournamentStatus(TournamentStatus _status)
        {
            this.tournamentStatus = _status;

            return this;
        }

        public TournamentData Create()
        {
            // Clock offset is fixed here. Calling Create again later would measure a new offset
            // against the same server timestamp.
            this.epochDataReceived = this.CurrentLocalEpoch;
            this.epochDiffWithServer = this.epochDataReceived - this.epochCurrentFromServer;

            return this;
        }

        /// <summary>
        /// Values of 1000 and above are divided with integer division and get a "k" suffix.
        /// Examples: 25 gives "25", 10000 gives "10k", and 1500 also gives "1k".
        /// </summary>
        private string ConvertToThousand(int _num)
        {
            string format = "#,###,###,###";

            if (_num >= 1000)
            {
                return ((_num / 1000).ToString(format) + "k");
            }

            return _num.ToString(format);
        }

        string Convert12Hours(string _24Hours)
        {
            string[] splt = _24Hours.Split(':');

            int i = int.Parse(splt[0]);
            // Hours above 12 lose 12, and 12 and above get "pm". Example: "14:05" gives "02:05pm"
            // and "12:30" gives "12:30pm".
            int hour = (i > 12) ? i - 12 : i;
            int min = int.Parse(splt[1]);

            string str = hour.ToString("00") + ":" + min.ToString("00") + (i >= 12 ? "pm" : "am");

            return str;
        }

        long CurrentLocalEpoch
        {
            get 
            {
                // Whole seconds since the Unix epoch, taken from UTC and truncated by the cast.
                return (long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
            }
        }

        [Serializable]
        public class PlayerData
        {
            int rank = 0;
            string avatarUrl = string.Empty;
            string displayName = string.Empty;
            ulong wonAmount = 0;
            int spinBalance = -1;
            TournamentPlayerActionType playerActionType = TournamentPlayerActionType.Idle;

            public int PlayerRank { get { return rank; } }
            public string AvatarUrl { get { return avatarUrl; } }
            public string DisplayName { get { return displayName; } }
            public ulong WonAmountInteger { get { return wonAmount; } }
            public TournamentPlayerActionType PlayerActionType { get { return playerActionType; } }

            public PlayerData(int _rank, string _avatarUrl, string _name, ulong _won, int _playerAction)
            {
                this.UpdatePlayerData(_rank, _avatarUrl, _name, _won, _playerAction);
            }

            /// <summary>
            /// The six-argument constructor calls the five-argument update, so spinBalance keeps
            /// its default of -1.
            /// </summary>
            public PlayerData(int _rank, string _avatarUrl, string _name, ulong _won, int _playerAction, int _spinBalance)
            {
                this.UpdatePlayerData(_rank, _avatarUrl, _name, _won, _playerAction);
            }

            public void UpdatePlayerData(int _rank, string _avatarUrl, string _name, ulong _won, int _playerAction)
            {
                this.rank = _rank;
                this.avatarUrl = _avatarUrl;
                this.displayName = _name;
                this.wonAmount = _won;
                this.playerActionType = (TournamentPlayerActionType)_playerAction;
            }

            public void UpdatePlayerData(int _rank, string _avatarUrl, string _name, ulong _won, int _playerAction, int _spinBalance)
            {
                this.rank = _rank;
                this.avatarUrl = _avatarUrl;
                this.displayName = _name;
                this.wonAmount = _won;
                this.spinBalance = _spinBalance;
                this.playerActionType = (TournamentPlayerActionType)_playerAction;
            }
        }

        [Serializable]
        public class GiftData
        {
            int giftType;
            int giftAmount;

            public int GiftType { get { return giftType; } }
            public int GiftAmount { get { return giftAmount; } }

            /// <summary>
            /// In the session parsers the type is the item's position in the reward array, counting
            /// from 0.
            /// </summary>
            public GiftData(int _giftType, int _giftAmount)
            {
                this.giftType = _giftType;
                this.giftAmount = _giftAmount;
            }
        }
    }

    [Serializable]
    public class TournamentSessionData
    {
        /// <summary>
        /// Only the current-session parser fills sessionId and the timestamps; the next-session
        /// parser sets only dateString and tournamentData.
        /// </summary>
        public int sessionId;
        public string dateString;
        public long startTs;
        public long closingTs;

        public TournamentData[] tournamentData;

        /// <summary>
        /// Each NextSessions entry is a date with its sessions, and only the first room of each
        /// session is read. Its fields are type, max players and game id. The ticket and current
        /// players are set to 0. No epoch times are set, so the server timestamp read above is not
        /// used here.
        /// </summary>
        public static List<TournamentSessionData> ResolveNextTournamentSession(string _response)
        {

            List<TournamentSessionData> list = new List<TournamentSessionData>();

            long serverTimeStamp = Singleton<TournamentGameManager>.Instance.CurrentServerTimeStamp;

            JSONNode rootNode = JSON.Parse(_response);
            JSONNode nodeNextSession = rootNode["NextSessions"];//Session root node
            int sessionCount = nodeNextSession.Count;

            for (int s = 0; s < sessionCount; s++)
            {
                //Resolve room
                JSONNode node = nodeNextSession[s];
                JSONNode nodeTournament = node["Sessions"];

                TournamentSessionData session = new TournamentSessionData();
                session.dateString = (string)node["Date"];

                int tournamentCount = nodeTournament.Count;
                session.tournamentData = new TournamentData[tournamentCount];

                for (int r = 0; r < session.tournamentData.Length; r++)
                {
                    string rawRoom = (string)nodeTournament[r]["Rooms"][0];
                    string[] infoRoom = rawRoom.Split('|');

                    session.tournamentData[r] = new TournamentData()
                        .SetTournamentType((TournamentType)int.Parse(infoRoom[0]), 0)
                        .SetPlayers(0, int.Parse(infoRoom[1]))
                        .SetGameId(infoRoom[2])
                        .SetTime((string)nodeTournament[r]["StartTime"])
                        .SetTournamentStatus(TournamentStatus.Next)
                        .Create();
                }

                list.Add(session);
            }

            return list;
        }

        public static List<TournamentSessionData> ResolveCurrentTournamentSession(string _response)
        {
            List<TournamentSessionData> list = new List<TournamentSessionData>();

            long serverTimeStamp = Singleton<TournamentGameManager>.Instance.CurrentServerTimeStamp;

            JSONNode rootNode = JSON.Parse(_response);
            JSONNode nodeSession = rootNode["Session"];//Session root node

            // An empty list means there is no current session.
            if (nodeSession == null)
            {
                return list;
            }

            // A registered session is returned without rooms; tournamentData stays null until
            // ResolveCurrentTournamentSessionRooms fills it. It also becomes the manager's active
            // session.
            if (nodeSession["Id"] != null)//If there is no Id, it means this session is not registered yet to server. Always create room for this session
            {
                TournamentSessionData session = new TournamentSessionData();
                session.sessionId = int.Parse((string)nodeSession["Id"]);
                session.startTs = long.Parse((string)nodeSession["StartTs"]);
                session.closingTs = long.Parse((string)nodeSession["ClosingTs"]);
                list.Add(session);

                Singleton<TournamentGameManager>.Instance.ActiveSessionId = session.sessionId;
                Singleton<TournamentGameManager>.Instance.SetActiveTournamentSession(true);
            }
            else
            {
                // Upcoming entries are pipe strings: type, max players, game id, ticket, min bet,
                // max bet, and, when there are at least 8 fields, coin and spin balances.
                JSONNode nodeTournament = nodeSession["UpcomingRoomInfo"];

                int tournamentCount = nodeTournament.Count;
                TournamentSessionData session = new TournamentSessionData();
                session.sessionId = -1;
                session.tournamentData = new TournamentData[tournamentCount];

                for (int r = 0; r < session.tournamentData.Length; r++)
                {
                    string rawRoom = (string)nodeTournament[r];
                    string[] infoRoom = rawRoom.Split('|');

                    // Three reward tiers, asked for with tier numbers 1 to 3 along with the room's
                    // type and its field 1.
                    var giftData = new TournamentData.GiftData[3][];

                    for (int g = 0; g < giftData.Length; g++)
                    {
                        int[] giftAmount = Singleton<TournamentGameManager>.Instance.resolvedBonusData.GetBonusRewards((TournamentType)int.Parse(infoRoom[0]), g + 1, int.Parse(infoRoom[1]));

                        giftData[g] = new TournamentData.GiftData[giftAmount.Length];

                        for (int d = 0; d < giftData[g].Length; d++)
                        {
                            giftData[g][d] = new TournamentData.GiftData(d, giftAmount[d]);
                        }
                    }                  

                    // The two branches differ only in SetStartingBalance; shorter strings leave
                    // both balances at -1.
                    if(infoRoom.Length >= 8)
                    {
                        session.tournamentData[r] = TournamentData.Build()
                       .SetTournamentType((TournamentType)int.Parse(infoRoom[0]), int.Parse(infoRoom[3]))
                       .SetPlayers(0, int.Parse(infoRoom[1]))
                       .SetGiftData(giftData)
                       .SetGameId(infoRoom[2])
                       .SetBet(int.Parse(infoRoom[4]), int.Parse(infoRoom[5]))
                       .SetStartingBalance(long.Parse(infoRoom[6]), int.Parse(infoRoom[7]))
                       .SetEpochDateTime(serverTimeStamp, long.Parse((string)nodeSession["StartTs"]), long.Parse((string)nodeSession["ClosingTs"]))
                       .SetTournamentStatus(TournamentStatus.Upcoming)
                       .Create();
                    }
                    else
                    {
                        session.tournamentData[r] = TournamentData.Build()
                       .SetTournamentType((TournamentType)int.Parse(infoRoom[0]), int.Parse(infoRoom[3]))
                       .SetPlayers(0, int.Parse(infoRoom[1]))
                       .SetGiftData(giftData)
                       .SetGameId(infoRoom[2])
                       .SetBet(int.Parse(infoRoom[4]), int.Parse(infoRoom[5]))
                       .SetEpochDateTime(serverTimeStamp, long.Parse((string)nodeSession["StartTs"]), long.Parse((string)nodeSession["ClosingTs"]))
                       .SetTournamentStatus(TournamentStatus.Upcoming)
                       .Create();
                    }
                    
                }

                list.Add(session);
                // The session is recorded with sessionId -1 and the manager is told no session is
                // active.
                Singleton<TournamentGameManager>.Instance.SetActiveTournamentSession(false);
            }                      

            return list;
        }

        /// <summary>
        /// The copied list holds the same session objects, so the sessions in _existing are changed
        /// in place. Every session gets the full set of rooms from this reply, each tagged with
        /// that session's id. A session whose tournamentData was already set loses it.
        /// </summary>
        public static List<TournamentSessionData> ResolveCurrentTournamentSessionRooms(List<TournamentSessionData> _existing, string _response)
        {
            List<TournamentSessionData> list = new List<TournamentSessionData>(_existing);

            long serverTimeStamp = Singleton<TournamentGameManager>.Instance.CurrentServerTimeStamp;

            JSONNode rootNode = JSON.Parse(_response);
            JSONNode nodeRooms = rootNode["Rooms"];

            int rc = nodeRooms.Count;

            for (int i = 0; i < list.Count; i++)
            {
                list[i].tournamentData = new TournamentData[rc];

                for(int r = 0; r < rc; r++)
                {       
                    JSONNode roomNode = nodeRooms[r];

                    //Resolve game info
                    string rawRoom = (string)roomNode["Info"];
                    // Room Info fields are room id, type, ticket, current players, max players,
                    // game id, min bet, max bet, and, when there are at least 10 fields, coin and
                    // spin balances.
                    string[] infoRoom = rawRoom.Split('|');

                    var giftData = new TournamentData.GiftData[3][];

                    for (int g = 0; g < giftData.Length; g++)
                    {
                        // Unlike the upcoming parser, the third argument here is field 3 of the
                        // room string, the current player count.
                        int[] giftAmount = Singleton<TournamentGameManager>.Instance.resolvedBonusData.GetBonusRewards((TournamentType)int.Parse(infoRoom[1]), g + 1, int.Parse(infoRoom[3]));

                        giftData[g] = new TournamentData.GiftData[giftAmount.Length];

                        for(int d = 0; d < giftData[g].Length; d++)
                        {
                            giftData[g][d] = new TournamentData.GiftData(d, giftAmount[d]);
                        }
                    }

                    // With fewer than 10 fields, both starting balances stay at -1.
                    if (infoRoom.Length >= 10)
                    {
                        list[i].tournamentData[r] = TournamentData.Build()
                         .SetRoomId(list[i].sessionId, int.Parse(infoRoom[0]))
                         .SetTournamentType((TournamentType)int.Parse(infoRoom[1]), int.Parse(infoRoom[2]))
                         .SetPlayers(int.Parse(infoRoom[3]), int.Parse(infoRoom[4]))
                         .SetGiftData(giftData)
                         .SetGameId(infoRoom[5])
                         .SetBet(int.Parse(infoRoom[6]), int.Parse(infoRoom[7]))
                         .SetStartingBalance(int.Parse(infoRoom[8]), int.Parse(infoRoom[9]))
                         .SetEpochDateTime(serverTimeStamp, list[i].startTs, list[i].closingTs)
                         .SetTournamentStatus(TournamentStatus.Ongoing)
                         .Create();
                    }
                    else
                    {
                        list[i].tournamentData[r] = TournamentData.Build()
                         .SetRoomId(list[i].sessionId, int.Parse(infoRoom[0]))
                         .SetTournamentType((TournamentType)int.Parse(infoRoom[1]), int.Parse(infoRoom[2]))
                         .SetPlayers(int.Parse(infoRoom[3]), int.Parse(infoRoom[4]))
                         .SetGiftData(giftData)
                         .SetGameId(infoRoom[5])
                         .SetBet(int.Parse(infoRoom[6]), int.Parse(infoRoom[7]))
                         .SetEpochDateTime(serverTimeStamp, list[i].startTs, list[i].closingTs)
                         .SetTournamentStatus(TournamentStatus.Ongoing)
                         .Create();
                    }
                }
            }

            return list;
        }
    }
}
