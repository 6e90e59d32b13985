/*
 * Read-only record of one leaderboard entry (rank, display name, won amount, unique id), written
 * only through UpdateStarRankingPlayerData.
 */
using UnityEngine;
using System;
namespace PelveRix.Lobby.GameMode.StarRanking
{
    [System.Serializable]
    public class StarRankingPlayerData
    {
        private long rank;
        private string displayName = string.Empty;
        private long wonAmount;
        private string uniqueId = string.Empty;
        /// <summary>
        /// Delegates to UpdateStarRankingPlayerData so construction and later refills set all four
        /// fields the same way.
        /// </summary>
        public StarRankingPlayerData(long _rank, string _name, long _won, string _id)
        {
            UpdateStarRankingPlayerData(_rank, _name, _won, _id);
        }

        /// <summary>
        /// Overwrites every field and returns this, so an existing entry can be refilled and used
        /// in one expression.
        /// </summary>
        public StarRankingPlayerData UpdateStarRankingPlayerData(long _rank, string _name, long _won, string _id)
        {
            rank = _rank;
            displayName = _name;
            wonAmount = _won;
            uniqueId = _id;
            return this;
        }

        public long PlayerRank
        {
            get { return rank; }
        }
        public string DisplayName
        {
            get { return displayName; }
        }
        public long WonAmountInteger
        {
            get { return wonAmount; }
        }
        public string UniqueID
        {
            get { return uniqueId; }
        }
    }
}
