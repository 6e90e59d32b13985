// Project class (was missing): the developer's direct game login on a game server (POST {gameServerUrl}OpLogin), standing in for an operator's login.
using OneSDK.StarterPack.Net;
using UnityEngine;

namespace ValbeTia.Net
{
    public class FakeOpLoginConnector : BaseConnector
    {
        /// <summary>
        /// The OpLogin body {ProtocolVersion, SlotId, Client, LoginId, OPId}.
        /// </summary>
        public class OpLoginRequest : BriveMex.Network.RequestFakeOpLogin
        {
        }

        /// <summary>
        /// The OpLogin reply {ProtocolVersion, SessionId, Status, StatusDescription, GameServerUrl}.
        /// </summary>
        public class OpLoginResponse : BriveMex.FakeOpLoginController.OpLoginResponse
        {
        }

        /// <summary>
        /// Base URL of the game server to log in to; "OpLogin" is appended.
        /// </summary>
        public string GameServerUrl;

        private OpLoginRequest request = new OpLoginRequest();

        public FakeOpLoginConnector() : base(null)
        {
        }

        public void SetParam(OpLoginRequest request)
        {
            this.request = request;
        }

        public override string GetUrl()
        {
            return GameServerUrl + "OpLogin";
        }

        public override RequestMethod GetRequestMethod()
        {
            return RequestMethod.POST;
        }

        public override string InitParameters()
        {
            return JsonUtility.ToJson(request);
        }

        public OpLoginResponse Resolve(string response)
        {
            return JsonUtility.FromJson<OpLoginResponse>(response);
        }
    }
}
