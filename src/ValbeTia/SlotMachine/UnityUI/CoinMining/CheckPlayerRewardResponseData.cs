/*
 * JSON reply to CheckPlayerReward; a positive RewardAmount marks a prize awaiting claim.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.CoinMining {
	[System.Serializable]
	public class CheckPlayerRewardResponseData {
		public int RewardAmount;
		public int Multiplier;
		public int RemainingPrize;
		public int Status;
		public long Ts;
	}
}
