/*
 * Turns tournament server JSON into GrandTournamentSessionData lists and defines one service class
 * per tournament web endpoint. ResolveNextTournamentSession and
 * ResolveCurrentGrandTournamentSession parse raw responses.
 * ResolveCurrentGrandTournamentSessionRooms then fills rooms into sessions that the
 * current-session parse already created, reusing the timestamps stored there. The parsers read the
 * manager singleton's CurrentServerTimeStamp, and the current-session parse also writes the active
 * flag and ActiveSessionId back to it. Each service builds its URL from the manager's
 * TournamentGameUrl plus a fixed path, and it formats a log line in which any Token is shown as
 * "***".
 */
using System;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine.Events;
using UnityEngine;

namespace BriveMex.GrandTournament
{
    /// <summary>
    /// One tournament session: an id, a date label, four epoch timestamps and one
    /// GrandTournamentData per room. Which fields are filled depends on the parser that created the
    /// instance.
    /// </summary>
    [Serializable]
    public class GrandTournamentSessionData
    {
        /// <summary>
        /// Left at 0 by ResolveNextTournamentSession, set to -1 for an upcoming placeholder, and
        /// otherwise parsed from the response's "Id".
        /// </summary>
        public int sessionId;
        /// <summary>
        /// Only ResolveNextTournamentSession sets this, from each entry's "Date".
        /// </summary>
        public string dateString;

        /// <summary>
        /// The four timestamps are set only in the active-session branch of
        /// ResolveCurrentGrandTournamentSession. The rooms parser copies them into every room, so
        /// on other instances the rooms get 0.
        /// </summary>
        public long registerStartTs;
        public long startTs;
        public long closingTs;
        public long closingBufferTs;

        /// <summary>
        /// Null for an active session until ResolveCurrentGrandTournamentSessionRooms assigns it.
        /// That method replaces the whole array.
        /// </summary>
        public GrandTournamentData[] tournamentData;

        public GrandTournamentSessionData()
        {
            
        }

        /// <summary>
        /// Builds one session per element of "NextSessions", with one room entry per element of
        /// that entry's "Sessions". Only the first "Rooms" string of each element is read. All
        /// entries get status Next and a time taken from the raw "StartTime" value.
        /// </summary>
        public static List<GrandTournamentSessionData> ResolveNextTournamentSession(string _response)
        {
            List<GrandTournamentSessionData> result = new List<GrandTournamentSessionData>();

            long localTimestamp = GrandTournamentGameManager.Instance.CurrentServerTimeStamp;
			JSONNode data = JSON.Parse(_response);
            JSONNode nextSessions = data["NextSessions"];
            for (int i = 0, len = nextSessions.Count; i < len; ++i)
            {
                JSONNode nextSession = nextSessions[i];
                JSONNode sessions = nextSession["Sessions"];

                GrandTournamentSessionData newSessionData = new GrandTournamentSessionData();
                newSessionData.dateString = nextSession["Date"];

                // The room array length follows the "Sessions" count, so an entry with no sessions
                // yields an empty array rather than null.
                int sLen = sessions.Count;
                newSessionData.tournamentData = new GrandTournamentData[sLen];
                for (int j = 0; j < newSessionData.tournamentData.Length; ++j)
                {
                    // Format is type|players|gameId. For example, "3|50|abc" gives type 3,
                    // SetPlayers(0, 50) and game id "abc". A missing field throws
                    // IndexOutOfRangeException, and a non-numeric type or player count throws
                    // FormatException, which aborts the whole parse.
                    string roomInfo = sessions[j]["Rooms"][0];
                    var rInfoData = roomInfo.Split('|');
                    // This format carries no value for the second SetTournamentType argument, so 0
                    // is passed.
                    newSessionData.tournamentData[j] = new GrandTournamentData()
                        .SetTournamentType((TournamentType)int.Parse(rInfoData[0]), 0)
                        .SetPlayers(0, int.Parse(rInfoData[1]))
                        .SetGameId(rInfoData[2])
                        .SetTime(sessions[j]["StartTime"])
                        .SetTournamentStatus(TournamentStatus.Next)
                        .Create();
                }

                result.Add(newSessionData);
            }

            return result;
        }

