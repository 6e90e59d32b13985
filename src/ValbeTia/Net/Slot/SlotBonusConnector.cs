/*
 * Posts a bonus request to a URL the caller supplies. Both SetUrl and SetParam have to be called
 * before Connect, because GetUrl returns the stored URL unchanged and InitParameters serialises
 * the stored object to JSON, normally a BonusRequest.
 */
using UnityEngine;
using OneSDK.StarterPack.Net;

namespace ValbeTia.Net.Slot
{
    public class SlotBonusConnector : BaseConnector
    {
        private string targetUrl;
        private object request;

        public class BonusRequest
        {
            public string ProtocolVersion;
            public string SessionId;
            public int Client;
            public int SlotId;
        }

        public SlotBonusConnector() : base(null) { }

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
