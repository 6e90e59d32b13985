/*
 * Describes the tournament server calls as twelve CustomConnectionService subclasses, and each one
 * pairs an endpoint with a nested Request type that holds its payload fields. GetUrl builds the
 * address on every call from the TournamentGameManager singleton's TournamentGameUrl plus a fixed
 * path, so a change to that base URL applies to the next call. GetDebugString turns a Request into
 * an orange rich-text line that names the service and its fields. ITournamentDebuggable ties each
 * service to its own Request type.
 */
using System;
using BriveMex.Network;
using static BriveMex.Network.LobbyServiceManager;

namespace BriveMex.Tournament
{
    #region Normal Services
    /// <summary>
    /// Targets the login endpoint with a game id and a token. Both Request fields are strings that
    /// stay null until the caller assigns them.
    /// </summary>
    public class TournamentGameLogin : CustomConnectionService, ITournamentDebuggable<TournamentGameLogin.Request>
    {
        public class Request
        {
            public string GameId;
            public string Token;
        }
        #region implemented abstract members of CustomConnectionService
        /// <summary>
        /// The base URL is read fresh from the singleton, not cached. A base of "X" gives
        /// "X/Game/Login". A base that ends in "/" is not trimmed and would produce
        /// "X//Game/Login".
        /// </summary>
        public override string GetUrl()
        {
            return Singleton<TournamentGameManager>.Instance.TournamentGameUrl + "/Game/Login";
        }
        #endregion
        public string GetDebugString(TournamentGameLogin.Request _request)
        {
            // Slot {0} gets the runtime type, so the log names the concrete service class. The
            // color tags only render in a rich-text console such as Unity's.
            return string.Format("<color=orange>Sent {0} GameId {1}, Token {2}.</color>", GetType(), _request.GameId, _request.Token);
        }
    }

    public class TournamentServiceCurrentSessionInfo : CustomConnectionService, ITournamentDebuggable<TournamentServiceCurrentSessionInfo.Request>
    {
        /// <summary>
        /// Unlike the other Request types, this one starts with a non-zero default.
        /// </summary>
        public class Request
        {
            public string Token;
            /// <summary>
            /// A caller that never sets Type still sends 1, while Token stays null.
            /// </summary>
            public int Type = 1;
        }
        #region implemented abstract members of CustomConnectionService
        public override string GetUrl()
        {
            return Singleton<TournamentGameManager>.Instance.TournamentGameUrl + "/Game/CurrentSessionInfo";
        }
        #endregion
        public string GetDebugString(TournamentServiceCurrentSessionInfo.Request _request)
        {
            return string.Format("<color=orange>Sent {0} Token {1}, Type {2}.</color>", GetType(), _request.Token, _request.Type);
        }
    }

    public class TournamentServiceCurrentSessionRoomInfo : CustomConnectionService, ITournamentDebuggable<TournamentServiceCurrentSessionRoomInfo.Request>
    {
        /// <summary>
        /// SessionId holds 0 unless it is assigned. That 0 appears in both the payload and the
        /// debug line.
        /// </summary>
        public class Request
        {
            public int SessionId;
            public string Token;
        }
        #region implemented abstract members of CustomConnectionService
        public override string GetUrl()
        {
            return Singleton<TournamentGameManager>.Instance.TournamentGameUrl + "/Game/CurrentRoomInfo";
        }
        #endregion
        public string GetDebugString(TournamentServiceCurrentSessionRoomInfo.Request _request)
        {
            return string.Format("<color=orange>Sent {0} Session Id {1}, Token {2}.</color>", GetType(), _request.SessionId, _request.Token);
        }
    }

