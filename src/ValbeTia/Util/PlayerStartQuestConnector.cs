/*
 * POSTs the stored request object as JSON to the lobby service's start-bonus route. SetParam must
 * be called first, because InitParameters only serializes what it stored.
 */
using UnityEngine;
using OneSDK.StarterPack.Net;
using ValbeTia.SlotMachine;

namespace ValbeTia.Util
{
	public class PlayerStartQuestConnector : BaseConnector
	{
		
		private object request;
		
		public PlayerStartQuestConnector() : base(null)
		{
			
		}
		
		public override BaseConnector.RequestMethod GetRequestMethod()
		{
			return BaseConnector.RequestMethod.POST;
		}
		
		public override string GetUrl()
		{
			// The URL is rebuilt from DataManager on every call.
			return DataManager.Instance.serviceManager.lobbyServiceUrl + "/startbonus";
		}
		
		public override string InitParameters()
		{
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
