/*
 * Serializable tournament record filled through a fluent builder. Build creates an instance with
 * defaults, each Set* method writes fields and returns the same instance, and Create stamps the
 * local receive time and its offset from the server clock. The time-remaining getters subtract
 * that offset from the local clock to estimate server time, so Create must follow
 * SetEpochDateTime. ResolvePreviousTournamentData turns a JSON response of pipe-separated strings
 * into records marked Previous. Nested PlayerData holds one leaderboard row and GiftData one gift
 * type and amount.
 */
namespace BriveMex.GrandTournament {
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;
    using BriveMex.Tournament.Utils;

    [System.Serializable]
    public class GrandTournamentData {
        /// <summary>
        /// One leaderboard row; the constructor and UpdatePlayerData share the same assignment
        /// path.
        /// </summary>
        [System.Serializable]
        public class PlayerData {
            int rank;
            string avatarUrl = string.Empty;
            string displayName = string.Empty;
            ulong wonAmount = 0;
            TournamentPlayerActionType playerActionType;

            public PlayerData (int _rank, string _avatarUrl, string _name, ulong _won, int _playerAction = 0) {

                UpdatePlayerData (_rank, _avatarUrl, _name, _won, _playerAction);
            }

            public void UpdatePlayerData (int _rank, string _avatarUrl, string _name, ulong _won, int _playerAction = 0) {

                rank = _rank;
                avatarUrl = _avatarUrl;
                displayName = _name;
                wonAmount = _won;
                // The int is cast to TournamentPlayerActionType as given.
                playerActionType = (TournamentPlayerActionType)_playerAction;
            }

            public int PlayerRank => rank;
            public string AvatarUrl => avatarUrl;
            public string DisplayName => displayName;
            public ulong WonAmountInteger => wonAmount;
            public TournamentPlayerActionType PlayerActionType => playerActionType;
        }

        [System.Serializable]
        public class GiftData {
            int giftType;
            int giftAmount;

            public GiftData (int _giftType, int _giftAmount) {

                giftType = _giftType;
                giftAmount = _giftAmount;
            }

            public int GiftType => giftType;
            public int GiftAmount => giftAmount;
        }

        string nextTournamentStartTime = string.Empty;
        string tournamentGameId = string.Empty;

        /// <summary>
        /// -1 means no session or room has been set through SetRoomId.
        /// </summary>
        int sessionId = -1;
        int roomId = -1;
        int minBetAllowed = 25;
        int maxBetAllowed = 10000;
        int maxPlayerAllowed = 50;
        int currentPlayer = 30;
        int ticket = 1;
        long epochCurrentFromServer = 0;
        long epochStartRegister = 0;
        long epochStart = 0;
        long epochEnd = 0;
        long epochClosingBuffer = 0;
        long epochDataReceived = 0;
        /// <summary>
        /// Local minus server seconds at Create time. Example: local 1000 and server 990 give 10,
        /// so a later local reading of 1060 is taken as server time 1050.
        /// </summary>
        long epochDiffWithServer = 0;
        TournamentType tournamentType = TournamentType.Heroic;
        TournamentStatus tournamentStatus = TournamentStatus.Upcoming;
        List<PlayerData> players;
        List<GiftData[]> gifts;

        /// <summary>
        /// Expects a "Rooms" array. Each room has "TopPlayers" strings and one "Info" string, all
        /// split on '|'. Malformed numbers make the Parse calls throw.
        /// </summary>
        public static List<GrandTournamentData> ResolvePreviousTournamentData (string _response) {

            var dataList = new List<GrandTournamentData> ( );
            var currentServerTimeStamp = Singleton<GrandTournamentGameManager>.Instance.CurrentServerTimeStamp;
            var j = SimpleJSON.JSON.Parse (_response);
            var rooms = j["Rooms"];

            int count = rooms.Count;
            for (int i = 0;i < count;i++) {
                var roomN = rooms[i];
                var topPlayers = roomN["TopPlayers"];
                int playerCount = topPlayers.Count;


                var names = new PlayerData[playerCount];
                for (int x = 0;x < names.Length;x++) {

                    // Field order in each player string: rank, display name, won amount, avatar
                    // URL.
                    var player = (string)topPlayers[x];
                    string[] p = player.Split (new char[] { '|' });

                    names[x] = new PlayerData (
                       int.Parse (p[0]),
                       p[3],
                       p[1],
                       ulong.Parse (p[2]),
                       0
                   );
                }

                // Info fields in order: type, required ticket, current players, max players, game
                // id, end epoch, session id, room id.
                var roomData = (string)roomN["Info"];
                string[] data = roomData.Split (new char[] { '|' });
                var tournament = Build ( )
                    .SetTournamentType ((TournamentType)int.Parse (data[0]), int.Parse (data[1]))
                    .SetPlayers (int.Parse (data[2]), int.Parse (data[3]))
                    .SetPlayerData (names)
                    .SetGameId (data[4])
                    .SetEpochDateTime (currentServerTimeStamp, 0, long.Parse (data[5]))
                    .SetTournamentStatus (TournamentStatus.Previous)
                    .SetRoomId (int.Parse (data[6]), int.Parse (data[7]))
                    .Create ( );
                dataList.Add (tournament);
            }

            return dataList;
        }