    /// <summary>
    /// The class name says "SessionInfo", but the path it returns ends in
    /// "PreviousSessionRoomInfo".
    /// </summary>
    public class TournamentServicePreviousSessionInfo : CustomConnectionService, ITournamentDebuggable<TournamentServicePreviousSessionInfo.Request>
    {
        public class Request
        {
            public string Token;
        }
        #region implemented abstract members of CustomConnectionService
        public override string GetUrl()
        {
            return Singleton<TournamentGameManager>.Instance.TournamentGameUrl + "/Game/PreviousSessionRoomInfo";
        }
        #endregion
        public string GetDebugString(TournamentServicePreviousSessionInfo.Request _request)
        {
            return string.Format("<color=orange>Sent {0} Token {1}.</color>", GetType(), _request.Token);
        }
    }

    /// <summary>
    /// The class name says "SessionInfo", but the path it returns ends in "NextSessionRooms".
    /// </summary>
    public class TournamentServiceNextSessionInfo : CustomConnectionService, ITournamentDebuggable<TournamentServiceNextSessionInfo.Request>
    {
        public class Request
        {
            public string Token;
        }
        #region implemented abstract members of CustomConnectionService
        public override string GetUrl()
        {
            return Singleton<TournamentGameManager>.Instance.TournamentGameUrl + "/Game/NextSessionRooms";
        }
        #endregion
        public string GetDebugString(TournamentServiceNextSessionInfo.Request _request)
        {
            return string.Format("<color=orange>Sent {0} Token {1}.</color>", GetType(), _request.Token);
        }
    }

    /// <summary>
    /// Joining needs both a session id and a room id, plus the token and a platform number.
    /// </summary>
    public class TournamentServiceJoinRoom : CustomConnectionService, ITournamentDebuggable<TournamentServiceJoinRoom.Request>
    {
        public class Request
        {
            public int SessionId;
            public int RoomId;
            public string Token;
            /// <summary>
            /// TargetPlatform is part of the payload but does not appear in GetDebugString's
            /// output.
            /// </summary>
            public int TargetPlatform;
        }
        #region implemented abstract members of CustomConnectionService
        public override string GetUrl()
        {
            return Singleton<TournamentGameManager>.Instance.TournamentGameUrl + "/Game/JoinRoom";
        }
        #endregion
        public string GetDebugString(TournamentServiceJoinRoom.Request _request)
        {
            return string.Format("<color=orange>Sent {0} Session Id {1}, Room Id {2}, Token {3}.</color>", GetType(), _request.SessionId, _request.RoomId, _request.Token);
        }
    }

    public class TournamenServiceGetLeaderboard : CustomConnectionService, ITournamentDebuggable<TournamenServiceGetLeaderboard.Request>
    {
        /// <summary>
        /// Carries the same session, room and token fields as the room-scoped requests, plus a
        /// joined flag.
        /// </summary>
        public class Request
        {
            public string Token;
            public int SessionId;
            public int RoomId;
            /// <summary>
            /// string.Format writes this flag as "True" or "False" in the debug line.
            /// </summary>
            public bool IsRoomJoined;
        }
        #region implemented abstract members of CustomConnectionService
        public override string GetUrl()
        {
            return Singleton<TournamentGameManager>.Instance.TournamentGameUrl + "/Game/GetLeaderboard";
        }
        #endregion
        public string GetDebugString(TournamenServiceGetLeaderboard.Request _request)
        {
            return string.Format("<color=orange>Sent {0} Session Id {1}, Session Id {2}, Token {3} IsRoomJoined {4}.</color>", GetType(), _request.SessionId, _request.RoomId, _request.Token, _request.IsRoomJoined);
        }
    }

    /// <summary>
    /// Shares its field set with TournamenServiceGetResult and differs only in the path it targets.
    /// </summary>
    public class TournamenServiceGetPreviousRoomLeaderboard : CustomConnectionService, ITournamentDebuggable<TournamenServiceGetPreviousRoomLeaderboard.Request>
    {
        public class Request
        {
            public string Token;
            public int SessionId;
            public int RoomId;
        }
        #region implemented abstract members of CustomConnectionService
        public override string GetUrl()
        {
            return Singleton<TournamentGameManager>.Instance.TournamentGameUrl + "/Game/PreviousRoomLeaderboard";
        }
        #endregion
        public string GetDebugString(TournamenServiceGetPreviousRoomLeaderboard.Request _request)
        {
            return string.Format("<color=orange>Sent {0} Session Id {1}, Session Id {2}, Token {3}.</color>", GetType(), _request.SessionId, _request.RoomId, _request.Token);
        }
    }