        /// <summary>
        /// Returns at most one session. With no "Id" it builds an upcoming placeholder from
        /// "UpcomingRoomInfo". With an "Id" it parses only the id and timestamps and leaves
        /// tournamentData null for the rooms call. Only these two branches update the manager's
        /// active-session state.
        /// </summary>
        public static List<GrandTournamentSessionData> ResolveCurrentGrandTournamentSession(string _response)
        {
            List<GrandTournamentSessionData> result = new List<GrandTournamentSessionData>();

            long localTimestamp = GrandTournamentGameManager.Instance.CurrentServerTimeStamp;

            JSONNode data = JSON.Parse(_response);
            JSONNode sessionData = data["Session"];
            // A response without a session returns an empty list and leaves the manager's state
            // unchanged.
            if (sessionData == null)
            {
                return result;
            }
            
            // Without an id, the session is treated as not yet running, and its rooms come
            // straight from this response.
            if (sessionData["Id"] == null)
            {
                JSONNode info = sessionData["UpcomingRoomInfo"];
                
                int roomsLen = info.Count;
                GrandTournamentSessionData newSessionData = new GrandTournamentSessionData();
                // -1 marks this session as the placeholder. The rooms parser would pass it to
                // SetRoomId if this list were handed on.
                newSessionData.sessionId = -1;
                newSessionData.tournamentData = new GrandTournamentData[roomsLen];
                for (int j = 0; j < roomsLen; ++j)
                {
                    // Format is type|players|gameId|typeArg|betA|betB. For example,
                    // "2|100|g1|5|10|500" gives SetTournamentType(2, 5), SetPlayers(0, 100), game
                    // id "g1" and SetBet(10, 500).
                    string roomInfo = info[j];
                    var rInfoData = roomInfo.Split('|');
                    var typeData = (TournamentType)int.Parse(rInfoData[0]);
                    // Three outer slots whose inner arrays are all null. No gift values are parsed
                    // from this format.
                    var giftData = new GrandTournamentData.GiftData[3][];
                    newSessionData.tournamentData[j] = GrandTournamentData.Build()
                        .SetTournamentType(typeData, int.Parse(rInfoData[3]))
                        .SetPlayers(0, int.Parse(rInfoData[1]))
                        .SetGiftData(giftData)
                        .SetGameId(rInfoData[2])
                        .SetBet(int.Parse(rInfoData[4]), int.Parse(rInfoData[5]))
                        .SetRegisterEpochDateTime(long.Parse(sessionData["RegTs"]))
                        .SetEpochDateTime(localTimestamp,
                                        long.Parse(sessionData["StartTs"]),
                                        long.Parse(sessionData["ClosingTs"]),
                                        long.Parse(sessionData["ClosingBufferTs"]))
                        .SetTournamentStatus(TournamentStatus.Upcoming)
                        .Create();					
                }

                result.Add(newSessionData);

                // Runs only after every room parsed; an exception in the loop leaves the flag
                // unchanged.
                GrandTournamentGameManager.Instance.SetActiveTournamentSession(false);
            }
            else
            {
                // The active branch parses no rooms. The caller must pass this result to
                // ResolveCurrentGrandTournamentSessionRooms before tournamentData is usable.
                GrandTournamentSessionData newSessionData = new GrandTournamentSessionData();
                newSessionData.sessionId = int.Parse(sessionData["Id"]);
                newSessionData.registerStartTs = long.Parse(sessionData["RegTs"]);
                newSessionData.startTs = long.Parse(sessionData["StartTs"]);
                newSessionData.closingTs = long.Parse(sessionData["ClosingTs"]);
                newSessionData.closingBufferTs = long.Parse(sessionData["ClosingBufferTs"]);

                result.Add(newSessionData);
					
                // The manager is updated only after all five fields parsed, with the id stored
                // before the session is marked active.
                GrandTournamentGameManager.Instance.ActiveSessionId = newSessionData.sessionId;
                GrandTournamentGameManager.Instance.SetActiveTournamentSession(true);
            }
            

            return result;
        }
        
