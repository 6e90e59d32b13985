// Missing own class (WelroRio): the resolved prize table, written from V1BonusResolver and CurrentGameView (appflow.md 4 #10).
using System.Linq;

namespace WelroRio
{
    /// <summary>
    /// Prize table of the TTM2020 tournament, as V1BonusResolver reads it from bonus.json: one
    /// config per participant range, one room per room code, and the rewards of the player's
    /// currency by rank. It is not BriveMex.Tournament.TournamentBonusData.BonusData: that table
    /// is keyed by position, codes its rooms as strings and has no ranks.
    /// </summary>
    public class BonusData
    {
        public BonusConfig[] mBonusConfigList;

        public class BonusConfig
        {
            public int FromNumOfPartipant;
            public int ToNumOfPartipant;
            public BonusConfigRoom[] Rooms;
        }

        public class BonusConfigRoom
        {
            public int Code;
            public BonusConfigRoomsReward[] Rewards;
        }

        public class BonusConfigRoomsReward
        {
            public int Rank;
            public int Amount;
        }

        /// <summary>
        /// Reward amounts of a room type for the given number of participants, index 0 for rank 1.
        /// The config whose range holds the count is used, else the first one; a rank without a
        /// reward gives 0. No config or no room of that type gives an empty array.
        /// </summary>
        public int[] GetBonusRewards(TournamentRoomType _type, int _participants)
        {
            if (mBonusConfigList == null || mBonusConfigList.Length == 0)
            {
                return new int[0];
            }

            int participants = _participants > 0 ? _participants : 1;
            BonusConfig config = mBonusConfigList.FirstOrDefault(x => participants >= x.FromNumOfPartipant && participants <= x.ToNumOfPartipant);
            if (config == null)
            {
                config = mBonusConfigList[0];
            }

            BonusConfigRoom room = config.Rooms == null ? null : config.Rooms.FirstOrDefault(x => x.Code == (int)_type);
            if (room == null || room.Rewards == null || room.Rewards.Length == 0)
            {
                return new int[0];
            }

            int[] rewards = new int[System.Math.Max(0, room.Rewards.Max(x => x.Rank))];
            foreach (BonusConfigRoomsReward reward in room.Rewards)
            {
                if (reward.Rank > 0)
                {
                    rewards[reward.Rank - 1] = reward.Amount;
                }
            }
            return rewards;
        }
    }
}
