/*
 * Builds a GET request to the lobby live-casino forward endpoint. Its query carries the shared
 * token, the current locale string and a provider code set through SetProvider.
 */
using OneSDK.StarterPack.Net;
using UnityEngine;
using ValbeTia.SlotMachine;
using ValbeTia.Utils;

namespace ValbeTia.Net.LobbyService
{
	public class PlayerLiveCasinoForwardConnector : LobbyServiceConnectionManager
	{
		/// <summary>
		/// Static, so a provider set on one instance applies to every instance; it stays 0 until
		/// SetProvider runs.
		/// </summary>
		static int providerCode;

		public PlayerLiveCasinoForwardConnector() : base()
		{
        }

        public override RequestMethod GetRequestMethod()
        {
            return RequestMethod.GET;
        }

		public override string GetUrl()
		{
			string url = string.Empty;
			
			// A failed lookup of the endpoint path, such as a key absent from the dictionary, is
			// caught and logged, leaving the URL as the base URL plus the query.
			try
			{
				url = DataManager.Instance.serviceManager.lobbyServiceApiDict[DataManager.GameServicesManager.LobbyServiceAPI.jCasinoForward];
			}
			catch
			{
				Debug.LogWarning("Missing LobbyServiceAPI url, default to none");
				url = string.Empty;
			}

			return DataManager.Instance.serviceManager.lobbyServiceUrl + url + AppendToken();
		}

		public override string InitParameters()
		{
			return string.Empty;
		}

		public void SetProvider(int provider)
		{
			providerCode = provider;
		}

		string AppendToken()
		{
			string finalUrl = string.Format("?t={0}&lang={1}&prov={2}", LobbyServiceConnectionManager.LobbyServiceToken, LanguageManager.LocaleString, providerCode);
			return finalUrl;
		}
	}
}