        /// <summary>
        /// The list constructor copies references, so the session objects in _existing are modified
        /// in place. Every session in the list receives the same rooms from "Rooms". Timestamps
        /// come from each session's stored fields, so this must follow the active-session branch of
        /// ResolveCurrentGrandTournamentSession.
        /// </summary>
        public static List<GrandTournamentSessionData>  ResolveCurrentGrandTournamentSessionRooms(List<GrandTournamentSessionData> _existing, string _response)
        {
            List<GrandTournamentSessionData> result = new List<GrandTournamentSessionData>(_existing);

            long localTimestamp = GrandTournamentGameManager.Instance.CurrentServerTimeStamp;
            
			JSONNode data = JSON.Parse(_response);
            JSONNode roomsData = data["Rooms"];

            // An empty or missing "Rooms" count gives each session an empty room array.
            int roomsLen = roomsData.Count;
            for (int i = 0; i < result.Count; ++i)
            {
                // Any rooms assigned earlier are discarded here.
                result[i].tournamentData = new GrandTournamentData[roomsLen];

                for (int j = 0; j < roomsLen; ++j)
                {
                    JSONNode roomData = roomsData[j];
                    string info = roomData["Info"];

                    // Format is roomId|type|typeArg|playersA|playersB|gameId|betA|betB. For
                    // example, "7|1|0|12|50|g2|10|1000" gives room 7 in the session's id,
                    // SetPlayers(12, 50), game id "g2" and SetBet(10, 1000). This layout is
                    // shifted by one field from the upcoming-room layout, because the room id
                    // comes first.
                    var rInfoData = info.Split('|');
                    var typeData = (TournamentType)int.Parse(rInfoData[1]);
                    // SetRoomId receives the owning session's id, so a placeholder session would
                    // pass -1 here.
                    result[i].tournamentData[j] = GrandTournamentData.Build()
                        .SetRoomId(result[i].sessionId, int.Parse(rInfoData[0]))
                        .SetTournamentType(typeData, int.Parse(rInfoData[2]))
                        .SetPlayers(int.Parse(rInfoData[3]), int.Parse(rInfoData[4]))
                        .SetGameId(rInfoData[5])
                        .SetBet(int.Parse(rInfoData[6]), int.Parse(rInfoData[7]))
                        .SetRegisterEpochDateTime(result[i].registerStartTs)
                        .SetEpochDateTime(localTimestamp, 
                                        result[i].startTs, 
                                        result[i].closingTs, 
                                        result[i].closingBufferTs)
                        .SetTournamentStatus(TournamentStatus.Ongoing)
                        .Create();
                }
            }

            return result;
        }
    }
    
    /// <summary>
    /// Plain container for login results; nothing in this code fills it.
    /// </summary>
    public class GrandTournamentPlayerLoginData
    {
        public class Progress
        {
            public int turnoverCurrent;
            public int turnoverGoal;
            public int ticketBalance;
            public int vipTicketBalance;
            
            /// <summary>
            /// Rich-text "current/goal" with the current value in yellow. "###,##0" adds group
            /// separators and keeps at least one digit. For example, 1234567 of 2000000 gives
            /// "&lt;color=yellow&gt;1,234,567&lt;/color&gt;/2,000,000" under a culture that groups
            /// with commas.
            /// </summary>
            public string GetTurnover()
            {
                return "<color=yellow>" + this.turnoverCurrent.ToString("###,##0") + "</color>/" + this.turnoverGoal.ToString("###,##0");
            }
            
