// Missing own class (WelroRio): the TTM2020 tournament's connection handler, written from its callers (appflow.md 4 #9).
using UnityEngine;
using BestHTTP;
using BriveMex;
using BriveMex.Network;

namespace WelroRio
{
    /// <summary>
    /// Builds and sends each tournament request of the TTM2020 tournament and hands the reply JSON
    /// to the resolver assigned in the inspector for that reply kind. Request bodies are the ones
    /// the BriveMex tournament sends to the same /Game API; the base URL is the game url that the
    /// lobby's game login returned, kept in TournamentGameManager.TournamentGameUrl.
    /// The service key sent with each call is the ConnectionType as an int in string form, which
    /// TournamentGameManager parses back from CustomConnServiceData.key.
    /// </summary>
    public class TournamentConnectionHandler : MonoBehaviour
    {
        /// <summary>
        /// Resolvers set in the inspector, one per reply kind. GetResolver picks one of them by
        /// ConnectionType, and ResolveData runs it on the reply JSON. INSERT_PLAYER_ACTION has no
        /// slot here, so a reply of that type always resolves to default(T).
        /// </summary>
        [SerializeField] private BaseResolverPrototype customLoginResolver;
        [SerializeField] private BaseResolverPrototype customGameListResolver;
        [SerializeField] private BaseResolverPrototype customBonusResolver;
        [SerializeField] private BaseResolverPrototype customCurrentSessionResolver;
        [SerializeField] private BaseResolverPrototype customCurrentSessionRoomResolver;
        [SerializeField] private BaseResolverPrototype customPreviousSessionResolver;
        [SerializeField] private BaseResolverPrototype customNextSessionResolver;
        [SerializeField] private BaseResolverPrototype customJoinRoomResolver;
        [SerializeField] private BaseResolverPrototype customCurrentLeaderboardResolver;
        [SerializeField] private BaseResolverPrototype customPreviousLeaderboardResolver;
        [SerializeField] private BaseResolverPrototype customResultResolver;
        [SerializeField] private BaseResolverPrototype customHistoryResolver;

        /// <summary>
        /// One endpoint object per request, each holding only its path. The full URL is built in
        /// TournamentService.GetUrl when the request is made, so these can be created before the
        /// manager has a game url. The bonus file is fetched under that same game url.
        /// </summary>
        private TournamentService serviceLogin = new TournamentService("/Game/Login");
        private TournamentService serviceCurrentSession = new TournamentService("/Game/CurrentSessionInfo");
        private TournamentService serviceCurrentSessionRoom = new TournamentService("/Game/CurrentRoomInfo");
        private TournamentService servicePreviousSession = new TournamentService("/Game/PreviousSessionRoomInfo");
        private TournamentService serviceNextSession = new TournamentService("/Game/NextSessionRooms");
        private TournamentService serviceJoinRoom = new TournamentService("/Game/JoinRoom");
        private TournamentService serviceGetLeaderboard = new TournamentService("/Game/GetLeaderboard");
        private TournamentService servicePreviousLeaderboard = new TournamentService("/Game/PreviousRoomLeaderboard");
        private TournamentService serviceGetResult = new TournamentService("/Game/LastGameResult");
        private TournamentService serviceGetHistory = new TournamentService("/Game/Statement");
        private TournamentService serviceInsertPlayerAction = new TournamentService("/Game/InsertPlayerAction");
        private TournamentService serviceBonusData = new TournamentService("/bonus.json");

        /// <summary>
        /// Looked up through the singleton on every access, so each request reads the manager's
        /// token, ids and active session, room and game as they are at the moment of the call.
        /// </summary>
        private TournamentGameManager Manager
        {
            get { return Singleton<TournamentGameManager>.Instance; }
        }

        /// <summary>
        /// The game list comes from the lobby service, and its reply reaches the resolver as
        /// LobbyServiceAPI.gamelist with the raw string.
        /// </summary>
        public void DoConnectionRetrieveGameListData(LobbyServiceManager.IServiceDataResolver _resolver)
        {
            // Unlike the other requests this goes neither through Send nor through a
            // TournamentService. It calls the lobby's gamelist API directly with the caller's
            // resolver.
            TournamentGameManager.mLobbyServiceManagerHandler.DoConnection(LobbyServiceAPI.gamelist, HTTPMethods.Get, _resolver, false, null);
        }

