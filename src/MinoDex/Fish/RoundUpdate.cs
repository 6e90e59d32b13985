// Joined from MinoDex.Fish4.RoundUpdate (the family copy of the shared fish framework), namespace changed to MinoDex.Fish.
using UnityEngine;
using SimpleJSON;

namespace MinoDex.Fish
{
    /// <summary>
    /// Immutable round number and phase pair, stored as given with no validation.
    /// </summary>
    public class RoundUpdate
    {
        //라운드 순서
        public int roundNumber { get; private set; }
        //라운드 상태값 (바다 안정화 대기 중/ 대기 중/ 진행 중)
        public int roundPhase { get; private set; }


        public RoundUpdate(int _roundNumber, int _roundPhase)
        {
            roundNumber = _roundNumber;
            roundPhase = _roundPhase;
        }
    }
}
