/*
 * Bundles the player's account state parsed from the login and join-game responses. The nested
 * Progress and UnFinishedGame objects stay null unless the response carried them.
 */
namespace WelroRio
{
    public class LoginData
    {
        public int ticketBalance;
        /// <summary>
        /// This value is kept when the login response has no Currency, and V1BonusResolver picks
        /// reward tiers by it.
        /// </summary>
        public string currency = "MYR";
        public string ticketExpiredDate = string.Empty;
        
        public string avatarBaseUrl = string.Empty;
        public string avatarUrl = string.Empty;
        public string gameUrl = string.Empty;
        public string gameTicket = string.Empty;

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
                // Example: current 1500 and goal 10000 give "<color=yellow>1,500</color>/10,000",
                // a Unity rich-text string.
                return "<color=yellow>" + turnoverCurrent.ToString("###,##0") + "</color>/" + turnoverGoal.ToString("###,##0");
            }

            public float GetTurnoverProgress()
            {
                // Float division: 1500 of 10000 gives 0.15, and a goal of 0 yields infinity or NaN
                // rather than an exception.
                return turnoverCurrent / (float)turnoverGoal;
            }
        }

        public class UnFinishedGame
        {
            public int sessionId;
            public int roomId;
            public string gameId = string.Empty;
        }
    }
}
