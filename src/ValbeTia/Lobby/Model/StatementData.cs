/*
 * Holds one row of a player statement: the date, bet, win and win/lose amounts as preformatted
 * strings, and the game count as an int, all behind plain get/set properties. isCamsData and
 * camsData carry an extra set of figures for the CAMS option.
 */
using UnityEngine;

namespace ValbeTia.Lobby.Model
{
    public class StatementData
    {
        private string date;
        public bool isCamsData { get; set; }
        private string betsAmount;
        private string winsAmount;
        private int totalGames;
        private string winLose;
        /// <summary>
        /// Fills every string with string.Empty and the count with 0, so no property returns null
        /// before being set.
        /// </summary>
        public StatementData()
            : this(string.Empty, string.Empty, string.Empty, 0, string.Empty)
        {
        }

        public StatementData(string date, string betsAmount, string winsAmount, int totalGames, string winLose)
        {
            this.date = date;
            this.betsAmount = betsAmount;
            this.winsAmount = winsAmount;
            this.totalGames = totalGames;
            this.winLose = winLose;
        }

        public string Date
        {
            get { return date; }
            set { date = value; }
        }

        public string BetsAmount
        {
            get { return betsAmount; }
            set { betsAmount = value; }
        }

        public string WinsAmount
        {
            get { return winsAmount; }
            set { winsAmount = value; }
        }

        public int TotalGames
        {
            get { return totalGames; }
            set { totalGames = value; }
        }

        public string WinLose
        {
            get { return winLose; }
            set { winLose = value; }
        }

        /// <summary>
        /// A struct, so all eight figures read as 0 until it is assigned.
        /// </summary>
        public CamsData camsData; //for CAMS option

        public struct CamsData
        {
            public double balance,commission,deposit,winlose,withdrawal,turnover,validturnover,settlement;
        }
    }
}
