/*
 * Represents one leaderboard entry: rank, avatar, name, amount won and action type, plus an
 * optional spin balance. Both constructors route through UpdatePlayerData, which is public and can
 * refresh the same object in place. V1CurrentLeaderboardResolver builds these, and
 * TournamentRoomData.SetPlayerData sorts them by WonAmountInteger.
 */
namespace WelroRio
{
    [System.Serializable]
    public class PlayerData
    {
        int rank;
        string avatarUrl = string.Empty;
        string displayName = string.Empty;
        ulong wonAmount;
        TournamentPlayerActionType playerActionType;
        /// <summary>
        /// A value of -1 marks "not supplied". Only the six-argument constructor sets it, and
        /// UpdatePlayerData leaves it untouched.
        /// </summary>
        int spinBalance = -1;
        
        public PlayerData(int _rank, string _avatarUrl, string _name, ulong _won, int _playerAction)
        {
            UpdatePlayerData(_rank, _avatarUrl, _name, _won, _playerAction);
        }

        public PlayerData(int _rank, string _avatarUrl, string _name, ulong _won, int _playerAction, int _spinBalance)
        {
            UpdatePlayerData(_rank, _avatarUrl, _name, _won, _playerAction);
            spinBalance = _spinBalance;
        }

        public void UpdatePlayerData(int _rank, string _avatarUrl, string _name, ulong _won, int _playerAction)
        {
            rank = _rank;
            avatarUrl = _avatarUrl;
            displayName = _name;
            wonAmount = _won;
            // The int is cast to the enum without validation, so unknown codes are kept as their
            // raw numeric value.
            playerActionType = (TournamentPlayerActionType)_playerAction;
        }

        public int PlayerRank
        {
            get
            {
                return rank;
            }
        }

        public int SpinBalance
        {
            get
            {
                return spinBalance;
            }
        }

        public string AvatarUrl
        {
            get
            {
                return avatarUrl;
            }
        }

        public string DisplayName
        {
            get
            {
                return displayName;
            }
        }

        public ulong WonAmountInteger
        {
            get
            {
                return wonAmount;
            }
        }

        public TournamentPlayerActionType PlayerActionType
        {
            get { return playerActionType; }
        }
    }
}
