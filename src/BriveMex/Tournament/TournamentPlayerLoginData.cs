/*
 * Holds a player's tournament login state: ticket balance and expiry, turnover progress, an
 * unfinished game to resume, and the last result. Progress also formats and scales its turnover
 * numbers for display.
 */
using UnityEngine;
using System;
using BriveMex.Network;
namespace BriveMex.Tournament
{
    public class TournamentPlayerLoginData
    {
        public int ticketBalance;
        public string ticketExpiredDate = string.Empty;
        public Progress progress;
        public UnFinishedGame unFinishedGame;
        public LastGameResult lastGameResult;

        public class Progress
        {
            public int turnoverCurrent;
            public int turnoverGoal;
            public int ticketBalance;
            public int vipTicketBalance;
            public string GetTurnover()
            {
                // The "###,##0" format groups thousands and keeps at least one digit. Current 1500
                // and goal 3000 give "<color=yellow>1,500</color>/3,000", with the separator taken
                // from the current culture.
                return string.Format("<color=yellow>{0}</color>/{1}", turnoverCurrent.ToString("###,##0"), turnoverGoal.ToString("###,##0"));
            }
            public float GetTurnoverProgress()
            {
                // The cast makes this a float division. 1500 of 3000 gives 0.5. A goal of 0 gives
                // Infinity, or NaN if the current value is also 0, and no exception is thrown.
                return turnoverCurrent / (float)turnoverGoal;
            }
        }
        public class UnFinishedGame
        {
            public string gameId = string.Empty;
            public int sessionId;
            public int roomId;
        }
        public class LastGameResult
        {
            public int ranking;
            public bool gameWon;
            public int turnover;
        }
    }
}
