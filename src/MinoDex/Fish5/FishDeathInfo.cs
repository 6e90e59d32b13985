/*
 * Holds one fish kill as a fixed record of the player id, the fish id and the amount won, all set
 * once in the constructor.
 */
using UnityEngine;
using MinoDex.Fish5;

namespace MinoDex.Fish5{
    public class FishDeathInfo{
        public FishDeathInfo(int _playerId, int _fishId,  double _winAmount){
            this.playerId = _playerId;
            this.fishId = _fishId;
            this.winAmount = _winAmount;
        }
        public int playerId{get; private set;}
        public int fishId{get; private set;}
        public double winAmount{get; private set;}
    }

}
