/*
 * An immutable record of one leaderboard row, set once in the constructor and read only through
 * getters. The leaderboard controller turns each instance into a row's text, picture and state
 * triggers, using the picture URL as the texture cache key and testing the action type as bit
 * flags.
 */
namespace ValbeTia.SlotMachine.UnityUI.Tournament
{
    using UnityEngine;
    using BriveMex.Tournament;

    public class DisplayData
    {
        private int playerId;
        private string playerName;
        private int rankNumber;
        private long coins;
        private TournamentPlayerActionType actionType;
        private bool isSelf;
        private string profilePicUrl;

        public DisplayData(int playerId,
                           int rankIndex,
                           string playerName,
                           long coins,
                           int actionTypeId,
                           bool isSelf,
                           string profilePicUrl
                           )
        {
            this.playerId = playerId;
            this.rankNumber = rankIndex;
            this.playerName = playerName;
            this.coins = coins;
            // The integer id is cast with no range check, so any id yields a value; the controller
            // then tests that value bit by bit rather than by exact match.
            this.actionType = (TournamentPlayerActionType)actionTypeId;
            this.isSelf = isSelf;
            this.profilePicUrl = profilePicUrl;
        }

        public int PlayerID { get { return playerId; } }
        public string PlayerName { get { return playerName; } }
        public int RankNumber { get { return rankNumber; } }
        public long Coins { get { return coins; } }
        public TournamentPlayerActionType ActionType { get { return actionType; } }
        public bool IsSelf { get { return isSelf; } }
        public string ProfilePicUrl { get { return profilePicUrl; } }
    }
}
