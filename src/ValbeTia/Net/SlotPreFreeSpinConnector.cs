/*
 * Posts a pre-free-spin request. The body is the JSON of the object given to SetParam, normally a
 * Request built through its constructor with a free type. The URL is either set by SetUrl or taken
 * from the game manager.
 */
using UnityEngine;
using ValbeTia;
using BriveMex;

namespace ValbeTia.Net
{
    public class SlotPreFreeSpinConnector : OneSDK.StarterPack.Net.BaseConnector
    {
        public class Request
        {
            public string ProtocolVersion;
            public string SessionId;
            public int Client;
            public string SlotId;
            public int FreeType;
            public Request(string pVer, string session, int client, string id, int type)
            {
                ProtocolVersion = pVer;
                SessionId = session;
                Client = client;
                SlotId = id;
                FreeType = type;
            }
        }
        public SlotPreFreeSpinConnector() : base(null) { }

        public override RequestMethod GetRequestMethod()
        {
            return RequestMethod.POST;
        }

        string targetUrl;
        public override string GetUrl()
        {
            // The game manager URL is read only on the first call and then cached. Later calls
            // return the cached value until SetUrl replaces it, and SetUrl(null) makes the next
            // call read it again.
            if (targetUrl == null)
            {
                targetUrl = Singleton<ValbeTiaGameManager>.Instance.GetGameServiceUrl() + "PreFreeSpin";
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