    /// <summary>
    /// The class name says "GetResult", but the endpoint path is "LastGameResult".
    /// </summary>
    public class TournamenServiceGetResult : CustomConnectionService, ITournamentDebuggable<TournamenServiceGetResult.Request>
    {
        public class Request
        {
            public string Token;
            public int SessionId;
            public int RoomId;
        }
        #region implemented abstract members of CustomConnectionService
        public override string GetUrl()
        {
            return Singleton<TournamentGameManager>.Instance.TournamentGameUrl + "/Game/LastGameResult";
        }
        #endregion
        public string GetDebugString(TournamenServiceGetResult.Request _request)
        {
            return string.Format("<color=orange>Sent {0} Session Id {1}, Room Id {2}, Token {3}.</color>", GetType(), _request.SessionId, _request.RoomId, _request.Token);
        }
    }

    /// <summary>
    /// The class name says "GetHistory", but the path ends in "Statement", and only the token is
    /// needed.
    /// </summary>
    public class TournamenServiceGetHistory : CustomConnectionService, ITournamentDebuggable<TournamenServiceGetHistory.Request>
    {
        public class Request
        {
            public string Token;
        }
        #region implemented abstract members of CustomConnectionService
        public override string GetUrl()
        {
            return Singleton<TournamentGameManager>.Instance.TournamentGameUrl + "/Game/Statement";
        }
        #endregion
        public string GetDebugString(TournamenServiceGetHistory.Request _request)
        {
            return string.Format("<color=orange>Sent {0} Token {1}.</color>", GetType(), _request.Token);
        }
    }

    /// <summary>
    /// Sends a player action scoped to a session and room. ActionCode is a plain int with no
    /// mapping in this file.
    /// </summary>
    public class TournamenServiceInsertPlayerAction : CustomConnectionService, ITournamentDebuggable<TournamenServiceInsertPlayerAction.Request>
    {
        public class Request
        {
            public int SessionId;
            public int RoomId;
            public string Token;
            public int ActionCode;
        }
        #region implemented abstract members of CustomConnectionService
        public override string GetUrl()
        {
            return Singleton<TournamentGameManager>.Instance.TournamentGameUrl + "/Game/InsertPlayerAction";
        }
        #endregion
        public string GetDebugString(TournamenServiceInsertPlayerAction.Request _request)
        {
            return string.Format("<color=orange>Sent {0} Session Id {1}, Room Id {2}, Token {3}, Action Code {4}</color>", GetType(), _request.SessionId, _request.RoomId, _request.Token, _request.ActionCode);
        }
    }

    public class TournamenServiceBonusData : CustomConnectionService, ITournamentDebuggable<TournamenServiceBonusData.Request>
    {
        /// <summary>
        /// The empty Request exists only to satisfy ITournamentDebuggable's type parameter.
        /// </summary>
        public class Request
        {

        }
        #region implemented abstract members of CustomConnectionService
        /// <summary>
        /// This path is a ".json" file placed directly under the base URL, not under "/Game/" like
        /// the other services.
        /// </summary>
        public override string GetUrl()
        {
            return Singleton<TournamentGameManager>.Instance.TournamentGameUrl + "/bonus.json";
        }
        #endregion
        public string GetDebugString(TournamenServiceBonusData.Request _request)
        {
            // With no fields to show, the line contains only the service type.
            return string.Format("<color=orange>Sent {0}</color>", GetType());
        }
    }
    #endregion NormalServices

}
