/*
 * Login reply; RemainingTimeTs is in seconds and is shown as days and as a countdown.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.CoinMining {
	[System.Serializable]
	public class LoginResponseData {
		public int RemainingPrize;
		public long RemainingTimeTs;
		public int Status;
		public long Ts;
	}
}
