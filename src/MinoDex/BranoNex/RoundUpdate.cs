/*
 * Immutable pair of round number and round phase, set once by the constructor.
 */
namespace MinoDex.BranoNex
{
    public class RoundUpdate
    {
        public int roundNumber { get; private set; }

        public int roundPhase { get; private set; }

        public RoundUpdate(int _roundNumber, int _roundPhase)
        {
            roundNumber = _roundNumber;
            roundPhase = _roundPhase;
        }
    }
}