        public void DoConnectionTournamentLogin(LobbyServiceManager.IServiceDataResolver _resolver)
        {
            BriveMex.Tournament.TournamentGameLogin.Request request = new BriveMex.Tournament.TournamentGameLogin.Request();
            // TournamentId and GameLoginToken must already be set on the manager. Every later
            // request sends the same GameLoginToken.
            request.GameId = Manager.TournamentId;
            request.Token = Manager.GameLoginToken;
            Send(serviceLogin, ConnectionType.LOGIN, HTTPMethods.Post, _resolver, request);
        }

        /// <summary>
        /// A static JSON file, fetched with GET and no body.
        /// </summary>
        public void DoConnectionRetrieveBonusData(LobbyServiceManager.IServiceDataResolver _resolver)
        {
            Send(serviceBonusData, ConnectionType.GET_BONUS_DATA, HTTPMethods.Get, _resolver, null);
        }

        /// <summary>
        /// The VIP tab is only a view, so the current session is always asked as type 1.
        /// </summary>
        public void DoConnectionCurrentSessionInfo(LobbyServiceManager.IServiceDataResolver _resolver)
        {
            BriveMex.Tournament.TournamentServiceCurrentSessionInfo.Request request = new BriveMex.Tournament.TournamentServiceCurrentSessionInfo.Request();
            request.Token = Manager.GameLoginToken;
            Send(serviceCurrentSession, ConnectionType.CURRENT_SESSION_INFO, HTTPMethods.Post, _resolver, request);
        }

        public void DoConnectionCurrentSessionRoomInfo(LobbyServiceManager.IServiceDataResolver _resolver)
        {
            BriveMex.Tournament.TournamentServiceCurrentSessionRoomInfo.Request request = new BriveMex.Tournament.TournamentServiceCurrentSessionRoomInfo.Request();
            // The selected session wins over the selected room here, the reverse of
            // ActiveSessionId's order. ActiveSessionId is reached only when no session is
            // selected, so it then yields the room's SessionId or -1. For example, no session and
            // a room with SessionId 7 gives 7, and neither gives -1.
            request.SessionId = Manager.currentActiveSessionData != null ? Manager.currentActiveSessionData.sessionId : ActiveSessionId();
            request.Token = Manager.GameLoginToken;
            Send(serviceCurrentSessionRoom, ConnectionType.CURRENT_SESSION_ROOM_INFO, HTTPMethods.Post, _resolver, request);
        }

        public void DoConnectionPreviousSessionInfo(LobbyServiceManager.IServiceDataResolver _resolver)
        {
            BriveMex.Tournament.TournamentServicePreviousSessionInfo.Request request = new BriveMex.Tournament.TournamentServicePreviousSessionInfo.Request();
            request.Token = Manager.GameLoginToken;
            Send(servicePreviousSession, ConnectionType.PREVIOUS_SESSION_INFO, HTTPMethods.Post, _resolver, request);
        }

        public void DoConnectionNextSessionInfo(LobbyServiceManager.IServiceDataResolver _resolver)
        {
            BriveMex.Tournament.TournamentServiceNextSessionInfo.Request request = new BriveMex.Tournament.TournamentServiceNextSessionInfo.Request();
            request.Token = Manager.GameLoginToken;
            Send(serviceNextSession, ConnectionType.NEXT_SESSION_INFO, HTTPMethods.Post, _resolver, request);
        }

        /// <summary>
        /// Joins the room held in currentActiveRoomData; an HTML5 game asks for platform 2, a
        /// native one for platform 1.
        /// </summary>
        public void DoConnectionTournamentJoinRoom(LobbyServiceManager.IServiceDataResolver _resolver)
        {
            BriveMex.Tournament.TournamentServiceJoinRoom.Request request = new BriveMex.Tournament.TournamentServiceJoinRoom.Request();
            // Without a current room, RoomId goes as -1 and SessionId falls back to the selected
            // session or -1. The request is sent anyway.
            request.SessionId = ActiveSessionId();
            request.RoomId = ActiveRoomId();
            request.Token = Manager.GameLoginToken;
            GameData gameData = Manager.currentActiveGameData;
            // A missing game counts as native, so null game data gives platform 1.
            request.TargetPlatform = (gameData != null && gameData.type == GameData.Type.HTML5) ? 2 : 1;
            Send(serviceJoinRoom, ConnectionType.JOIN_ROOM, HTTPMethods.Post, _resolver, request);
        }

