/*
 * Declares seven service endpoints used through the lobby service manager. Each class pairs a
 * nested Request type, which holds the fields sent to the endpoint, with a URL. The URL is a base
 * address read from the tournament manager singleton plus a fixed service path. The game-login
 * endpoint uses the manager's game-login base; the other six use the tournament base under
 * GSMService.svc. Each GetDebugString turns a request into an orange rich-text log line, and any
 * non-empty token is replaced with "***".
 */
using BriveMex.Network;
using BriveMex.Tournament.Utils;

namespace BriveMex.MINITournament
{
    /// <summary>
    /// TServices GameLogin
    /// </summary>
    public class LobbyServiceGameLogin : LobbyServiceManager.CustomConnectionService, ITournamentDebuggable<LobbyServiceGameLogin.Request>
    {
        /// <summary>
        /// Request fields for the game-login call. Player and DisplayName appear unmasked in this
        /// class's debug string.
        /// </summary>
        public class Request
        {
            public int ClientType;
            public string GameId;
            public string Player;
            public string DisplayName;
        }

        public override string GetUrl()
        {
            // The URL is read from the manager every time this method is called, so a change to
            // the base URL takes effect on the next request.
            return Singleton<MINITournamentManager>.Instance.GameLoginServiceUrl + "/MOWS.svc/GameLogin";
        }

        public string GetDebugString(Request _request)
        {
            // The {0} slot prints the runtime type name, so subclasses log under their own names.
            return string.Format("<color=orange>Sent {0} Client Type {1}, Game Id {2}, Player Id {3}, Display Name {4}.</color>",
                GetType(), _request.ClientType, _request.GameId, _request.Player, _request.DisplayName);
        }
    }

    /// <summary>
    /// TService Get Session
    /// </summary>
    public class TournamenServiceGetSession : LobbyServiceManager.CustomConnectionService, ITournamentDebuggable<TournamenServiceGetSession.Request>
    {
        public class Request
        {
            public string ScheduleId;
        }

        public override string GetUrl()
        {
            // Only the schedule id is sent. The session id used by the calls below comes from the
            // parsed get-session response.
            return Singleton<MINITournamentManager>.Instance.TournamentServiceUrl + "/GSMService.svc/GetSession";
        }

        public string GetDebugString(Request _request)
        {
            return string.Format("<color=orange>Sent {0} Schedule Id {1}.</color>", GetType(), _request.ScheduleId);
        }
    }

    /// <summary>
    /// TService Join Room
    /// </summary>
    public class TournamenServiceJoinRoom : LobbyServiceManager.CustomConnectionService, ITournamentDebuggable<TournamenServiceJoinRoom.Request>
    {
        public class Request
        {
            /// <summary>
            /// Joining needs both the session id and a room id; the room id is the one
            /// ResolveTournamentData stores on the current room.
            /// </summary>
            public int SessionId;
            public int RoomId;
            public string Player;
            public string DisplayName;
            public int ClientId;
            public string IpAddress;
        }

        public override string GetUrl()
        {
            return Singleton<MINITournamentManager>.Instance.TournamentServiceUrl + "/GSMService.svc/JoinRoom";
        }

        public string GetDebugString(Request _request)
        {
            return string.Format("<color=orange>Sent {0} Session Id {1}, Room Id {2}, Player {3}, Display Name {4}, Client Id {5}, Ip Address {6}.</color>",
                GetType(), _request.SessionId, _request.RoomId, _request.Player, _request.DisplayName, _request.ClientId, _request.IpAddress);
        }
    }

    /// <summary>
    /// TService Leaderboard
    /// </summary>
    public class TournamenServiceGetLeaderboard : LobbyServiceManager.CustomConnectionService, ITournamentDebuggable<TournamenServiceGetLeaderboard.Request>
    {
        public class Request
        {
            public int SessionId;
            public int RoomId;
            public string Token;
        }

        public override string GetUrl()
        {
            return Singleton<MINITournamentManager>.Instance.TournamentServiceUrl + "/GSMService.svc/GetLeaderboard";
        }

        public string GetDebugString(Request _request)
        {
            // The token is logged as "***" when it has a value and as an empty string when it is
            // null or empty, so its value never reaches the log line.
            return string.Format("<color=orange>Sent {0} Session Id {1}, Room Id {2}, Token {3}</color>",
                GetType(), _request.SessionId, _request.RoomId, string.IsNullOrEmpty(_request.Token) ? string.Empty : "***");
        }
    }

    /// <summary>
    /// TService Last Game Result
    /// </summary>
    public class TournamenServiceLastGameResult : LobbyServiceManager.CustomConnectionService, ITournamentDebuggable<TournamenServiceLastGameResult.Request>
    {
        public class Request
        {
            public int SessionId;
            public int RoomId;
            public string Token;
        }

        public override string GetUrl()
        {
            return Singleton<MINITournamentManager>.Instance.TournamentServiceUrl + "/GSMService.svc/LastGameResult";
        }

        public string GetDebugString(Request _request)
        {
            // The same token masking is applied as in the leaderboard request.
            return string.Format("<color=orange>Sent {0} Session Id {1}, Room Id {2}, Token {3}</color>",
                GetType(), _request.SessionId, _request.RoomId, string.IsNullOrEmpty(_request.Token) ? string.Empty : "***");
        }
    }

    /// <summary>
    /// TService Insert Player Action
    /// </summary>
    public class TournamenServiceInsertPlayerAction : LobbyServiceManager.CustomConnectionService, ITournamentDebuggable<TournamenServiceInsertPlayerAction.Request>
    {
        public class Request
        {
            public int SessionId;
            public int RoomId;
            public string Token;
            /// <summary>
            /// ActionCode is the only field added to the session, room and token fields that the
            /// leaderboard calls also use.
            /// </summary>
            public int ActionCode;
        }

        public override string GetUrl()
        {
            return Singleton<MINITournamentManager>.Instance.TournamentServiceUrl + "/GSMService.svc/InsertPlayerAction";
        }

        public string GetDebugString(Request _request)
        {
            return string.Format("<color=orange>Sent {0} Session Id {1}, Room Id {2}, Token {3}, Action Code {4}</color>",
                GetType(), _request.SessionId, _request.RoomId, string.IsNullOrEmpty(_request.Token) ? string.Empty : "***", _request.ActionCode);
        }
    }

    /// <summary>
    /// TService Get Historical Leaderboard
    /// </summary>
    public class TournamenServiceGetHisLeaderboard : LobbyServiceManager.CustomConnectionService, ITournamentDebuggable<TournamenServiceGetHisLeaderboard.Request>
    {
        public class Request
        {
            /// <summary>
            /// This call takes only session and room ids, so no token is sent or logged.
            /// </summary>
            public int SessionId;
            public int RoomId;
        }

        public override string GetUrl()
        {
            return Singleton<MINITournamentManager>.Instance.TournamentServiceUrl + "/GSMService.svc/GetHisLeaderboard";
        }

        public string GetDebugString(Request _request)
        {
            return string.Format("<color=orange>Sent {0} Session Id {1}, Room Id {2}</color>",
                GetType(), _request.SessionId, _request.RoomId);
        }
    }
}
