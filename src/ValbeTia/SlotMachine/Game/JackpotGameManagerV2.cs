// Project class (was missing): the jackpot mini-games of the P-server rooms: JackpotGameManager with the jackpot tiers the pieces reveal.
namespace ValbeTia.SlotMachine.Game
{
    public partial class JackpotGameManagerV2 : JackpotGameManager
    {
        /// <summary>
        /// The jackpot tiers, in the server's Jackpot.Type order (0 grand ... 3 mini).
        /// </summary>
        public enum CollectableType
        {
            Grand = 0,
            Major = 1,
            Minor = 2,
            Mini = 3,
            GRAND = Grand,
            MAJOR = Major,
            MINOR = Minor,
            MINI = Mini
        }
    }
}
