/*
 * JSON body for the GetPrizes call, which carries only the session token.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.CoinMining {
	[System.Serializable]
	public class GetPrizesRequestData {
		public string Token;
	}
}
