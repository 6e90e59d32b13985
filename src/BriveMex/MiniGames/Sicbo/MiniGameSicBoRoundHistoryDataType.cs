/*
 * Marks a round-history list as holding Big or Small bets; list items read this from a parent to
 * choose their data.
 */
using UnityEngine;

namespace BriveMex.MiniGames.Sicbo
{
    public class MiniGameSicBoRoundHistoryDataType : MonoBehaviour
    {
        public enum DataType
        {
            Big,
            Small
        }

        [SerializeField] DataType dataType;

        public DataType SicBoRoundHistoryDataType
        {
            get
            {
                return dataType;
            }
        }
    }
}