            /// <summary>
            /// Float division, not clamped. For example, 250/1000 gives 0.25 and 1500/1000 gives
            /// 1.5. A goal of 0 yields Infinity, or NaN when the current value is also 0, instead
            /// of throwing.
            /// </summary>
            public float GetTurnoverProgress()
            {
                return this.turnoverCurrent / (float)this.turnoverGoal;
            }
        }

        public class UnFinishedGame
        {
            public int sessionId;
            public int roomId;
            /// <summary>
            /// Starts empty rather than null, so callers can test length without a null check.
            /// </summary>
            public string gameId = string.Empty;
        }

        public class LastGameResult
        {
            public int ranking;
            public bool gameWon;
            public int turnover;
        }

        public int ticketBalance;
        public bool isRegister;
        /// <summary>
        /// Both strings default to empty rather than null.
        /// </summary>
        public string ticketExpiredDate = string.Empty;
        public string currency = string.Empty;
        public Progress progress;
        public UnFinishedGame unFinishedGame;
        public LastGameResult lastGameResult;
    }

#region SERVICE
    /// <summary>
    /// Each service pairs a nested Request with an endpoint. GetUrl appends a fixed path to the
    /// manager's TournamentGameUrl on every call, so a changed base URL applies to the next
    /// request. GetDebugString writes the Token as "***".
    /// </summary>
    public class GrandTournamentGameLogin : BriveMex.Network.LobbyServiceManager.CustomConnectionService, ITournamentDebuggable<GrandTournamentGameLogin.Request>         
    {
        public class Request
        {
            public string GameId;
            public string Token;
        }

        public override string GetUrl()
        {
            // The manager singleton must exist when this is called, because the base URL is read
            // from it each time.
            return GrandTournamentGameManager.Instance.TournamentGameUrl + "/Game/Login";
        }
        
        public string GetDebugString(Request _request)
        {
            return string.Format(
                    "<color=orange>Sent {0} GameId {1}, Token {2}.</color>", 
                    GetType(),
                    _request.GameId,
                    "***");
        }
    }

    public class GrandTournamentServiceCurrentSessionInfo : BriveMex.Network.LobbyServiceManager.CustomConnectionService, ITournamentDebuggable<GrandTournamentServiceCurrentSessionInfo.Request>         
    {
        public class Request
        {
            public string Token;
            /// <summary>
            /// Defaults to 1 unless the caller sets another value.
            /// </summary>
            public int Type = 1;
        }

        public override string GetUrl()
        {
            return GrandTournamentGameManager.Instance.TournamentGameUrl + "/Game/CurrentSessionInfo";
        }
        
        public string GetDebugString(Request _request)
        {
            // Type is printed as is; only the token is masked.
            return string.Format(
                    "<color=orange>Sent {0} Token {1}, Type {2}.</color>", 
                    GetType(),
                    "***",
                    _request.Type);
        }
    }

    public class GrandTournamentServiceCurrentSessionRoomInfo : BriveMex.Network.LobbyServiceManager.CustomConnectionService, ITournamentDebuggable<GrandTournamentServiceCurrentSessionRoomInfo.Request>         
    {
        public class Request
        {
            /// <summary>
            /// SessionId here would come from an active session, as the room parse works only on
            /// sessions that have real ids.
            /// </summary>
            public int SessionId;
            public string Token;
        }

        public override string GetUrl()
        {
            return GrandTournamentGameManager.Instance.TournamentGameUrl + "/Game/CurrentRoomInfo";
        }
        
        public string GetDebugString(Request _request)
        {
            return string.Format(
                    "<color=orange>Sent {0} Session Id {1}, Token {2}.</color>", 
                    GetType(),
                    _request.SessionId,
                    "***");
        }
    }

    public class GrandTournamentServicePreviousSessionInfo : BriveMex.Network.LobbyServiceManager.CustomConnectionService, ITournamentDebuggable<GrandTournamentServicePreviousSessionInfo.Request>         
    {
        public class Request
        {
            public string Token;
        }

