/*
 * Connector for a POST to the lobby service's claim-bonus route. The body is the JSON of whatever
 * object SetParam last stored, so SetParam must be called before the parameters are built. The
 * nested Request type gives the expected fields.
 */
using UnityEngine;
using OneSDK.StarterPack.Net;
using ValbeTia.SlotMachine;

namespace ValbeTia.Util
{
    public class PlayerCompleteQuestConnector : BaseConnector
    {

        private object request;

        public PlayerCompleteQuestConnector() : base(null)
        {
           
        }

        public override BaseConnector.RequestMethod GetRequestMethod()
        {
            return BaseConnector.RequestMethod.POST;
        }

        public override string GetUrl()
        {
            // The route is appended to the lobby service URL that DataManager holds at call time,
            // not one stored when the connector was built.
            return DataManager.Instance.serviceManager.lobbyServiceUrl + "/claimbonus";
        }

        public override string InitParameters()
        {
            // JsonUtility writes the public serializable fields of the stored object's runtime
            // type.
            return JsonUtility.ToJson(request);
        }

        public void SetParam(object request)
        {
            this.request = request;
        }

        public class Request
        {
            public string token;
            public string opId;
            public string code;
            public string tranId;
        }
    }
}
