/*
 * Mutable holder for the outcome of a player's last tournament game. V1LastGameResultResolver and
 * V1LoginResolver create it and set each property only when the matching JSON node tests true, so
 * absent fields keep 0 or false.
 */
namespace WelroRio
{
    public class LastGameResult
    {
        int sessionId;
        int roomId;
        int ranking;
        bool gameWon = false;
        /// <summary>
        /// Amount is a long, but both resolvers fill it from a JSON int.
        /// </summary>
        long amount = 0;
        int reward = 0;

        public LastGameResult()
        {

        }

        public int SessionId
        {
            get { return sessionId; }
            set { sessionId = value; }
        }

        public int RoomId
        {
            get { return roomId; }
            set { roomId = value; }
        }

        public int Ranking
        {
            get { return ranking; }
            set { ranking = value; }
        }

        public bool GameWon
        {
            get { return gameWon; }
            set { gameWon = value; }
        }

        public long Amount
        {
            get { return amount; }
            set { amount = value; }
        }

        public int Reward
        {
            get { return reward; }
            set { reward = value; }
        }
    }
}
