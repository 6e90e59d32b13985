/*
 * Sends a profile update to the lobby service as a POST. Its JSON body is whatever object SetParam
 * stored, normally a Request carrying the new display name and personal message along with the
 * token, operator id and client type. It defines no reply parsing.
 */
using UnityEngine;
using ValbeTia;
using ValbeTia.SlotMachine;

namespace OneSDK.StarterPack.Net
{
	public class PlayerProfileUpdateConnector : BaseConnector
	{
		private object request;

		public class Request
		{
			public string token;
			public string opId;
			public string clientType;
			public string displayName;
			public string personalMsg;
		}

		public PlayerProfileUpdateConnector() : base(null) { }
        
		public override string GetUrl()
		{
			return DataManager.Instance.serviceManager.lobbyServiceUrl + "/UpdatePlayerProfile";
		}
        
		public override RequestMethod GetRequestMethod()
		{
			return RequestMethod.POST;
		}
        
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
