/*
 * Defines the room and session containers that the session resolvers fill, and a fluent builder
 * for one tournament room. A resolver calls Build() and chains Set* methods that each return the
 * same instance. It must end with Create(), which records the offset between the device clock and
 * the server timestamp set earlier. The Remaining* getters subtract that offset from the device
 * epoch to estimate server time, so countdowns follow server time even when the device clock is
 * off. The other getters format the stored epochs, bets, player counts and next start time for
 * display.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using BriveMex;
using UnityEngine;

namespace WelroRio
{
    public class TournamentRoomDataList
    {
        public TournamentRoomData[] tournamentRoomArr = null;
    }

    public class TournamentSessionDataList
    {
        public TournamentSessionData[] tournamentSessionArr = null;
    }

    /// <summary>
    /// One tournament session filled by V1CurrentSessionResolver. It leaves tournamentData null for
    /// a running session, and leaves startTs and closingTs at 0 for an upcoming one.
    /// </summary>
    public class TournamentSessionData
    {
        public int sessionId;
        public string dateString;
        public long startTs;
        public long closingTs;
        public TournamentRoomData[] tournamentData;
    }

    public class TournamentRoomData
    {
        long epochCurrentFromServer;
        long epochStart;
        long epochEnd;

        /// <summary>
        /// epochDataReceived is the device epoch at the moment Create ran. epochDiffWithServer is
        /// that value minus the server timestamp, so a device that is 5 s ahead stores 5.
        /// </summary>
        long epochDataReceived;
        long epochDiffWithServer;

        List<PlayerData> players;
        string nextTournamentStartTime = string.Empty;
        string tournamentGameId = string.Empty;

        /// <summary>
        /// These defaults stay visible through the getters unless the matching setter runs. The
        /// upcoming-session path never calls SetRoomId, so its rooms keep sessionId and roomId at
        /// -1.
        /// </summary>
        int sessionId = -1;
        int roomId = -1;
        int minBetAllowed = 25;
        int maxBetAllowed = 10000;
        int maxPlayerAllowed = 50;
        int currentPlayer = 30;
        int ticket = 1;
        long startingCoinBalance = -1;
        /// <summary>
        /// NumberOfSpins returns this value, which stays -1 unless SetStartingBalance is called.
        /// </summary>
        int startingSpinBalance = -1;
        TournamentRoomType tournamentType = TournamentRoomType.BEGINNER;
        TournamentStatus tournamentStatus = TournamentStatus.Upcoming;

        public TournamentRoomData() { }

        public static TournamentRoomData Build()
        {
            return new TournamentRoomData();
        }

        public TournamentRoomData SetStartingBalance(long _coinBalance, int _spinBalance)
        {
            startingCoinBalance = _coinBalance;
            startingSpinBalance = _spinBalance;
            return this;
        }

        public TournamentRoomData SetRoomId(int _sessionId, int _roomId)
        {
            sessionId = _sessionId;
            roomId = _roomId;
            return this;
        }

        public TournamentRoomData SetGameId(string _id)
        {
            tournamentGameId = _id;
            return this;
        }

        public TournamentRoomData SetTime(string _startTime)
        {
            nextTournamentStartTime = _startTime;
            return this;
        }

        public TournamentRoomData SetEpochDateTime(long _serverTimeStamp, long _epochStart, long _epochEnd)
        {
            epochCurrentFromServer = _serverTimeStamp;
            epochStart = _epochStart;
            epochEnd = _epochEnd;
            return this;
        }

        /// <summary>
        /// Updates only the server timestamp. The stored offset changes only when Create runs
        /// again.
        /// </summary>
        public TournamentRoomData SetCurrentServerTimeStamp(long _serverTimeStamp)
        {
            epochCurrentFromServer = _serverTimeStamp;
            return this;
        }

        public TournamentRoomData SetPlayers(int _current, int _maxAllowed)
        {
            currentPlayer = _current;
            maxPlayerAllowed = _maxAllowed;
            return this;
        }

        public TournamentRoomData SetBet(int _min, int _max)
        {
            minBetAllowed = _min;
            maxBetAllowed = _max;
            return this;
        }

        public TournamentRoomData SetTournamentType(TournamentRoomType _type, int _requiredTicket)
        {
            tournamentType = _type;
            ticket = _requiredTicket;
            return this;
        }

        public TournamentRoomData SetPlayerData(PlayerData[] _players)
        {
            // Copies the array and sorts it with the highest WonAmountInteger first. LINQ's
            // ordering is stable, so equal amounts keep their input order. A null array throws,
            // and PlayerList stays null until this method runs.
            players = (new List<PlayerData>(_players)).OrderByDescending(d => d.WonAmountInteger).ToList();
            return this;
        }

        public TournamentRoomData SetTournamentStatus(TournamentStatus _status)
        {
            tournamentStatus = _status;
            return this;
        }

        public TournamentRoomData Create()
        {
            // Must come after SetEpochDateTime or SetCurrentServerTimeStamp. If server time were
            // still 0, the offset would equal the whole device epoch, and each countdown would
            // return nearly the full raw start or end epoch.
            epochDataReceived = CurrentLocalEpoch;
            epochDiffWithServer = epochDataReceived - epochCurrentFromServer;
            return this;
        }

        private void UpdateCurrentTournamentStatus()
        {
        }

        public List<PlayerData> PlayerList
        {
            get { return players; }
        }

        public string GameId
        {
            get { return tournamentGameId; }
        }

        public string StartDate
        {
            get
            {
                return TournamentHelpers.ConvertEpoch(epochStart).ToLocalTime().ToString("dd/MM/yyyy");
            }
        }

        public string EndDate
        {
            get
            {
                return TournamentHelpers.ConvertEpoch(epochEnd).ToLocalTime().ToString("dd/MM/yyyy");
            }
        }

        public long StartingTs
        {
            get { return epochStart; }
        }

        public long ClosingTs
        {
            get { return epochEnd; }
        }

        public string RemainingTimeStart
        {
            get
            {
                // CurrentLocalEpoch minus the offset estimates server time. Example: server 1000
                // and device 1005 at Create give an offset of 5. When the device later reads 1065,
                // the estimated server time is 1060, and a start of 1600 leaves 540 s, shown as
                // "9m". A value of 3725 s shows "1h2m". t.Hours is only the hours component, so
                // whole days are not shown.
                long timeRemainingInTicks = epochStart - (CurrentLocalEpoch - epochDiffWithServer);
                // Negative remaining time clamps to 0, so a tournament that has started reads
                // "0m". The long passes through Mathf.Clamp's float overload.
                TimeSpan t = TimeSpan.FromSeconds(Mathf.Clamp(timeRemainingInTicks, 0, Mathf.Infinity));

                var hour = t.Hours > 0 ? t.Hours + "h" : string.Empty;
                var min = t.Minutes + "m";
                return hour + min;
            }
        }

        public string RemainingTimeEnd
        {
            get
            {
                long timeRemainingInTicks = epochEnd - (CurrentLocalEpoch - epochDiffWithServer);
                TimeSpan t = TimeSpan.FromSeconds(Mathf.Clamp(timeRemainingInTicks, 0, Mathf.Infinity));
                // Shows only the minutes and seconds components. For example, 125 s gives "02:05",
                // and 3725 s also gives "02:05" because the hour is dropped.
                return string.Format("{0}:{1}", t.Minutes.ToString("00"), t.Seconds.ToString("00"));
            }
        }

        public long RemainingSecondsStart
        {
            get
            {
                long timeRemainingInTicks = epochStart - (CurrentLocalEpoch - epochDiffWithServer);
                // Unlike the string getters, this value is not clamped and turns negative once the
                // start time has passed.
                return timeRemainingInTicks;
            }
        }

        public long RemainingSecondsEnd
        {
            get
            {
                long timeRemainingInTicks = epochEnd - (CurrentLocalEpoch - epochDiffWithServer);
                return timeRemainingInTicks;
            }
        }

        public string StartTime
        {
            get
            {
                return TournamentHelpers.ConvertEpoch(epochStart).ToLocalTime().ToShortTimeString();
            }
        }

        public string EndTime
        {
            get
            {
                return TournamentHelpers.ConvertEpoch(epochEnd).ToLocalTime().ToShortTimeString();
            }
        }

        public string NextStartTime
        {
            get
            {
                return Convert12Hours(nextTournamentStartTime);
            }
        }

        public string ParticipatedPlayers
        {
            get
            {
                string cur = currentPlayer.ToString();
                string max = maxPlayerAllowed.ToString();
                return cur + "/" + max;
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

        public string BetSize
        {
            get
            {
                string min = ConvertToThousand(minBetAllowed);
                return min;
            }
        }

        public int NumberOfSpins
        {
            get { return startingSpinBalance; }
        }

        public int RequiredTicket
        {
            get { return ticket; }
        }

        public int MaxPlayerAllowed
        {
            get { return maxPlayerAllowed; }
        }

        public int CurrentPlayer
        {
            get { return currentPlayer; }
        }

        public bool IsTournamentFull
        {
            get
            {
                return currentPlayer == maxPlayerAllowed;
            }
        }

        public TournamentRoomType mTournamentType
        {
            get { return tournamentType; }
        }

        public TournamentStatus mTournamentStatus
        {
            get { return tournamentStatus; }
        }

        public int SessionId
        {
            get
            {
                return sessionId;
            }
        }

        public int RoomId
        {
            get { return roomId; }
        }

        string ConvertToThousand(int _num)
        {
            string format = "#,###,###,###";
            // Values of 1000 or more are divided by 1000 with integer division and get a "k"
            // suffix: 25 gives "25", 10000 gives "10k" and 1500 gives "1k". The pattern has no 0
            // placeholder, so 0 formats as an empty string.
            if (_num >= 1000)
            {
                return (_num / 1000).ToString(format) + "k";
            }
            else
            {
                return _num.ToString(format);
            }
        }

        string Convert12Hours(string _24Hours)
        {
            // Splits "HH:mm" on ':' and parses both parts, throwing if either part is missing or
            // not a number. Examples: "13:05" gives "01:05pm", "12:15" gives "12:15pm" and "09:00"
            // gives "09:00am".
            string[] values = _24Hours.Split(':');
            int hours = int.Parse(values[0]);
            int mins = int.Parse(values[1]);
            string time = (hours > 12 ? hours - 12 : hours).ToString("00") + ":" + mins.ToString("00") + (hours >= 12 ? "pm" : "am");
            return time;
        }

        long CurrentLocalEpoch
        {
            get
            {
                // Returns whole seconds since the Unix epoch from the UTC clock, with the cast
                // dropping any fraction. Changes to the device clock show up here directly, and
                // the stored server offset exists to correct for them.
                TimeSpan span = (DateTime.UtcNow - new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc));
                return (long)span.TotalSeconds;
            }
        }

    }
}
