/*
 * Plain data holders for quest rewards and games. Game is the only serializable one, and
 * MiniQuestRewardData's rarity uses QuestManager's enum.
 */
namespace ValbeTia.Util
{
    using System;
    using System.Collections.Generic;

    public class RewardData
    {
        public string name;
        public double amount;
    }

    [Serializable]
    public class Game
    {
        public string key;
        public string bonusCode;
        public List<MiniQuestData> miniQuestDataList;
    }

    public class MiniQuestRewardData
    {
        public QuestManager.Rarity rarity;
        public string tranId;
        public string bonusCode;
        public double[] rewardsPool;
        /// <summary>
        /// A position in rewardsPool; nothing here keeps it within the array's bounds.
        /// </summary>
        public int rewardIndex;
        public double rewardReceived;
    }
}
