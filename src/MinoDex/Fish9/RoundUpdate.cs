/*
 * Tells which round is running and which phase it is in.
 */
namespace MinoDex.Fish9
{
    public class RoundUpdate
    {
        public RoundUpdate(int _roundNumber, int _roundPhase)
        {
            roundNumber = _roundNumber;
            roundPhase = _roundPhase;
        }

        public int roundNumber { get; private set; }
        public int roundPhase { get; private set; }
    }
}