        public void DoConnectionTournamentGetLeaderboard(LobbyServiceManager.IServiceDataResolver _resolver)
        {
            BriveMex.Tournament.TournamenServiceGetLeaderboard.Request request = new BriveMex.Tournament.TournamenServiceGetLeaderboard.Request();
            request.Token = Manager.GameLoginToken;
            request.SessionId = ActiveSessionId();
            request.RoomId = ActiveRoomId();
            // Tells the server whether the player has joined, using the manager's HasJoinedGame
            // flag at call time.
            request.IsRoomJoined = Manager.HasJoinedGame;
            Send(serviceGetLeaderboard, ConnectionType.GET_LEADERBOARD, HTTPMethods.Post, _resolver, request);
        }

        public void DoConnectionGetPreviousRoomLeaderboard(LobbyServiceManager.IServiceDataResolver _resolver)
        {
            BriveMex.Tournament.TournamenServiceGetPreviousRoomLeaderboard.Request request = new BriveMex.Tournament.TournamenServiceGetPreviousRoomLeaderboard.Request();
            request.Token = Manager.GameLoginToken;
            request.SessionId = ActiveSessionId();
            request.RoomId = ActiveRoomId();
            Send(servicePreviousLeaderboard, ConnectionType.GET_PREVIOUS_LEADERBOARD, HTTPMethods.Post, _resolver, request);
        }

        public void DoConnectionTournamentGetResult(LobbyServiceManager.IServiceDataResolver _resolver)
        {
            BriveMex.Tournament.TournamenServiceGetResult.Request request = new BriveMex.Tournament.TournamenServiceGetResult.Request();
            request.Token = Manager.GameLoginToken;
            request.SessionId = ActiveSessionId();
            request.RoomId = ActiveRoomId();
            Send(serviceGetResult, ConnectionType.GET_RESULT, HTTPMethods.Post, _resolver, request);
        }

        public void DoConnectionTournamentGetHistory(LobbyServiceManager.IServiceDataResolver _resolver)
        {
            // Unlike the room-bound calls, the history request sends only the token, with no
            // session or room id.
            BriveMex.Tournament.TournamenServiceGetHistory.Request request = new BriveMex.Tournament.TournamenServiceGetHistory.Request();
            request.Token = Manager.GameLoginToken;
            Send(serviceGetHistory, ConnectionType.GET_HISTORY, HTTPMethods.Post, _resolver, request);
        }

        /// <summary>
        /// Sends the action the player chose, read from CurrentPlayerAction at call time.
        /// </summary>
        public void DoConnectionTournamentInsertPlayerAction(LobbyServiceManager.IServiceDataResolver _resolver)
        {
            BriveMex.Tournament.TournamenServiceInsertPlayerAction.Request request = new BriveMex.Tournament.TournamenServiceInsertPlayerAction.Request();
            request.SessionId = ActiveSessionId();
            request.RoomId = ActiveRoomId();
            request.Token = Manager.GameLoginToken;
            // Sent as an integer, so changing the numbers behind CurrentPlayerAction changes what
            // the server receives.
            request.ActionCode = (int)Manager.CurrentPlayerAction;
            Send(serviceInsertPlayerAction, ConnectionType.INSERT_PLAYER_ACTION, HTTPMethods.Post, _resolver, request);
        }

