/*
 * JSON-serializable lobby login request with player credentials, an app key and a language.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.CoinMining {
	[System.Serializable]
	public class LobbyLoginRequestData {
		public string playerLoginId;
		public string playerPassword;
		public string appKey;
		public string language;
	}
}
