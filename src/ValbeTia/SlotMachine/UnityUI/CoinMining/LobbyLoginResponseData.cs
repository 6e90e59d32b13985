/*
 * JSON-serializable lobby login reply. It holds the lobby URL, the player and a timestamp, and the
 * nested DetailsData carries the status, the localized descriptions and a token.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.CoinMining {
	[System.Serializable]
	public class LobbyLoginResponseData {
		public DetailsData details;
		public string lobbyUrl;
		public string player;
		public long ts;

		[System.Serializable]
		public class DetailsData {
			public string description;
			public string description_cn;
			public string status;
			public string token;
		}
	}
}