        public static GrandTournamentData Build ( ) {

            return new GrandTournamentData ( );
        }

        public List<PlayerData> PlayerList => players;
        public List<GiftData[]> GiftList => gifts;

        public GrandTournamentData SetRoomId (int _sessionId, int _roomId) {

            sessionId = _sessionId;
            roomId = _roomId;

            return this;
        }

        public GrandTournamentData SetGameId (string _id) {

            tournamentGameId = _id;

            return this;
        }

        public GrandTournamentData SetTime (string _startTime) {

            nextTournamentStartTime = _startTime;

            return this;
        }

        public GrandTournamentData SetEpochDateTime (long _serverTimeStamp, long _epochStart, long _epochEnd, long _epochClosingBuffer = 0) {

            epochCurrentFromServer = _serverTimeStamp;

            epochStart = _epochStart;
            epochEnd = _epochEnd;
            epochClosingBuffer = _epochClosingBuffer;

            return this;
        }

        public GrandTournamentData SetRegisterEpochDateTime (long _serverTimeStamp) {

            epochStartRegister = _serverTimeStamp;

            return this;
        }

        public GrandTournamentData SetPlayers (int _current, int _maxAllowed) {

            currentPlayer = _current;
            maxPlayerAllowed = _maxAllowed;

            return this;
        }

        public GrandTournamentData SetBet (int _min, int _max) {

            minBetAllowed = _min;
            maxBetAllowed = _max;

            return this;
        }

        public GrandTournamentData SetTournamentType (TournamentType _type, int _requiredTicket) {

            tournamentType = _type;
            ticket = _requiredTicket;

            return this;
        }
        public GrandTournamentData SetPlayerData (PlayerData[] _players) {

            // Copies the rows and sorts them by won amount, highest first; rows with equal amounts
            // keep their input order. Example: amounts 5, 20, 10 become 20, 10, 5 whatever their
            // rank fields say.
            players = new List<PlayerData> (_players).OrderByDescending (d => d.WonAmountInteger).ToList ( );

            return this;
        }
        public GrandTournamentData SetGiftData (GiftData[][] _gifts) {

            gifts = new List<GiftData[]> (_gifts);

            return this;
        }

        public GrandTournamentData SetTournamentStatus (TournamentStatus _status) {

            // Only Ongoing, Next, Previous and Upcoming are kept; any other value is stored as
            // Undefined.
            var state = TournamentStatus.Undefined;
            switch (_status) {
                case TournamentStatus.Ongoing:
                    state = _status;
                    break;
                case TournamentStatus.Next:
                    state = _status;
                    break;
                case TournamentStatus.Previous:
                    state = _status;
                    break;
                case TournamentStatus.Upcoming:
                    state = _status;
                    break;
                default:
                    break;
            }


            tournamentStatus = state;

            return this;
        }


        /// <summary>
        /// Meant to end the builder chain: it uses the server timestamp from SetEpochDateTime,
        /// which defaults to 0 if that was never called.
        /// </summary>
        public GrandTournamentData Create ( ) {

            epochDataReceived = CurrentLocalEpoch;
            epochDiffWithServer = epochDataReceived - epochCurrentFromServer;
            return this;
        }
        void UpdateCurrentTournamentStatus ( ) {


        }

