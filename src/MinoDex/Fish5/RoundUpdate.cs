/*
 * Holds a round number and its phase, both set once in the constructor.
 */
using UnityEngine;

namespace MinoDex.Fish5{
    public class RoundUpdate{
        public RoundUpdate(int _roundNumber, int _roundPhase){
            this.roundNumber = _roundNumber;
            this.roundPhase = _roundPhase;
        }
        public int roundNumber{get; private set;}
        public int roundPhase{get; private set;}
    }
}
