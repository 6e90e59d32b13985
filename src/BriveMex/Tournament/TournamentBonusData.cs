/*
 * Holds a tournament bonus table parsed from JSON with Unity's JsonUtility and looks up the reward
 * amounts for a finishing position. GetBonusRewards goes from position to participant-count band,
 * then to the room for the tournament type, then to the amounts. If any step throws, it returns an
 * empty array.
 */
using System;
using System.Linq;
using UnityEngine;

namespace BriveMex.Tournament
{
    [Serializable]
    public class TournamentBonusData
    {
        public BonusData[] Bonus;

        public static TournamentBonusData Resolve(string _json)
        {
            Debug.Log(_json);
            return JsonUtility.FromJson<TournamentBonusData>(_json);
        }

        public int[] GetBonusRewards(TournamentType _type, int _position, int _participants)
        {
            int position = _position;
            // A participant count of 0 or less is treated as 1, so the lookup still lands in a
            // band.
            int participant = _participants > 0 ? _participants : 1;

            TournamentType roomType = _type;

            // First throws when no entry matches the position or room code, as do a null Bonus or
            // a null array. All of these end in the catch below.
            try
            {
                BonusData data = GetBonusData(this.Bonus, position);
                BonusConfig config = GetBonusConfig(data, participant);
                BonusConfigRoom room = GetBonusConfigRoom(config, roomType);
                return GetRewardAmount(room);
            }
            catch (Exception ex)
            {
                Debug.Log(ex == null ? ex.ToString() : ex.StackTrace);
                return new int[0];
            }
        }

        private BonusData GetBonusData(BonusData[] _data, int _position)
        {
            return _data.First(x => x.Position == _position);
        }

        /// <summary>
        /// Bands are inclusive at both ends. With bands 1–10 and 11–50, 10 participants picks the
        /// first band and 60 matches none, so it falls back to Configs[0]. An empty Configs array
        /// throws there.
        /// </summary>
        private BonusConfig GetBonusConfig(BonusData _data, int _participants)
        {
            var config = _data.Configs.FirstOrDefault(x => _participants >= x.FromNumOfPartipant && _participants <= x.ToNumOfPartipant);
            if (config == null)
            {
                return _data.Configs[0];
            }
            else
            {
                return _data.Configs.First(x => _participants >= x.FromNumOfPartipant && _participants <= x.ToNumOfPartipant);
            }
        }

        /// <summary>
        /// Classic maps to room code "1", Heroic to "2", Mytical to "3" and Vip to "4". Any other
        /// type falls back to "1".
        /// </summary>
        private BonusConfigRoom GetBonusConfigRoom(BonusConfig _config, TournamentType _type)
        {
            switch (_type)
            {
                case TournamentType.Classic: return _config.Rooms.First(x => x.Code == "1");
                case TournamentType.Heroic: return _config.Rooms.First(x => x.Code == "2");
                case TournamentType.Mytical: return _config.Rooms.First(x => x.Code == "3");
                case TournamentType.Vip: return _config.Rooms.First(x => x.Code == "4");
                default: return _config.Rooms.First(x => x.Code == "1");
            }
        }

        /// <summary>
        /// Copies the amounts in array order and ignores each reward's Type.
        /// </summary>
        int[] GetRewardAmount(BonusConfigRoom _config)
        {
            int[] rewards = new int[_config.Rewards.Length];
            for (int _i = 0; _i < _config.Rewards.Length; _i++)
            {
                rewards[_i] = _config.Rewards[_i].Amount;
            }
            return rewards;
        }

        [Serializable]
        public class BonusData
        {
            public int Position;
            public BonusConfig[] Configs;
        }

        [Serializable]
        public class BonusConfig
        {
            public int FromNumOfPartipant;
            public int ToNumOfPartipant;
            public BonusConfigRoom[] Rooms;
        }

        [Serializable]
        public class BonusConfigRoom
        {
            public string Code = "0";
            public BonusConfigRoomsReward[] Rewards;
        }

        [Serializable]
        public class BonusConfigRoomsReward
        {
            public string Type = "0";
            public int Amount;
        }
    }
}