        public string GameId => tournamentGameId;
        public string StartDate => TournamentStaticUtilities.ConvertEpoch (epochStart).ToLocalTime ( ).ToString ("dd/MM/yyyy");
        public string StartDateRegister => TournamentStaticUtilities.ConvertEpoch (epochStartRegister).ToLocalTime ( ).ToString ("dd/MM/yyyy");
        public string EndDate => TournamentStaticUtilities.ConvertEpoch (epochEnd).ToLocalTime ( ).ToString ("dd/MM/yyyy");
        public long StartingTs => epochStart;
        public long ClosingTs => epochEnd;
        /// <summary>
        /// Server-adjusted seconds until the start, clamped at 0 and shown as hours and minutes.
        /// Hours are left out when zero, and seconds and whole days are dropped. Example: 3725 s
        /// gives "1h2m".
        /// </summary>
        public string RemainingTimeStart {
            get {
                var remaining = (epochStart) - (CurrentLocalEpoch - epochDiffWithServer);
                System.TimeSpan timeSpan = System.TimeSpan.FromSeconds (Mathf.Clamp (remaining, 0, float.PositiveInfinity));
                string h = timeSpan.Hours > 0 ? timeSpan.Hours + "h" : string.Empty;
                string m = timeSpan.Minutes + "m";
                return h + m;
            }
        }
        /// <summary>
        /// Formats only the minute and second parts as "mm:ss", so hours are dropped. Example: 3725
        /// s gives "02:05".
        /// </summary>
        public string RemainingTimeEnd {
            get {
                var remaining = (epochEnd) - (CurrentLocalEpoch - epochDiffWithServer);
                System.TimeSpan timeSpan = System.TimeSpan.FromSeconds (Mathf.Clamp (remaining, 0, float.PositiveInfinity));
                return string.Format ("{0}:{1}", timeSpan.Minutes.ToString ("00"), timeSpan.Seconds.ToString ("00"));
            }
        }
        /// <summary>
        /// Raw server-adjusted seconds, not clamped, so the value turns negative once the time has
        /// passed.
        /// </summary>
        public long RemainingSecondsRegisterStart {
            get {

                var remaining = epochStartRegister - (CurrentLocalEpoch - epochDiffWithServer);
                return remaining;
            }
        }
        /// <summary>
        /// Registration is treated as closing at the tournament start, so this equals
        /// RemainingSecondsStart.
        /// </summary>
        public long RemainingSecondsRegisterEnd {
            get {
                var remaining = epochStart - (CurrentLocalEpoch - epochDiffWithServer);
                return remaining;
            }
        }
        public long RemainingSecondsStart {
            get {
                var remaining = (epochStart) - (CurrentLocalEpoch - epochDiffWithServer);
                return remaining;
            }
        }
        public long RemainingSecondsEnd {
            get {
                var remaining = (epochEnd) - (CurrentLocalEpoch - epochDiffWithServer);
                return remaining;
            }
        }
        public string StartTime => TournamentStaticUtilities.ConvertEpoch (epochStart).ToLocalTime ( ).ToShortTimeString ( );
        public string StartTimeRegister => TournamentStaticUtilities.ConvertEpoch (epochStartRegister).ToLocalTime ( ).ToShortTimeString ( );
        public string EndTime => TournamentStaticUtilities.ConvertEpoch (epochEnd).ToLocalTime ( ).ToShortTimeString ( );
        public string NextStartTime => Convert12Hours (nextTournamentStartTime);
        public string ParticipatedPlayers {
            get {
                string current = currentPlayer.ToString ( );
                string max = maxPlayerAllowed.ToString ( );
                return current + "/" + max;
            }

        }
        public string BetAllowed {
            get {
                string min = ConvertToThousand (minBetAllowed);
                string max = ConvertToThousand (maxBetAllowed);
                return min + "-" + max;
            }
        }
        public int RequiredTicket => ticket;

        public int MaxPlayerAllowed => maxPlayerAllowed;

        public int CurrentPlayer => currentPlayer;
        /// <summary>
        /// Full only when the counts are exactly equal.
        /// </summary>
        public bool IsTournamentFull => currentPlayer == maxPlayerAllowed;
        /// <summary>
        /// Compares the raw local clock with the start, without the server offset the Remaining*
        /// getters apply.
        /// </summary>
        public bool IsStartGameSession => CurrentLocalEpoch >= epochStart;

        /// <summary>
        /// Integer division drops the remainder. Examples: 25 gives "25", 1500 gives "1k", 10000
        /// gives "10k".
        /// </summary>
        string ConvertToThousand (int _num) {
            string format = "#,###,###,###";
            if (_num >= 1000) {
                return (_num / 1000).ToString (format) + "k";
            }
            else {
                return (_num).ToString (format);
            }
        }

        /// <summary>
        /// Expects "hour:minute". Hours above 12 have 12 subtracted, and hour 12 and above get
        /// "pm". Examples: "14:05" gives "02:05pm" and "12:30" gives "12:30pm".
        /// </summary>
        string Convert12Hours (string _24Hours) {
            string[] values = _24Hours.Split (new char[] { ':' });
            int hour = int.Parse (values[0]);
            int min = int.Parse (values[1]);
            string converted = ((hour > 12) ? (hour - 12) : (hour)).ToString ("00") + ":" + min.ToString ("00") + ((hour >= 12) ? ("pm") : ("am"));
            return converted;
        }

        /// <summary>
        /// Whole seconds since the Unix epoch in UTC, with the fraction cut off.
        /// </summary>
        long CurrentLocalEpoch => (long)(System.DateTime.UtcNow - new System.DateTime (1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc)).TotalSeconds;
        public int SessionId => sessionId;
        public int RoomId => roomId;
        public TournamentType mTournamentType => tournamentType;
        public TournamentStatus mTournamentStatus => tournamentStatus;
    }
}
