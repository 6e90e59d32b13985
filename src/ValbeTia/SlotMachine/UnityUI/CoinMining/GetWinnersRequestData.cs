/*
 * JSON body for the GetWinners call, which carries only the session token.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.CoinMining {
	[System.Serializable]
	public class GetWinnersRequestData {
		public string Token;
	}
}
