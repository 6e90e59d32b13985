/*
 * JSON body posted to the CheckPlayerReward endpoint when a qualifying spin starts.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.CoinMining {
	[System.Serializable]
	public class CheckPlayerRewardRequestData {
		public string PlayerId;
		public string GameCode;
		public int BetSize;
		public string Token;

	}
}
