/*
 * Posts a jackpot request to a URL the caller supplies. GetUrl returns whatever SetUrl stored,
 * unchanged, and InitParameters serialises the object from SetParam, normally a JackpotRequest, so
 * both setters must be called before Connect.
 */
using UnityEngine;
using OneSDK.StarterPack.Net;

namespace ValbeTia.Net.Slot
{
    public class SlotJackpotConnector : BaseConnector
    {
        private string targetUrl;
        private object request;

        public class JackpotRequest
        {
            public string ProtocolVersion;
            public string SessionId;
            public int Client;
            public int SlotId;
        }

        public SlotJackpotConnector() : base(null) { }

        public override RequestMethod GetRequestMethod()
        {
            return RequestMethod.POST;
        }

        public override string GetUrl()
        {
            return targetUrl;
        }

        public override string InitParameters()
        {
			return JsonUtility.ToJson(request);
        }

        public void SetUrl(string url) { targetUrl = url; }
        public void SetParam(object request) { this.request = request; }
    }
}
