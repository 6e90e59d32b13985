/*
 * Starts the star-ranking lobby requests and turns their JSON replies into typed data. Each
 * DoConnection method fills a request object with the schedule, session or room values it is
 * given. It adds the operator id and lobby token from ValbeTiaGameManager, then hands the request
 * to the shared lobby service handler. Along with it go a reused service object, a ConnectionType
 * code and a debug string. ResolveData is the way back: the caller passes the same ConnectionType
 * and the reply text, and it picks the Inspector-assigned resolver for that type.
 */
using UnityEngine;
using BriveMex;
using static BriveMex.Network.LobbyServiceManager;
namespace PelveRix.Lobby.GameMode.StarRanking
{
    public class StarRankingConnectionHandler : MonoBehaviour
    {
        /// <summary>
        /// These resolvers are set in the Inspector, and ResolveData calls Resolve on the matching
        /// one with no null check, so each type that will be resolved needs its field assigned.
        /// </summary>
        [SerializeField] private StarRankBaseResolverPrototype customPreviousSessionResolver;
        [SerializeField] private StarRankBaseResolverPrototype customCurrentSessionResolver;
        [SerializeField] private StarRankBaseResolverPrototype customCurrentLeaderboardResolver;
        [SerializeField] private StarRankBaseResolverPrototype customPreviousLeaderboardResolver;
        [SerializeField] private StarRankBaseResolverPrototype customHistoryResolver;

        /// <summary>
        /// One service object per endpoint is created with the component and reused for every call
        /// of that kind, so requests of one kind always go through the same instance.
        /// </summary>
        private StarRankingGetSession starRankingGetSession = new StarRankingGetSession();
        private StarRankingGetLeaderboard starRankingGetLeaderboard = new StarRankingGetLeaderboard();
        private StarRankingGetPlayerHistory starRankingGetHistory = new StarRankingGetPlayerHistory();
        private StarRankingGetPreviousSession starRankingGetPrevSession = new StarRankingGetPreviousSession();
        private StarRankingGetBonus starRankGetBonus = new StarRankingGetBonus();

        /// <summary>
        /// The ConnectionType value is passed to the handler as the decimal text of its integer
        /// value, not as the enum name.
        /// </summary>
        public void DoConnectionStarRankGetSession(IServiceDataResolver _resolver, int _scheduleID)
        {
            StarRankingGetSession.Request request = new StarRankingGetSession.Request();
            request.ScheduleId = _scheduleID;
            // Operator id and token are read from ValbeTiaGameManager when the call is made, so
            // whatever values are current at that moment are sent.
            request.OperatorId = ValbeTiaGameManager.Instance.loginData.operatorId;
            request.Token = ValbeTiaGameManager.Instance.lobbyServiceToken;

            // Sent by POST with the whole request object; the reply should later be resolved with
            // CURRENT_SESSION_INFO so that customCurrentSessionResolver handles it.
            ValbeTiaGameManager.mLobbyServiceManagerHandler.DoConnectionCustomServiceType(starRankingGetSession, ((int)ConnectionType.CURRENT_SESSION_INFO).ToString(), starRankingGetSession.GetDebugString(request), BestHTTP.HTTPMethods.Post, _resolver, true, request);
        }

        /// <summary>
        /// Current and previous leaderboards share one request shape and one service object;
        /// isCurrent only chooses which ConnectionType code is passed, and therefore which resolver
        /// should handle the reply.
        /// </summary>
        public void DoConnectionStarRankGetLeaderboard(IServiceDataResolver _resolver, bool isCurrent, int _sessionId, int _roomId, int _type)
        {
            StarRankingGetLeaderboard.Request request = new StarRankingGetLeaderboard.Request();
            request.SessionId = _sessionId;
            request.RoomId = _roomId;
            request.Type = _type;
            request.OperatorId = ValbeTiaGameManager.Instance.loginData.operatorId;
            request.Token = ValbeTiaGameManager.Instance.lobbyServiceToken;

            if (isCurrent)
            {
                ValbeTiaGameManager.mLobbyServiceManagerHandler.DoConnectionCustomServiceType(starRankingGetLeaderboard, ((int)ConnectionType.GET_CURRENT_LEADERBOARD).ToString(), starRankingGetLeaderboard.GetDebugString(request), BestHTTP.HTTPMethods.Post, _resolver, true, request);
            }
            else
            {
                ValbeTiaGameManager.mLobbyServiceManagerHandler.DoConnectionCustomServiceType(starRankingGetLeaderboard, ((int)ConnectionType.GET_PREVIOUS_LEADERBOARD).ToString(), starRankingGetLeaderboard.GetDebugString(request), BestHTTP.HTTPMethods.Post, _resolver, true, request);
            }
        }