        public override string GetUrl()
        {
            return GrandTournamentGameManager.Instance.TournamentGameUrl + "/Game/PreviousSessionRoomInfo";
        }
        
        public string GetDebugString(Request _request)
        {
            return string.Format(
                    "<color=orange>Sent {0} Token {1}.</color>", 
                    GetType(),
                    "***");
        }
    }

    public class GrandTournamentServiceNextSessionInfo : BriveMex.Network.LobbyServiceManager.CustomConnectionService, ITournamentDebuggable<GrandTournamentServiceNextSessionInfo.Request>         
    {
        public class Request
        {
            public string Token;
        }

        public override string GetUrl()
        {
            return GrandTournamentGameManager.Instance.TournamentGameUrl + "/Game/NextSessionRooms";
        }
        
        public string GetDebugString(Request _request)
        {
            return string.Format(
                    "<color=orange>Sent {0} Token {1}.</color>", 
                    GetType(),
                    "***");
        }
    }

    public class GrandTournamentServiceJoinRoom : BriveMex.Network.LobbyServiceManager.CustomConnectionService, ITournamentDebuggable<GrandTournamentServiceJoinRoom.Request>         
    {
        public class Request
        {
            /// <summary>
            /// The session and room ids are logged in full alongside the masked token.
            /// </summary>
            public int SessionId;
            public int RoomId;
            public string Token;
        }

        public override string GetUrl()
        {
            return GrandTournamentGameManager.Instance.TournamentGameUrl + "/Game/JoinRoom";
        }
        
        public string GetDebugString(Request _request)
        {
            return string.Format(
                    "<color=orange>Sent {0} Session Id {1}, Room Id {2}, Token {3}.</color>", 
                    GetType(),
                    _request.SessionId,
                    _request.RoomId,
                    "***");
        }
    }

    public class GrandTournamenServiceGetLeaderboard : BriveMex.Network.LobbyServiceManager.CustomConnectionService, ITournamentDebuggable<GrandTournamenServiceGetLeaderboard.Request>         
    {
        public class Request
        {
            public string Token;
            public int SessionId;
            public int RoomId;
            /// <summary>
            /// IsRoomJoined is sent with the ids and shown in the debug line.
            /// </summary>
            public bool IsRoomJoined;
        }

        public override string GetUrl()
        {
            return GrandTournamentGameManager.Instance.TournamentGameUrl + "/Game/GetLeaderboard";
        }
        
        public string GetDebugString(Request _request)
        {
            return string.Format(
                    "<color=orange>Sent {0} Session Id {1}, Session Id {2}, Token {3} IsRoomJoined {4}.</color>", 
                    GetType(),
                    _request.SessionId,
                    _request.RoomId,
                    "***",
                    _request.IsRoomJoined);
        }
    }

    public class GrandTournamenServiceGetPreviousRoomLeaderboard : BriveMex.Network.LobbyServiceManager.CustomConnectionService, ITournamentDebuggable<GrandTournamenServiceGetPreviousRoomLeaderboard.Request>         
    {
        public class Request
        {
            public string Token;
            public int SessionId;
            public int RoomId;
        }

        public override string GetUrl()
        {
            // Same request shape as the leaderboard call, minus IsRoomJoined.
            return GrandTournamentGameManager.Instance.TournamentGameUrl + "/Game/PreviousRoomLeaderboard";
        }
        
        public string GetDebugString(Request _request)
        {
            return string.Format(
                    "<color=orange>Sent {0} Session Id {1}, Session Id {2}, Token {3}.</color>", 
                    GetType(),
                    _request.SessionId,
                    _request.RoomId,
                    "***");
        }
    }


