/*
 * Asks the game service for its protocol version with a GET to the host plus "ServerInfo", sending
 * no body. Resolve maps the reply's ProtocolVersion field onto Response and also keeps it in
 * responseData.
 */
using UnityEngine;
using OneSDK.Net;
using OneSDK.StarterPack.Net;

namespace ValbeTia.Net
{
    public class SlotServerInfoConnector : BaseConnector
    {
        public class Response
        {
            public string ProtocolVersion;
        }

        public Response responseData;

        public SlotServerInfoConnector() : base(null) { }

        public override RequestMethod GetRequestMethod()
        {
            return RequestMethod.GET;
        }
        public override string GetUrl()
        {
            return gameServiceHost + "ServerInfo";
        }

        public override string InitParameters()
        {
            return string.Empty;
        }

        public Response Resolve(string response)
        {
            responseData = new Response();
            responseData = JsonUtility.FromJson<Response>(response);

            return responseData;
        }
    }
}
