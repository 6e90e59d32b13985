/*
 * Logs a player into the slot game service. The LoginRequest set by SetParam is posted as JSON to
 * the host plus "Login", and Resolve maps the reply onto Response.
 */
using UnityEngine;
using OneSDK.Net;
using OneSDK.StarterPack.Net;

namespace ValbeTia.Net
{
    public class SlotLoginConnector : BaseConnector
    {
        public class LoginRequest
        {
            public string ProtocolVersion;
            /// <summary>
            /// SlotId is a string here, while spin requests send it as an int.
            /// </summary>
            public string SlotId;
            public int Client;
            public string SessionId;
        }

        public class Response
        {
            public int Status;
            public string SessionId;
            public string Username;
            public double TotalCoins;
        }

        private LoginRequest loginRequest;
        public Response responseData;

        public SlotLoginConnector() : base(null) { }

        public override RequestMethod GetRequestMethod()
        {
            return RequestMethod.POST;
        }
        public override string GetUrl()
        {
            return gameServiceHost + "Login";
        }

        public override string InitParameters()
        {
            return JsonUtility.ToJson(loginRequest);
        }

        public void SetParam(LoginRequest request)
        {
            this.loginRequest = request;
        }

        public Response Resolve(string response)
        {
            responseData = new Response();
            // JsonUtility matches field names exactly, so the reply's keys have to be Status,
            // SessionId, Username and TotalCoins, and missing keys leave default values. Each call
            // replaces responseData.
            responseData = JsonUtility.FromJson<Response>(response);

            return responseData;
        }
    }
}