        /// <summary>
        /// History needs no schedule or session, only the token and operator id.
        /// </summary>
        public void DoConnectionStarRankGetPlayerHistory(IServiceDataResolver _resolver)
        {
            StarRankingGetPlayerHistory.Request request = new StarRankingGetPlayerHistory.Request();
            request.Token = ValbeTiaGameManager.Instance.lobbyServiceToken;
            request.OperatorId = ValbeTiaGameManager.Instance.loginData.operatorId;
            ValbeTiaGameManager.mLobbyServiceManagerHandler.DoConnectionCustomServiceType(starRankingGetHistory, ((int)ConnectionType.GET_HISTORY).ToString(), starRankingGetHistory.GetDebugString(request), BestHTTP.HTTPMethods.Post, _resolver, true, request);
        }

        /// <summary>
        /// Same shape as the current-session call, but tagged PREVIOUS_SESSION_INFO, so its reply
        /// belongs to customPreviousSessionResolver.
        /// </summary>
        public void DoConnectionStarRankGetPrevSession(IServiceDataResolver _resolver, int _scheduleID)
        {
            StarRankingGetPreviousSession.Request request = new StarRankingGetPreviousSession.Request();
            request.ScheduleId = _scheduleID;
            request.OperatorId = ValbeTiaGameManager.Instance.loginData.operatorId;
            request.Token = ValbeTiaGameManager.Instance.lobbyServiceToken;

            ValbeTiaGameManager.mLobbyServiceManagerHandler.DoConnectionCustomServiceType(starRankingGetPrevSession, ((int)ConnectionType.PREVIOUS_SESSION_INFO).ToString(), starRankingGetPrevSession.GetDebugString(request), BestHTTP.HTTPMethods.Post, _resolver, true, request);
        }

        /// <summary>
        /// The bonus call sends an empty request by GET with no token or operator id attached.
        /// </summary>
        public void DoConnectionStarRankGetBonus(IServiceDataResolver _resolver, int _scheduleID)
        {
            StarRankingGetBonus.Request request = new StarRankingGetBonus.Request();
            ValbeTiaGameManager.mLobbyServiceManagerHandler.DoConnectionCustomServiceType(starRankGetBonus, ((int)ConnectionType.CHECK_STAR_RANK_BONUS).ToString(), starRankGetBonus.GetDebugString(request), BestHTTP.HTTPMethods.Get, _resolver, true, request);
        }

        /// <summary>
        /// Maps a connection type to its resolver and casts that resolver's result to T, so the
        /// caller must ask for the type that resolver produces or the cast throws
        /// InvalidCastException. A type with no case, such as CHECK_STAR_RANK_BONUS, gives
        /// default(T), which is null for reference types.
        /// </summary>
        public T ResolveData<T>(ConnectionType _type, string _json)
        {

            switch (_type)
            {
                case ConnectionType.PREVIOUS_SESSION_INFO:
                    return (T)customPreviousSessionResolver.Resolve(_json);
                case ConnectionType.GET_HISTORY: 
                   return (T)customHistoryResolver.Resolve(_json);
                case ConnectionType.CURRENT_SESSION_INFO: 
                    return (T)customCurrentSessionResolver.Resolve(_json);
                case ConnectionType.GET_CURRENT_LEADERBOARD: 
                    return (T)customCurrentLeaderboardResolver.Resolve(_json);
                case ConnectionType.GET_PREVIOUS_LEADERBOARD: 
                    return (T)customPreviousLeaderboardResolver.Resolve(_json);
                default: return default(T);
            }
        }

    }

}
