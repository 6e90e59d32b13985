/*
 * Posts a free-spin request whose body is the JSON of the object given to SetParam.
 */
using UnityEngine;
using ValbeTia;
using BriveMex;

namespace ValbeTia.Net
{
    public class SlotFreeSpinConnector : OneSDK.StarterPack.Net.BaseConnector
    {
        public class FreeSpinRequest
        {
            public string ProtocolVersion;
            public string SessionId;
            public int Client;
            public int SlotId;
        }

        /// <summary>
        /// JsonUtility serialises the object's runtime type, so passing this subclass adds FreeType
        /// to the body, while the base class sends only the four shared fields.
        /// </summary>
        public class FreeSpinRequestOcean : FreeSpinRequest
        {
            public int FreeType;
        }

        public SlotFreeSpinConnector() : base(null) { }

        public override RequestMethod GetRequestMethod()
        {
            return RequestMethod.POST;
        }

        public override string GetUrl()
        {
            // Read from the game manager on every call. Nothing is inserted between the base URL
            // and "FreeSpin", so the base has to end with a separator.
            return Singleton<ValbeTiaGameManager>.Instance.GetGameServiceUrl() + "FreeSpin";
        }

        private object request;
        public override string InitParameters()
        {
            return JsonUtility.ToJson(request);
        }

        public void SetParam(object request)
        {
            this.request = request;
        }
    }
}
