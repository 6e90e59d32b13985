/*
 * Reports a round's number and phase. Both are set by the constructor, can be read anywhere and
 * can be written only inside the class.
 */
using UnityEngine;

namespace MinoDex.MicroFish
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