        /// <summary>
        /// Maps a connection type to its resolver and casts the result to T, so T must match what
        /// that resolver returns or the cast throws. Types without a resolver give default(T).
        /// </summary>
        public T ResolveData<T>(ConnectionType _type, string _json)
        {
            // For example, ResolveData<HistoryDataList>(ConnectionType.GET_HISTORY, json) runs
            // customHistoryResolver, while the same call with INSERT_PLAYER_ACTION finds no
            // resolver and returns null.
            BaseResolverPrototype resolver = GetResolver(_type);
            if (resolver == null)
            {
                return default(T);
            }
            // When T is a non-nullable value type and Resolve returns null, this unboxing throws
            // NullReferenceException rather than giving default(T).
            return (T)resolver.Resolve(_json);
        }

        private BaseResolverPrototype GetResolver(ConnectionType _type)
        {
            // Every type without a case, INSERT_PLAYER_ACTION among them, falls to default and
            // gives null. A new ConnectionType whose reply needs parsing needs both a resolver
            // field and a case here.
            switch (_type)
            {
                case ConnectionType.LOGIN: return customLoginResolver;
                case ConnectionType.GET_GAME_LIST: return customGameListResolver;
                case ConnectionType.GET_BONUS_DATA: return customBonusResolver;
                case ConnectionType.CURRENT_SESSION_INFO: return customCurrentSessionResolver;
                case ConnectionType.CURRENT_SESSION_ROOM_INFO: return customCurrentSessionRoomResolver;
                case ConnectionType.PREVIOUS_SESSION_INFO: return customPreviousSessionResolver;
                case ConnectionType.NEXT_SESSION_INFO: return customNextSessionResolver;
                case ConnectionType.JOIN_ROOM: return customJoinRoomResolver;
                case ConnectionType.GET_LEADERBOARD: return customCurrentLeaderboardResolver;
                case ConnectionType.GET_PREVIOUS_LEADERBOARD: return customPreviousLeaderboardResolver;
                case ConnectionType.GET_RESULT: return customResultResolver;
                case ConnectionType.GET_HISTORY: return customHistoryResolver;
                default: return null;
            }
        }

        /// <summary>
        /// The room-bound requests use the room the player is looking at or playing.
        /// </summary>
        private int ActiveSessionId()
        {
            // The room's own SessionId wins over the selected session, so while a room is chosen,
            // the session selection does not change these requests. For example, room SessionId 4
            // with session 9 gives 4, no room with session 9 gives 9, and neither gives -1.
            if (Manager.currentActiveRoomData != null) return Manager.currentActiveRoomData.SessionId;
            if (Manager.currentActiveSessionData != null) return Manager.currentActiveSessionData.sessionId;
            return -1;
        }

        private int ActiveRoomId()
        {
            // -1 marks no room. The room-bound requests send it unchanged rather than stopping.
            return Manager.currentActiveRoomData != null ? Manager.currentActiveRoomData.RoomId : -1;
        }

        private void Send(TournamentService _service, ConnectionType _type, HTTPMethods _method, LobbyServiceManager.IServiceDataResolver _resolver, object _request)
        {
            // Built for every request, including the bonus GET, whose null body leaves only the
            // path after "Sent". The colour tag is Unity rich-text markup.
            string debugString = string.Format("<color=orange>Sent {0} {1}</color>", _service.Path, _request == null ? string.Empty : JsonUtility.ToJson(_request));
            // The service key is the type's integer value as decimal text, so a ConnectionType of
            // value 5 goes as "5". The request object itself is passed on, not the JSON made
            // above.
            TournamentGameManager.mLobbyServiceManagerHandler.DoConnectionCustomServiceType(_service, ((int)_type).ToString(), debugString, _method, _resolver, true, _request);
        }

        /// <summary>
        /// One tournament endpoint: the path under the tournament game url.
        /// </summary>
        private class TournamentService : LobbyServiceManager.CustomConnectionService
        {
            /// <summary>
            /// Appended to the base url exactly as given. Each path here begins with "/", so a base
            /// url ending in "/" would produce "//".
            /// </summary>
            public readonly string Path;

            public TournamentService(string _path)
            {
                Path = _path;
            }

            public override string GetUrl()
            {
                // Read on every call, so a new TournamentGameUrl from a later game login applies
                // to every endpoint without rebuilding them. A null url yields just the path,
                // since concatenating null with a string gives the string.
                return Singleton<TournamentGameManager>.Instance.TournamentGameUrl + Path;
            }
        }
    }
}