    public class GrandTournamenServiceGetResult : BriveMex.Network.LobbyServiceManager.CustomConnectionService, ITournamentDebuggable<GrandTournamenServiceGetResult.Request>         
    {
        public class Request
        {
            public string Token;
            public int SessionId;
            public int RoomId;
        }

        public override string GetUrl()
        {
            // Takes the same session, room and token fields as the leaderboard and join calls.
            return GrandTournamentGameManager.Instance.TournamentGameUrl + "/Game/LastGameResult";
        }
        
        public string GetDebugString(Request _request)
        {
            return string.Format(
                    "<color=orange>Sent {0} Session Id {1}, Room Id {2}, Token {3}.</color>", 
                    GetType(),
                    _request.SessionId,
                    _request.RoomId,
                    "***");
        }
    }
    
    

    public class GrandTournamenServiceGetHistory : BriveMex.Network.LobbyServiceManager.CustomConnectionService, ITournamentDebuggable<GrandTournamenServiceGetHistory.Request>         
    {
        public class Request
        {
            public string Token;
        }

        public override string GetUrl()
        {
            // Needs only the token; the debug line shows nothing but the masked value.
            return GrandTournamentGameManager.Instance.TournamentGameUrl + "/Game/Statement";
        }
        
        public string GetDebugString(Request _request)
        {
            return string.Format(
                    "<color=orange>Sent {0} Token {1}.</color>", 
                    GetType(),
                    "***");
        }
    }

    public class GrandTournamenServiceInsertPlayerAction : BriveMex.Network.LobbyServiceManager.CustomConnectionService, ITournamentDebuggable<GrandTournamenServiceInsertPlayerAction.Request>         
    {
        public class Request
        {
            public int SessionId;
            public int RoomId;
            public string Token;
            /// <summary>
            /// ActionCode is an int whose values are not defined in this code; it is logged
            /// unmasked.
            /// </summary>
            public int ActionCode;
        }

        public override string GetUrl()
        {
            return GrandTournamentGameManager.Instance.TournamentGameUrl + "/Game/InsertPlayerAction";
        }
        
        public string GetDebugString(Request _request)
        {
            return string.Format(
                    "<color=orange>Sent {0} Session Id {1}, Room Id {2}, Token {3}, Action Code {4}</color>", 
                    GetType(),
                    _request.SessionId,
                    _request.RoomId,
                    "***",
                    _request.ActionCode);
        }
    }
    
    public class TournamenServiceBonusData : BriveMex.Network.LobbyServiceManager.CustomConnectionService, ITournamentDebuggable<TournamenServiceBonusData.Request>         
    {
        /// <summary>
        /// Has no fields, so GetDebugString prints only the type name.
        /// </summary>
        public class Request
        {
            
        }

        public override string GetUrl()
        {
            // Points at a JSON file under the base URL rather than at a /Game/ path.
            return GrandTournamentGameManager.Instance.TournamentGameUrl + "/bonus.json";
        }
        
        public string GetDebugString(Request _request)
        {
            return string.Format(
                    "<color=orange>Sent {0}</color>", 
                    GetType());
        }
    }
    
    public class TournamentServicePreRegister : BriveMex.Network.LobbyServiceManager.CustomConnectionService, ITournamentDebuggable<TournamentServicePreRegister.Request>         
    {
        public class Request
        {
            public int SessionId;
            public int RoomId;
            public string Token;
            /// <summary>
            /// DisplayName is logged in clear text, while the token is masked.
            /// </summary>
            public string DisplayName;
            
        }

        public override string GetUrl()
        {
            return GrandTournamentGameManager.Instance.TournamentGameUrl + "/Game/PreRegister";
        }
        
        public string GetDebugString(Request _request)
        {
            return string.Format(
                    "<color=orange>Sent {0} SessionId {1}, RoomId {2}, Token {3}, DisplayName {4}</color>", 
                    GetType(),
                    _request.SessionId,
                    _request.RoomId,
                    "***",
                    _request.DisplayName);
        }
    }
    

#endregion
}
