/*
 * GetWinners reply; WinnerNode splits each entry on '|' into five columns.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.CoinMining {
	[System.Serializable]
	public class GetWinnersResponseData {
		public string[] LatestWinners;
		public string[] BiggestWinners;
		public int Status;
		public long Ts;
	}
}
