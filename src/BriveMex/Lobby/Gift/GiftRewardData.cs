namespace BriveMex.Lobby.Gift
{
    /// <summary>
    /// A class which is passed between the view and the controller of the game 
    /// to determine the result of the rolling event
    /// </summary>
    public class GiftRewardData
    {
		/// <summary>
		/// Rarity of gift
		/// </summary>
        public Rarity rarity;

        /// <summary>
        /// Identifies the claimed transaction, matching GiftData.tranId.
        /// </summary>
        public string tranId;
        public string bonusCode;

        /// <summary>
        /// Possible rewards. rewardIndex selects the entry, and rewardReceived holds the amount
        /// awarded.
        /// </summary>
        public double[] rewardsPool;
        public int rewardIndex;
        public double rewardReceived;
    }
}
