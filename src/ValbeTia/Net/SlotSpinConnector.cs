/*
 * Posts spin and re-spin requests to the game service, with whatever object SetParam stored as the
 * body. A SpinRequest sends the bet value, line bet and total lines, while a ReSpinRequest sends
 * only the session fields.
 */
using UnityEngine;
using ValbeTia;

namespace ValbeTia.Net
{
    public class SlotSpinConnector : OneSDK.StarterPack.Net.BaseConnector
    {
        string targetUrl;
        public class SpinRequest
        {
            public string ProtocolVersion;
            public string SessionId;
            public int Client;
            public int SlotId;
            public int BetValue;
            public int LineBet;
            public int TotalLines;
        }

        public class ReSpinRequest
        {
            public string ProtocolVersion;
            public string SessionId;
            public int Client;
            public int SlotId;
        }

        public SlotSpinConnector() : base(null) { }


        public override RequestMethod GetRequestMethod()
        {
            return RequestMethod.POST;
        }

        public override string GetUrl()
        {
            // The URL is built from gameServiceHost on the first call and then cached, so later
            // calls reuse it until SetUrl replaces it; SetUrl(null) makes the next call rebuild
            // it.
            if (targetUrl == null)
            {
                targetUrl = gameServiceHost + "Spin";
            }
            return targetUrl;
        }

        private object request;
        public override string InitParameters()
        {
            return JsonUtility.ToJson(request);
        }
        public void SetUrl(string url) { targetUrl = url; }
        public void SetParam(object request)
        {
            this.request = request;
        }
    }
}
