/*
 * JSON body for the coin-mining Login call, which carries the session token.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.CoinMining {
	[System.Serializable]
	public class LoginRequestData {
		public string Token;
	}
}
