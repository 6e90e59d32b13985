/*
 * Holds the client-side tournament data types: a display-type enum, per-game inspector settings
 * and the parsed get-session response. ResolveTournamentData reads the JSON text into a
 * MiniTournamentData. It records the session id and three timestamps, builds the current and
 * upcoming room objects when those nodes are present, and sets the tournament state from which
 * rooms exist. The state-based properties then read from the room that matches that state.
 * Upcoming reads from upcomingGame, Ongoing reads from currentGame, and other states return fixed
 * fallbacks.
 */
using SimpleJSON;
using UnityEngine;

namespace BriveMex.MINITournament
{
    /// <summary>
    /// Display type for IDS
    /// </summary>
    public enum IdsDisplayType
    {
        mobile = 0, //Mobile
        tv = 1  //TV
    }

    /// <summary>
    /// Container for generic game properties.
    /// </summary>
    [System.Serializable]
    public class GameProperties
    {
        [Tooltip("Assign appropriate games name for better readability.")]
        [SerializeField] private string gameName;
        [SerializeField] private string gameId;
        [SerializeField] private string gameSceneName;

        [SerializeField] private Texture2D[] gameThumbnail;

        public string GameId { get { return gameId; } }
        public string GameSceneName { get { return gameSceneName; } }

        public Texture2D GetThumbnailTexture(int _locale)
        {
            // An index at or past the end of the array falls back to the first texture. For
            // example, with 3 thumbnails, locale 1 gives element 1 and locale 5 gives element 0.
            return gameThumbnail[(_locale < gameThumbnail.Length) ? _locale : 0];
        }
    }

    /// <summary>
    /// Container for Tournament Session Response.
    /// </summary>
    [System.Serializable]
    public class MiniTournamentData
    {
        //room response from get session api
        public int sessionId;

        //current timestamp
        public long currTimeStamp;

        //session start time
        public long startTimeStamp;

        //session end time
        public long endTimeStamp;

        //current game room config from get session response
        public CurrentGame currentGame;

        //upcoming game room config from get session response
        public UpcomingGame upcomingGame;

        public TournamentState currentTournamentState;

        /// <summary>
        /// Create a tournament container.
        /// </summary>
        public static MiniTournamentData ResolveTournamentData(string _response)
        {
            // Both room references start as null and stay null when their JSON node is absent. The
            // state properties rely on the state to pick a room that was actually built.
            var result = new MiniTournamentData();
            result.currentGame = null;
            result.upcomingGame = null;
            var json = JSON.Parse(_response);
            var currentRoomData = json["CurrRoom"];
            var upcomingRoomData = json["UpcomingRoom"];

            result.sessionId = json["SessionId"].AsInt;
            // The three timestamps are read as strings and parsed to long, so each node must hold
            // digits that long.Parse accepts.
            result.currTimeStamp = long.Parse((string)json["CurrDT"]);
            result.startTimeStamp = long.Parse((string)json["StartDT"]);
            result.endTimeStamp = long.Parse((string)json["EndDT"]);
            if (currentRoomData != null)
            {
                result.currentTournamentState = TournamentState.Ongoing;
                // Room id comes from an explicit int cast, while bets and capacities come from
                // AsInt.
                result.currentGame = new CurrentGame((int)currentRoomData["Id"], (string)currentRoomData["GameId"], currentRoomData["MinBetVal"].AsInt, currentRoomData["MaxBetVal"].AsInt, currentRoomData["CurrCap"].AsInt, currentRoomData["MaxCap"].AsInt, (string)currentRoomData["Type"]);
            }
            // This check runs after the current-room check; when both rooms are present the
            // state stays Ongoing.
            if (upcomingRoomData != null)
            {
                // If neither room node is present, no branch sets the state and it keeps the
                // field's value from the new instance.
                if (currentRoomData == null)
                    result.currentTournamentState = TournamentState.Upcoming;
                result.upcomingGame = new UpcomingGame((string)upcomingRoomData["GameId"], upcomingRoomData["MinBetVal"].AsInt, upcomingRoomData["MaxBetVal"].AsInt, upcomingRoomData["MaxCap"].AsInt, (string)upcomingRoomData["Type"]);
            }
            return result;
        }

