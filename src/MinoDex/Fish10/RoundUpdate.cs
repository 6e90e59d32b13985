/*
 * Immutable message carrying a round number and that round's phase.
 */
using UnityEngine;

namespace MinoDex.Fish10
{
    public class RoundUpdate
    {
        public int roundNumber { get; private set; }
        public int roundPhase { get; private set; }

        public RoundUpdate(int _roundNumber, int _roundPhase)
        {
            this.roundNumber = _roundNumber;
            this.roundPhase = _roundPhase;
        }
    }
}
