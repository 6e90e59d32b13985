/*
 * Holds one statement entry: a date string plus one payload struct per game center. The lobby
 * controllers read only the struct that matches the current center.
 */
using System;
using UnityEngine;

namespace BriveMex
{
    [Serializable]
    public class StatementData
    {
        public string date;

        public CashData cashData;

        public SeamlessData seamlessData;

        public VietProjData vietProjData;


        [Serializable]
        public struct CashData
        {
            /// <summary>
            /// Kept as strings: controllers display them unchanged and parse them only to pick the
            /// negative color, so they must hold numeric text.
            /// </summary>
            public string betsAmount;
            public string winsAmount;
            public int totalGames;
            public string winLose;
        }

        [Serializable]
        public struct SeamlessData
        {
            /// <summary>
            /// Seamless and VietProj amounts are doubles that the controllers format with two
            /// decimals.
            /// </summary>
            public double balance;
            public double commission;
            public double deposit;

            public double winlose;
            public double withdrawal;

            public double turnover;
            public double validturnover;
            public double settlement;
        }

        [Serializable]
        public struct VietProjData
        {
            public double receiveAmount;
            public double sendAmount;
            public double turnover;
            public double validturnover;
            public double winLose;
        }
    }
}
