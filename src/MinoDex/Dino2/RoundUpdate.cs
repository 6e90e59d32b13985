/*
 * Pairs a round number with a round phase; both are fixed by the constructor.
 */
namespace MinoDex.Dino2 {
    using UnityEngine;
    using SimpleJSON;

    public class RoundUpdate {
        public int roundNumber { get; private set; }
        public int roundPhase { get; private set; }
        public RoundUpdate(int _roundNumber, int _roundPhase) {
            roundNumber = _roundNumber;
            roundPhase = _roundPhase;
        }
    }
}
