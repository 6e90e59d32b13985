/*
 * GetPrizes reply; PrizeNode splits each Prizes entry on '|' into multiplier, total and remaining.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.CoinMining {
	[System.Serializable]
	public class GetPrizesResponseData {
		public string[] Prizes;
		public int Status;
		public long Ts;
	}
}