        public string CurrentGameId
        {
            get
            {
                switch (currentTournamentState)
                {
                    case TournamentState.Upcoming:
                        return upcomingGame.gameId;
                    case TournamentState.Ongoing:
                        return currentGame.gameId;
                    default:
                        // Any state other than Upcoming or Ongoing returns "-1" instead of a game
                        // id.
                        return "-1";
                }
            }
        }

        public bool HasSession
        {
            get
            {
                switch (currentTournamentState)
                {
                    case TournamentState.Upcoming:
                        return false;
                    case TournamentState.Ongoing:
                        return true;
                    default:
                        return false;
                }
            }
        }

        public int CurrentRemainingSec
        {
            get
            {
                switch (currentTournamentState)
                {
                    case TournamentState.Upcoming:
                        // Upcoming counts down to the start and Ongoing counts down to the end,
                        // each as a timestamp difference cast to int. For example, start 1000 and
                        // current 940 gives 60 while the state is Upcoming.
                        return (int)(startTimeStamp - currTimeStamp);
                    case TournamentState.Ongoing:
                        return (int)(endTimeStamp - currTimeStamp);
                    default:
                        return 0;
                }
            }
        }

        public long CurrentClosingTs
        {
            get
            {
                // Always returns the end timestamp, whatever the current state.
                return endTimeStamp;
            }
        }

        /// <summary>
        /// Reads the capacity of the room that matches the state, and returns 0 for any other
        /// state.
        /// </summary>
        public long CurrentMaxPlayerAllowed
        {
            get
            {
                switch (currentTournamentState)
                {
                    case TournamentState.Upcoming:
                        return upcomingGame.MaxCapacity;
                    case TournamentState.Ongoing:
                        return currentGame.MaxCapacity;
                    default:
                        return 0;
                }
            }
        }

        /// <summary>
        /// current game response from get session api
        /// </summary>
        [System.Serializable]
        public class CurrentGame
        {
            internal int roomId;
            internal string gameId = string.Empty;
            internal int minBetValue;
            internal int maxBetValue;
            internal int currCapacity;
            internal int maxCapacity;
            /// <summary>
            /// "PAG1" is only the field's initial value; the constructor always overwrites it with
            /// the parsed Type string.
            /// </summary>
            internal string type = "PAG1";

            //basic constructor
            public CurrentGame(int _roomId, string _gameId, int _minBet, int _maxBet, int _currCapacity, int _maxCapacity, string _type)
            {
                roomId = _roomId;
                gameId = _gameId;
                minBetValue = _minBet;
                maxBetValue = _maxBet;
                currCapacity = _currCapacity;
                maxCapacity = _maxCapacity;
                type = _type;
            }

            public int MaxCapacity
            {
                get { return maxCapacity; }
                set { maxCapacity = value; }
            }

            /// <summary>
            /// Unlike UpcomingGame, this room exposes a setter for both capacities, so they can be
            /// changed after parsing.
            /// </summary>
            public int CurrCapacity
            {
                get { return currCapacity; }
                set { currCapacity = value; }
            }
        }

        /// <summary>
        /// upcoming game response from get session api
        /// </summary>
        [System.Serializable]
        public class UpcomingGame
        {
            internal string gameId = string.Empty;
            internal int minBetValue;
            internal int maxBetValue;
            internal int maxCapacity;
            internal string type = "PAG1";

            //basic constructor
            public UpcomingGame(string _gameId, int _minBet, int _maxBet, int _maxCapacity, string _type)
            {
                gameId = _gameId;
                minBetValue = _minBet;
                maxBetValue = _maxBet;
                maxCapacity = _maxCapacity;
                type = _type;
            }

            public int MaxCapacity
            {
                get { return maxCapacity; }
            }
        }
    }
}
