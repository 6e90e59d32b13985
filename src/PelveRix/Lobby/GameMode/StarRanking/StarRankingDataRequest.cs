/*
 * Defines one service class per star-ranking endpoint, each pairing a nested Request shape with
 * its address and a log line. The connection handler fills a Request and passes it, together with
 * the matching service object, to the lobby service handler. Each GetUrl overrides a
 * CustomConnectionService method and rebuilds the address on every call from the lobby handler's
 * service data. Changes to that data therefore affect the next request.
 */
using UnityEngine;

using static BriveMex.Network.LobbyServiceManager;
using BriveMex;

namespace PelveRix.Lobby.GameMode.StarRanking
{
    public class StarRankingGetSession : CustomConnectionService, IStarRankingDebuggable<StarRankingGetSession.Request>
    {
        public class Request
        {
            public int ScheduleId;
            public string OperatorId;
            public string Token;
        }

        /// <summary>
        /// The address is the domain, then the service path, then the endpoint name, joined with no
        /// separator; domain D and path "/p" give "D/p/GetSession", so the path must begin with a
        /// slash.
        /// </summary>
        public override string GetUrl()
        {
            return ValbeTiaGameManager.mLobbyServiceManagerHandler.serviceData.starRankDomainUrl + ValbeTiaGameManager.mLobbyServiceManagerHandler.serviceData.starRankServicePath + "/GetSession";
        }

        public string GetDebugString(Request _request)
        {
            // Unity rich-text color tags make this line stand out in the console; the token is
            // left out of the text.
            return string.Format("<color=orange>Sent {0} ScheduleId {1}, OperatorId {2}.</color>",this.GetType(), _request.ScheduleId, _request.OperatorId);
        }
    }

    public class StarRankingGetLeaderboard: CustomConnectionService, IStarRankingDebuggable<StarRankingGetLeaderboard.Request>
    {
        public class Request
        {
            public int SessionId;
            public int RoomId;           
            public int Type;
            public string OperatorId;
            public string Token;
        }

        public override string GetUrl()
        {
            return ValbeTiaGameManager.mLobbyServiceManagerHandler.serviceData.starRankDomainUrl + ValbeTiaGameManager.mLobbyServiceManagerHandler.serviceData.starRankServicePath + "/GetLeaderboard";
        }

        public string GetDebugString(Request _request)
        {
            // Logs each id that selects the leaderboard; the token is not included.
            return string.Format("<color=orange>Sent {0} SessionID {1}, RoomID {2}, Type {3}, OperatorId. {4}.</color>", this.GetType(), _request.SessionId, _request.RoomId, _request.Type, _request.OperatorId);
        }
    }

    public class StarRankingGetPlayerHistory: CustomConnectionService, IStarRankingDebuggable<StarRankingGetPlayerHistory.Request>
    {
        public class Request
        {
            public string Token;
            public string OperatorId;
        }

        public override string GetUrl()
        {
            return ValbeTiaGameManager.mLobbyServiceManagerHandler.serviceData.starRankDomainUrl + ValbeTiaGameManager.mLobbyServiceManagerHandler.serviceData.starRankServicePath + "/GetPlayerHistory";
        }

        public string GetDebugString(Request _request)
        {
            // Only the operator id is logged, and the token is again omitted.
            return string.Format("<color=orange>Sent {0} Operator{1}.</color>",this.GetType(),_request.OperatorId);
        }
    }

    public class StarRankingGetPreviousSession : CustomConnectionService, IStarRankingDebuggable<StarRankingGetPreviousSession.Request>
    {
        public class Request
        {
            public int ScheduleId;
            public string Token;
            public string OperatorId;
        }

        public override string GetUrl()
        {
            // Same address pattern, ending in GetPrevSessionLite rather than a name matching the
            // class.
            return ValbeTiaGameManager.mLobbyServiceManagerHandler.serviceData.starRankDomainUrl + ValbeTiaGameManager.mLobbyServiceManagerHandler.serviceData.starRankServicePath + "/GetPrevSessionLite";
        }

        public string GetDebugString(Request _request)
        {
            return string.Format("<color=orange>Sent {0} ScheduleId {1},Operator {2}.</color>", this.GetType(), _request.ScheduleId, _request.OperatorId);
        }
    }

    public class StarRankingGetBonus : CustomConnectionService, IStarRankingDebuggable<StarRankingGetBonus.Request>
    {
        /// <summary>
        /// No fields: the bonus call carries no data, so GetDebugString only names the class.
        /// </summary>
        public class Request
        {
        }

        public override string GetUrl()
        {
            // Unlike the other endpoints, this skips starRankServicePath and reads a fixed JSON
            // file path directly under the domain.
            return ValbeTiaGameManager.mLobbyServiceManagerHandler.serviceData.starRankDomainUrl + "/Reward/RewardConfig.json";
        }

        public string GetDebugString(Request _request)
        {
            return string.Format("<color=orange>Sent {0}</color>", this.GetType());
        }
    }
}
